/*
 * Runs one scene from a script. Main reads the scene and options, start loads the scene through
 * engineHost with scenes.build as the builder, and each later standard-input line goes to command
 * until input ends or quit. Presses reach engineHost.pointer with code 0 and releases with code 1.
 * Held drags are resent with code 2 on every frame of a wait, and the pressed and held maps carry
 * that state between commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The start: does the host's part for the game's scripts. Usage:
/// play SCENE [--free] [--screen WxH], SCENE one of menu, level, tutorial; then commands on
/// standard input, one a line: wait S, down NAME, up NAME, tap NAME, drag NAME X Y, show [NAME],
/// prefs, quit.
/// </summary>
public static class program {

	const float frameTime = 1f / 60f;
	static Dictionary<string, GameObject> pressed = new Dictionary<string, GameObject> ();
	/// <summary>
	/// Every key here is also in pressed, because only drag adds one and release removes from both
	/// maps, so the wait loop's pressed lookup cannot miss.
	/// </summary>
	static Dictionary<string, Vector2> held = new Dictionary<string, Vector2> ();

	public static int Main (string[] args) {

		if (args.Length == 0 || args [0].StartsWith ("-")) {
			Console.Error.WriteLine ("usage: play menu|level|tutorial [--free] [--screen WxH]");
			return 2;
		}
		int screen = Array.IndexOf (args, "--screen");
		// A --screen with no following word falls back to 1920x1080; --screen 1280x720 gives width
		// 1280 and height 720.
		string[] size = (screen >= 0 && screen + 1 < args.Length ? args [screen + 1] : "1920x1080").Split ('x');
		start (args [0], args.Contains ("--free"), int.Parse (size [0]), int.Parse (size [1]));
		string line;
		while ((line = Console.ReadLine ()) != null && command (line)) { }
		return 0;

	}

	/// <summary>Sets the screen and the level mode the menu would have chosen, then loads the scene.</summary>
	public static void start (string scene, bool free, int width, int height) {

		pressed.Clear ();
		held.Clear ();
		Screen.SetResolution (width, height, true);
		globalManager.selectedLevel.mode = free ? "free" : "normal";
		engineHost.builder = scenes.build;
		engineHost.loadScene (scene);

	}

	/// <summary>Runs one command; false after quit.</summary>
	public static bool command (string line) {

		// A null separator splits on any whitespace, and empty entries are dropped, so blank lines
		// do nothing.
		string[] w = line.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		switch (w [0]) {
		case "wait":
			// Seconds become rounded 60 Hz steps: wait 0.5 gives 30, wait 0.01 gives 1, and zero
			// or less gives none. Each step resends the held drags from a copy of held, then
			// advances one frame.
			for (int i = (int)Math.Round (number (w [1]) / frameTime); i > 0; i--) {
				foreach (KeyValuePair<string, Vector2> drag in held.ToArray ())
					engineHost.pointer (pressed [drag.Key], 2, drag.Value);
				engineHost.frame (frameTime);
			}
			break;
		case "down":
			press (w [1], 0, 0);
			break;
		case "up":
			release (w [1]);
			break;
		case "tap":
			if (press (w [1], 0, 0)) release (w [1]);
			break;
		case "drag":
			// Presses at the offset and keeps holding that same point: drag joystickMove 1 0 on
			// the 400-wide stick at (300, 300) presses and holds (500, 300).
			if (press (w [1], number (w [2]), number (w [3]))) held [w [1]] = point (pressed [w [1]], number (w [2]), number (w [3]));
			break;
		case "show":
			if (w.Length > 1) {
				// The rest of the line is rejoined so that names with spaces, such as Main Camera,
				// can be found.
				string target = string.Join (" ", w.Skip (1));
				GameObject o = GameObject.Find (target);
				if (o == null) Console.WriteLine ("no active " + target);
				else show (o.transform, 0);
			} else {
				Console.WriteLine ("render fog=" + (RenderSettings.fog ? "on" : "off") + " skybox=" + name (RenderSettings.skybox) + " fogColor=" + RenderSettings.fogColor + " screen=" + Screen.width + "x" + Screen.height);
				foreach (GameObject o in engineHost.all.Where (o => o.transform.parent == null && o.activeSelf).ToArray ()) show (o.transform, 0);
			}
			break;
		case "prefs":
			foreach (string p in PlayerPrefs.lines) Console.WriteLine (p);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine ("unknown command " + w [0]);
			break;
		}
		return true;

	}

	static float number (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }
	static string name (UnityEngine.Object o) { return o == null ? "none" : o.name; }

	static Vector2 point (GameObject o, float x, float y) {

		// x and y count half sizes from the centre, so -1 and 1 reach the edges: a 160-wide button
		// at x 1500 with x 1 gives 1580.
		RectTransform rect = (RectTransform)o.transform;
		return new Vector2 (rect.position.x + x * rect.sizeDelta.x / 2, rect.position.y + y * rect.sizeDelta.y / 2);

	}

	static bool press (string target, float x, float y) {

		GameObject o = GameObject.Find (target);
		// Fails for a missing or non-UI object, or when engineHost.pointer returns false; a second
		// press on a name replaces its stored object.
		if (o == null || !(o.transform is RectTransform) || !engineHost.pointer (o, 0, point (o, x, y))) {
			Console.WriteLine ("no press on " + target);
			return false;
		}
		pressed [target] = o;
		return true;

	}

	static void release (string target) {

		GameObject o;
		if (!pressed.TryGetValue (target, out o)) return;
		pressed.Remove (target);
		held.Remove (target);
		// The release goes to the object's centre, not to the point a drag held.
		engineHost.pointer (o, 1, point (o, 0, 0));

	}

	static void show (Transform t, int depth) {

		GameObject o = t.gameObject;
		string line = new string (' ', depth * 2) + o.name + " pos=" + t.position + " rot=" + t.eulerAngles;
		foreach (Component c in components (o)) {
			if (c is Text) line += " text=\"" + ((Text)c).text + "\"";
			if (c is Image) line += " sprite=" + name (((Image)c).sprite) + (((Image)c).fillAmount < 1 ? " fill=" + Mathf.Clamp01 (((Image)c).fillAmount).ToString ("0.00", CultureInfo.InvariantCulture) : "") + " color=" + ((Image)c).color;
			if (c is Light) line += " light=" + ((Light)c).color;
			if (c is SkinnedMeshRenderer) line += " mesh=" + name (((SkinnedMeshRenderer)c).sharedMesh);
			// A SkinnedMeshRenderer is also a Renderer, so it gets both mesh= and material=.
			if (c is Renderer) line += " material=" + name (((Renderer)c).material) + (((Renderer)c).enabled ? "" : " hidden");
			if (c is CanvasScaler) line += " reference=" + ((CanvasScaler)c).referenceResolution;
			if (c is Blur && ((Blur)c).enabled) line += " blur";
			if (c is buttonpro && !((buttonpro)c).Active) line += " inactive";
		}
		Console.WriteLine (line);
		// Only children that are active themselves are walked, so an inactive object hides its
		// whole subtree.
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild (i).gameObject.activeSelf) show (t.GetChild (i), depth + 1);

	}

	static IEnumerable<Component> components (GameObject o) {

		return new Component[] { o.GetComponent<Text> (), o.GetComponent<Image> (), o.GetComponent<Light> (), o.GetComponent<Renderer> (), o.GetComponent<CanvasScaler> (), o.GetComponent<Blur> (), o.GetComponent<buttonpro> () }.Where (c => c != null);

	}

}
