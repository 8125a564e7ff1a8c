/*
 * Publishes this component's normalMode settings through a static reference that is cleared on
 * disable.
 */
using UnityEngine;

public class levelSettings : MonoBehaviour {

	public static levelSettings levelSettingsHelper;

	public normalModeSettings normalMode;	

	void Awake () {
	
		levelSettingsHelper=this;

	}

	void OnDisable () {

		levelSettingsHelper=null;

	}
		
}
