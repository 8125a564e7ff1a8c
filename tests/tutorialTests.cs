/*
 * Plays the tutorial scene by commands and checks its progress and page after each input. It goes
 * through twice, retrying once and then leaving to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class tutorialTests {

	/// <summary>
	/// session.find sees only active objects, so this also checks that the page is shown.
	/// </summary>
	static void at (int progress, int page) {

		Assert.Equal (progress, session.level.tutorialManagerLocal.tutorialProgress);
		Assert.NotNull (session.find ("tutorialPage" + page));

	}

	/// <summary>Gives each page the input it asks for, from a new start to page 10.</summary>
	static void throughTheTutorial () {

		session.run ("wait 3.2");
		at (1, 1);
		// (0.894, 0.447) is (2, 1) scaled to length 1.
		session.run ("drag joystickStandard 0.894 0.447", "wait 29", "up joystickStandard", "wait 2.5");
		at (3, 3);
		Assert.Equal (new Vector2 (20, 90), new Vector2 (Camera.main.GetComponent<cameraController> ()._rotX, Camera.main.GetComponent<cameraController> ()._rotY));
		string[] runs = { "1", "1.4", "1.4" };
		// Each held run moves progress by 4: page 4 at 5, 9 and 13, then page 3 at 7, 11 and 15,
		// with the hero at y -38.2.
		for (int point = 0; point < 3; point++) {
			session.run ("down bigBut", "wait " + runs [point], "up bigBut");
			at (5 + 4 * point, 4);
			session.run ("tap jumpBut", "wait 0.3");
			at (7 + 4 * point, 3);
			Assert.Equal (-38.2f, session.find ("currentMoveHero").transform.position.y, 2);
		}
		session.run ("down bigBut", "wait 1.45", "up bigBut");
		at (17, 5);
		session.run ("tap setFlipBut", "wait 2");
		at (20, 6);
		Assert.Equal (new Vector2 (35, 40), new Vector2 (Camera.main.GetComponent<cameraController> ()._rotX, Camera.main.GetComponent<cameraController> ()._rotY));
		// The waiting steps 23, 26 and 29 give pages 7, 8 and 9 through (waiting - 2) / 3. At each
		// one the pelvis stays still for a second and flipController is off.
		foreach (int waiting in new [] { 23, 26, 29 }) {
			session.run ("tap bigBut", "wait " + (waiting == 23 ? 3 : 1.5));
			at (waiting, (waiting - 2) / 3);
			Vector3 pelvis = session.find ("pelvis").transform.position;
			session.run ("wait 1");
			Assert.Equal (pelvis, session.find ("pelvis").transform.position);
			Assert.False (session.find ("flipHero(Clone)").GetComponent<flipController> ().enabled);
		}
		session.run ("tap bigBut", "wait 2");
		Assert.Equal ("Flip", session.text ("flipTitle"));
		session.run ("wait 3");
		at (32, 10);
		Assert.True (Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur> ().enabled);
		Assert.Equal (0.8f, session.find ("slowTransition").GetComponent<Image> ().color.a);

	}

	[Fact]
	public void tutorialGoesThroughEveryStepThenRetriesOrLeaves () {

		session.start ("tutorial");
		throughTheTutorial ();
		// Retrying reloads the tutorial scene, so the full walk through must work again from the
		// first page.
		session.run ("tap retryBut", "wait 0.5");
		Assert.Equal ("tutorial", SceneManager.GetActiveScene ().name);
		throughTheTutorial ();
		session.run ("tap leaveBut", "wait 0.5");
		Assert.Equal ("menu", SceneManager.GetActiveScene ().name);
		Assert.NotNull (session.find ("menuCanvas"));

	}

}
