/*
 * Drives whole level sessions through scripted input lines and checks the flip mini-game from what
 * they leave behind. The script lines are tap, down, up, drag with stick offsets, and wait with
 * seconds. Each case begins with session.start, given the level name and saved values as lines of
 * the form type name=value. The checks cover notice texts, score, combo, saved values, hero
 * positions and replay. session.run returns the text logged during its commands, and tests search
 * it for lines such as sound tap or no press on a button.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class flipTests {

	/// <summary>
	/// Reads the three lines of the notice shown after a flip or fall. These are the title, the
	/// second line (height, or time lost on a fall) and the points, which a fall leaves empty.
	/// </summary>
	static string[] notice () {

		return new [] { session.text ("flipTitle"), session.text ("flipHeight"), session.text ("flipScore") };

	}

	/// <summary>
	/// Allows 0.05 units of difference, because physics steps leave small errors; the failure
	/// message shows both vectors.
	/// </summary>
	static void near (Vector3 expected, Vector3 actual) {

		Assert.True ((expected - actual).magnitude < 0.05f, expected + " is not " + actual);

	}

	/// <summary>
	/// Runs left for 1.5 seconds, releases the stick and taps setFlipBut. In the bar test this
	/// leaves flipHero hanging at x = -10.
	/// </summary>
	static string[] bar = { "drag joystickMove -1 0", "wait 1.5", "up joystickMove", "tap setFlipBut", "wait 0.1" };

	/// <summary>
	/// Builds one tap bigBut line and one wait line per value, so taps (0.2, 4) gives tap bigBut,
	/// wait 0.2, tap bigBut, wait 4. Invariant culture keeps the decimal point from becoming a
	/// comma.
	/// </summary>
	static string[] taps (params double[] waits) {

		return waits.SelectMany (w => new [] { "tap bigBut", "wait " + w.ToString (System.Globalization.CultureInfo.InvariantCulture) }).ToArray ();

	}

	[Fact]
	public void tapsFlipLandAndScoreWithComboThenTheRunnerGoesOn () {

		session.start ("level", session.joysticks);
		session.run (session.toFlipPoint);
		// A second tap a few frames into the sit-down is not taken.
		Assert.DoesNotContain ("sound tap", session.run ("tap bigBut", "wait 0.05", "tap bigBut", "wait 0.75"));
		session.run (session.flipTaps.Skip (2).Take (5).ToArray ());
		// The "out" press locks the big button when it is released.
		Assert.Contains ("no press on bigBut", session.run ("tap bigBut", "wait 3"));
		Assert.Equal (new [] { "Flip", "Height 2.1", "+ 34" }, notice ());
		Assert.Equal ("34", session.text ("scoreText"));
		Assert.Equal (new [] { "1", "2.1" }, new [] { session.saved ("jumps"), session.saved ("maximumHeight") });
		// After landing, the flip hero is gone and a running hero stands at the end of the flip.
		Assert.Null (session.find ("flipHero(Clone)"));
		near (new Vector3 (9.31f, 2.35f, 0), session.find ("moveHero(Clone)").transform.position);

		session.run ("tap setFlipBut", "wait 0.1");
		session.run (session.flipTaps);
		// The second identical flip scores 37 and raises the combo to 2. The score text 71 is 34 +
		// 37.
		Assert.Equal (new [] { "Flip", "Height 2.1", "+ 37" }, notice ());
		Assert.Equal (new [] { "71", "Combo 2", "+ 20%" }, new [] { session.text ("scoreText"), session.text ("comboText"), session.text ("comboBonusText") });
		Vector3 landed = session.find ("moveHero(Clone)").transform.position;
		// Half a second of forward stick moves the runner more than 2 units along z, so running
		// resumes after a landing.
		session.run ("drag joystickMove 0 1", "wait 0.5");
		Assert.True (session.find ("moveHero(Clone)").transform.position.z > landed.z + 2);

	}

	[Fact]
	public void secondTrickAddsItsPoints () {

		// Unlocking trick 1 lets twoTrickBut pick a second trick for the flip.
		session.start ("level", session.joysticks + "int trickUnlocked1=1\n");
		session.run (session.toFlipPoint);
		session.run ("tap twoTrickBut");
		string icons = "";
		foreach (string wait in new [] { "0.8", "0.2", "0.7", "0.2" }) {
			session.run ("tap bigBut", "wait " + wait);
			icons += session.sprite ("bigButIcon") + " ";
		}
		// One icon is read after each tap. The added trick shows up between basicGroup and out.
		Assert.Equal ("flipForward basicGroup blansh out ", icons);
		session.run ("tap bigBut", "wait 3");
		// The same flip with a second trick scores 78 against 34 without it.
		Assert.Equal (new [] { "Flip", "Height 2.1", "+ 78" }, notice ());

	}

	[Fact]
	public void leaningTooLongFallsCostsTimeAndComboAndTheRunnerComesBack () {

		session.start ("level", session.joysticks);
		session.run (session.toFlipPoint);
		session.run (session.flipTaps);
		Vector3 stood = session.find ("moveHero(Clone)").transform.position;
		string before = session.text ("timerText");
		// Only one tap follows, so the hero leans until it falls.
		session.run ("tap setFlipBut", "wait 0.1", "tap bigBut", "wait 2.5");
		Assert.NotNull (session.find ("ragdoll"));
		// A fall shows the time lost in place of a height, and gives no points.
		Assert.Equal (new [] { "Fall", "- 0:15", "" }, notice ());
		Assert.Null (session.find ("comboPanel"));
		Assert.Equal (0, session.level.combo);
		Assert.Equal (new [] { "2", "1" }, new [] { session.saved ("jumps"), session.saved ("falls") });
		session.run ("wait 1.05");
		// The 0.1 + 2.5 + 1.05 s of waits come to 3.65 s of play, plus the 15 s penalty gives
		// 18.65 s. Whole-second texts therefore differ by 18 or 19.
		Assert.InRange (seconds (before) - seconds (session.text ("timerText")), 18, 19);
		// The runner is gone during the fall, then returns within 0.6 s where it stood before the
		// failed flip, and the ragdoll is removed.
		Assert.Null (session.find ("moveHero(Clone)"));
		session.run ("wait 0.6");
		near (stood, session.find ("moveHero(Clone)").transform.position);
		Assert.Null (session.find ("ragdoll"));

	}

	/// <summary>
	/// Turns m:ss timer text into seconds, so 0:54 gives 54. Text without a colon or with
	/// non-digits throws.
	/// </summary>
	static int seconds (string time) {

		string[] m = time.Split (':');
		return int.Parse (m [0]) * 60 + int.Parse (m [1]);

	}

	[Fact]
	public void landingWithoutOutOrAtAWrongAngleFalls () {

		// The first timing taps three times and the second four times, with a longer 1.0 s gap
		// before the last tap. Both must end in a fall.
		foreach (double[] waits in new [] { new [] { 0.8, 0.2, 4 }, new [] { 0.8, 0.2, 1.0, 3 } }) {
			session.start ("level", session.joysticks);
			session.run (session.toFlipPoint);
			Assert.Contains ("sound fall", session.run (taps (waits)));
			Assert.Equal ("Fall", session.text ("flipTitle"));
		}

	}

	[Fact]
	public void barFlipSwingsReleasesAndLands () {

		session.start ("level", session.joysticks);
		session.run (bar);
		// The hero hangs at the bar at x = -10, y = 4.5 - 1.183.
		near (new Vector3 (-10, 4.5f - 1.183f, 0), session.find ("flipHero(Clone)").transform.position);
		Assert.Equal ("bar", session.sprite ("sideIcon"));
		session.run ("tap bigBut", "wait 0.3");
		// With the default bar side the pelvis swings past x = -10.5 within 0.3 s. With barMoon it
		// swings the other way, past -9.5.
		Assert.True (session.find ("pelvis").transform.position.x < -10.5f);
		session.run ("wait 0.9");
		session.run (taps (0.2, 0.2, 4));
		Assert.Equal (new [] { "Flip", "Height 3.3", "+ 47" }, notice ());

		session.start ("level", session.joysticks);
		session.run (bar);
		session.run ("tap sideBut");
		Assert.Equal ("barMoon", session.sprite ("sideIcon"));
		session.run ("tap bigBut", "wait 0.3");
		Assert.True (session.find ("pelvis").transform.position.x > -9.5f);
		session.run ("wait 0.9");
		session.run (taps (0.2, 0.6, 4));
		Assert.Equal ("Flip", notice () [0]);

		session.start ("level", session.joysticks);
		session.run (bar);
		// The longer gaps of 1.0, 0.15 and 1.1 s from the bar give a double flip 4.5 high, saved
		// as one doubleFlips.
		session.run (taps (1.0, 0.15, 1.1, 4));
		Assert.Equal (new [] { "Double Flip", "Height 4.5", "+ 71" }, notice ());
		Assert.Equal ("1", session.saved ("doubleFlips"));

	}

	[Fact]
	public void timerCountsDownAndTheLevelEndSavesTheResult () {

		// Saved data: a best of 20 on level 0, 100 on level 1 and 5 coins. The run scores 34, so
		// the best becomes 34, coins become 6, and totalScore is 134 = 34 + 100.
		session.start ("level", session.joysticks + "int gameLevelBestScores0=20\nint gameLevelBestScores1=100\nint coinCount=5\n");
		session.run ("wait 0.1");
		Assert.Equal ("1:00", session.text ("timerText"));
		session.run ("wait 1");
		Assert.Equal ("0:59", session.text ("timerText"));
		session.run (session.toFlipPoint);
		session.run (session.flipTaps);
		Assert.Equal ("0:54", session.text ("timerText"));
		// With 54 s left, waiting 57 s carries the timer past 0:00 and ends the level.
		session.run ("wait 57");
		Assert.Equal (new [] { "34", "34", "+ 1" }, new [] { session.text ("endScore"), session.text ("endBest"), session.text ("endCoins") });
		Assert.NotNull (session.find ("newBest"));
		Assert.Equal ("0:00", session.level.timerText.text);
		Assert.True (Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur> ().enabled);
		Assert.Equal (new [] { "6", "1", "34", "134", "1" }, new [] { "coinCount", "totalCoinsReceived", "gameLevelBestScores0", "totalScore", "completedMathes" }.Select (session.saved));

	}

	[Fact]
	public void levelEndKeepsABetterBestAndFreeModeHasNoEnd () {

		session.start ("level", "int firstGameSetting=1\nint gameLevelBestScores0=20\n");
		session.run ("wait 64");
		// A run with no flip scores 0 and keeps the saved best of 20, with no newBest mark.
		// totalScore is not written, but completedMathes still becomes 1.
		Assert.Equal (new [] { "0", "20", "+ 0" }, new [] { session.text ("endScore"), session.text ("endBest"), session.text ("endCoins") });
		Assert.Null (session.find ("newBest"));
		Assert.Null (session.saved ("totalScore"));
		Assert.Equal ("1", session.saved ("completedMathes"));

		// In free mode 63 s pass with no end page and no completed match saved.
		session.start ("level", "int firstGameSetting=1\n", free: true);
		session.run ("wait 63");
		Assert.Null (session.find ("endPage"));
		Assert.Null (session.saved ("completedMathes"));

	}

	[Fact]
	public void pauseFreezesTheRunnerAndTimerAndContinueRestoresThem () {

		session.start ("level", session.joysticks);
		session.run ("drag joystickMove 0 1", "wait 0.5");
		Rigidbody body = session.find ("currentMoveHero").GetComponent<Rigidbody> ();
		Vector3 velocity = body.velocity;
		session.run ("tap pauseBut");
		Assert.NotNull (session.find ("pauseView"));
		Assert.True (Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur> ().enabled);
		Vector3 place = body.transform.position;
		string time = session.level.timerText.text;
		session.run ("wait 2");
		// During the pause, 2 s of waiting change neither the position nor the timer text.
		Assert.Equal (place, body.transform.position);
		Assert.Equal (time, session.level.timerText.text);
		session.run ("tap continueBut");
		Assert.Null (session.find ("endPage"));
		// Continue restores the velocity the body had before the pause and makes it non-kinematic
		// again.
		Assert.Equal (velocity, body.velocity);
		Assert.False (body.isKinematic);
		session.run ("wait 1.1");
		// 1.1 s later the timer is exactly one second lower, so it resumed from where it stopped.
		Assert.Equal (seconds (time) - 1, seconds (session.text ("timerText")));

	}

	[Fact]
	public void replayPlaysTheLastFlipAgainWithoutScoring () {

		session.start ("level", session.joysticks);
		session.run (session.toFlipPoint);
		session.run (session.flipTaps);
		string[] states = frameCaptureManager.frameCaptureManagerLocal.captureFrames.Select (f => f.state).Distinct ().ToArray ();
		// The recorded frames of a good flip pass through these states in this order.
		Assert.Equal (new [] { "touch", "prepare", "jump", "flip", "out", "success" }, states);
		session.run ("tap replayBut");
		foreach (string hidden in new [] { "replayBut", "pauseBut", "timerPanel", "scorePanel", "joystickMove", "moveHero(Clone)" })
			Assert.Null (session.find (hidden));
		near (new Vector3 (8.9f, 2.35f, 0), session.find ("flipHero(Clone)").transform.position);
		string replayed = session.run ("wait 5");
		// Splitting on sound tap gives one more piece than there are matches, so 4 pieces means 3
		// taps were replayed.
		Assert.Equal (3, replayed.Split ("sound tap").Length - 1);
		Assert.Contains ("sound landing", replayed);
		// A score still at 34 shows the replay adds no points.
		Assert.Equal ("34", session.text ("scoreText"));
		foreach (string back in new [] { "replayBut", "pauseBut", "timerPanel", "joystickMove", "moveHero(Clone)" })
			Assert.NotNull (session.find (back));

		session.run ("tap setFlipBut", "wait 0.1", "tap bigBut", "wait 2.5", "wait 2");
		// A failed flip is recorded too, and its last frame is in the fall state.
		Assert.Equal ("fall", frameCaptureManager.frameCaptureManagerLocal.captureFrames.Last ().state);
		string time = session.text ("timerText");
		replayed = session.run ("tap replayBut", "wait 5");
		Assert.Contains ("sound fall", replayed);
		// Over 5 s of replaying the fall, the timer moves by at most one second.
		Assert.InRange (seconds (time) - seconds (session.level.timerText.text), 0, 1);
		Assert.NotNull (session.find ("replayBut"));

	}

}
