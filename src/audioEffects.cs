using UnityEngine;

/// <summary>
/// Plays the scene's sound effects by number through its AudioSource.
/// </summary>
public class audioEffects : MonoBehaviour {

	static audioEffects instance;
	public AudioClip[] clips;
	AudioSource source;

	void Awake () {

		instance = this;
		source = GetComponent<AudioSource> ();

	}

	/// <summary>
	/// Plays clip number at volume; nothing while sound effects are muted.
	/// </summary>
	public static void effectOn (int number, float volume) {

		if (!globalManager.isAudioEffectsMute) {
			instance.source.PlayOneShot (instance.clips [number], volume);
		}

	}

}
