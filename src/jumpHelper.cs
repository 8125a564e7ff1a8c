/*
 * Runs a step-by-step jump tutorial as a state machine keyed on helpStep. FixedUpdate advances the
 * timed steps (delays, fill bars, camera moves) only while dontUpdateStep is false. Steps that
 * wait for a press set that flag, and setHelpStep(0) then moves to the next step, clearing the
 * flag where a timed step follows. When a charge or flip completes, the game freezes with
 * Time.timeScale 0, and the next press restores the value captured in Start. completeTutorial ends
 * the sequence and loads the menu scene three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class jumpHelper : MonoBehaviour {
	public static jumpHelper instance;
	public GameObject jumpHelperPage;
	public Animator jumpHelperPageAnimator;
	public GameObject jumpButtonIcon, flipButtonIcon, skipBut;
	public Text helpText;
	public Image horizontalFillImage;
	public Color horizontalStartColor, horizontalFailColor;
	float startTimeScale;
	public cameraController localCameraController;
	public bool dontRight;
	Vector2 cameraTargetDirection;
	public GameObject[] helpParts;
	public GameObject helpButton, helpButtonDopImg;
	public Sprite[] buttonSprites;

	/// <summary>
	/// Lengths, in FixedUpdate ticks, of the charge bar (step 14) and the flip bar (step 18).
	/// fillAmount is timer divided by these, e.g. 60 of 120 gives 0.5.
	/// </summary>
	int maxPrepareJump = 120, maxFlipTime = 60;
	public int helpStep;
	int timer;
	/// <summary>
	/// When true, FixedUpdate skips every step, so the tutorial holds until setHelpStep is called.
	/// </summary>
	bool dontUpdateStep;
	Vector2 newCameraDirection;
	void Awake () {
		instance = this;
	}
	void Start () {
		startTimeScale = Time.timeScale;
	}
	/// <summary>
	/// Restarts at step 13 with the timed logic held and timer at 0, so the next setHelpStep(0)
	/// begins the charge bar again from empty.
	/// </summary>
	public void resetHelper () {
		jumpHelperPageAnimator.enabled = true;
		jumpHelperPageAnimator.Play ("pressButton");
		helpStep = 13;
		dontUpdateStep = true;
		timer = 0;
		if (helpStep < 17) {
			helpButton.GetComponent<Image> ().sprite = buttonSprites [3];
			helpButtonDopImg.SetActive (true);
		}
		horizontalFillImage.fillAmount = 0;
		dontRight = false;
	}
	/// <summary>
	/// Shows only helpParts[number], hides the rest, then hides helpButton. Callers that need the
	/// button re-enable it after this call, so the order of these calls matters.
	/// </summary>
	void enableHelpParts (int number) {
		for (int i = 0; i < helpParts.Length; i++) {
			if (i != number) {
				helpParts [i].SetActive (false);
			} else {
				helpParts [i].SetActive (true);
			}
		}
		helpButton.SetActive (false);
	}
	/// <summary>
	/// Handles a press for the current step; any number other than 0 only clears the fill bar.
	/// Steps 4 to 10 alternate help parts 3 and 2 with the matching button sprite and position
	/// before step 11 is reached.
	/// </summary>
	public void setHelpStep (int number) {
		horizontalFillImage.fillAmount = 0;
		if (number == 0) {
			switch (helpStep) {
			case 1:
				enableHelpParts (1);
				helpButton.SetActive (false);
				jumpHelperPageAnimator.enabled = true;
				jumpHelperPageAnimator.Play ("joystickAnim");
				helpStep = 2;
				horizontalFillImage.color = horizontalStartColor;
				levelManager.currentLevelManager.levelJoustickStandard.gameObject.SetActive (true);
				dontUpdateStep = false;
				break;
			case 4:
				helpStep = 5;
				enableHelpParts (3);
				helpButton.SetActive (true);
				helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-12.18f, 0);
				helpButton.GetComponent<Image> ().sprite = buttonSprites [1];
				break;
			case 5:
				helpStep = 6;
				enableHelpParts (2);
				helpButton.SetActive (true);
				helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-16.79f, 0);
				helpButton.GetComponent<Image> ().sprite = buttonSprites [0];
				break;
			case 6:
				helpStep = 7;
				enableHelpParts (3);
				helpButton.SetActive (true);
				helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-12.18f, 0);
				helpButton.GetComponent<Image> ().sprite = buttonSprites [1];
				break;
			case 7:
				helpStep = 8;
				enableHelpParts (2);
				helpButton.SetActive (true);
				helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-16.79f, 0);
				helpButton.GetComponent<Image> ().sprite = buttonSprites [0];
				break;
			case 8:
				helpStep = 9;
				enableHelpParts (3);
				helpButton.SetActive (true);
				helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-12.18f, 0);
				helpButton.GetComponent<Image> ().sprite = buttonSprites [1];
				break;
			case 9:
				helpStep = 10;
				enableHelpParts (2);
				helpButton.SetActive (true);
				helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-16.79f, 0);
				helpButton.GetComponent<Image> ().sprite = buttonSprites [0];
				break;
			case 10:
				helpStep = 11;
				enableHelpParts (4);
				helpButton.SetActive (true);
				helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-48.67f, 0);
				helpButton.GetComponent<Image> ().sprite = buttonSprites [2];
				break;
			case 11:
				helpStep = 12;
				enableHelpParts (5);
				levelManager.currentLevelManager.gameButtonBig.gameObject.SetActive (false);
				helpButton.SetActive (true);
				helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (89.7f, 0);
				helpButton.GetComponent<Image> ().sprite = buttonSprites [3];
				helpButtonDopImg.SetActive (true);
				cameraTargetDirection = new Vector2 (35, 40);
				dontUpdateStep = false;
				break;
			case 13:
				helpStep = 14;
				horizontalFillImage.color = horizontalStartColor;
				dontUpdateStep = false;
				break;
			// A second press before the 120 ticks finish counts as a failure: the step returns to
			// 13 and the bar turns the fail colour, frozen at its progress (timer 90 shows 0.75).
			// timer is not reset, so the next charge resumes from that point.
			case 14:
				helpStep = 13;
				horizontalFillImage.color = horizontalFailColor;
				horizontalFillImage.fillAmount = (float)timer / maxPrepareJump;
				dontRight = true;
				dontUpdateStep = true;
				break;
			// Release after a full charge: restores the time scale and lets step 16 run its
			// 30-tick pause.
			case 15:
				Time.timeScale = startTimeScale;
				helpStep = 16;
				dontUpdateStep = false;
				break;
			case 17:
				Time.timeScale = startTimeScale;
				helpStep = 18;
				dontUpdateStep = false;
				break;
			// helpStep goes back to 17, so the next press restarts the flip from where it
			// stopped.
			case 18:
				helpStep = 17;
				horizontalFillImage.color = horizontalFailColor;
				horizontalFillImage.fillAmount = (float)timer / maxFlipTime;
				dontRight = true;
				dontUpdateStep = true;
				break;
			case 19:
				Time.timeScale = startTimeScale;
				helpStep = 20;
				levelManager.currentLevelManager.firstTrickMainBut.gameObject.SetActive (false);
				dontUpdateStep = false;
				break;
			}
		}
	}
	/// <summary>
	/// Unity does not call FixedUpdate while Time.timeScale is 0, so the frozen steps 15, 17 and 19
	/// can advance only through setHelpStep.
	/// </summary>
	void FixedUpdate () {
		if (!dontUpdateStep) {
			switch (helpStep) {
			case 1:
				break;
			// Waits 120 ticks, shows the page, then calls setHelpStep(0) at step 1, which moves
			// straight on to step 2.
			case 0:
				if (timer < 120) {
					timer++;
				} else {
					timer = 0;
					helpStep = 1;
					jumpHelperPage.SetActive (true);
					dontUpdateStep = true;
					setHelpStep (0);
				}
				break;
			case 2:
				// The fill bar is not advanced here; step 2 only waits for it to reach 1, then
				// hands the camera to step 3 with the controller turned off.
				if (horizontalFillImage.fillAmount >= 1) {
					helpStep = 3;
					cameraTargetDirection = new Vector2 (20, 90);
					localCameraController.enabled = false;
					levelManager.currentLevelManager.levelJoustickStandard.gameObject.SetActive (false);
				}
				break;
			case 3:
				// Moves the camera at 15 units per second toward a fixed point; inside
				// FixedUpdate, Time.deltaTime is the fixed step. On arrival, the stored direction
				// becomes the controller's rotation and the controller is re-enabled.
				if (localCameraController.transform.position != new Vector3 (-231.2994f, -37.54831f, -10.28846f)) {
					localCameraController.transform.position = Vector3.MoveTowards (localCameraController.transform.position, new Vector3 (-231.2994f, -37.54831f, -10.28846f), 15f * Time.deltaTime);
					localCameraController.transform.LookAt (localCameraController.targetObject);
				} else {
					helpStep = 4;
					localCameraController._rotX = cameraTargetDirection.x;
					localCameraController._rotY = cameraTargetDirection.y;
					localCameraController.enabled = true;
					horizontalFillImage.fillAmount = 0;
					enableHelpParts (2);
					helpButton.SetActive (true);
					helpButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-16.79f, 0);
					helpButton.GetComponent<Image> ().sprite = buttonSprites [0];
					levelManager.currentLevelManager.gameButtonBig.gameObject.SetActive (true);
					jumpHelperPageAnimator.Play ("pressButton");
					dontUpdateStep = true;
				}
				break;
			case 12:
				// Turns the controller's angles toward (35, 40) at 50 units per second, e.g. 1 per
				// tick with a 0.02 s step, and writes them back each tick. Step 13 has no
				// FixedUpdate case, so the tutorial then waits for a press.
				newCameraDirection = new Vector2 (localCameraController._rotX, localCameraController._rotY);
				if (newCameraDirection != cameraTargetDirection) {
					newCameraDirection = Vector2.MoveTowards (newCameraDirection, cameraTargetDirection, 50f * Time.fixedDeltaTime);
				} else {
					helpStep = 13;
					localCameraController.enabled = true;
					levelManager.currentLevelManager.gameButtonBig.gameObject.SetActive (true);
				}
				localCameraController._rotX = newCameraDirection.x;
				localCameraController._rotY = newCameraDirection.y;
				break;
			case 14:
				// After maxPrepareJump ticks, the game freezes at step 15 with a full bar and the
				// release prompt.
				if (timer < maxPrepareJump) {
					timer++;
					horizontalFillImage.fillAmount = (float)timer / maxPrepareJump;
				} else {
					timer = 0;
					Time.timeScale = 0;
					enableHelpParts (6);
					helpButton.SetActive (true);
					helpStep = 15;	
					horizontalFillImage.fillAmount = 1;
					jumpHelperPageAnimator.Play ("release");
					dontUpdateStep = true;
				}
				break;
			case 16:
				// A 30-tick pause before the flip prompt at step 17, which freezes time again and
				// shows the trick button.
				if (timer < 30) {
					timer++;
				} else {
					timer = 0;
					helpStep = 17;
					enableHelpParts (5);
					helpButton.SetActive (true);
					helpButtonDopImg.SetActive (false);
					helpButton.GetComponent<Image> ().sprite = buttonSprites [2];
					jumpHelperPageAnimator.Play ("pressButton");
					Time.timeScale = 0;
					dontUpdateStep = true;
					levelManager.currentLevelManager.firstTrickMainBut.gameObject.SetActive (true);
				}
				break;
			case 18:
				// A flip held for maxFlipTime ticks reaches step 19 and freezes. A press there
				// (setHelpStep case 19) finishes at step 20 and hides the trick button.
				if (timer < maxFlipTime) {
					timer++;
					horizontalFillImage.fillAmount = (float)timer / maxFlipTime;
				} else {
					timer = 0;
					helpStep = 19;
					enableHelpParts (7);
					helpButton.SetActive (true);
					Time.timeScale = 0;
					dontUpdateStep = true;
					horizontalFillImage.fillAmount = 1;
					jumpHelperPageAnimator.Play ("release");
				}
				break;
			}
		}
	}
	/// <summary>
	/// Holds all steps, clears the bar and stops the page animator before showing the final help
	/// part.
	/// </summary>
	public void completeTutorial () {
		dontUpdateStep = true;
		horizontalFillImage.fillAmount = 0;
		jumpHelperPageAnimator.enabled = false;
		enableHelpParts (8);
		Invoke ("goToMenu", 3f);
	}
	/// <summary>
	/// Loads the menu only while a level manager is current; otherwise the page stays shown.
	/// </summary>
	void goToMenu () {
		if (levelManager.currentLevelManager != null) {
			jumpHelperPage.SetActive (false);
			SceneManager.LoadScene ("menu");
		}
	}
}
