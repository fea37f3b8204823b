/*
 * Tests how a game ends: trash cans, running out of moves, the clock, pausing, the sound toggle
 * and the game-over sequence that pays for unused cans. Match rules passed to Run set the clock
 * length and the number of cans. Each test checks the printed output, shown UI and GameManager
 * fields after fixed waits, and finally the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndTests
{
	[Fact]
	public void TrashThrowsPiecesAwayWhileCansRemainThenRefuses()
	{
		using var run = new Run("trashes=1").StartGame();
		var printed = run.Trash(0);
		Assert.Contains("Sound: trash", printed);
		Assert.Contains("Animator imgTrashCan: TrashCan", printed);
		// Trashing leaves two pieces in the tray, and the board stays empty because the piece
		// never landed.
		Assert.Equal(2, Run.Game.iBlockPiece);
		Assert.Equal(0, Run.Filled);
		var shown = run.Do("wait 1.5", "show");
		Assert.Contains("txtCntTrashCan: 0", shown);
		Assert.Contains("image imgTrashCanDisable", shown);
		// Stripping carriage returns lets the newline check work with either line ending, so only
		// the enabled can image is ruled out.
		Assert.DoesNotContain("image imgTrashCan\n", shown.Replace("\r", ""));

		run.Trash(1);
		Assert.Equal(2, Run.Game.iBlockPiece);
		// With no cans left the trash refuses the piece: it stays enabled and slides back to its
		// tray place.
		Assert.True(Run.Game.blockPiece[1].bEnable);
		run.Do("wait 0.2");
		Assert.True(Run.InTray(1));
	}

	/// <summary>Every row and column keeps two holes, (i, i) and (i, i+5), so nothing but a single cell fits.</summary>
	static void BoardWithoutRoom(Run run)
	{
		run.StartGame();
		// Worked example: for i = 23 (row 2, column 3), the holes of row 2 are at columns 2 and 7,
		// so the cell is filled. Each row and column keeps exactly two holes.
		for (int i = 0; i < 100; i++)
			if (i % 10 != i / 10 && i % 10 != (i / 10 + 5) % 10) Run.Fill(i / 10, i % 10, i % 10);
		run.SetPiece(0, 0, 0);
		run.SetPiece(1, 3, 2);
		run.SetPiece(2, 3, 2);
		// The single cell fills hole (0,0) without completing a line, so the two larger shapes
		// left in the tray have nowhere to go.
		run.Place(0, 0, 0);
	}

	[Fact]
	public void OutOfMovesEndsTheGameWithoutCansAndHighlightsTheTrashWithThem()
	{
		using (var run = new Run("trashes=0"))
		{
			BoardWithoutRoom(run);
			Assert.Contains("imgOutOfMoves: OUT OF MOVES", run.Do("wait 0.5", "show"));
			run.Do("wait 6");
			Assert.Equal("GameOverScene", SceneManager.GetActiveScene().name);
		}
		using (var run = new Run("trashes=1"))
		{
			// With a can left, running out of moves highlights the trash instead of ending the
			// game.
			BoardWithoutRoom(run);
			var shown = run.Do("wait 0.5", "show");
			Assert.Contains("image imgTrashHighlight", shown);
			Assert.DoesNotContain("OUT OF MOVES", shown);
			Assert.DoesNotContain("imgTrashHighlight", run.Do("wait 4.5", "show"));
			Assert.True(Run.Game.bGameActive);
			// Trashing one piece uses the can. The remaining piece still has no room, so the game
			// now ends.
			run.Trash(1);
			Assert.Contains("OUT OF MOVES", run.Do("wait 1.5", "show"));
		}
	}

	[Fact]
	public void TheClockCountsDownWarnsAndEndsTheGame()
	{
		using var run = new Run("time=3").StartGame();
		// Two seconds have run by the end of StartGame's three-second wait, after the start
		// animation.
		Assert.Contains("txtTime: 2:58", run.Do("show"));
		Assert.Contains("txtLeftTime(Clone): 2 MINUTES LEFT", run.Do("wait 58.5", "show"));
		var printed = run.Do("wait 60");
		Assert.Contains("Sound: watch", printed);
		var shown = run.Do("show");
		// At one minute left the clock text moves to x = -250 and turns red.
		Assert.Contains("txtTime: 1:00 @ (-250.00, 0.00) RGBA(1.000, 0.000, 0.000, 1.000)", shown);
		Assert.Contains("1 MINUTE LEFT", shown);
		Assert.Contains("image imgTimeBoardRed", shown);
		// Below one minute the time is shown without minutes.
		Assert.Contains("txtTime: :30", run.Do("wait 30", "show"));
		Assert.Contains("10 SECONDS LEFT", run.Do("wait 20", "show"));
		// The waits since Play total 3 + 58.5 + 60 + 30 + 20 + 12 = 183.5 seconds, past the
		// three-minute clock.
		Assert.Contains("outOfTime: OUT OF TIME", run.Do("wait 12", "show"));
		run.Do("wait 5");
		Assert.Equal("GameOverScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PauseStopsTheClockAndContinueCloseAndEndGameLeaveIt()
	{
		using var run = new Run().StartGame();
		Assert.Contains("txtPaused: PAUSED", run.Do("click btnPause", "show"));
		var time = Run.Game.iGameTime;
		run.Do("wait 3");
		Assert.Equal(time, Run.Game.iGameTime);
		// Continue restarts the clock, so time falls during the two-second wait.
		Assert.DoesNotContain("PAUSED", run.Do("click btnContinue", "wait 2", "show"));
		Assert.True(Run.Game.iGameTime < time);
		// Close also leaves the pause panel, and bGamePaused confirms it.
		Assert.DoesNotContain("PAUSED", run.Do("click btnPause", "click btnClose", "show"));
		Assert.False(Run.Game.bGamePaused);
		run.Do("click btnPause", "click btnEndGame", "wait 6");
		Assert.Equal("GameOverScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void SoundToggleInGameIsRefusedWhilePausedInTheTutorialOrBeforeTheStart()
	{
		using var run = new Run();
		run.Do("click btnPlay", "wait 0.1", "click btnSound");
		// Each of these sound clicks comes before the start, while paused or in the tutorial, so
		// all are refused and effects stay on.
		run.Do("wait 3", "click btnPause", "click btnSound", "click btnClose", "click btnTutorial", "click btnSound", "click btnPlay");
		Assert.True(Global.Create().bEffect);
		Assert.Contains("image imgSoundOn", run.Do("show"));
		Assert.Contains("Sound: stop music", run.Do("click btnSound"));
		Assert.Contains("image imgSoundOff", run.Do("show"));
		// The toggle is saved as 0 under "Sound", and a missing key would read as the default of
		// 1.
		Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
	}

	[Fact]
	public void GameOverPaysUnusedCansShowsTheOverlayDropsPiecesAndOpensGameOver()
	{
		using var run = new Run("trashes=3").StartGame();
		run.Do("click btnPause", "click btnEndGame", "wait 0.1");
		// Three unused cans pay 450 in all, 150 each, and the can counter drops to 0.
		Assert.Contains("Score(Clone): +450", run.Do("show"));
		Assert.Contains("txtCntTrashCan: 0", run.Do("show"));
		var y = Run.Origin(0).y;
		var printed = run.Do("wait 2.6");
		Assert.Contains("image imgGameOverOverlay", run.Do("show"));
		Assert.Contains("Sound: falling_pieces", printed);
		run.Do("wait 0.3");
		// At least one tray piece has fallen below its screen height from before the overlay.
		Assert.True(Run.Origin(0).y < y || Run.Origin(1).y < y || Run.Origin(2).y < y);
		run.Do("wait 2");
		Assert.Equal("GameOverScene", SceneManager.GetActiveScene().name);
		Assert.Equal(450, GameOverManager.score);
	}
}
