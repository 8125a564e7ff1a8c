using UnityEngine;

public class deviceOptimizer : MonoBehaviour {

	/// <summary>
	/// 2 for the long phones (height/width between 0.44 and 0.48, such as 1080×2340), the shape
	/// that globalManager also gives a slower camera; 0 for any other screen.
	/// </summary>
	public static int deviceType;

	void Awake () {

		float ratio = (float)Screen.height / Screen.width;
		deviceType = ratio < 0.48f && ratio > 0.44f ? 2 : 0;

	}

}
