using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the last flip or fall in the texts of its first three children.
/// </summary>
public class flipInfoNotificationPanel : MonoBehaviour {

	public void setInfo (string title, string height, string score) {

		transform.GetChild (0).GetComponent<Text> ().text = title;
		transform.GetChild (1).GetComponent<Text> ().text = height;
		transform.GetChild (2).GetComponent<Text> ().text = score;

	}

	/// <summary>
	/// levelManager.pauseOff recognises a fall notice by the "Fall" title.
	/// </summary>
	public void setFallInfo (string time) {

		setInfo ("Fall", time, "");

	}

}
