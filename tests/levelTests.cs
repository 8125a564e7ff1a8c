/*
 * Starts the level with chosen saved values and screen sizes, then checks its set-up and controls.
 * The checks cover clothing and body meshes picked from the saved cloth indexes, canvas scaling,
 * fog and weather, and which controls appear in normal and free mode. They also cover the eight
 * running zones of the move stick, camera turning and its inversion, the jump point, the flip
 * set-up buttons and the press tint of buttonpro. Objects are found by name through session.find,
 * and values are read from fields the level exposes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class levelTests {

	[Fact]
	public void levelStartDressesTheHeroAndLaysOutTheControls () {

		session.start ("level", "int firstGameSetting=1\nint topClothSelectedIndex=1\nint bottomClothSelectedIndex=1\nint footClothSelectedIndex=2\nstring renderFog=off\n", width: 2340, height: 1080);
		session.run ("wait 0.1");
		Assert.Equal ("bodyBigBig", session.find ("currentMoveHero").transform.GetChild (0).GetComponent<SkinnedMeshRenderer> ().sharedMesh.name);
		// Cloth indexes 1, 1 and 2 pick topMesh1, bottomMesh1 and footMesh2. With both top and
		// bottom set, the body mesh is bodyBigBig.
		Assert.Equal (new [] { "topMesh1", "bottomMesh1", "footMesh2" }, Enumerable.Range (1, 3).Select (i => session.find ("currentMoveHero").transform.GetChild (i).GetComponent<SkinnedMeshRenderer> ().sharedMesh.name));
		Assert.Equal ("topMaterial1", session.level.tops [1].material.name);
		Assert.Equal ("bodyBigBig", session.level.bodys [2].sharedMesh.name);
		// On a 2340 x 1080 screen the scaler reference becomes 2200 x 1080. The second start,
		// given no size, gets 1920 x 1080.
		Assert.Equal (new Vector2 (2200, 1080), session.level.levelCanvasScaler.referenceResolution);
		Assert.False (RenderSettings.fog);
		// Whatever weather the level picks, the skybox and the water material must sit at the same
		// index of their lists.
		int weather = System.Array.FindIndex (new [] { "skyClear", "skyCloudy", "skyEvening" }, n => n == RenderSettings.skybox.name);
		Assert.Equal (weather, System.Array.FindIndex (new [] { "waterClear", "waterGrey", "waterEvening" }, n => n == session.find ("water").GetComponent<MeshRenderer> ().material.name));
		Assert.NotNull (session.find ("bigBut"));
		// This set-up shows the standard stick and bigBut without the move stick. With
		// session.joysticks in free mode, the move and camera sticks appear instead.
		Assert.NotNull (session.find ("joystickStandard"));
		Assert.Null (session.find ("joystickMove"));
		Assert.NotNull (session.find ("timerText"));

		session.start ("level", session.joysticks, free: true);
		session.run ("wait 0.1");
		Assert.True (RenderSettings.fog);
		Assert.Equal (new Vector2 (1920, 1080), session.level.levelCanvasScaler.referenceResolution);
		Assert.Null (session.find ("timerText"));
		Assert.Null (session.find ("scoreText"));
		Assert.Null (session.find ("bigBut"));
		Assert.Null (session.find ("joystickStandard"));
		Assert.NotNull (session.find ("joystickMove"));
		Assert.NotNull (session.find ("joystickCamera"));

	}

	[Fact]
	public void bodyMeshFollowsTopAndBottomClothTypes () {

		// Each row holds the top index, the bottom index and the expected body mesh. Index 0 gives
		// None for its part, so top 0 with bottom 1 gives bodyNoneBig.
		foreach (string[] c in new [] { new [] { "0", "1", "bodyNoneBig" }, new [] { "1", "0", "bodyBigNone" }, new [] { "0", "0", "bodyNoneNone" } }) {
			session.start ("level", "int topClothSelectedIndex=" + c [0] + "\nint bottomClothSelectedIndex=" + c [1] + "\n");
			session.run ("wait 0.1");
			Assert.Equal (c [2], session.level.bodys [1].sharedMesh.name);
		}

	}

	[Fact]
	public void sticksRunTheRunnerInEightZonesAndTurnTheCamera () {

		session.start ("level", session.joysticks + "int cameraInverted=0\n");
		session.run ("wait 0.1");
		string[] zones = { "front", "front_right", "right", "back_right", "back", "back_left", "left", "front_left" };
		// Each push is a stick x and y. Zone i must move the runner at i * 45 degrees, rounded to
		// whole degrees and measured from +z towards +x by Atan2 (x, z). For example, 0.7 0.7
		// moves equally along x and z, which is 45 degrees and front_right.
		string[] pushes = { "0 1", "0.7 0.7", "1 0", "0.7 -0.7", "0 -1", "-0.7 -0.7", "-1 0", "-0.7 0.7" };
		for (int i = 0; i < 8; i++) {
			session.run ("drag joystickMove " + pushes [i], "wait 0.1");
			Vector3 before = session.find ("currentMoveHero").transform.position;
			session.run ("wait 0.4");
			Vector3 moved = session.find ("currentMoveHero").transform.position - before;
			Assert.Equal (zones [i], session.find ("currentMoveHero").GetComponent<heroMoveController> ().moveDirection);
			Assert.Equal (i * 45, (System.Math.Atan2 (moved.x, moved.z) * 180 / System.Math.PI + 360) % 360, 0);
		}
		// Once the stick is released the runner stops within 0.1 s and then stays where it is.
		session.run ("up joystickMove", "wait 0.1");
		Vector3 stopped = session.find ("currentMoveHero").transform.position;
		session.run ("wait 0.5");
		Assert.Equal (stopped, session.find ("currentMoveHero").transform.position);

		cameraController view = Camera.main.GetComponent<cameraController> ();
		session.run ("drag joystickCamera 1 0", "wait 0.5", "up joystickCamera");
		// Half a second of full right on the camera stick sets _rotY to -8.25 (-30 * 0.275) with
		// cameraInverted 0, and +8.25 when inverted. The camera keeps a pitch of 20.
		Assert.Equal (-30 * 0.275f, view._rotY, 2);
		Assert.Equal (Quaternion.Euler (20, view._rotY, 0).eulerAngles, Camera.main.transform.eulerAngles);
		session.start ("level", session.joysticks + "int cameraInverted=1\n");
		session.run ("drag joystickCamera 1 0", "wait 0.5");
		Assert.Equal (30 * 0.275f, Camera.main.GetComponent<cameraController> ()._rotY, 2);

	}

	[Fact]
	public void jumpPointLetsTheRunnerOntoTheObstacle () {

		session.start ("level", "int firstGameSetting=1\n");
		// Holding bigBut for 1.5 s brings up jumpButStandard. Tapping it puts the runner on the
		// obstacle at (0, 3.85, 9.4), where it stays once the panel closes.
		session.run ("down bigBut", "wait 1.5", "up bigBut");
		Assert.NotNull (session.find ("jumpButStandard"));
		session.run ("tap jumpButStandard");
		Assert.Equal (new Vector3 (0, 3.85f, 9.4f), session.find ("currentMoveHero").transform.position);
		session.run ("wait 0.2");
		Assert.Null (session.find ("letJumpPanel"));
		Assert.Equal (new Vector3 (0, 3.85f, 9.4f), session.find ("currentMoveHero").transform.position);

	}

	/// <summary>
	/// Formats the flip hero's x and y to three decimals, then the side icon sprite and its z
	/// rotation, as in 8.900 2.350 side180 0.
	/// </summary>
	static string sideState () {

		Transform hero = session.find ("flipHero(Clone)").transform;
		return string.Format (System.Globalization.CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2} {3:0}", hero.position.x, hero.position.y, session.sprite ("sideIcon"), session.find ("sideIcon").transform.localEulerAngles.z);

	}

	[Fact]
	public void flipSetUpCyclesSidesRotationAndUnlockedTricks () {

		session.start ("level", session.joysticks);
		session.run (session.toFlipPoint);
		Assert.Null (session.find ("currentMoveHero"));
		Assert.Equal ("8.900 2.350 side180 0", sideState ());
		// Each sideBut tap moves to the next of four set-ups, and the fourth tap returns to the
		// starting one.
		string[] cycle = { "9.050 2.350 side0 0", "8.794 1.095 side180 180", "9.100 1.095 side0 180", "8.900 2.350 side180 0" };
		foreach (string state in cycle) {
			session.run ("tap sideBut", "wait 0.1");
			Assert.Equal (state, sideState ());
		}
		session.run ("tap rotateBut");
		Assert.Equal (new [] { "back", "flipBack" }, new [] { session.sprite ("rotateIcon"), session.sprite ("bigButIcon") });
		Assert.Equal ("back", session.level.currentFlipOptions.flipSide);
		// With no tricks unlocked, the first trick stays basicGroup and the second stays none.
		session.run ("tap firstTrickBut", "tap twoTrickBut");
		Assert.Equal ("basicGroup none", session.level.currentFlipOptions.firstTrick + " " + session.level.currentFlipOptions.twoTrick);

		session.start ("level", session.joysticks + "int trickUnlocked1=1\nint trickUnlocked2=1\nint trickUnlocked3=1\nint trickUnlocked4=1\n");
		session.run (session.toFlipPoint);
		string firsts = "", seconds = "";
		for (int i = 0; i < 5; i++) firsts += session.run ("tap firstTrickBut").Trim () + session.sprite ("firstTrickIcon") + " ";
		for (int i = 0; i < 5; i++) seconds += session.run ("tap twoTrickBut").Trim () + session.sprite ("twoTrickIcon") + " ";
		// Five taps go once round the unlocked first tricks and back to basicGroup. The second
		// trick list passes through none after pike and starts over.
		Assert.Equal ("blansh open pike twist basicGroup ", firsts);
		Assert.Equal ("blansh open pike none blansh ", seconds);
		// After the taps, flipController holds the same second trick the buttons chose.
		Assert.Equal ("blansh", session.find ("flipHero(Clone)").GetComponent<flipController> ().currentFlipOptions.twoTrick);

	}

	[Fact]
	public void buttonShowsPressColourAndIgnoresPressesWhenInactive () {

		session.start ("level", "int firstGameSetting=1\n");
		session.run ("down bigBut", "wait 0.5");
		// While bigBut is held it is tinted 0.6 grey and the runner moves forward. On release the
		// tint goes back to white and the runner stops.
		Assert.Equal (new Color (0.6f, 0.6f, 0.6f), session.find ("bigBut").GetComponent<Image> ().color);
		Assert.True (session.find ("currentMoveHero").transform.position.z > 2);
		session.run ("up bigBut");
		Vector3 released = session.find ("currentMoveHero").transform.position;
		session.run ("wait 0.5");
		Assert.Equal (Color.white, session.find ("bigBut").GetComponent<Image> ().color);
		Assert.Equal (released, session.find ("currentMoveHero").transform.position);

		// With Active false, a tap only logs no press and the pause page stays closed.
		session.find ("pauseBut").GetComponent<buttonpro> ().Active = false;
		Assert.Contains ("no press on pauseBut", session.run ("tap pauseBut"));
		Assert.Null (session.find ("endPage"));

	}

}
