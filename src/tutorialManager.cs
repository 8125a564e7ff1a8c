/*
 * Runs a scripted tutorial as a step machine on tutorialProgress. FixedUpdate handles each step it
 * knows by swapping tutorial pages, showing, locking or unlocking game buttons, moving the camera
 * and pausing physics, then advancing tutorialProgress. Values without a case, such as 3, 5 and
 * 20, leave the state unchanged until the public field is changed outside FixedUpdate. localTimer
 * is shared by every timed step and is reset to 0 when one finishes. Update separately fades the
 * screen and loads a scene once againTrainingYes or againTrainingNo sets eventIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class tutorialManager : MonoBehaviour {

	public levelManager levelManagerLocal;
	public GameObject pauseButton;
	/// <summary>
	/// FixedUpdate reacts to 0, 1, 2, the even values 4 to 18, and 19, 21, 22, 24, 25, 27, 28, 30
	/// and 31.
	/// </summary>
	public int tutorialProgress;
	public gameButton gameButtonSmallJump, gameButtonSetFlip, gameButtonBig;
	public cameraController localCameraController;
	float localTimer;
	public float cameraRotX, cameraRotY;
	Vector2 cameraTargetDirection;
	Vector2 newCameraDirection;
	public GameObject joustickMove;
	public Image slowTransitionImage;
	/// <summary>
	/// 0 means no transition; 1 fades out and reloads the active scene, and 2 fades out and loads
	/// the menu scene.
	/// </summary>
	public byte eventIndex;
	public Transform tutorialDesc;

	public Image[] gamebuttonObjects=new Image[6];
	public GameObject[] tutorialPages=new GameObject[10];

	/// <summary>
	/// These start hidden; step 0 shows the first button image and step 2 shows the big button.
	/// </summary>
	void Start () {

		pauseButton.SetActive (false);
		gameButtonBig.gameObject.SetActive (false);
		gamebuttonObjects [0].gameObject.SetActive (false);
		gamebuttonObjects [1].gameObject.SetActive (false);
		gamebuttonObjects [2].gameObject.SetActive (false);

	}

	void FixedUpdate () {
	
		switch (tutorialProgress) {
		case 0:
			// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so this waits about 3
			// seconds before showing page 1.
			if (localTimer < 3) {
				localTimer += Time.deltaTime;
			} else {
				tutorialProgress++;
				tutorialPages [0].SetActive (false);
				tutorialPages [1].SetActive (true);
				gamebuttonObjects [0].gameObject.SetActive (true);
				// The camera rotation is copied once here, and step 1 compares these copies
				// against its thresholds.
				cameraRotX = localCameraController._rotX;
				cameraRotY = localCameraController._rotY;
				localTimer = 0;
			}
			break;
		case 1:
			if (cameraRotX > 1500 && cameraRotY > 750) {
			
				// The page check makes this switch-over run only on the first tick both thresholds
				// are exceeded; later ticks only count the one-second wait.
				if (tutorialPages [1].activeSelf) {

					audioEffects.effectOn (7, 0.5f);
					tutorialPages [1].SetActive (false);
					tutorialPages [2].SetActive (true);
					gamebuttonObjects [0].gameObject.SetActive(false);
					gamebuttonObjects [0].GetComponent<joustick>().onDragJoustick=false;
					cameraTargetDirection = new Vector2 (20, 90);
					// Step 2 moves the camera by script while the controller is off, and turns the
					// controller back on when the move ends.
					localCameraController.enabled = false;

				}

				if(localTimer<1)
					localTimer+=Time.deltaTime;
				else
				{
					localTimer=0;
					tutorialProgress=2;
				}
					

			}
			break;
		case 2:
			// Vector3 inequality in Unity uses a small tolerance, and MoveTowards lands exactly on
			// the target once it is within one step of 15 units per second, so this branch
			// finishes.
			if (localCameraController.transform.position != new Vector3 (-231.2994f, -37.54831f, -10.28846f)) {
			
				localCameraController.transform.position = Vector3.MoveTowards (localCameraController.transform.position, new Vector3 (-231.2994f, -37.54831f, -10.28846f), 15f * Time.deltaTime);
				localCameraController.transform.LookAt (localCameraController.targetObject);

			} else {

				// The rotation chosen in step 1, (20, 90), is written into the controller before
				// it is re-enabled.
				localCameraController._rotX = cameraTargetDirection.x;
				localCameraController._rotY = cameraTargetDirection.y;
				tutorialProgress++;
				tutorialPages [2].SetActive (false);
				tutorialPages [3].SetActive (true);
				gameButtonBig.gameObject.SetActive (true);
				localCameraController.enabled = true;

			}
			break;
		// Steps 4 to 14 alternate between pages 4 and 3 while unlocking and locking the small jump
		// button, and each one parks on the next odd value.
		case 4:
			tutorialPages [3].SetActive (false);
			tutorialPages [4].SetActive (true);
			gameButtonSmallJump.gameObject.SetActive (true);
			gameButtonSmallJump.setState ("unlocked");
			joustickMove.SetActive (false);
			tutorialProgress = 5;
			break;
		case 6:
			tutorialPages [4].SetActive (false);
			tutorialPages [3].SetActive (true);
			gameButtonSmallJump.gameObject.SetActive (true);
			gameButtonSmallJump.setState ("locked");
			tutorialProgress = 7;
			break;
		case 8:
			tutorialPages [3].SetActive (false);
			tutorialPages [4].SetActive (true);
			gameButtonSmallJump.gameObject.SetActive (true);
			gameButtonSmallJump.setState ("unlocked");
			tutorialProgress = 9;
			break;
		case 10:
			tutorialPages [4].SetActive (false);
			tutorialPages [3].SetActive (true);
			gameButtonSmallJump.gameObject.SetActive (true);
			gameButtonSmallJump.setState ("locked");
			tutorialProgress = 11;
			break;
		case 12:
			tutorialPages [3].SetActive (false);
			tutorialPages [4].SetActive (true);
			gameButtonSmallJump.gameObject.SetActive (true);
			gameButtonSmallJump.setState ("unlocked");
			tutorialProgress = 13;
			break;
		case 14:
			tutorialPages [4].SetActive (false);
			tutorialPages [3].SetActive (true);
			gameButtonSmallJump.gameObject.SetActive (true);
			gameButtonSmallJump.setState ("locked");
			tutorialProgress = 15;
			break;
		// Step 16 swaps the small jump button for the flip button and shows page 5.
		case 16:
			tutorialPages [3].SetActive (false);
			tutorialPages [5].SetActive (true);
			gameButtonSmallJump.gameObject.SetActive (false);
			gameButtonSetFlip.gameObject.SetActive (true);
			gameButtonSetFlip.setState ("unlocked");
			tutorialProgress = 17;
			break;
		case 18:
			gameButtonSetFlip.gameObject.SetActive (false);
			tutorialPages [5].SetActive (false);
			tutorialPages [6].SetActive (true);
			cameraTargetDirection = new Vector2 (35, 40);
			tutorialProgress++;
			gameButtonBig.setState ("locked");
			break;
		case 19:
			// Moves the controller's rotation toward (35, 40) by at most 50 units per second; from
			// (20, 90) the distance is about 52.2, so the turn takes about 1.04 seconds. Once it
			// arrives, the big button is shown unlocked and the state moves on to 20.
			newCameraDirection = new Vector2 (localCameraController._rotX, localCameraController._rotY);

			if (newCameraDirection != cameraTargetDirection) {
			
				newCameraDirection = Vector2.MoveTowards (newCameraDirection, cameraTargetDirection, 50 * Time.fixedDeltaTime);

			} else {
			
				tutorialProgress++;
				gameButtonBig.gameObject.SetActive (true);
				gameButtonBig.setState ("unlocked");

			}

			localCameraController._rotX = newCameraDirection.x;
			localCameraController._rotY = newCameraDirection.y;

			break;
		case 21:
			gameButtonBig.setState ("locked");
			tutorialProgress = 22;
			break;
		case 22:
			// Steps 22, 25 and 28 wait 2.1, 0.5 and 0.8 seconds respectively after the big button
			// is locked, then pause physics through levelManagerLocal and unlock the button; only
			// step 22 also switches from page 6 to page 7.
			if (localTimer < 2.1f) {
				localTimer += Time.fixedDeltaTime;
			} else {
				localTimer = 0;
				levelManagerLocal.physhicPause (true);
				tutorialProgress = 23;
				tutorialPages [6].SetActive (false);
				tutorialPages [7].SetActive (true);
				gameButtonBig.setState ("unlocked");
			}
			break;
		case 24:
			gameButtonBig.setState ("locked");
			tutorialPages [7].SetActive (false);
			tutorialPages [8].SetActive (true);
			tutorialProgress = 25;
			break;
		case 25:
			if (localTimer < 0.5f) {
				localTimer += Time.fixedDeltaTime;
			} else {
				localTimer = 0;
				levelManagerLocal.physhicPause (true);
				tutorialProgress = 26;
				gameButtonBig.setState ("unlocked");
			}
			break;
		case 27:
			gameButtonBig.setState ("locked");
			tutorialPages [8].SetActive (false);
			tutorialPages [9].SetActive (true);
			tutorialProgress = 28;
			break;
		case 28:
			if (localTimer < 0.8f) {
				localTimer += Time.fixedDeltaTime;
			} else {
				localTimer = 0;
				levelManagerLocal.physhicPause (true);
				tutorialProgress = 29;
				cameraTargetDirection = new Vector2 (35, 40);
				gameButtonBig.setState ("unlocked");
			}
			break;
		case 30:
			gameButtonBig.gameObject.SetActive (false);
			tutorialPages [9].SetActive (false);
			tutorialProgress = 31;
			break;
		case 31:
			// Three seconds after the last page is hidden, plays a sound, shows page 10, dims the
			// overlay to 0.8 alpha and enables the camera blur; 32 has no case, so FixedUpdate
			// does nothing further.
			if (localTimer < 3f) {
			
				localTimer += Time.fixedDeltaTime;

			} else {
			
				audioEffects.effectOn (7, 0.5f);

				tutorialPages [10].SetActive (true);

				levelManagerLocal.slowTransitionImage.color = new Color (levelManagerLocal.slowTransitionImage.color.r,
					levelManagerLocal.slowTransitionImage.color.g, levelManagerLocal.slowTransitionImage.color.b, 0.8f);

				localCameraController.GetComponent<UnityStandardAssets.ImageEffects.Blur> ().enabled = true;

				levelManagerLocal.slowTransitionImage.gameObject.SetActive (true);
				localTimer = 0;
				tutorialProgress = 32;
			}
			break;
		}

	}

	void Update () {

		switch (eventIndex) {
		
		case 1:
			// Alpha rises by 1 per second, so from the 0.8 preset by the choice handlers it passes
			// 0.999 in about 0.2 seconds; it is then clamped to 1 and the scene load is requested.
			if (slowTransitionImage.color.a < 0.999f) {
				slowTransitionImage.color = new Color (slowTransitionImage.color.r, slowTransitionImage.color.g, slowTransitionImage.color.b, slowTransitionImage.color.a + 1 * Time.deltaTime);
			} else {
				slowTransitionImage.color = new Color (slowTransitionImage.color.r, slowTransitionImage.color.g, slowTransitionImage.color.b, 1);
				SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
			}
			break;
		case 2:
			if (slowTransitionImage.color.a < 0.999f) {
				slowTransitionImage.color = new Color (slowTransitionImage.color.r, slowTransitionImage.color.g, slowTransitionImage.color.b, slowTransitionImage.color.a + 1 * Time.deltaTime);
			} else {
				slowTransitionImage.color = new Color (slowTransitionImage.color.r, slowTransitionImage.color.g, slowTransitionImage.color.b, 1);
				SceneManager.LoadScene ("menu");
			}
			break;
		}

	}

	/// <summary>
	/// Both choice handlers move tutorialDesc under page 9's parent, preset the overlay to 0.8
	/// alpha and set eventIndex, leaving the fade and the load to Update; this one leads to the
	/// menu scene.
	/// </summary>
	public void againTrainingNo () {
	
		audioEffects.effectOn (0, 1);
		tutorialDesc.parent = tutorialPages [9].transform.parent;
		slowTransitionImage.color = new Color (slowTransitionImage.color.r,
			slowTransitionImage.color.g, slowTransitionImage.color.b, 0.8f);

		slowTransitionImage.gameObject.SetActive (true);
		eventIndex = 2;
	}

	/// <summary>
	/// Sets eventIndex to 1, so Update reloads the active scene once the fade completes.
	/// </summary>
	public void againTrainingYes () {
	
		audioEffects.effectOn (0, 1);
		tutorialDesc.parent = tutorialPages [9].transform.parent;
		slowTransitionImage.color = new Color (slowTransitionImage.color.r,
			slowTransitionImage.color.g, slowTransitionImage.color.b, 0.8f);

		slowTransitionImage.gameObject.SetActive (true);
		eventIndex = 1;
	}
}
