/*
 * Exercises the main menu and its saved settings through Run, a disposable harness. Its Do method
 * takes text commands such as click, wait and show and returns what was printed, and its Restart
 * starts a new run that still sees the saved PlayerPrefs. Each test disposes its Run at the end.
 * Several tests open a second Run to compare behaviour off Android or with default rules.
 */
using SkillzSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests
{
	[Fact]
	public void SettingsDefaultWhenNothingIsSavedAndKeepThroughPlayerPrefs()
	{
		using var run = new Run(firstPlay: true);
		var global = Global.Create();
		// With nothing saved, first play and sound effects start true and the best score starts at
		// 0.
		Assert.Equal((true, true, 0), (global.bFirstPlaying, global.bEffect, global.iScore));
		(global.bFirstPlaying, global.bEffect, global.iScore) = (false, false, 77);
		// The changed values survive Restart only because SaveGameInfo writes them before it.
		global.SaveGameInfo();
		run.Restart();
		global = Global.Create();
		Assert.Equal((false, false, 77), (global.bFirstPlaying, global.bEffect, global.iScore));
	}

	[Fact]
	public void HomeOpensWithBestScoreSoundIconPulseAndBridgeCall()
	{
		using var run = new Run(platform: RuntimePlatform.Android);
		// Both keys are set before Restart so the menu reads them when it opens; Sound 0 means
		// effects off, hence imgEffectOff.
		PlayerPrefs.SetInt("Score", 420);
		PlayerPrefs.SetInt("Sound", 0);
		run.Restart();
		var shown = run.Do("wait 0.5", "show");
		Assert.Contains("txtHighScore: 420", shown);
		Assert.Contains("image imgEffectOff", shown);
		Assert.DoesNotContain("imgEffectOn", shown);
		// A scale above 1.05 after half a second shows the pulse has grown the play button.
		Assert.True(GameObject.Find("btnPlay").transform.localScale.x > 1.05f);
		Assert.Contains("Android: com.skillz.blockblitz.UnityPlayerActivity.create(com.unity3d.player.UnityPlayer.currentActivity)", run.Printed);

		// A Run on the default platform must print no errors and no Android bridge call.
		using var elsewhere = new Run();
		Assert.DoesNotContain("Error", elsewhere.Printed);
		Assert.DoesNotContain("Android:", elsewhere.Printed);
	}

	[Fact]
	public void SoundToggleIsSavedAndTheIconsFollowIntoTheNextRun()
	{
		using var run = new Run();
		Assert.Contains("image imgEffectOn", run.Do("show"));
		run.Do("click btnAudio");
		Assert.Contains("image imgEffectOff", run.Do("show"));
		run.Restart();
		Assert.Contains("image imgEffectOff", run.Do("show"));
		// The click happens while effects are still off, so no button sound may be printed.
		Assert.DoesNotContain("Sound: button", run.Do("click btnAudio"));
		Assert.Contains("image imgEffectOn", run.Do("show"));
	}

	[Fact]
	public void RateUsOpensTheStoreReviewAndInviteOnlySounds()
	{
		using var run = new Run();
		Assert.Contains("OpenURL: https://itunes.apple.com/app/id1200942200?action=write-review", run.Do("click btnRateUs"));
		var invite = run.Do("click btnInvite", "wait 0.5");
		// Invite only plays the button sound at half volume, opening no URL and leaving the scene
		// unchanged.
		Assert.Contains("Sound: button at volume 0.5", invite);
		Assert.DoesNotContain("OpenURL", invite);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PlayShowsTheSplashLaunchesSkillzAndLoadsTheGameWithTheRules()
	{
		using var run = new Run("time=2,trashes=3,boundEasy=10,boundMedium=20,boundHard=30");
		Assert.Contains("Skillz: match begins", run.Do("click btnPlay"));
		// The newline right after imgSplash keeps a longer image name from matching.
		Assert.Contains("image imgSplash" + System.Environment.NewLine, run.Do("show"));
		run.Do("wait 0.1");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.Equal((2, 3, 10, 20, 30), (GameManager.TimeGameParam, GameManager.TrashesGameParam,
			GameManager.BoundPiecesEasy, GameManager.BoundPiecesMedium, GameManager.BoundPiecesHard));

		using var defaults = new Run();
		defaults.Do("click btnPlay");
		// Without a settings string the rules fall back to 3, 2, 0, 55 and 91, and a non-cash
		// match stores no PlayerID.
		Assert.Equal((3, 2, 0, 55, 91), (GameManager.TimeGameParam, GameManager.TrashesGameParam,
			GameManager.BoundPiecesEasy, GameManager.BoundPiecesMedium, GameManager.BoundPiecesHard));
		Assert.False(PlayerPrefs.HasKey("PlayerID"));

		using var broken = new Run("time=two");
		// An unparsable time prints a FormatException and the menu scene stays active.
		Assert.Contains("Error: System.FormatException", broken.Do("click btnPlay", "wait 0.1"));
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void CashMatchRecordsThePlayerAndReportsTheFirstCashGameOnce()
	{
		using var run = new Run(platform: RuntimePlatform.Android);
		SkillzCrossPlatform.NextMatchIsCashForTests = true;
		var first = run.Do("click btnPlay");
		int id = PlayerPrefs.GetInt("PlayerID", -1);
		Assert.True(id >= 0);
		Assert.Contains($"UnityPlayerActivity.proGameStarted({id})", first);
		Assert.Contains($"UnityPlayerActivity.firstProGame({id})", first);
		// The key is the id followed by Pro_Games, so for id 7 it is 7Pro_Games.
		Assert.True(PlayerPrefs.HasKey(id + "Pro_Games"));

		run.Restart();
		SkillzCrossPlatform.NextMatchIsCashForTests = true;
		var second = run.Do("click btnPlay");
		Assert.Contains($"proGameStarted({id})", second);
		// The key saved by the first cash game survives Restart, so firstProGame is not reported
		// again.
		Assert.DoesNotContain("firstProGame", second);

		using var elsewhere = new Run();
		SkillzCrossPlatform.NextMatchIsCashForTests = true;
		var offAndroid = elsewhere.Do("click btnPlay", "wait 0.1");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.DoesNotContain("Android:", offAndroid);
		// Off Android, a cash match still loads the game but records no PlayerID.
		Assert.False(PlayerPrefs.HasKey("PlayerID"));
	}
}
