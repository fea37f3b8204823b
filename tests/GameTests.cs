/*
 * Tests the start of a game, the tutorial and placing pieces. A first-time player sees the
 * tutorial instead of the start animation, swipes and buttons turn its pages, and Play saves that
 * it was seen. The tray fills with three pieces, placing a piece scores ten per cell, and a miss
 * returns the piece to the tray.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
	[Fact]
	public void FirstTimePlayerGetsTheTutorialInsteadOfTheStart()
	{
		using var run = new Run(firstPlay: true);
		var shown = run.StartGame().Do("show");
		Assert.Contains("txtTutorialPage1: Tutorial page 1 of 5", shown);
		// No pieces exist while the first-play tutorial is open.
		Assert.Null(Run.Game.blockPiece);
		Assert.Contains("txtTime: 3:00", shown);
	}

	[Fact]
	public void StartRunsTheMinuteAnimationClockTrashCountAndRaisesThreePieces()
	{
		using var run = new Run("time=2,trashes=3");
		// With a two-minute clock, the minute animation shows the two_minutes_left image.
		Assert.Contains("image imgMinute3 [two_minutes_left]", run.Do("click btnPlay", "wait 0.5", "show"));
		var printed = run.Do("wait 2.5");
		Assert.Contains("Sound: game_start", printed);
		Assert.Contains("Animator imgMinute3: Minute2", printed);
		var shown = run.Do("show");
		Assert.Contains("txtTime: 1:58", shown);
		Assert.Contains("txtCntTrashCan: 3", shown);
		Assert.DoesNotContain("imgMinute3", shown);
		Assert.All(Run.Game.blockPiece, p => Assert.True(p.bEnable && p.blockData.Count > 0));
		Assert.All(Enumerable.Range(0, 3), i => Assert.True(Run.InTray(i)));
	}

	[Fact]
	public void TutorialPagesSkipTheTrashPageAndPlaySavesAndStarts()
	{
		using var run = new Run("time=2,trashes=0", firstPlay: true);
		run.Do("click btnPlay", "wait 0.1");
		Assert.Contains("image imgTimerTutorial [two_minutes_timer]", run.Do("show"));
		// A left swipe from x 600 to 100 turns to the next page.
		Assert.Contains("page 2 of 5", run.Do("down Tutorial(Clone) 600 600", "up 100 600", "show"));
		Assert.Contains("page 3 of 5", run.Do("click btnNext", "show"));
		// With no cans, page 4, the trash page, is skipped.
		Assert.Contains("page 5 of 5", run.Do("click btnNext", "show"));
		// A right swipe goes back, skipping page 4 again.
		Assert.Contains("page 3 of 5", run.Do("down Tutorial(Clone) 100 600", "up 600 600", "show"));
		run.Do("click btnPlay", "wait 3");
		Assert.DoesNotContain("Tutorial page", run.Do("show"));
		Assert.Equal(0, PlayerPrefs.GetInt("FirstPlaying"));
		Assert.Equal(3, Run.Game.blockPiece.Count(p => p.bEnable));

		run.Do("click btnTutorial");
		var time = Run.Game.iGameTime;
		Assert.Contains("page 1 of 5", run.Do("wait 3", "show"));
		// Opening the tutorial mid-game freezes the clock until Play closes it.
		Assert.Equal(time, Run.Game.iGameTime);
		run.Do("click btnPlay", "wait 2");
		Assert.True(Run.Game.iGameTime < time);
	}

	[Fact]
	public void PlacingAPieceScoresTenACellAMissGoesBackAndTheTrayRefills()
	{
		using var run = new Run().StartGame();
		run.SetPiece(0, 1, 0);
		run.Place(0, 0, 0);
		// This tier 1 shape has three cells, which gives the +30 popup.
		Assert.Equal(3, Run.Filled);
		Assert.Contains("Score(Clone): +30", run.Do("show"));
		Assert.Contains("txtScore: 0", run.Do("wait 1", "show"));
		// The score text counts up only after its popup: still 0 after one second and 30 after
		// three.
		Assert.Contains("txtScore: 30", run.Do("wait 2", "show"));

		run.SetPiece(1, 1, 0);
		// This piece overlaps the cells just filled, so it misses and goes back to the tray.
		run.Place(1, 0, 1);
		Assert.Equal(3, Run.Filled);
		Assert.True(Run.Game.blockPiece[1].bEnable);
		run.Do("wait 0.2");
		Assert.True(Run.InTray(1));

		run.Place(1, 5, 0);
		run.SetPiece(2, 0, 0);
		Assert.False(Run.Game.blockPiece[0].bEnable);
		run.Place(2, 9, 9);
		run.Do("wait 1");
		// The total is 7: three cells from the first piece, three from the second at (5,0) and one
		// from the single cell.
		Assert.Equal(7, Run.Filled);
		// Using all three pieces refills the tray with three enabled pieces.
		Assert.Equal(3, Run.Game.iBlockPiece);
		Assert.All(Run.Game.blockPiece, p => Assert.True(p.bEnable));
	}
}
