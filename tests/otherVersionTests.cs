/*
 * Attaches jumpHelper and flipRecorder by hand to a running level and drives them through their
 * own calls and the session's frame clock. The first test fills in every reference the helper
 * reads. It then moves the helper on with waits and setHelpStep(0) calls, checking the step, the
 * time scale, the button sprite and which buttons exist. The second records poses and sound cues,
 * plays them onto a second hero copy and compares each frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>jumpHelper and flipRecorder come from another version: no scene has them, so they
/// are put on the level scene as play builds it and driven through their own calls.</summary>
public class otherVersionTests {

	/// <summary>
	/// The Image is needed because the test later reads it through GetComponent&lt;Image&gt; on the
	/// fill and the help button.
	/// </summary>
	static GameObject ui (string name) { return new GameObject (name, typeof (RectTransform), typeof (Image)); }

	[Fact]
	public void jumpHelperWalksItsSteps () {

		// Free mode: the level's timer would tick every frame while jumpHelper holds the time scale at 0.
		session.start ("level", "int firstGameSetting=1\n", free: true);
		// The short wait lets the level run its first frames before the helper is added.
		session.run ("wait 0.1");
		jumpHelper helper = session.level.gameObject.AddComponent<jumpHelper> ();
		helper.jumpHelperPage = ui ("jumpHelperPage");
		helper.jumpHelperPage.SetActive (false);
		helper.jumpHelperPageAnimator = helper.jumpHelperPage.AddComponent<Animator> ();
		helper.horizontalFillImage = ui ("fill").GetComponent<Image> ();
		helper.horizontalStartColor = Color.white;
		helper.horizontalFailColor = new Color (1, 0, 0);
		helper.localCameraController = Camera.main.GetComponent<cameraController> ();
		// At step 2 the test expects helpParts[1] active and helpParts[0] inactive.
		helper.helpParts = Enumerable.Range (0, 9).Select (i => new GameObject ("helpPart" + i)).ToArray ();
		helper.helpButton = ui ("helpButton");
		helper.helpButtonDopImg = new GameObject ("helpButtonDopImg");
		// The sprites are named help0 to help3, so the button sprite's name shows which one the
		// helper chose at each step.
		helper.buttonSprites = Enumerable.Range (0, 4).Select (i => new Sprite ("help" + i)).ToArray ();
		// GameObject.Find returns only active objects, so this inactive button is found from step
		// 17 and not after step 20.
		GameObject mainButton = ui ("firstTrickMainBut");
		mainButton.SetActive (false);
		session.level.firstTrickMainBut = mainButton.AddComponent<gameButton> ();
		session.level.firstTrickMainBut.targetImages = new targetGraphicsStruct[0];

		session.run ("wait 2.5");
		Assert.Equal (2, helper.helpStep);
		Assert.True (helper.jumpHelperPage.activeSelf && helper.helpParts [1].activeSelf && !helper.helpParts [0].activeSelf);
		Assert.NotNull (session.find ("joystickStandard"));
		// With the fill full, the 16.5 s wait is expected to reach step 4 with the camera at
		// rotation (20, 90).
		helper.horizontalFillImage.fillAmount = 1;
		session.run ("wait 16.5");
		Assert.Equal (4, helper.helpStep);
		Assert.Equal (new Vector2 (20, 90), new Vector2 (helper.localCameraController._rotX, helper.localCameraController._rotY));
		// Each call moves one step, and the expected sprite follows it: steps 5, 7 and 9 show
		// help1, steps 6, 8 and 10 show help0, step 11 shows help2 and step 12 shows help3.
		for (int step = 5; step <= 12; step++) {
			helper.setHelpStep (0);
			Assert.Equal (step, helper.helpStep);
			Assert.Equal (step == 11 ? "help2" : step == 12 ? "help3" : step % 2 == 1 ? "help1" : "help0", helper.helpButton.GetComponent<Image> ().sprite.name);
		}
		Assert.Null (session.find ("bigBut"));
		// bigBut appears only after this wait takes the helper from 12 to 13.
		session.run ("wait 1.2");
		Assert.Equal (13, helper.helpStep);
		Assert.NotNull (session.find ("bigBut"));

		helper.setHelpStep (0);
		session.run ("wait 1.2");
		helper.setHelpStep (0);
		Assert.Equal (13, helper.helpStep);
		// After this sequence the helper stays at 13 with the fill set to horizontalFailColor at
		// about half.
		Assert.Equal (new Color (1, 0, 0), helper.horizontalFillImage.color);
		Assert.InRange (helper.horizontalFillImage.fillAmount, 0.49f, 0.51f);
		helper.setHelpStep (0);
		session.run ("wait 2.5");
		Assert.Equal (new [] { 15f, 0f, 1f }, new [] { helper.helpStep, Time.timeScale, helper.horizontalFillImage.fillAmount });
		// The time scale is back to 1 at once, before any frame runs.
		helper.setHelpStep (0);
		Assert.Equal (1f, Time.timeScale);
		session.run ("wait 0.7");
		Assert.Equal (new [] { 17f, 0f }, new [] { helper.helpStep, Time.timeScale });
		Assert.NotNull (session.find ("firstTrickMainBut"));
		helper.setHelpStep (0);
		session.run ("wait 0.5");
		helper.setHelpStep (0);
		Assert.Equal (new Color (1, 0, 0), helper.horizontalFillImage.color);
		helper.setHelpStep (0);
		session.run ("wait 0.9");
		Assert.Equal (new [] { 19f, 0f }, new [] { helper.helpStep, Time.timeScale });
		helper.setHelpStep (0);
		Assert.Equal (new [] { 20f, 1f }, new [] { helper.helpStep, Time.timeScale });
		Assert.Null (session.find ("firstTrickMainBut"));

		// resetHelper returns to step 13 with the help3 sprite. After completeTutorial the scene
		// is still level at 2.9 s and is menu by 3.1 s.
		helper.resetHelper ();
		Assert.Equal (13, helper.helpStep);
		Assert.Equal ("help3", helper.helpButton.GetComponent<Image> ().sprite.name);
		helper.completeTutorial ();
		session.run ("wait 2.9");
		Assert.Equal ("level", SceneManager.GetActiveScene ().name);
		session.run ("wait 0.2");
		Assert.Equal ("menu", SceneManager.GetActiveScene ().name);

	}

	[Fact]
	public void flipRecorderRecordsAndPlaysBackPosesAndSoundCues () {

		session.start ("level", "int firstGameSetting=1\n");
		session.run ("wait 0.1");
		flipRecorder recorder = new GameObject ("flipRecorder").AddComponent<flipRecorder> ();
		// One instance is recorded and the other only shows the playback.
		Transform[] hero = Object.Instantiate (session.level.flipHero).GetComponent<flipController> ().transformPart;
		Transform[] shown = Object.Instantiate (session.level.flipHero).GetComponent<flipController> ().transformPart;
		recorder.record (hero);
		for (int tick = 0; tick < 20; tick++) {
			hero [1].position = new Vector3 (tick, 0, 0);
			hero [2].rotation = Quaternion.Euler (0, 0, tick);
			// Twelve identical cues are recorded on one frame, and the printed count below expects
			// ten of them.
			if (tick == 5)
				for (int cue = 0; cue < 12; cue++) recorder.recordAudioEffect (5, 0.5f);
			engineHost.frame (0.02f);
		}
		recorder.stopRecording ();
		string played = session.printed (() => {
			recorder.showRecordedFlip (shown);
			// Playback puts frame 0 on at once, and each 0.02 s frame moves one recorded frame on,
			// so x equals tick.
			Assert.Equal (0, shown [1].position.x);
			for (int tick = 1; tick < 20; tick++) {
				engineHost.frame (0.02f);
				Assert.Equal (tick, shown [1].position.x);
				Assert.Equal (tick, shown [2].eulerAngles.z, 3);
			}
		});
		// Splitting on the cue text counts its occurrences as the number of pieces minus one.
		Assert.Equal (10, played.Split ("sound tap 0.5").Length - 1);
		Assert.Null (session.find ("replayBut"));
		// One frame past the last recorded frame ends playback and shows replayBut.
		engineHost.frame (0.02f);
		Assert.False (recorder.isShow);
		Assert.NotNull (session.find ("replayBut"));

		// With resizeFrames on, playback of 100 recorded frames starts at frame 60 and ends at 99,
		// 39 frames later.
		recorder.resizeFrames = true;
		recorder.record (hero);
		for (int tick = 0; tick < 100; tick++) {
			hero [1].position = new Vector3 (tick, 0, 0);
			if (tick == 10 || tick == 70 || tick == 90) recorder.recordAudioEffect (5, tick / 100f);
			engineHost.frame (0.02f);
		}
		recorder.stopRecording ();
		recorder.showRecordedFlip (shown);
		Assert.Equal (60, shown [1].position.x);
		string heard = "";
		for (int tick = 0; tick < 39; tick++) {
			string sound = session.printed (() => engineHost.frame (0.02f)).Trim ();
			// Printing the x position beside each sound shows which recorded frame the cue played
			// on.
			if (sound != "") heard += shown [1].position.x + ": " + sound + "; ";
		}
		// Cues keep their frames through the window's shifts; the one before the window is gone.
		Assert.Equal ("70: sound tap 0.7; 90: sound tap 0.9; ", heard);
		Assert.Equal (99, shown [1].position.x);

	}

}
