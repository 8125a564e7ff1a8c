// Stand-in for the Unity engine's assets, rendering, sound, animation and settings API that the
// game calls (Mesh, Material, Sprite, AudioClip, renderers, Camera, Light, AudioSource, Animator,
// RenderSettings, QualitySettings, Screen, Application, Input, PlayerPrefs); art is blank named
// placeholders and nothing is drawn. Not the engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object { public Mesh (string name) { this.name = name; } }
	public class Material : Object { public Material (string name) { this.name = name; } }
	public class Sprite : Object { public Sprite (string name) { this.name = name; } }
	public class AudioClip : Object { public AudioClip (string name) { this.name = name; } }
	public class ParticleSystem : Component { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get { return engineHost.active<Camera> ().FirstOrDefault (c => c.tag == "MainCamera" && c.enabled); }
		}
	}

	public class Light : Behaviour { public Color color = Color.white; }

	public class AudioSource : Behaviour
	{
		/// <summary>Prints "sound CLIP VOLUME".</summary>
		public void PlayOneShot (AudioClip clip, float volumeScale) {
			Console.WriteLine ("sound " + clip.name + " " + volumeScale.ToString (CultureInfo.InvariantCulture));
		}
	}

	/// <summary>Bool parameters and states; a clip bound to a bool may send a named message to its
	/// object when it ends.</summary>
	public class Animator : Behaviour
	{
		struct clip { public string boolName, eventName; public float length, played; }
		List<string> onBools = new List<string> ();
		List<clip> clips = new List<clip> ();

		/// <summary>Host side: a clip of length seconds that plays while boolName is true and sends
		/// eventName to the object when it ends.</summary>
		public void addClip (string boolName, float length, string eventName) {
			clips.Add (new clip { boolName = boolName, eventName = eventName, length = length, played = -1 });
		}

		public bool GetBool (string name) { return onBools.Contains (name); }
		public void SetBool (string name, bool value) {
			if (value == GetBool (name)) return;
			if (value) onBools.Add (name); else onBools.Remove (name);
			for (int i = 0; i < clips.Count; i++)
				if (clips [i].boolName == name) { clip c = clips [i]; c.played = value ? 0 : -1; clips [i] = c; }
		}
		public void Play (string stateName) { }

		internal void step (float deltaTime) {
			for (int i = 0; i < clips.Count; i++) {
				clip c = clips [i];
				if (c.played < 0 || c.played >= c.length) continue;
				c.played += deltaTime;
				clips [i] = c;
				if (c.played >= c.length) gameObject.SendMessage (c.eventName);
			}
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static Material skybox;
	}

	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel (int index) { level = index; }
		public static int GetQualityLevel () { return level; }
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static void SetResolution (int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Application { public static int targetFrameRate; }
	public static class Input { public static bool multiTouchEnabled; }

	/// <summary>Saved in a text file, one "type key=value" line each: the path in the environment
	/// variable PLAYERPREFS, else ./playerprefs.txt.</summary>
	public static class PlayerPrefs
	{
		static string loadedPath;
		static SortedDictionary<string, string[]> values;

		static string path { get { return Environment.GetEnvironmentVariable ("PLAYERPREFS") ?? "playerprefs.txt"; } }

		/// <summary>Key to { type, value }, read again when the path changes.</summary>
		static SortedDictionary<string, string[]> data {
			get {
				if (loadedPath != path) {
					loadedPath = path;
					values = new SortedDictionary<string, string[]> ();
					if (File.Exists (path))
						foreach (string line in File.ReadAllLines (path)) {
							string[] typeAndRest = line.Split (new [] { ' ' }, 2), keyAndValue = typeAndRest.Last ().Split (new [] { '=' }, 2);
							if (typeAndRest.Length == 2 && keyAndValue.Length == 2) values [keyAndValue [0]] = new [] { typeAndRest [0], keyAndValue [1] };
						}
				}
				return values;
			}
		}

		static string get (string key, string type) {
			string[] v;
			return data.TryGetValue (key, out v) && v [0] == type ? v [1] : null;
		}

		static void set (string key, string type, string value) {
			data [key] = new [] { type, value };
			File.WriteAllLines (path, data.Select (p => p.Value [0] + " " + p.Key + "=" + p.Value [1]));
		}

		public static int GetInt (string key, int defaultValue = 0) { string v = get (key, "int"); return v == null ? defaultValue : int.Parse (v, CultureInfo.InvariantCulture); }
		public static float GetFloat (string key, float defaultValue = 0) { string v = get (key, "float"); return v == null ? defaultValue : float.Parse (v, CultureInfo.InvariantCulture); }
		public static string GetString (string key, string defaultValue = "") { return get (key, "string") ?? defaultValue; }
		public static void SetInt (string key, int value) { set (key, "int", value.ToString (CultureInfo.InvariantCulture)); }
		public static void SetFloat (string key, float value) { set (key, "float", value.ToString ("R", CultureInfo.InvariantCulture)); }
		public static void SetString (string key, string value) { set (key, "string", value); }
		/// <summary>Host side: every saved key with its value.</summary>
		public static IEnumerable<string> lines { get { return data.Select (p => p.Key + "=" + p.Value [1]); } }
	}
}
