/*
 * Tests the game-over scene and best score, layout on narrow screens, the back key, the
 * editor-only shape shortcut, difficulty tiers and a few small parts. Runs differ by match rules,
 * screen size or platform. Saved settings carry over a Restart, which lets a stored best score be
 * checked against a new game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EverywhereTests
{
	[Fact]
	public void GameOverShowsAndSavesTheBestScoreThenSubmitReturnsToTheMenu()
	{
		using var run = new Run("trashes=3").StartGame();
		// Ending with three unused cans gives a score of 450, and 6.2 seconds is enough to reach
		// the game-over scene.
		run.Do("click btnPause", "click btnEndGame", "wait 6.2");
		var shown = run.Do("show");
		Assert.Contains("txtScore: 450", shown);
		Assert.Contains("txtHighScore: 450", shown);
		Assert.Equal(450, PlayerPrefs.GetInt("Score"));
		Assert.Contains("Skillz: final score 450", run.Do("click btnSubmit"));
		Assert.False(SkillzCrossPlatform.IsMatchInProgress());
		Assert.Contains("txtHighScore: 450", run.Do("wait 0.1", "show"));
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

		// A best score set higher than any this game can reach must be kept over the new 450.
		PlayerPrefs.SetInt("Score", 1000);
		run.Restart();
		run.StartGame().Do("click btnPause", "click btnEndGame", "wait 6.2");
		Assert.Contains("txtHighScore: 1000", run.Do("show"));
		// With no click, the game-over scene submits the score by itself within five seconds and
		// returns to the menu.
		Assert.Contains("Skillz: final score 450", run.Do("wait 5"));
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void NarrowScreensChangeTheScalerTheContainerAndRaiseThePopups()
	{
		// At 1080 by 2340 the screen is narrower than the default 720 by 1280, which is what
		// switches the scaler match to 0.5.
		using var run = new Run(width: 1080, height: 2340).StartGame();
		var shown = run.Do("show");
		Assert.Contains("canvas match: 0.5", shown);
		Assert.Contains("container size: (0.00, -100.00)", shown);
		Run.Fill(0, 0, 8);
		Run.Fill(1, 0, 8);
		Run.Fill(2, 0, 8);
		run.SetPiece(0, 0, 2);
		run.Place(0, 0, 9);
		run.Do("wait 0.5");
		// On the narrow screen the power-bolt popup sits at y = -110.
		Assert.Equal(-110f, GameObject.Find("imgTxtPowerBolt(Clone)").transform.localPosition.y);
		run.Do("wait 4");
		run.SetPiece(1, 0, 0);
		run.Place(1, 2, 9);
		Assert.Contains("Score(Clone): +150 @ (0.00, -270.00)", run.Do("wait 0.5", "show"));

		using var tall = new Run().StartGame();
		// The trailing newline makes the check fail on 0.5, so the default tall screen must show a
		// match of exactly 0.
		Assert.Contains("canvas match: 0" + System.Environment.NewLine, tall.Do("show"));
	}

	[Fact]
	public void BackKeyQuitsOrOnAndroidMovesTheAppToTheBackground()
	{
		using (var run = new Run())
		{
			Assert.Contains("Application.Quit", run.Do("key Escape"));
			Assert.True(Engine.QuitRequested);
		}
		using (var run = new Run(platform: RuntimePlatform.Android))
		{
			var printed = run.Do("key Escape");
			// On Android, Escape sends the app to the background through the Java bridge instead
			// of quitting.
			Assert.Contains("Android: com.unity3d.player.UnityPlayer.currentActivity.moveTaskToBack(True)", printed);
			Assert.False(Engine.QuitRequested);
		}
	}

	[Fact]
	public void EditorShortcutCyclesTheTrayShapesOnlyInTheEditor()
	{
		using (var run = new Run(platform: RuntimePlatform.OSXEditor).StartGame())
		{
			run.Do("key A");
			// In the editor, each press of A changes the tray shapes: sizes become 1, 3, 5 and
			// then 2, 3, 5.
			Assert.Equal(new[] { 1, 3, 5 }, Run.Game.blockPiece.Select(p => p.blockData.Count));
			run.Do("key A");
			Assert.Equal(new[] { 2, 3, 5 }, Run.Game.blockPiece.Select(p => p.blockData.Count));
			Assert.Equal(1f, Run.Game.blockPiece[2].blockData[1].x);
		}
		using (var run = new Run().StartGame())
		{
			var before = Run.Game.blockPiece.Select(p => p.blockData).ToList();
			run.Do("key A");
			// On a player platform the same key leaves every tray shape unchanged.
			Assert.Equal(before, Run.Game.blockPiece.Select(p => p.blockData));
		}
	}

	[Fact]
	public void SmallParts()
	{
		using var run = new Run().StartGame();
		Assert.Null(GameObject.Find("Panel_Pause"));
		// A tap on the input area that hits no piece only logs and raises no error.
		var tap = run.Do("down PlayerInput 10 10", "up 10 10");
		Assert.Contains("Log: Pointer Down none", tap);
		Assert.DoesNotContain("Error", tap);
		new GameObject("Link").AddComponent<OpenURL>().Open("https://example.org/a b");
		Assert.Contains("OpenURL: https://example.org/a b", run.Printed);
		// The version string is expected to read exactly 21.0.12.
		Assert.Equal("21.0.12", ZalralinUnityVersion.VersionString());
	}

	[Fact]
	public void DifficultyBoundsPickTheDataTier()
	{
		// Each run's bounds leave one tier to draw from, and the asserts check its piece sizes:
		// two cells at most, three or four, exactly four, or five and more.
		using (new Run("boundEasy=100").StartGame())
			Assert.All(Run.Game.blockPiece, p => Assert.True(p.blockData.Count <= 2));
		using (new Run("boundEasy=0,boundMedium=100").StartGame())
			Assert.All(Run.Game.blockPiece, p => Assert.InRange(p.blockData.Count, 3, 4));
		using (new Run("boundEasy=0,boundMedium=0,boundHard=100").StartGame())
			Assert.All(Run.Game.blockPiece, p => Assert.Equal(4, p.blockData.Count));
		using (new Run("boundEasy=0,boundMedium=0,boundHard=0").StartGame())
			Assert.All(Run.Game.blockPiece, p => Assert.True(p.blockData.Count >= 5));
	}
}
