/*
 * Loads saved settings, player progress, statistics and achievements from PlayerPrefs into static
 * fields that other scripts read, and applies quality, resolution and camera-speed settings. Awake
 * does the load only once per run, guarded by isGlobalInit, so later instances of this component
 * leave the statics untouched. PlayerPrefs returns 0 for missing keys, so each flag stays false
 * unless its key holds 1. On the first launch firstSetupSetting writes lower defaults before
 * setScreenResolution applies the chosen resolution.
 */
using UnityEngine;
using pkflightdll;

public class globalManager : MonoBehaviour {

	public static float audioNormalized;
	const int levelCount = 4;
	const int trickCount=5;
	public const int maxLeaderboardRank = 50;

    public static float cameraRotateSpeed;

	public static bool gameStarted;
	public static bool firstTimeInTheGame;
	public static bool isAudioEffectsMute, isAudioMusicMute;
	public static playerStats localPlayerStats;
	public static statistics gameStatistics;
	public static gameSettings settings;

    public static level[] gameLevel;
	public static levelSelected selectedLevel;

	public level[] gameLevelDefault = new level[levelCount];

	public cloth[] topClothesDefault;
	public static cloth[] topClothes;
	public cloth[] bottomClothesDefault;
	public static cloth[] bottomClothes;
	public cloth[] footClothesDefault;
	public static cloth[] footClothes;

	public static achievements achievements;
	public static bool isGlobalInit;

	void Awake () {
	
		if (!isGlobalInit) {

			isGlobalInit = true;

			// Standard control is on when the key was never saved.
			if (PlayerPrefs.GetInt ("standardControl", 1) == 1) {
				settings.standardControl = true;
			} else
				settings.standardControl = false;

			settings.textureQuailityLevel = PlayerPrefs.GetString ("textureQuailityLevel", "high");

			// Each stored name maps to a QualitySettings index (high to 1, normal to 0, low to 2);
			// any other string leaves the current level as it is.
			switch (settings.textureQuailityLevel) {
			case "high":
				QualitySettings.SetQualityLevel (1);
				break;
			case "normal":
				QualitySettings.SetQualityLevel (0);
				break;
			case "low":
				QualitySettings.SetQualityLevel (2);
				break;
			}

			settings.renderFog = PlayerPrefs.GetString ("renderFog", "on");

			if (PlayerPrefs.GetInt ("cameraInverted") == 1) {
				settings.cameraInverted = true;
			}

			// The screen size at first load is kept as the full-size reference that
			// setScreenResolution scales from, before any resolution change.
			settings.screenResolutionSizeDefault.width = Screen.width;
			settings.screenResolutionSizeDefault.height = Screen.height;
			settings.screenResolutionLevel = PlayerPrefs.GetString ("screenResolutionLevel", "normal");
			audioNormalized = 4;

			float screenResW = settings.screenResolutionSizeDefault.width;
			float screenResH = settings.screenResolutionSizeDefault.height;


			cameraRotateSpeed = 0.275f;
			settings.cameraRotationSpeedFactor = PlayerPrefs.GetFloat ("cameraRotationSpeedFactor", 1f);

			// Height divided by width selects a slower speed on some shapes: 768/1024 = 0.75 gives
			// 0.2, 1080/2340 ≈ 0.46 gives 0.15, and 1080/1920 = 0.5625 keeps 0.275.
			if (screenResH / screenResW<0.8f && screenResH / screenResW>0.7f) {
			
				cameraRotateSpeed = 0.2f;

			}
			if (screenResH / screenResW<0.48f && screenResH / screenResW>0.44f) {

				cameraRotateSpeed = 0.15f;

			}
				
			// The aspect-based speed is stored before the user factor is applied, so
			// setScreenResolution can rebuild cameraRotateSpeed from it without applying the
			// factor twice.
			settings.defaultCameraSpeed = cameraRotateSpeed;
			// The factor defaults to 1, which leaves the aspect-based speed unchanged.
			cameraRotateSpeed *= settings.cameraRotationSpeedFactor;

			// initialize game

			if (PlayerPrefs.GetInt ("firstTimeInTheGame") == 1) {

				firstTimeInTheGame = true;

			} 
		
			if (PlayerPrefs.GetInt ("isAudioEffectsMute") == 1) {

				isAudioEffectsMute = true;

			}
			if (PlayerPrefs.GetInt ("isAudioMusicMute") == 1) {

				isAudioMusicMute = true;

			} 
				
			// set player stats in the game

			localPlayerStats.heroSkills.trick=new trick[trickCount];		
			// Trick 0 gets no price here and is unlocked below whatever was saved; tricks 1 to 4
			// cost 100, 225, 350 and 500.
			localPlayerStats.heroSkills.trick [1].price = 100;
			localPlayerStats.heroSkills.trick [2].price = 225;
			localPlayerStats.heroSkills.trick [3].price = 350;
			localPlayerStats.heroSkills.trick [4].price = 500;

			localPlayerStats.heroSkills.trick[0].unlocked=true;

			// Keys trickUnlocked0 to trickUnlocked4 are read; a stored 1 unlocks the trick, any
			// other value keeps its current state.
			for (byte i=0; i<trickCount; i++)					
				if (PlayerPrefs.GetInt ("trickUnlocked" + i.ToString()) == 1) {

					localPlayerStats.heroSkills.trick[i].unlocked=true;

				} 

			// jumpPower and flipSpeed default to 1 when never saved, while coinCount defaults to
			// 0.
			localPlayerStats.heroSkills.jumpPower = PlayerPrefs.GetInt ("jumpPower", 1);
			localPlayerStats.heroSkills.flipSpeed = PlayerPrefs.GetInt ("flipSpeed", 1);
			localPlayerStats.coinCount = PlayerPrefs.GetInt ("coinCount");

			// set games in the game

			gameLevel = new level[levelCount];
			// The static gameLevel now refers to the same array as this component's
			// gameLevelDefault, so the best scores and unlock flags written below go into that
			// array; the loop expects at least levelCount entries in it.
			gameLevel = gameLevelDefault;

			for (byte i=0; i<levelCount; i++) {

				gameLevel [i].bestScore = PlayerPrefs.GetInt("gameLevelBestScores" + i.ToString());
				if (PlayerPrefs.GetInt ("gameLevelUnlocked" + i.ToString()) == 1) {

					gameLevel [i].unlocked = true;
				}

			}

			// set player clothes in the game

			topClothes = topClothesDefault;
			// As with levels, the static clothes arrays share the component's default arrays, and
			// purchase flags come from indexed keys such as topClothesPurchased0.
			bottomClothes = bottomClothesDefault;
			footClothes = footClothesDefault;

			for (int i=0; i<topClothes.Length; i++)					
				if (PlayerPrefs.GetInt ("topClothesPurchased" + i.ToString()) == 1) {

					topClothes[i].purchased=true;

				} 

			for (int i=0; i<bottomClothes.Length; i++)					
				if (PlayerPrefs.GetInt ("bottomClothesPurchased" + i.ToString()) == 1) {

					bottomClothes[i].purchased=true;

				}
		
			for (int i=0; i<footClothes.Length; i++)					
				if (PlayerPrefs.GetInt ("footClothesPurchased" + i.ToString()) == 1) {

					footClothes[i].purchased=true;

				}


			localPlayerStats.topClothSelectedIndex=PlayerPrefs.GetInt("topClothSelectedIndex",0);
			localPlayerStats.bottomClothSelectedIndex=PlayerPrefs.GetInt("bottomClothSelectedIndex",0);
			localPlayerStats.footClothSelectedIndex=PlayerPrefs.GetInt("footClothSelectedIndex",0);

			// A saved foot selection above 5 is reset to 0, and the reset is also written back to
			// PlayerPrefs.
			if (localPlayerStats.footClothSelectedIndex > 5) {
				localPlayerStats.footClothSelectedIndex = 0;
				PlayerPrefs.SetInt ("footClothSelectedIndex", 0);
			}

			// set game statistics in the game

			gameStatistics.totalScore=PlayerPrefs.GetInt ("totalScore");
			// Statistics are copied as stored; any key not yet saved reads as 0.
			gameStatistics.jumps=PlayerPrefs.GetInt ("jumps");
			gameStatistics.doubleFlips=PlayerPrefs.GetInt ("doubleFlips");
			gameStatistics.tripleFlips=PlayerPrefs.GetInt ("tripleFlips");
			gameStatistics.falls=PlayerPrefs.GetInt ("falls");
			gameStatistics.completedMathes=PlayerPrefs.GetInt ("completedMathes");
			gameStatistics.totalCoinsReceived=PlayerPrefs.GetInt ("totalCoinsReceived");
			gameStatistics.maximumHeight=PlayerPrefs.GetFloat ("maximumHeight");
			gameStatistics.timeInTheGame=PlayerPrefs.GetInt ("timeInTheGame");

			// get achievements from saved data

			if (PlayerPrefs.GetInt ("ach_beginner") == 1) {
				achievements.beginner = true;
			} 

			if (PlayerPrefs.GetInt ("ach_amateur") == 1) {
				achievements.amateur = true;
			} 

			if (PlayerPrefs.GetInt ("ach_experienced") == 1) {
				achievements.experienced = true;
			} 

			if (PlayerPrefs.GetInt ("ach_loverOfThrill") == 1) {
				achievements.loverOfThrill = true;
			} 

			if (PlayerPrefs.GetInt ("ach_madness") == 1) {
				achievements.madness = true;
			} 

			if (PlayerPrefs.GetInt ("ach_iFallbutIRise") == 1) {
				achievements.iFallbutIRise = true;
			} 

			if (PlayerPrefs.GetInt ("ach_pocketMoney") == 1) {
				achievements.pocketMoney = true;
			} 

			if (PlayerPrefs.GetInt ("ach_prosperous") == 1) {
				achievements.prosperous = true;
			} 

			if (PlayerPrefs.GetInt ("ach_forARainyDay") == 1) {
				achievements.forARainyDay = true;
			} 

			if (PlayerPrefs.GetInt ("ach_perfection") == 1) {
				achievements.perfection = true;
			} 

			if (PlayerPrefs.GetInt ("ach_outsideTheLawsOfPhysics") == 1) {
				achievements.outsideTheLawsOfPhysics = true;
			} 

			if (PlayerPrefs.GetInt ("ach_hereSoHigh") == 1) {
				achievements.hereSoHigh = true;
			} 
				
			// firstGameSetting is stored before firstSetupSetting runs, so the first-launch
			// defaults are applied only once.
			if (PlayerPrefs.GetInt ("firstGameSetting") != 1) {
			
				PlayerPrefs.SetInt ("firstGameSetting", 1);
				firstSetupSetting ();

			}
		
			// Runs after firstSetupSetting, so a first launch already uses the low resolution
			// level that method just stored.
			setScreenResolution ();
		}
	}

	/// <summary>
	/// Writes first-launch defaults: inverted camera and low resolution level on every screen, plus
	/// lower texture quality and fog off when the width is under 1300. For example, width 1080
	/// gives normal (index 0) with no fog, width 720 gives low (index 2), and width 1440 keeps the
	/// quality and fog Awake loaded.
	/// </summary>
	public void firstSetupSetting () {
	
		PlayerPrefs.SetInt ("cameraInverted", 1);
		settings.cameraInverted = true;
		settings.screenResolutionLevel = "low";
		PlayerPrefs.SetString ("screenResolutionLevel", "low");



		if (settings.screenResolutionSizeDefault.width < 1300) {

			if (settings.screenResolutionSizeDefault.width < 1000) {
				settings.textureQuailityLevel = "low";
				PlayerPrefs.SetString ("textureQuailityLevel", "low");
				QualitySettings.SetQualityLevel (2);
			} else {	
				settings.textureQuailityLevel = "normal";
				PlayerPrefs.SetString ("textureQuailityLevel", "normal");
				QualitySettings.SetQualityLevel (0);
			}
			settings.renderFog = "off";
			PlayerPrefs.SetString ("renderFog", "off");
		}
	}

	/// <summary>
	/// Rebuilds cameraRotateSpeed from the stored default times the user factor, then applies the
	/// level. low and veryLow both render at 75% of the reference size and raise the speed by 1.25;
	/// for example, 1920x1080 becomes 1440x810 and 0.275 becomes 0.34375 with factor 1. An unknown
	/// level name changes neither the resolution nor the speed.
	/// </summary>
	public static void setScreenResolution () {
	
		int resW = 0;
		int resH = 0;

        cameraRotateSpeed = settings.defaultCameraSpeed;
        cameraRotateSpeed *= settings.cameraRotationSpeedFactor;

        switch (settings.screenResolutionLevel) {

			case "normal":
				Screen.SetResolution (settings.screenResolutionSizeDefault.width, settings.screenResolutionSizeDefault.height, true); 
				// normal keeps the speed set above.
				break;

			case "low":
				resW = (int)(settings.screenResolutionSizeDefault.width* 0.75f);
				resH = (int)(settings.screenResolutionSizeDefault.height* 0.75f);
				Screen.SetResolution (resW, resH, true);
				cameraRotateSpeed *= 1.25f;
				break;

			case "veryLow":

				resW = (int)(settings.screenResolutionSizeDefault.width* 0.75f);
				resH = (int)(settings.screenResolutionSizeDefault.height* 0.75f);

				Screen.SetResolution (resW, resH, true);

				cameraRotateSpeed *= 1.25f;
                break;

		}

	}

}
