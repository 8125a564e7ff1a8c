using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps its state in statics and the engine stand-in in one scene, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Runs the start (play) in this process the way a new run of it would go, and reads what it
/// shows.
/// </summary>
static class session {

	/// <summary>A save that keeps the first-run setup from changing the settings and uses the
	/// joystick controls.</summary>
	public const string joysticks = "int firstGameSetting=1\nint standardControl=0\n";
	/// <summary>From the level's start to the floor flip point, then the flip set up there.</summary>
	public static readonly string[] toFlipPoint = { "drag joystickMove 1 0", "wait 1.5", "up joystickMove", "tap setFlipBut", "wait 0.1" };
	/// <summary>Prepare, jump, first trick and out at times that land upright.</summary>
	public static readonly string[] flipTaps = { "tap bigBut", "wait 0.8", "tap bigBut", "wait 0.2", "tap bigBut", "wait 0.5", "tap bigBut", "wait 3" };

	static StringWriter output = new StringWriter ();
	public static string prefsFile;

	/// <summary>Starts as "play SCENE" in a new process would, on a save holding these lines.</summary>
	public static void start (string scene, string prefs = "", bool free = false, int width = 1920, int height = 1080) {

		foreach (Type t in typeof (levelManager).Assembly.GetTypes ())
			foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue (null, f.FieldType.IsValueType ? Activator.CreateInstance (f.FieldType) : null);
		Time.timeScale = 1f;
		typeof (Time).GetField ("now", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, 0f);
		typeof (engineHost).GetField ("fixedLag", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, 0f);
		Physics.gravity = new Vector3 (0, -9.81f, 0);
		Social.Active = null;
		prefsFile = Path.GetTempFileName ();
		File.WriteAllText (prefsFile, prefs);
		Environment.SetEnvironmentVariable ("PLAYERPREFS", prefsFile);
		engineHost.errors.Clear ();
		Console.SetOut (output);
		program.start (scene, free, width, height);

	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	public static string run (params string[] commands) {

		return printed (() => { foreach (string c in commands) program.command (c); });

	}

	/// <summary>Calls it; returns what it printed.</summary>
	public static string printed (Action call) {

		int mark = output.GetStringBuilder ().Length;
		call ();
		Assert.Empty (engineHost.errors);
		return output.ToString ().Substring (mark);

	}

	public static GameObject find (string name) { return GameObject.Find (name); }
	public static string text (string name) { return find (name).GetComponent<Text> ().text; }
	public static string sprite (string name) { return find (name).GetComponent<Image> ().sprite.name; }
	public static string saved (string key) { return PlayerPrefs.lines.FirstOrDefault (l => l.StartsWith (key + "="))?.Substring (key.Length + 1); }
	public static levelManager level { get { return levelManager.currentLevelManager; } }

}
