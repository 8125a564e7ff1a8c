/*
 * Starts the menu or level scene on prepared saves and checks what start-up writes and reads. The
 * checks cover first-run defaults chosen by screen width, values loaded from an existing save, the
 * resolution levels, the Play Games sign-in and reports, and muting.
 */
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class startUpTests {

	[Fact]
	public void firstRunSetsUpThenTheSaveIsReadBack () {

		// An empty save is a first run, so at width 1280 the screen is expected to be halved to
		// 960×540.
		session.start ("menu", "", width: 1280, height: 720);
		Assert.Equal ("1", session.saved ("cameraInverted"));
		Assert.Equal ("low", session.saved ("screenResolutionLevel"));
		Assert.Equal ("normal", session.saved ("textureQuailityLevel"));
		Assert.Equal ("off", session.saved ("renderFog"));
		Assert.Equal (0, QualitySettings.GetQualityLevel ());
		Assert.Equal (new [] { 960, 540 }, new [] { Screen.width, Screen.height });
		// 0.275 × 1.25 gives 0.34375.
		Assert.Equal (0.275f * 1.25f, globalManager.cameraRotateSpeed, 4);

		// The first run's save is extended with more keys, and the texture level high is expected
		// to give quality 1.
		string save = File.ReadAllText (session.prefsFile) + "string textureQuailityLevel=high\nfloat cameraRotationSpeedFactor=2\nint coinCount=250\n"
			+ "int trickUnlocked3=1\nint gameLevelBestScores2=300\nint gameLevelUnlocked1=1\nint bottomClothesPurchased1=1\n"
			+ "int topClothSelectedIndex=1\nint footClothSelectedIndex=7\nint jumps=5\nfloat maximumHeight=2.5\nint ach_madness=1\n";
		session.start ("menu", save, width: 1024, height: 768);
		Assert.Equal (1, QualitySettings.GetQualityLevel ());
		Assert.True (globalManager.settings.cameraInverted);
		// The save's factor of 2 multiplies the speed: 0.2 × 2 × 1.25 = 0.5.
		Assert.Equal (0.2f * 2 * 1.25f, globalManager.cameraRotateSpeed, 4);
		Assert.Equal (250, globalManager.localPlayerStats.coinCount);
		// Only trick 3 has a key, yet trick 0 is also unlocked.
		Assert.Equal (new [] { true, false, false, true, false }, System.Array.ConvertAll (globalManager.localPlayerStats.heroSkills.trick, t => t.unlocked));
		Assert.Equal (300, globalManager.gameLevel [2].bestScore);
		Assert.True (globalManager.gameLevel [1].unlocked);
		Assert.False (globalManager.gameLevel [2].unlocked);
		Assert.True (globalManager.bottomClothes [1].purchased);
		Assert.Equal (1, globalManager.localPlayerStats.topClothSelectedIndex);
		// The saved index 7 is read as 0, and the save is rewritten to match.
		Assert.Equal (0, globalManager.localPlayerStats.footClothSelectedIndex);
		Assert.Equal ("0", session.saved ("footClothSelectedIndex"));
		Assert.Equal (5, globalManager.gameStatistics.jumps);
		Assert.Equal (2.5f, globalManager.gameStatistics.maximumHeight);
		Assert.True (globalManager.achievements.madness);
		Assert.False (globalManager.achievements.beginner);

	}

	[Fact]
	public void firstRunSetupDependsOnScreenWidth () {

		// 800 gives low textures and quality 2. 1200 gives normal textures and quality 0. 1600
		// writes no texture key, sets quality 1 and turns fog on.
		foreach (int width in new [] { 800, 1200, 1600 }) {
			session.start ("menu", "", width: width, height: width / 2);
			Assert.Equal (width < 1000 ? "low" : width < 1300 ? "normal" : null, session.saved ("textureQuailityLevel"));
			Assert.Equal (width < 1000 ? 2 : width < 1300 ? 0 : 1, QualitySettings.GetQualityLevel ());
			Assert.Equal (width < 1300 ? "off" : "on", globalManager.settings.renderFog);
		}

	}

	[Fact]
	public void resolutionLevelsSetScreenAndCameraSpeed () {

		session.start ("menu", "int firstGameSetting=1\nfloat cameraRotationSpeedFactor=2\n", width: 2000, height: 1000);
		// Before each level the screen is set to 100×100. On the 2000-wide screen, normal gives
		// 2000 and a speed of 0.55, low and veryLow give 1500 and 0.6875, and unknown leaves 100.
		foreach (string level in new [] { "normal", "low", "veryLow", "unknown" }) {
			Screen.SetResolution (100, 100, true);
			globalManager.settings.screenResolutionLevel = level;
			globalManager.setScreenResolution ();
			Assert.Equal (level == "normal" ? 2000 : level == "unknown" ? 100 : 1500, Screen.width);
			Assert.Equal (level == "normal" || level == "unknown" ? 0.55f : 0.6875f, globalManager.cameraRotateSpeed, 4);
		}

	}

	[Fact]
	public void playGamesSignsInReportsAndShowsTheLeaderboard () {

		session.start ("menu", "int totalScore=1234\n");
		session.run ("wait 0.1");
		Assert.Same (PlayGamesPlatform.Instance, Social.Active);
		gcSender.sendScoreToGC (99, "board");
		gcSender.sendAchievementToGC ("ach_beginner");
		// Nothing sent before logInGC is stored.
		Assert.Empty (PlayGamesPlatform.Instance.scores);
		Assert.Empty (PlayGamesPlatform.Instance.achievements);

		gcSender.logInGC ();
		Assert.True (Social.localUser.authenticated);
		// Signing in reports the saved totalScore, and reloading the menu reports it a second
		// time.
		Assert.Equal (new long[] { 1234 }, PlayGamesPlatform.Instance.scores ["YOUR_LEADERBOARD_ID"]);
		gcSender.sendAchievementToGC ("ach_beginner");
		Assert.Equal (100.0, PlayGamesPlatform.Instance.achievements ["ach_beginner"]);
		engineHost.loadScene ("menu");
		session.run ("wait 0.1");
		Assert.Equal (2, PlayGamesPlatform.Instance.scores ["YOUR_LEADERBOARD_ID"].Count);
		gcSender.sendScoreToGC (2000, "YOUR_LEADERBOARD_ID");
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: 1. player 2000", session.printed (gcSender.showGCLeaderboard));

	}

	[Fact]
	public void soundEffectsPlayUnlessMuted () {

		session.start ("level");
		Assert.Contains ("sound button 1", session.run ("tap pauseBut"));
		session.start ("level", "int isAudioEffectsMute=1\n");
		// Muted, the pause tap prints no sound but still opens endPage.
		Assert.DoesNotContain ("sound", session.run ("tap pauseBut"));
		Assert.True (session.find ("endPage").activeSelf);

	}

}
