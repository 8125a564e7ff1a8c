using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The page levelManager opens at the end of a level, with the values it sets first, or for a
/// pause when onPause is set.
/// </summary>
public class endPage : MonoBehaviour {

	public int localScore;
	public int levelBestScore;
	public int localCoinCount;
	public bool onPause;

	public GameObject resultView, pauseView, newBestMark;
	public Text scoreText, bestScoreText, coinText;

	void OnEnable () {

		pauseView.SetActive (onPause);
		resultView.SetActive (!onPause);
		scoreText.text = localScore.ToString ();
		bestScoreText.text = (localScore > levelBestScore ? localScore : levelBestScore).ToString ();
		coinText.text = "+ " + localCoinCount.ToString ();
		newBestMark.SetActive (localScore > levelBestScore);

	}

	// The pause view is only for the opening that asked for it.
	void OnDisable () {

		onPause = false;

	}

}
