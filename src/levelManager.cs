/*
 * Runs one gameplay level. It spawns a walking hero, swaps it for a flipping hero when a flip
 * starts, and swaps back after a landing or a fall, moving the camera target and the UI buttons
 * with each phase. Update turns joystick drags into run directions and camera rotation, and
 * outside free mode it ticks a millisecond countdown once per real second. Public callbacks report
 * flips and falls; these feed the score, the combo and the timer penalties, and levelEnd turns the
 * score into coins and best scores saved through PlayerPrefs. currentFlipOptions is shared state:
 * the swap methods edit it and instanceFlipHero hands it to each new flip controller. When a frame
 * capture manager exists, each change is also written to its saved options, so replayOn can
 * rebuild the same flip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using pkflightdll;



public class levelManager : MonoBehaviour {

	/// <summary>
	/// Set in Start and cleared in OnDisable, so it is null before the level starts and after its
	/// manager is disabled.
	/// </summary>
	public static levelManager currentLevelManager;
	/// <summary>
	/// Read once in Start from the settings. Update uses it to flip the signs of both camera
	/// rotation axes.
	/// </summary>
	bool cameraInverted;
	/// <summary>
	/// Consecutive landed flips. notificFlipInfo increments it before scoring, notificFallInfo
	/// resets it to zero, and calculateCombo turns it into a score multiplier.
	/// </summary>
	public int combo;

	/// <summary>
	/// Big button icons by index: 0 after landing, 1 and 2 for forward and back flip side, 3 to 7
	/// for basicGroup, blansh, open, pike and twist, and 8 for "none".
	/// </summary>
	public Sprite[] bigButtonImages = new Sprite[9];
	public GameObject[] levelWaters;
	public tutorialManager tutorialManagerLocal;
	public GameObject moveHero;
	public GameObject flipHero;
	public GameObject letJumpPanel;
	public GameObject letFlipPanel;

	public joustick levelJoustick;
	public joustick levelJoustickMove;
	public joustick levelJoustickStandard;
	public Vector3 startInstancePoint;
	public flipInfoNotificationPanel notificFlipPanel;
	public GameObject gamePage;
	public GameObject endPage;
	public Image slowTransitionImage;
	bool isSlowTransition;
	public Image bigButtonImage;
	bool gameEnded;
	string levelMode;


	/// <summary>
	/// Four alternative body meshes. setCloth picks one from the pairing of the selected top and
	/// bottom cloth types.
	/// </summary>
	public Mesh[] bodyMeshes = new Mesh[4];

	/// <summary>
	/// Each cloth slot has three renderers, and setCloth gives all three the same mesh and
	/// material.
	/// </summary>
	public SkinnedMeshRenderer[] bodys = new SkinnedMeshRenderer[3];
	public SkinnedMeshRenderer[] tops = new SkinnedMeshRenderer[3];
	public SkinnedMeshRenderer[] bottoms = new SkinnedMeshRenderer[3];
	public SkinnedMeshRenderer[] foots = new SkinnedMeshRenderer[3];

	/// <summary>
	/// Current flip setup: trick names, start angle, side, hand stay, moon and rotation vectors.
	/// instanceFlipHero fills in the position-dependent fields.
	/// </summary>
	public flipOptions currentFlipOptions;
	/// <summary>
	/// Indices 2 to 5 are the flip setup buttons: side, rotation direction, first trick and second
	/// trick. Their parents are shown by setFlipButton and hidden on the first tap of a flip.
	/// Indices 0 and 1 are hidden when the flip setup appears.
	/// </summary>
	public Image[] gamebuttonObjects = new Image[6];
	/// <summary>
	/// Entries 0 and 1 show start angle 180 and 0 on ground flips. Entries 2 and 3 show moon on and
	/// off on the horizontal bar.
	/// </summary>
	public Sprite[] spriteSideJump = new Sprite[4];
	/// <summary>
	/// Entry 0 is shown for flipSide "forward" and entry 1 for "back".
	/// </summary>
	public Sprite[] spriteSideFlip = new Sprite[2];
	/// <summary>
	/// Entry 0 is the "none" icon, and entries 1 to 5 are the tricks in index order 0 to 4.
	/// </summary>
	public Sprite[] spriteFlip = new Sprite[6];

	private cameraController cameraControllerScript;
	private heroMoveController currentHeroMoveController;
	private flipController currentHeroController;
	[HideInInspector]
	public GameObject currentRagdollObject;


	private float floatTimer;
	public GameObject scoreRewardPanel;
	public CanvasScaler levelCanvasScaler;
	/// <summary>
	/// Position in the four-step cycle of swapSideFlip, which starts at 1. Values above 1 select
	/// hand stay, and after 3 it wraps to 0.
	/// </summary>
	byte swapSideNumber;


	/// <summary>
	/// Scaled seconds gathered since the last timer tick. Update compares it to Time.timeScale so
	/// that ticks stay about one real second apart.
	/// </summary>
	private float timeTrackingCath;

	/// <summary>
	/// True when the scene has a tutorialManager. The tutorial hides the pause and replay controls
	/// and steps tutorialProgress from the input callbacks.
	/// </summary>
	public bool inTutorial;
	/// <summary>
	/// True between replayOn and stopReplay. While set, capture is not restarted, scoring and the
	/// timer are skipped, and the move hero is reused rather than rebuilt.
	/// </summary>
	public bool inReplay;
	public GameObject replayBut;
	public GameObject pauseBut;
    public GameObject jumpButStandard;
    public GameObject flipButStandard;

    public gameButton gameButtonSmallJump;
	public gameButton gameButtonSetFlip;
    public gameButton gameButtonBig;
    public gameButton firstTrickMainBut;

    int localScore;
    public Text textScore;
    public Text timerText;
    /// <summary>
    /// Countdown length in milliseconds, the unit floatToTime expects. For example, 120000 shows as
    /// "2:00".
    /// </summary>
    public float maxTimer;
    /// <summary>
    /// Elapsed game time in milliseconds. Each timer tick adds 1000 and each fall adds 15000.
    /// </summary>
    float gameTimer;
    float deltaTimer;

    /// <summary>
    /// Velocities saved by physhicPause(true) for the flip hero and the move hero, restored on
    /// resume.
    /// </summary>
    Vector3 forceMemory;
    Vector3 angularVelocityMemory;
    Vector3 forceMemoryMove;
    Vector3 angularVelocityMemoryMove;
    /// <summary>
    /// True only when physhicPause(true) found the move hero's rigidbody non-kinematic and froze
    /// it. Resume then makes the body dynamic again and restores its saved velocities.
    /// </summary>
    bool iskinematicMemory;

    public GameObject comboNotificationPanel;


    void Start () 
	{
        replayBut.SetActive(false);
        // Set before anything else so that other objects can reach this manager through the static
        // field as soon as the level starts.
        currentLevelManager = this;

		// A tutorialManager reference marks a tutorial scene. The standard-control layout below is
		// skipped there, and later callbacks advance tutorialProgress.
		if(tutorialManagerLocal != null)
		{
			inTutorial = true;
		}
       
        // Cached once. A "free" mode hides the timer and score, and skips time tracking and
        // scoring for the whole level.
        levelMode = globalManager.selectedLevel.mode;
        Input.multiTouchEnabled = true;
		if (globalManager.settings.renderFog== "off")
		{
			RenderSettings.fog = false;
		}

		cameraInverted = globalManager.settings.cameraInverted;
		// Starting at 1 makes the first swapSideFlip press pick start angle 0 without hand stay.
		// The defaults below match the end of the four-press cycle: angle 180, no hand stay.
		swapSideNumber = 1;
		currentFlipOptions.firstTrick = "basicGroup";
		currentFlipOptions.twoTrick = "none";
		currentFlipOptions.startAngle = 180f;
		currentFlipOptions.flipSide = "forward";
		currentFlipOptions.isHorizontalBar = false;

		// Needed before instanceHero, which sets the camera's target and offset.
		cameraControllerScript = Camera.main.GetComponent<cameraController>();
		Time.timeScale = 1f;
		Application.targetFrameRate = 60;
		// Blur is turned on by pauseOn and levelEnd over the end page, so it starts off here.
		cameraControllerScript.gameObject.GetComponent<Blur>().enabled = false;

		endPage.SetActive(false);
		gamePage.SetActive(true);

		setCloth();
		// With gameTimer at zero, this shows the full countdown. For example, maxTimer 90000 gives
		// "1:30".
		timerText.text = floatToTime(maxTimer - gameTimer);
		// The overlay starts fully opaque. Update fades its alpha by one per scaled second, then
		// hides it.
		slowTransitionImage.color = new Color(slowTransitionImage.color.r, slowTransitionImage.color.g, slowTransitionImage.color.b, 1f);
		slowTransitionImage.gameObject.SetActive(true);

		instanceHero(startInstancePoint);
        if (levelMode == "free")
        {
            timerText.transform.parent.gameObject.SetActive(false);
            textScore.transform.parent.gameObject.SetActive(false);
			scoreRewardPanel.SetActive(false);
        }

       
        // Widens the reference width of the canvas scaler to 2200 for this device type and keeps
        // the height.
        if (deviceOptimizer.deviceType == 2)
        {
            levelCanvasScaler.referenceResolution = new Vector2(2200f, levelCanvasScaler.referenceResolution.y);
        }

		//standard control
		if(globalManager.settings.standardControl && !inTutorial)
		{
			// Standard control outside tutorials uses one camera joystick and the big button. The
			// separate move and camera joysticks and the small jump and flip buttons are hidden,
			// and each button's sibling at child index 1 is shown in its place.
			bigButtonImage.GetComponent<RectTransform>().parent.gameObject.SetActive(true);
			levelJoustickStandard.gameObject.SetActive(true);
			levelJoustickMove.gameObject.SetActive(false);
			levelJoustick.gameObject.SetActive(false);
			gameButtonSmallJump.GetComponent<RectTransform>().parent.GetComponent<RectTransform>().GetChild(1).gameObject.SetActive(true);
			gameButtonSetFlip.GetComponent<RectTransform>().parent.GetComponent<RectTransform>().GetChild(1).gameObject.SetActive(true);
			gameButtonSmallJump.gameObject.SetActive(false);
			gameButtonSetFlip.gameObject.SetActive(false);
		}
		else
		{
			// All other cases, tutorials included, hide the standard joystick and the big button.
			levelJoustickStandard.gameObject.SetActive(false);
			gameButtonBig.gameObject.SetActive(false);
		}

    }


    /// <summary>
    /// Clears the static reference so nothing reaches a manager whose level is being torn down.
    /// </summary>
    void OnDisable()
    {
        currentLevelManager = null;
    }


    /// <summary>
    /// Replays the last captured flip. The live UI is hidden, the move hero is deactivated, and a
    /// flip hero is rebuilt from the frame capture manager's saved start position, direction and
    /// options. The new controller then goes to replayJump.
    /// </summary>
    public void replayOn()
	{
		// During a replay, standard control switches to the camera-only joystick, so Update's
		// replay branch can still rotate the camera.
		if(globalManager.settings.standardControl)
		{
			levelJoustickStandard.gameObject.SetActive(false);
			levelJoustick.gameObject.SetActive(true);
            jumpButStandard.SetActive(false);
            flipButStandard.SetActive(false);
        }

		if(globalManager.settings.standardControl)
		{
			bigButtonImage.GetComponent<RectTransform>().parent.gameObject.SetActive(false);
		}
        
        pauseBut.SetActive(false);
        replayBut.SetActive(false);
        letFlipPanel.gameObject.SetActive(false);
        letJumpPanel.gameObject.SetActive(false);
        comboNotificationPanel.SetActive(false);

        timerText.transform.parent.gameObject.SetActive(false);
        textScore.transform.parent.gameObject.SetActive(false);

        // Set before instanceFlipHero so that it skips starting a new capture, targets the camera
        // directly and keeps the saved horizontalbarTransform.
        inReplay = true;
        // The move hero is only deactivated, not destroyed. finalTranslateHero reuses it in replay
        // mode.
        currentHeroMoveController.gameObject.SetActive(false);	

		// Restores the options saved when the original flip started, including any swaps recorded
		// after that point.
		currentFlipOptions = frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions;
		instanceFlipHero(frameCaptureManager.frameCaptureManagerLocal.startPosition,frameCaptureManager.frameCaptureManagerLocal.direction,frameCaptureManager.frameCaptureManagerLocal.isHorizontalBar);
		// Runs after instanceFlipHero because replayJump needs the freshly assigned
		// currentHeroController.
		frameCaptureManager.frameCaptureManagerLocal.replayJump(currentHeroController);
    }

	/// <summary>
	/// Undoes the UI changes made by replayOn. It is reached from the end-of-flip methods when
	/// inReplay is set.
	/// </summary>
	public void stopReplay()
	{
		if(globalManager.settings.standardControl)
		{
			bigButtonImage.GetComponent<RectTransform>().parent.gameObject.SetActive(true);
		}
		pauseBut.SetActive(true);
		// The replay button never appears in a tutorial, the same rule as at the end of a flip.
		if(tutorialManagerLocal == null)
		{
			replayBut.SetActive(true);
		}

		// Free mode keeps the timer and score hidden, as set in Start.
		if(levelMode != "free")
		{
			timerText.transform.parent.gameObject.SetActive(true);
			textScore.transform.parent.gameObject.SetActive(true);
		}

		// Standard control hands the camera back from the replay joystick to the standard one.
		if(globalManager.settings.standardControl)
		{
			levelJoustickStandard.gameObject.SetActive(true);
			levelJoustick.gameObject.SetActive(false);
		}
		inReplay = false;
	}

    /// <summary>
    /// Dresses the hero's renderers with the clothes selected in the player stats. Nothing happens
    /// when no top clothes exist. Only the top array length is checked before the bottom and foot
    /// arrays are indexed.
    /// </summary>
    void setCloth()
    {
        if (globalManager.topClothes.Length > 0)
        {
            // Picks a body mesh from the top and bottom types: NONE/big uses mesh 0, big/big mesh
            // 1, big/NONE mesh 2 and NONE/NONE mesh 3. Any other pairing leaves the body meshes as
            // they are.
            if (globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].type == clothType.NONE && globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].type == clothType.big)
            {
                bodys[0].sharedMesh = bodyMeshes[0];
                bodys[1].sharedMesh = bodyMeshes[0];
                bodys[2].sharedMesh = bodyMeshes[0];
            }
            if (globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].type == clothType.big && globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].type == clothType.big)
            {
                bodys[0].sharedMesh = bodyMeshes[1];
                bodys[1].sharedMesh = bodyMeshes[1];
                bodys[2].sharedMesh = bodyMeshes[1];
            }
            if (globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].type == clothType.big && globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].type == clothType.NONE)
            {
                bodys[0].sharedMesh = bodyMeshes[2];
                bodys[1].sharedMesh = bodyMeshes[2];
                bodys[2].sharedMesh = bodyMeshes[2];
            }
            if (globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].type == clothType.NONE && globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].type == clothType.NONE)
            {
                bodys[0].sharedMesh = bodyMeshes[3];
                bodys[1].sharedMesh = bodyMeshes[3];
                bodys[2].sharedMesh = bodyMeshes[3];
            }


            // Each of the three renderers in a slot gets the selected cloth's mesh and material.
            tops[0].sharedMesh = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].mesh;
            tops[0].material = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].material;

            tops[1].sharedMesh = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].mesh;
            tops[1].material = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].material;

            tops[2].sharedMesh = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].mesh;
            tops[2].material = globalManager.topClothes[globalManager.localPlayerStats.topClothSelectedIndex].material;

            bottoms[0].sharedMesh = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].mesh;
            bottoms[0].material = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].material;

            bottoms[1].sharedMesh = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].mesh;
            bottoms[1].material = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].material;

            bottoms[2].sharedMesh = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].mesh;
            bottoms[2].material = globalManager.bottomClothes[globalManager.localPlayerStats.bottomClothSelectedIndex].material;

            foots[0].sharedMesh = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].mesh;
            foots[0].material = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].material;

            foots[1].sharedMesh = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].mesh;
            foots[1].material = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].material;

            foots[2].sharedMesh = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].mesh;
            foots[2].material = globalManager.footClothes[globalManager.localPlayerStats.footClothSelectedIndex].material;
		}
	}


	/// <summary>
	/// Spawns the walking hero at a point and makes the camera follow it. Start uses it only for
	/// the first spawn.
	/// </summary>
	void instanceHero(Vector3 instancePoint)
	{
		GameObject currentHeroInstance = Instantiate(moveHero);
		currentHeroInstance.transform.position = instancePoint;
		currentHeroMoveController = currentHeroInstance.GetComponent<heroMoveController>();
		// Offset 5 is used while walking. instanceFlipHero raises it to 6 for horizontal bar
		// flips.
		cameraControllerScript.maxOffset = 5f;
		cameraControllerScript.targetObject = currentHeroInstance.transform;
		currentHeroInstance.name = "currentMoveHero";
		currentHeroInstance.SetActive(true);

	}

	/// <summary>
	/// Ends a landed flip. The walking hero is put back at the landing spot, the ground under it is
	/// checked, the controls return and flip capture stops, or the replay ends when one is running.
	/// </summary>
	void finalTranslateHero()
	{
		
        // In tutorials the pause button and joysticks stay under the tutorial's control.
        if (!inTutorial) 
		{
			pauseBut.SetActive(true);
			if(!globalManager.settings.standardControl)
			{
				// Turning the object off and straight back on makes Unity run OnDisable and
				// OnEnable on its components before the joystick is used again.
				levelJoustick.gameObject.SetActive(false);
				levelJoustick.gameObject.SetActive(true);
				levelJoustickMove.gameObject.SetActive(true);
			}
		}

		// In the two-joystick layout the big button belongs only to flips, so it is hidden again
		// here.
		if(!globalManager.settings.standardControl)
		{
			bigButtonImage.GetComponent<RectTransform>().parent.gameObject.SetActive(false);
		}

		bigButtonImage.sprite = bigButtonImages[0];
		cameraControllerScript.maxOffset = 5f;
		// The flip hero is only deactivated at this point. Its transformPart positions are still
		// read below before it is destroyed.
		currentHeroController.gameObject.SetActive(false);
		Destroy(currentRagdollObject);
		// Outside a replay, a new walking hero is cloned. The old one is destroyed only after the
		// clone exists, so currentHeroMoveController always points at a live object.
		if(!inReplay)
		{
			GameObject currentHeroInstance = Instantiate(moveHero);
			Destroy(currentHeroMoveController.gameObject);
			currentHeroMoveController = currentHeroInstance.GetComponent<heroMoveController>();
			// The landing spot uses the x and z of transformPart[1], and a height 2.3 above
			// transformPart[5].
			currentHeroMoveController.gameObject.transform.position = new Vector3(currentHeroController.transformPart[1].position.x,currentHeroController.transformPart[5].position.y + 2.3f,currentHeroController.transformPart[1].position.z);
			currentHeroMoveController.gameObject.transform.rotation = currentHeroController.transformPart[1].rotation;
			// Keeps only the yaw, turned by 180 degrees, so the walking hero stands upright,
			// facing opposite to the rotation of transformPart[1].
			currentHeroMoveController.gameObject.transform.localEulerAngles = new Vector3(0f,currentHeroMoveController.gameObject.transform.localEulerAngles.y - 180f,0f);
			Destroy(currentHeroController.gameObject);
			// swapTarget is used for the normal handover. In a replay the camera is pointed
			// straight at the reused hero instead.
			cameraControllerScript.swapTarget(currentHeroMoveController.transform);
		}
		else
		{
			cameraControllerScript.targetObject = currentHeroMoveController.transform;
		}

		// Undoes the 1.3 time scale set by instanceFlipHero.
		Time.timeScale = 1f;
		currentHeroMoveController.gameObject.SetActive(true);
		gameButtonBig.setState("unlocked");

        // Ground check after a landing. A ray is cast 2.5 units down from the hero. If it misses,
        // the same ray is tried 0.03 beyond each side of the capsule in turn: behind in z, ahead
        // in z, right in x, then left in x. On the first hit whose collider is not on layer 14,
        // the hero moves to 0.015 inside that collider's near bounds edge.
        if (!inReplay)
        {
            Vector3 raycastStart;
            RaycastHit hit;
            CapsuleCollider capsule = currentHeroMoveController.gameObject.GetComponent<CapsuleCollider>();
            if (!Physics.Raycast(new Ray(currentHeroMoveController.gameObject.transform.position, new Vector3(0f, -1f, 0f)), out hit, 2.5f))
            {
                // First probe: just past the capsule's minimum z. On a hit, the hero moves to
                // 0.015 inside the collider's maximum z.
                raycastStart = new Vector3(currentHeroMoveController.gameObject.transform.position.x, currentHeroMoveController.gameObject.transform.position.y, capsule.bounds.min.z - 0.03f);
                if (Physics.Raycast(new Ray(raycastStart, new Vector3(0f, -1f, 0f)), out hit, 2.5f))
                {
                    // Colliders on layer 14 stop the search without moving the hero, because the
                    // later probes run only when this ray misses.
                    if (hit.collider.gameObject.layer != 14)
                    {
                        currentHeroMoveController.gameObject.transform.position = new Vector3(currentHeroMoveController.gameObject.transform.position.x, currentHeroMoveController.gameObject.transform.position.y, hit.collider.bounds.max.z - 0.015f);
                    }
                }
                else
                {
                    // Second probe: just past the capsule's maximum z, pulling the hero to 0.015
                    // inside the collider's minimum z.
                    raycastStart = new Vector3(currentHeroMoveController.gameObject.transform.position.x, currentHeroMoveController.gameObject.transform.position.y, capsule.bounds.max.z + 0.03f);
                    if (Physics.Raycast(new Ray(raycastStart, new Vector3(0f, -1f, 0f)), out hit, 2.5f))
                    {
                        if (hit.collider.gameObject.layer != 14)
                        {
                            currentHeroMoveController.gameObject.transform.position = new Vector3(currentHeroMoveController.gameObject.transform.position.x, currentHeroMoveController.gameObject.transform.position.y, hit.collider.bounds.min.z + 0.015f);
                        }
                    }
                    else
                    {
                        // Third probe: just past the capsule's maximum x, pulling the hero to
                        // 0.015 inside the collider's minimum x.
                        raycastStart = new Vector3(capsule.bounds.max.x + 0.03f, currentHeroMoveController.gameObject.transform.position.y, currentHeroMoveController.gameObject.transform.position.z);
                        if (Physics.Raycast(new Ray(raycastStart, new Vector3(0f, -1f, 0f)), out hit, 2.5f))
                        {
                            if (hit.collider.gameObject.layer != 14)
                            {
                                currentHeroMoveController.gameObject.transform.position = new Vector3(hit.collider.bounds.min.x + 0.015f, currentHeroMoveController.gameObject.transform.position.y, currentHeroMoveController.gameObject.transform.position.z);
                            }
                        }
                        else
                        {
                            // Last probe: just past the capsule's minimum x. If this one also
                            // misses, the hero stays where it was placed.
                            raycastStart = new Vector3(capsule.bounds.min.x - 0.03f, currentHeroMoveController.gameObject.transform.position.y, currentHeroMoveController.gameObject.transform.position.z);
                            if (Physics.Raycast(new Ray(raycastStart, new Vector3(0f, -1f, 0f)), out hit, 2.5f))
                            {
                                if (hit.collider.gameObject.layer != 14)
                                {
                                    currentHeroMoveController.gameObject.transform.position = new Vector3(hit.collider.bounds.max.x - 0.015f, currentHeroMoveController.gameObject.transform.position.y, currentHeroMoveController.gameObject.transform.position.z);
                                }

                            }
                        }


                    }

                }
            }
        }

		

		// The capture and replay logic runs only when a frame capture manager exists in the scene.
		if(frameCaptureManager.frameCaptureManagerLocal != null)
		{
			if(!inReplay)
			{
				frameCaptureManager.frameCaptureManagerLocal.stopCapture();
				if(tutorialManagerLocal == null)
				{
					replayBut.SetActive(true);
				}
			}
			else
			{
				stopReplay();
			}
		}
	}

	/// <summary>
	/// Ends a flip that fell. Unlike finalTranslateHero, the walking hero is recloned at the old
	/// move hero's position and rotation, which is where it stood when the flip started, so no
	/// landing spot or ground check is needed.
	/// </summary>
	void finalFallHeroTranslateReturn()
	{
		// A live flip stops capturing and offers a replay outside tutorials. A replay ends through
		// stopReplay.
		if(frameCaptureManager.frameCaptureManagerLocal != null)
		{
			if(!inReplay)
			{
				frameCaptureManager.frameCaptureManagerLocal.stopCapture();
				if(tutorialManagerLocal == null)
				{
					replayBut.SetActive(true);
				}
			}
			else
			{
				stopReplay();
			}
		}

		if (!inTutorial) 
		{
			pauseBut.SetActive(true);
			if(!globalManager.settings.standardControl)
			{
				levelJoustick.gameObject.SetActive(false);
				levelJoustick.gameObject.SetActive(true);
				levelJoustickMove.gameObject.SetActive(true);
			}
		}

		if(!globalManager.settings.standardControl)
		{
			bigButtonImage.GetComponent<RectTransform>().parent.gameObject.SetActive(false);
		}

		// The flip hero and its ragdoll are destroyed outright here, even during a replay.
		Destroy(currentHeroController.gameObject);
		Destroy(currentRagdollObject);

		bigButtonImage.sprite = bigButtonImages[0];
		cameraControllerScript.maxOffset = 5f;
		// A fresh clone replaces the walking hero that instanceFlipHero deactivated, taking over
		// its transform before the old object is destroyed.
		GameObject currentHeroInstance = Instantiate(moveHero);
		currentHeroInstance.transform.position = currentHeroMoveController.gameObject.transform.position;
		currentHeroInstance.transform.rotation = currentHeroMoveController.gameObject.transform.rotation;
		Destroy(currentHeroMoveController.gameObject);
		currentHeroMoveController = currentHeroInstance.GetComponent<heroMoveController>();
		Time.timeScale = 1f;
		cameraControllerScript.targetObject = currentHeroMoveController.transform;
		currentHeroMoveController.gameObject.SetActive(true);
        gameButtonBig.setState("unlocked");


		
	}

	/// <summary>
	/// Builds the flipping hero at a flip point facing one of four directions. Ground flips place
	/// it from offset sets chosen by startAngle and isHandStay, and also set the pivot in
	/// rotateAroundVector. Horizontal bar flips hang it 1.183 below the point. The options are then
	/// handed to the new flipController.
	/// </summary>
	void instanceFlipHero(Vector3 instancePoint,string direction, bool isHorizontalBar)
	{
        pauseBut.SetActive(false);
        replayBut.SetActive(false);
        // Resets gravity to the standard downward value and speeds the game up by 1.3. The
        // end-of-flip methods restore time scale 1.
        Physics.gravity = new Vector3(0f, -9.81f ,0f);
		Time.timeScale = 1.3f;
		// At the first flip the walking hero is hidden, not destroyed. The fall path later reads
		// its position to return the hero.
		if(currentHeroMoveController != null)
		{
			currentHeroMoveController.gameObject.SetActive(false);
		}

		// The instance point is stored as the bar's rotation point whatever the flip type.
		currentFlipOptions.isHorizontalBar = isHorizontalBar;
		currentFlipOptions.horizontalBarRotateDot = instancePoint;
		GameObject currentHeroInstance = Instantiate(flipHero);
		float angle = 0f;
		float offsetOnFirstAlongAxis = 0f;
		float offsetOnFirstVrtAxis = 0f;
		// Offset roles: the first along-axis value moves the hero back from the point along the
		// approach direction, and the hand-stay value lowers it. The first vertical-axis and
		// second vertical-axis values place the pivot relative to the hero.
		float offsetOnSecondVrtAxis = 2.3546f;
		float offsetVrtHandStay = 0f;
		// Start angle 0 and 180 select different offset sets, and hand stay overrides each set
		// with its own values and a lower spawn point.
		if(currentFlipOptions.startAngle < 1f)
		{

			offsetOnFirstAlongAxis = 0.95f;
			offsetOnFirstVrtAxis = 0.053f;
			if(currentFlipOptions.isHandStay)
			{
				offsetVrtHandStay = 1.25527f;
				offsetOnFirstAlongAxis = 0.9f;
				offsetOnFirstVrtAxis = 0.1f;
				offsetOnSecondVrtAxis = 1.107f;
			}

		}
		else
		{
			offsetOnFirstAlongAxis = 1.1f;
			offsetOnFirstVrtAxis = -0.097f;
			if(currentFlipOptions.isHandStay)
			{
				offsetVrtHandStay = 1.25527f;
				offsetOnFirstAlongAxis = 1.2064f;
				offsetOnFirstVrtAxis = -0.203f;
				offsetOnSecondVrtAxis = 1.107f;
			}
		}

		// Capture starts before currentHeroController is reassigned below, so it receives the
		// controller held at that moment. The new controller is stored as capturedFlipController
		// further down.
		if(frameCaptureManager.frameCaptureManagerLocal != null && !inReplay)
		{
			frameCaptureManager.frameCaptureManagerLocal.startCapture(instancePoint,direction,isHorizontalBar,currentHeroController,currentFlipOptions);
		}


		// Ground flip. For example, "right" with start angle 180 and no hand stay puts the hero at
		// (x - 1.1, y, z), and the pivot at (x - 1.1 + 0.097, y - 2.3546, z).
		if (!currentFlipOptions.isHorizontalBar)
		{





			// Each direction sets the spawn offset, the rotation axis and the hero's yaw: right 0,
			// left 180, back 90, forward -90. Any other direction string leaves the hero at its
			// prefab position with yaw 0.
			switch (direction) {
			case "right":
				currentHeroInstance.transform.position = new Vector3(instancePoint.x - offsetOnFirstAlongAxis, instancePoint.y - offsetVrtHandStay, instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3 (0f, 0f, -1f);
				currentFlipOptions.rotateFlipDirection = new Vector3 (0f, 0f, -1f);
				currentFlipOptions.rotateAroundVector = new Vector3 (currentHeroInstance.transform.position.x - offsetOnFirstVrtAxis, currentHeroInstance.transform.position.y - offsetOnSecondVrtAxis, currentHeroInstance.transform.position.z);
				angle = 0f;	
				break;
			case "left":
				currentHeroInstance.transform.position = new Vector3(instancePoint.x + offsetOnFirstAlongAxis, instancePoint.y - offsetVrtHandStay, instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3 (0f, 0f, 1f);
				currentFlipOptions.rotateFlipDirection = new Vector3 (0f, 0f, 1f);
				currentFlipOptions.rotateAroundVector = new Vector3 (currentHeroInstance.transform.position.x + offsetOnFirstVrtAxis, currentHeroInstance.transform.position.y - offsetOnSecondVrtAxis, currentHeroInstance.transform.position.z);
				angle = 180f;
				break;
			case "back":
				currentHeroInstance.transform.position = new Vector3 (instancePoint.x, instancePoint.y - offsetVrtHandStay, instancePoint.z + offsetOnFirstAlongAxis);
				currentFlipOptions.rotateDirection = new Vector3 (-1f, 0f, 0f);
				currentFlipOptions.rotateFlipDirection = new Vector3 (-1f, 0f, 0f);
				currentFlipOptions.rotateAroundVector = new Vector3 (currentHeroInstance.transform.position.x, currentHeroInstance.transform.position.y - offsetOnSecondVrtAxis, currentHeroInstance.transform.position.z + offsetOnFirstVrtAxis);
				angle = 90f;
				break;
			case "forward":
				currentHeroInstance.transform.position = new Vector3 (instancePoint.x, instancePoint.y - offsetVrtHandStay, instancePoint.z - offsetOnFirstAlongAxis);
				currentFlipOptions.rotateDirection = new Vector3 (1f, 0f, 0f);
				currentFlipOptions.rotateFlipDirection = new Vector3 (1f, 0f, 0f);
				currentFlipOptions.rotateAroundVector = new Vector3 (currentHeroInstance.transform.position.x, currentHeroInstance.transform.position.y - offsetOnSecondVrtAxis, currentHeroInstance.transform.position.z - offsetOnFirstVrtAxis);
				angle = -90f;
				break;
			}
				

			// The side button shows spriteSideJump[0] for start angle 180 and [1] for angle 0, the
			// same pairing swapSideFlip uses.
			if(currentFlipOptions.startAngle > 179f)
			{
				gamebuttonObjects[2].sprite = spriteSideJump[0];
			}
			else
			{
				gamebuttonObjects[2].sprite = spriteSideJump[1];
			}

		}
		else
		{
			// Bar flips spawn straight below the bar with a wider camera offset.
			// rotateFlipDirection is set opposite to rotateDirection, unlike the ground flips.
			cameraControllerScript.maxOffset = 6f;

			switch(direction)
			{
			case "right":
				currentHeroInstance.transform.position = new Vector3(instancePoint.x,instancePoint.y - 1.183f,instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(0f, 0f, -1f);
				currentFlipOptions.rotateFlipDirection = new Vector3(0f, 0f, 1f);
				angle = 0f;	

				break;
			case "left":
				currentHeroInstance.transform.position = new Vector3(instancePoint.x,instancePoint.y - 1.183f,instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(0f, 0f, 1f);
				currentFlipOptions.rotateFlipDirection = new Vector3(0f, 0f, -1f);
				angle = 180f;
				break;
			case "back":
				currentHeroInstance.transform.position = new Vector3(instancePoint.x,instancePoint.y - 1.183f,instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(-1f, 0f, 0f);
				currentFlipOptions.rotateFlipDirection = new Vector3(1f, 0f, 0f);
				angle = 90f;

				break;
			case "forward":
				currentHeroInstance.transform.position = new Vector3(instancePoint.x,instancePoint.y - 1.183f,instancePoint.z);
				currentFlipOptions.rotateDirection = new Vector3(1f, 0f, 0f);
				currentFlipOptions.rotateFlipDirection = new Vector3(-1f, 0f, 0f);
				angle = -90f;
				break;
			}

			// The side button shows the moon state here. swapSideFlip toggles it on the bar.
			if(!currentFlipOptions.isMoon)
			{
				gamebuttonObjects[2].sprite = spriteSideJump[3];
			}
			else
			{
				gamebuttonObjects[2].sprite = spriteSideJump[2];
			}
		}

		// Only the yaw is replaced, and the prefab's x and z rotation are kept.
		currentHeroInstance.transform.localEulerAngles = new Vector3(currentHeroInstance.transform.localEulerAngles.x,angle,currentHeroInstance.transform.localEulerAngles.z);
		currentHeroController = currentHeroInstance.GetComponent<flipController>();
		// The first child is treated as the ragdoll. The end-of-flip methods and swapSideFlip
		// destroy it together with the hero.
		currentRagdollObject = currentHeroInstance.transform.GetChild(0).gameObject;
		// A live flip takes the bar transform from the walking hero's flip position. A replay
		// keeps the one restored from the saved options.
		if(!inReplay)
		{	
			currentFlipOptions.horizontalbarTransform = currentHeroMoveController.flipPositionOptions.horizontalbarTransform;
		}

		// Records the bar transform and the new controller with the capture so that a replay can
		// rebuild the same flip.
		if(frameCaptureManager.frameCaptureManagerLocal != null && !inReplay)
		{
			frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions.horizontalbarTransform = currentFlipOptions.horizontalbarTransform;
			frameCaptureManager.frameCaptureManagerLocal.capturedFlipController = currentHeroController;
		}

		// The swap methods that follow write each change both to currentFlipOptions and to the
		// controller's currentFlipOptions.
		currentHeroController.currentFlipOptions = currentFlipOptions;
		// Hand stay applies only to ground flips, so it is switched off on the controller for bar
		// flips.
		if (currentFlipOptions.isHandStay && currentFlipOptions.isHorizontalBar) 
		{
			currentHeroController.currentFlipOptions.isHandStay = false;
		}
		currentHeroController.levelManagerScript = this;

        // Shows the big button for flips, except in replays and tutorials.
        if (!inReplay && !inTutorial)
        {
            bigButtonImage.GetComponent<RectTransform>().parent.gameObject.SetActive(true); 
		}
		levelJoustickMove.gameObject.SetActive(false);

		// The big button starts with the icon for the current flip side. setRunState replaces it
		// as the touches advance.
		if(currentFlipOptions.flipSide == "forward")
		{
			bigButtonImage.sprite = bigButtonImages[1];
		}
		else
		{
			bigButtonImage.sprite = bigButtonImages[2];
		}

		// A live flip hands the camera over with swapTarget. A replay points it directly at the
		// hero part.
		if(!inReplay)
		{
			cameraControllerScript.swapTarget(currentHeroController.transformPart[1]);
		}
		else
		{
			cameraControllerScript.targetObject = currentHeroController.transformPart[1];
		}
		currentHeroInstance.SetActive(true);
	}

	/// <summary>
	/// One timer tick, called about once per real second by Update. Ticks stop while gameEnded or
	/// inReplay is set, which covers pause, the end of the level and replays.
	/// </summary>
	void timeTracking()
	{
		if(!gameEnded && !inReplay)
		{
            // Adds a second of elapsed time until the countdown is used up. Once gameTimer reaches
            // maxTimer, the display shows "0:00" and the level ends.
            if (gameTimer < maxTimer)
            {
                gameTimer += 1000f;
                timerText.text = floatToTime(maxTimer - gameTimer);
            }
            else
            {
                timerText.text = "0:00";
                levelEnd();
            }


        }

	}



	/// <summary>
	/// Each frame Update drives the timer, fades the opening overlay and reads the joysticks.
	/// </summary>
	void Update () 
	{
		if(levelMode != "free")
		{
			// Time.deltaTime is scaled, so the threshold is scaled as well. At time scale 1.3, the
			// 1.3 scaled seconds needed for a tick take about one real second.
			if(timeTrackingCath < Time.timeScale)
			{
				timeTrackingCath += Time.deltaTime;
			}
			else 
			{
				timeTrackingCath = 0f;
				timeTracking();
			}
		}
		
			
			
		// isSlowTransition turns true once the fade is done, and the overlay is never faded again
		// after that.
		if(!isSlowTransition)
		{
			if(slowTransitionImage.color.a > 0.001f)
			{
				// Alpha drops by one per scaled second, so the overlay takes about a second to
				// clear at time scale 1.
				slowTransitionImage.color = new Color(slowTransitionImage.color.r, slowTransitionImage.color.g, slowTransitionImage.color.b,slowTransitionImage.color.a - 1f * Time.deltaTime);
			}
			else
			{
				
				slowTransitionImage.color = new Color(slowTransitionImage.color.r, slowTransitionImage.color.g, slowTransitionImage.color.b,0f);
				slowTransitionImage.gameObject.SetActive(false);
				isSlowTransition = true;
			}
		}
		

		// Two-joystick control, or any replay outside a tutorial, reads the move and camera
		// joysticks. Standard control and all tutorials read only the standard joystick, for the
		// camera.
		if((!globalManager.settings.standardControl || inReplay) && !inTutorial)
		{
			
				// While the move joystick is dragged, its vector picks a run direction. Releasing
				// it stops the run.
				if(levelJoustickMove.onDragJoustick)
				{
					
					string currentMoveDirection = string.Empty;
					// The direction tests run in order, and a later match overwrites an earlier
					// one. For example, (0.9, 0.3) first matches "front_right", then "right" wins.
					// A vector such as (0.1, 0.5) matches nothing and passes an empty direction.
					if(levelJoustickMove.inputVector != Vector2.zero)
					{
						
						// |y| above 0.8 is straight front or back.
						if(levelJoustickMove.inputVector.y > 0.8f)
						{
							currentMoveDirection = "front";
						}
						if(levelJoustickMove.inputVector.y < -0.8f)
						{
							currentMoveDirection = "back";
						}
						
						// Smaller y of either sign with |x| of at least 0.2 gives a diagonal.
						if(levelJoustickMove.inputVector.y <= 0.8f && levelJoustickMove.inputVector.y > 0f && levelJoustickMove.inputVector.x >= 0.2f)
						{
							currentMoveDirection = "front_right";
						}
						if(levelJoustickMove.inputVector.y <= 0.8f && levelJoustickMove.inputVector.y > 0f && levelJoustickMove.inputVector.x <= -0.2f)
						{
							currentMoveDirection = "front_left";
						}
						
						if(levelJoustickMove.inputVector.y >= -0.8f && levelJoustickMove.inputVector.y < 0f && levelJoustickMove.inputVector.x >= 0.2f)
						{
							currentMoveDirection = "back_right";
						}
						if(levelJoustickMove.inputVector.y >= -0.8f && levelJoustickMove.inputVector.y < 0f && levelJoustickMove.inputVector.x <= -0.2f)
						{
							currentMoveDirection = "back_left";
						}
						
						// |x| above 0.8 is tested last, so it overrides both the straight and the
						// diagonal choices.
						if(levelJoustickMove.inputVector.x < -0.8f)
						{
							currentMoveDirection = "left";
						}
						if(levelJoustickMove.inputVector.x > 0.8f)
						{
							currentMoveDirection = "right";
						}
						
						currentHeroMoveController.moveDirection = currentMoveDirection;
						currentHeroMoveController.setStateRun(true);
					}
					
				}
				else if(currentHeroMoveController != null)
				{
					
					currentHeroMoveController.setStateRun(false);
				}
				
				// Camera drag: x turns the yaw at the full rotate speed, and y turns the pitch at
				// a third of it. cameraInverted reverses both signs.
				if (levelJoustick.onDragJoustick) 
				{
					if(!cameraInverted)
					{
						cameraControllerScript._rotY -= levelJoustick.inputVector.x * cameraControllerScript.rotateSpeed;
						cameraControllerScript._rotX += levelJoustick.inputVector.y * cameraControllerScript.rotateSpeed / 3;
					}
					else
					{
						cameraControllerScript._rotY += levelJoustick.inputVector.x * cameraControllerScript.rotateSpeed;
						cameraControllerScript._rotX -= levelJoustick.inputVector.y * cameraControllerScript.rotateSpeed / 3;
					}


					// In tutorial step 1, the absolute drag on each axis is added to the
					// tutorial's running totals.
					if(tutorialManagerLocal != null)
					{
						if(tutorialManagerLocal.tutorialProgress == 1)
						{
							tutorialManagerLocal.cameraRotX += Mathf.Abs(levelJoustick.inputVector.x);


							tutorialManagerLocal.cameraRotY += Mathf.Abs(levelJoustick.inputVector.y);
						}
					}

					
					// The vector is cleared after use, so each frame only uses what the joystick
					// wrote since the last frame.
					levelJoustick.inputVector = Vector2.zero;
				}

			
			
		}
		else
		{

			
			
			// Same camera handling as above, for the single standard joystick.
			if (levelJoustickStandard.onDragJoustick) 
			{
				if(!cameraInverted)
				{
					cameraControllerScript._rotY -= levelJoustickStandard.inputVector.x * cameraControllerScript.rotateSpeed;
					cameraControllerScript._rotX += levelJoustickStandard.inputVector.y * cameraControllerScript.rotateSpeed / 3;
				}
				else
				{
					cameraControllerScript._rotY += levelJoustickStandard.inputVector.x * cameraControllerScript.rotateSpeed;
					cameraControllerScript._rotX -= levelJoustickStandard.inputVector.y * cameraControllerScript.rotateSpeed / 3;
				}
				
				
				if(tutorialManagerLocal != null)
				{
					if(tutorialManagerLocal.tutorialProgress == 1)
					{
						tutorialManagerLocal.cameraRotX += Mathf.Abs(levelJoustickStandard.inputVector.x);
						
						
						tutorialManagerLocal.cameraRotY += Mathf.Abs(levelJoustickStandard.inputVector.y);
					}
				}
				
				
				levelJoustickStandard.inputVector = Vector2.zero;
			}
		}

	}
	/// <summary>
	/// Checks the flip controller's end flags. A landing triggers finalTranslateHero at once, and a
	/// fall schedules the return two seconds later. Both are ignored while gameEnded is set.
	/// </summary>
	public void changeFinalStateCallback()
	{
		if(currentHeroController!= null && !gameEnded)
		{
			if(currentHeroController.finalState)
			{
				// The flag is cleared before the hero is rebuilt, so a repeated callback does not
				// run finalTranslateHero again.
				currentHeroController.finalState = false;
				if(tutorialManagerLocal == null && !globalManager.settings.standardControl)
                {
					// The two-joystick layout outside tutorials gets its small jump and flip
					// buttons back.
					gameButtonSmallJump.gameObject.SetActive(true);
					gameButtonSetFlip.gameObject.SetActive(true);
				}
				finalTranslateHero();
			}
            if (currentHeroController.finalFall)
            {                              
                // Invoke uses scaled time, so at the flip's time scale of 1.3 the delay is about
                // 1.5 real seconds.
                Invoke("returnHeroFromFall", 2f);
            }
		}
	}

    /// <summary>
    /// Runs from the delayed Invoke after a fall. It clears the flag, restores the small buttons in
    /// the two-joystick layout and rebuilds the walking hero at its take-off spot.
    /// </summary>
    void returnHeroFromFall()
    {
        currentHeroController.finalFall = false;
        if (!globalManager.settings.standardControl)
        {
            gameButtonSmallJump.gameObject.SetActive(true);
            gameButtonSetFlip.gameObject.SetActive(true);
        }
        finalFallHeroTranslateReturn();
    }

	/// <summary>
	/// Shows the jump prompt while the walking hero may jump and is active, and hides it otherwise.
	/// Standard control outside tutorials also toggles its own jump button.
	/// </summary>
	public void changeLetJumpCallback()
	{
		// activeSelf is false during a flip, because instanceFlipHero deactivates the walking
		// hero.
		if(currentHeroMoveController.stats.letJump && currentHeroMoveController.gameObject.activeSelf)
		{
			letJumpPanel.SetActive(true);
			if(globalManager.settings.standardControl && !inTutorial)
			{
				jumpButStandard.SetActive(true);
			}

			// Tutorial steps 3, 7, 11 and 15 each move one step on when a jump becomes possible.
			// The checks are separate ifs, but no new value matches a later check.
			if(tutorialManagerLocal != null)
			{
				

				if(tutorialManagerLocal.tutorialProgress == 3)
				{
					tutorialManagerLocal.tutorialProgress = 4;
				}
				if(tutorialManagerLocal.tutorialProgress == 7)
				{
					tutorialManagerLocal.tutorialProgress = 8;
				}
				if(tutorialManagerLocal.tutorialProgress == 11)
				{
					tutorialManagerLocal.tutorialProgress = 12;
				}
				if(tutorialManagerLocal.tutorialProgress == 15)
				{
					tutorialManagerLocal.tutorialProgress = 16;
				}


				// From tutorial step 15 on, the jump prompt stays hidden.
				if(tutorialManagerLocal.tutorialProgress > 14)
				{
					letJumpPanel.SetActive(false);
				}
			}

		}
		else
		{

			// Without a jump available, both the prompt and the standard jump button are hidden.
			letJumpPanel.SetActive(false);
			if(globalManager.settings.standardControl && !inTutorial)
			{
				jumpButStandard.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same pattern as changeLetJumpCallback for the flip prompt and the standard flip button.
	/// </summary>
	public void changeLetFlipCallback()
	{
		if(currentHeroMoveController.stats.letFlip && currentHeroMoveController.gameObject.activeSelf)
		{
			letFlipPanel.SetActive(true);
			if(globalManager.settings.standardControl && !inTutorial)
			{
				flipButStandard.SetActive(true);
			}
			if(tutorialManagerLocal != null)
			{
				// In tutorials the flip prompt stays hidden before step 14.
				if(tutorialManagerLocal.tutorialProgress < 14)
				{
					letFlipPanel.SetActive(false);
				}

			}

		}
		else
		{
			letFlipPanel.SetActive(false);
			if(globalManager.settings.standardControl && !inTutorial)
			{
				flipButStandard.SetActive(false);
			}

		}
	}

	/// <summary>
	/// Each tap during a flip moves the hero to its next stage through touchTheScreen, except a
	/// tap in the few frames that touchTheScreen blocks after a stage. The big button then shows
	/// the icon for that stage: touch 2 shows the first trick, 3 the second
	/// trick, 4 the "none" icon, and 5 locks the button. Outside a flip, a true state starts
	/// running straight ahead.
	/// </summary>
	public void setRunState(bool state)
	{
		// A press during an active flip counts as a touch. Otherwise a press runs the walking hero
		// straight ahead, and a release stops it.
		if(state && currentHeroController != null && currentHeroController.gameObject.activeSelf)
		{

			// The first touch hides the four flip setup buttons, so the options can no longer
			// change once the flip is under way.
			if(currentHeroController.numberTouch == 0)
			{
				gamebuttonObjects[2].transform.parent.gameObject.SetActive(false);
				gamebuttonObjects[3].transform.parent.gameObject.SetActive(false);
				gamebuttonObjects[4].transform.parent.gameObject.SetActive(false);
				gamebuttonObjects[5].transform.parent.gameObject.SetActive(false);


				if(tutorialManagerLocal != null)
				{
					if(tutorialManagerLocal.tutorialProgress == 20)
					{
						gameButtonBig.blockUnlocked = true;
						tutorialManagerLocal.tutorialProgress = 21;
					}
				}
			}


			// Tutorial taps also resume physics. This clears gameEnded as well.
			if(tutorialManagerLocal != null)
			{
				physhicPause(false);
			}

			if(currentHeroController.numberTouch == 1 && tutorialManagerLocal != null)
			{
				if(tutorialManagerLocal.tutorialProgress == 23)
				{
					gameButtonBig.blockUnlocked = true;
					tutorialManagerLocal.tutorialProgress = 24;
				}
			}

			// numberTouch is read again after this call, so the icon changes below follow the
			// count after the touch.
			currentHeroController.touchTheScreen();


		
			
			// An unknown trick name leaves the previous icon in place.
			if(currentHeroController.numberTouch == 2)
			{
				
				switch(currentFlipOptions.firstTrick)
				{
				case "basicGroup":
					bigButtonImage.sprite = bigButtonImages[3];
					break;
				case "blansh":
					bigButtonImage.sprite = bigButtonImages[4];
					break;
				case "open":
					bigButtonImage.sprite = bigButtonImages[5];
					break;
				case "pike":
					bigButtonImage.sprite = bigButtonImages[6];
					break;
				case "twist":
					bigButtonImage.sprite = bigButtonImages[7];
					break;
				}
				
			}
			if(currentHeroController.numberTouch == 3)
			{
				
				switch(currentFlipOptions.twoTrick)
				{
				case "basicGroup":
					bigButtonImage.sprite = bigButtonImages[3];
					break;
				case "blansh":
					bigButtonImage.sprite = bigButtonImages[4];
					break;
				case "open":
					bigButtonImage.sprite = bigButtonImages[5];
					break;
				case "pike":
					bigButtonImage.sprite = bigButtonImages[6];
					break;
				case "twist":
					bigButtonImage.sprite = bigButtonImages[7];	
					break;
				case "none":
					bigButtonImage.sprite = bigButtonImages[8];
					break;
				}


				if(tutorialManagerLocal != null)
				{
					if(tutorialManagerLocal.tutorialProgress == 26)
					{
						gameButtonBig.blockUnlocked = true;
						tutorialManagerLocal.tutorialProgress = 27;
					}
				}
			}
			
			if(currentHeroController.numberTouch == 4)
			{
				bigButtonImage.sprite = bigButtonImages[8];
			}
			// After the fifth touch the big button is blocked.
			if(currentHeroController.numberTouch == 5)
			{
				gameButtonBig.blockUnlocked = true;
			}
		}
		else if(state)
		{

			// Running straight ahead uses the fixed "front" direction, not the joystick's.
			currentHeroMoveController.moveDirection = "front";
			currentHeroMoveController.setStateRun(state);
		}
		else
		{
			currentHeroMoveController.setStateRun(state);
		}
	}






	/// <summary>
	/// Jumps only while the walking hero allows it. All jump and flip prompts are hidden first,
	/// then the walking hero's own jump runs.
	/// </summary>
	public void jumpOnCollider()
	{

		if(currentHeroMoveController.stats.letJump)
		{

			letJumpPanel.SetActive(false);
			letFlipPanel.SetActive(false);
            jumpButStandard.SetActive(false);
            flipButStandard.SetActive(false);
            currentHeroMoveController.jumpOnCollider();

			// Tutorial steps 5, 9 and 13 each move one step on with a jump.
			if(tutorialManagerLocal != null)
			{
				if(tutorialManagerLocal.tutorialProgress == 5)
				{
					tutorialManagerLocal.tutorialProgress = 6;
				}
				if(tutorialManagerLocal.tutorialProgress == 9)
				{
					tutorialManagerLocal.tutorialProgress = 10;
				}
				if(tutorialManagerLocal.tutorialProgress == 13)
				{
					tutorialManagerLocal.tutorialProgress = 14;
				}
			}
		}
	}

	/// <summary>
	/// Starts a flip when the walking hero allows one, using the walking hero's stored position,
	/// direction and bar flag.
	/// </summary>
	public void setFlipButton()
	{
		
		
		if(currentHeroMoveController.stats.letFlip)
		{

			letJumpPanel.SetActive(false);
			letFlipPanel.SetActive(false);
            jumpButStandard.SetActive(false);
			flipButStandard.SetActive(false);

            // letFlip is cleared first, so a second press cannot spawn another flip hero.
            currentHeroMoveController.stats.letFlip = false;
			instanceFlipHero(currentHeroMoveController.flipPositionOptions.position,currentHeroMoveController.flipPositionOptions.direction,currentHeroMoveController.flipPositionOptions.isHorizontalBar);

			// In tutorials step 17 moves on and the button rows stay as they are. Elsewhere the
			// first two buttons give way to the four flip setup buttons.
			if(tutorialManagerLocal != null)
			{
				if(tutorialManagerLocal.tutorialProgress == 17)
				{
					tutorialManagerLocal.tutorialProgress = 18;
				}
			}
			else
			{
				gamebuttonObjects[0].transform.parent.gameObject.SetActive(false);
				gamebuttonObjects[1].transform.parent.gameObject.SetActive(false);
				gamebuttonObjects[2].transform.parent.gameObject.SetActive(true);
				gamebuttonObjects[3].transform.parent.gameObject.SetActive(true);
				gamebuttonObjects[4].transform.parent.gameObject.SetActive(true);
				gamebuttonObjects[5].transform.parent.gameObject.SetActive(true);
			}


		}

	}

	/// <summary>
	/// Cycles the flip's starting pose. On the ground it rebuilds the flip hero with the new
	/// offsets. On the bar it only toggles moon and reverses the rotation, without rebuilding.
	/// </summary>
	public void swapSideFlip()
	{

		// Ground cycle from the defaults: the first press gives angle 0 without hand stay, the
		// second 180 with hand stay, the third 0 with hand stay and the fourth 180 without, which
		// returns to the start.
		if(!currentFlipOptions.isHorizontalBar)
		{
			if(currentFlipOptions.startAngle > 179f)
			{
				currentFlipOptions.startAngle = 0f;
				gamebuttonObjects[2].sprite = spriteSideJump[1];
			}
			else
			{
				currentFlipOptions.startAngle = 180f;
				gamebuttonObjects[2].sprite = spriteSideJump[0];
			}

			// The counter is read before it advances, so values 2 and 3 give hand stay, shown by
			// turning the side icon upside down.
			if(swapSideNumber > 1)
			{
				currentFlipOptions.isHandStay = true;
				gamebuttonObjects[2].GetComponent<RectTransform>().localEulerAngles = new Vector3(0f,0f,180f);
			}
			else
			{
				currentFlipOptions.isHandStay = false;
				gamebuttonObjects[2].GetComponent<RectTransform>().localEulerAngles = new Vector3(0f,0f,0f);
			}

			// Wraps 3 to 0, giving a cycle of four presses.
			if(swapSideNumber == 3)
			{
				swapSideNumber = 0;
			}
			else
			{
				swapSideNumber ++;
			}


			// Only the start angle and hand stay are copied to the saved options, because the
			// rebuild below sets the position-dependent fields again.
			if(frameCaptureManager.frameCaptureManagerLocal != null && !inReplay)
			{

				frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions.startAngle = currentFlipOptions.startAngle;
				frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions.isHandStay = currentFlipOptions.isHandStay;

			}



			// The hero and ragdoll are replaced, so instanceFlipHero can apply the new start angle
			// and hand stay offsets.
			Destroy(currentHeroController.gameObject);
			Destroy(currentRagdollObject);
			instanceFlipHero(currentHeroMoveController.flipPositionOptions.position,currentHeroMoveController.flipPositionOptions.direction,currentHeroMoveController.flipPositionOptions.isHorizontalBar);
		}
		else
		{
			// Bar flips never use hand stay, so the icon rotation is reset.
			gamebuttonObjects[2].GetComponent<RectTransform>().localEulerAngles = new Vector3(0f,0f,0f);

			if(!currentFlipOptions.isMoon)
			{
				gamebuttonObjects[2].sprite = spriteSideJump[2];
				currentFlipOptions.isMoon = true;
			}
			else
			{
				gamebuttonObjects[2].sprite = spriteSideJump[3];
				currentFlipOptions.isMoon = false;
			}

			// The controller's rotation axis is reversed in place, so each toggle of moon flips
			// the rotation direction again.
			currentHeroController.currentFlipOptions.isMoon = currentFlipOptions.isMoon;
			currentHeroController.currentFlipOptions.rotateDirection = -currentHeroController.currentFlipOptions.rotateDirection;

			if(frameCaptureManager.frameCaptureManagerLocal != null && !inReplay)
			{
				frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions.isMoon = currentFlipOptions.isMoon;
				frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions.rotateDirection = -currentHeroController.currentFlipOptions.rotateDirection;
			}


		}


	}

	/// <summary>
	/// Toggles the flip side between "forward" and "back". The side button and the big button icons
	/// are updated to match.
	/// </summary>
	public void swapRotateFlip()
	{
		if(currentFlipOptions.flipSide == "forward")
		{
			currentFlipOptions.flipSide = "back";
			gamebuttonObjects[3].sprite = spriteSideFlip[1];
			bigButtonImage.sprite = bigButtonImages[2];
		}
		else
		{
			currentFlipOptions.flipSide = "forward";
			gamebuttonObjects[3].sprite = spriteSideFlip[0];
			bigButtonImage.sprite = bigButtonImages[1];
		}

		// The change is written to the controller and, outside replays, to the saved options, so a
		// replay flips the same way.
		currentHeroController.currentFlipOptions.flipSide = currentFlipOptions.flipSide;
		if(frameCaptureManager.frameCaptureManagerLocal != null && !inReplay)
		{
			frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions.flipSide = currentFlipOptions.flipSide;
		}
	}

	/// <summary>
	/// Advances the first trick to the next unlocked trick, in the order basicGroup, blansh, open,
	/// pike, twist, wrapping from twist back to basicGroup. The trick currently chosen as the
	/// second trick is skipped. If none of the four others is unlocked, five steps bring
	/// firstTrickIndex back to its starting value, so the first trick stays the same.
	/// </summary>
	public void swapFirstTrick()
	{

		// Any other name keeps index 0. If the name is "none", the first loop step wraps 5 to 0.
		byte firstTrickIndex = 0;

		switch(currentFlipOptions.firstTrick)
		{
		case "basicGroup":
			firstTrickIndex = 0;
			break;
		case "blansh":
			firstTrickIndex = 1;
			break;
		case "open":
			firstTrickIndex = 2;
			break;
		case "pike":
			firstTrickIndex = 3;
			break;
		case "twist":
			firstTrickIndex = 4;
			break;
		case "none":
			firstTrickIndex = 5;
			break;
		}

		byte twoTrickIndex = 0;
		
		switch(currentFlipOptions.twoTrick)
		{
		case "basicGroup":
			twoTrickIndex = 0;
			break;
		case "blansh":
			twoTrickIndex = 1;
			break;
		case "open":
			twoTrickIndex = 2;
			break;
		case "pike":
			twoTrickIndex = 3;
			break;
		case "twist":
			twoTrickIndex = 4;
			break;
		case "none":
			twoTrickIndex = 5;
			break;
		}

		// After at least one step the index is always between 0 and 4, so the switch below always
		// assigns a name.
		for (byte i = 0; i < 5; i++)
		{
			if(firstTrickIndex < 4)
			{
				firstTrickIndex++;

			}
			else
			{
				firstTrickIndex = 0;
			}


			// The search stops at the first unlocked trick that differs from the second trick.
			if(firstTrickIndex != twoTrickIndex)
			{
				if(globalManager.localPlayerStats.heroSkills.trick[firstTrickIndex].unlocked)
				{
					break;
				}
			}
	
		}

		// The name is written back from the index, then mirrored to the controller and the saved
		// options as in the other swaps.
		switch(firstTrickIndex)
		{
		case 0:
			currentFlipOptions.firstTrick = "basicGroup";
			break;
		case 1:
			currentFlipOptions.firstTrick = "blansh";
			break;
		case 2:
			currentFlipOptions.firstTrick = "open";
			break;
		case 3:
			currentFlipOptions.firstTrick = "pike";
			break;
		case 4:
			currentFlipOptions.firstTrick = "twist";
			break;
		}

		currentHeroController.currentFlipOptions.firstTrick = currentFlipOptions.firstTrick;

		if(frameCaptureManager.frameCaptureManagerLocal != null && !inReplay)
		{
			frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions.firstTrick = currentFlipOptions.firstTrick;
		}

		// spriteFlip[0] is the "none" icon, so each trick index uses the sprite one above it.
		gamebuttonObjects[4].sprite = spriteFlip[firstTrickIndex + 1];


	}

	/// <summary>
	/// Advances the second trick in the order basicGroup, blansh, open, pike, then "none", skipping
	/// twist and the current first trick. It stops at the first unlocked trick, or at "none".
	/// </summary>
	public void swapTwoTrick()
	{
		
		byte firstTrickIndex = 0;
		
		switch(currentFlipOptions.firstTrick)
		{
		case "basicGroup":
			firstTrickIndex = 0;
			break;
		case "blansh":
			firstTrickIndex = 1;
			break;
		case "open":
			firstTrickIndex = 2;
			break;
		case "pike":
			firstTrickIndex = 3;
			break;
		case "twist":
			firstTrickIndex = 4;
			break;
		case "none":
			firstTrickIndex = 5;
			break;
		}
		
		byte twoTrickIndex = 0;
		
		switch(currentFlipOptions.twoTrick)
		{
		case "basicGroup":
			twoTrickIndex = 0;
			break;
		case "blansh":
			twoTrickIndex = 1;
			break;
		case "open":
			twoTrickIndex = 2;
			break;
		case "pike":
			twoTrickIndex = 3;
			break;
		case "twist":
			twoTrickIndex = 4;
			break;
		case "none":
			twoTrickIndex = 5;
			break;
		}
		
		// "none" (index 5) always ends the search, and the order passes it at least once in six
		// steps, so the loop always ends on a valid value. For example, with the first trick
		// blansh, the second trick at "none" and basicGroup unlocked, one press gives basicGroup.
		// The next press skips blansh and tries open, then pike, then falls back to "none".
		for (byte i = 0; i < 6; i++)
		{
			

			// Stepping from 3 lands on 4 and is pushed to 5, so twist is never chosen here. From 5
			// the index wraps to 0.
			if(twoTrickIndex < 5)
			{
				twoTrickIndex++;
				if(twoTrickIndex == 4)
				{
					twoTrickIndex++;
				}
			}
			else
			{
				twoTrickIndex = 0;
			}

			// Reaching 5 breaks out at once, without any unlock check.
			if(twoTrickIndex != 5)
			{
				if(firstTrickIndex != twoTrickIndex)
				{
					if(globalManager.localPlayerStats.heroSkills.trick[twoTrickIndex].unlocked)
					{
						break;				
					}
				}
			}
			else
			{
				break;
			}
		}
		
		// Every index the loop can leave (0 to 3 or 5) has a name here.
		switch(twoTrickIndex)
		{
		case 0:
			currentFlipOptions.twoTrick = "basicGroup";
			break;
		case 1:
			currentFlipOptions.twoTrick = "blansh";
			break;
		case 2:
			currentFlipOptions.twoTrick = "open";
			break;
		case 3:
			currentFlipOptions.twoTrick = "pike";
			break;
		case 4:
			currentFlipOptions.twoTrick = "twist";
			break;
		case 5:
			currentFlipOptions.twoTrick = "none";
			break;
		}
		
		currentHeroController.currentFlipOptions.twoTrick = currentFlipOptions.twoTrick;

		if(frameCaptureManager.frameCaptureManagerLocal != null && !inReplay)
		{
			frameCaptureManager.frameCaptureManagerLocal.savedFlipOptions.twoTrick = currentFlipOptions.twoTrick;
		}

		if(twoTrickIndex < 5)
		{
			// Index 5 ("none") maps to spriteFlip[0]; the other indices use the sprite one above
			// them, the same layout as swapFirstTrick.
			gamebuttonObjects[5].sprite = spriteFlip[twoTrickIndex + 1];
		}
		else
		{
			gamebuttonObjects[5].sprite = spriteFlip[0];
		}
		
	}


	/// <summary>
	/// Scores a landed flip from its flip count and height, unless the level has ended, is paused,
	/// is in free mode or is in a replay. Tutorial step 29 still advances even then, except when
	/// gameEnded is set.
	/// </summary>
	public void notificFlipInfo(int flipCount, float flipHeight)
	{
		if(!gameEnded)
		{
			if(tutorialManagerLocal != null)
			{
				if(tutorialManagerLocal.tutorialProgress == 29)
				{
					gameButtonBig.blockUnlocked = true;
					tutorialManagerLocal.tutorialProgress = 30;
				}
			}

			
			if(levelMode != "free")
            {
            	if(!inReplay)
            	{
            		
            
			        // The panel is switched off before it is switched on, so it runs its enable
			        // handling again for each new flip.
			        if (notificFlipPanel.gameObject.activeSelf)
			        {
			            notificFlipPanel.gameObject.SetActive(false);
			        }
			        notificFlipPanel.gameObject.SetActive(true);
			        string textFlipInfo = "Flip";
			        // Counts 2 and 3 change the label and add to the persisted statistics. Any
			        // other count keeps "Flip".
			        switch (flipCount)
			        {
			            case 2:
			                textFlipInfo = "Double Flip";
			                globalManager.gameStatistics.doubleFlips += 1;
			                PlayerPrefs.SetInt("doubleFlips", globalManager.gameStatistics.doubleFlips);
			                break;
			            case 3:
			                textFlipInfo = "Triple Flip";
			                globalManager.gameStatistics.tripleFlips += 1;
			                PlayerPrefs.SetInt("tripleFlips", globalManager.gameStatistics.tripleFlips);
			                break;
			        }
			
			        // Each trick adds its base points: basicGroup 10, blansh 13, open 16, pike 20
			        // and twist 25. A second trick of "none" adds nothing.
			        float localFlipScore = 0;
			
			        switch (currentFlipOptions.firstTrick)
			        {
			            case "basicGroup":
			                localFlipScore += 10f;
			                break;
			            case "blansh":
			                localFlipScore += 13f;
			                break;
			            case "open":
			                localFlipScore += 16f;
			                break;
			            case "pike":
			                localFlipScore += 20f;
			                break;
			            case "twist":
			                localFlipScore += 25f;
			                break;
			        }
			        switch (currentFlipOptions.twoTrick)
			        {
			            case "basicGroup":
			                localFlipScore += 10f;
			                break;
			            case "blansh":
			                localFlipScore += 13f;
			                break;
			            case "open":
			                localFlipScore += 16f;
			                break;
			            case "pike":
			                localFlipScore += 20f;
			                break;
			            case "twist":
			                localFlipScore += 25f;
			                break;
			        }
			        // Example: pike and twist give 45, a double flip at height 3.5 multiplies this
			        // by 5.5 for 247.5, and the floor gives 247.
			        localFlipScore *= flipCount + flipHeight;
			        localFlipScore = Mathf.Floor(localFlipScore);
					
					// The combo is incremented before it is applied, so even the first landed flip
					// gets +10%. Continuing the example, combo 1 turns 247 into 271.
					combo ++;
					comboNotification();

					localFlipScore = calculateCombo(localFlipScore);

			        //Height max
			        if (flipHeight > globalManager.gameStatistics.maximumHeight)
			        {
			            // The best height across sessions is stored in PlayerPrefs.
			            globalManager.gameStatistics.maximumHeight = flipHeight;
			            PlayerPrefs.SetFloat("maximumHeight", globalManager.gameStatistics.maximumHeight);
			        }
			
			        // The panel shows the height with the float's default formatting and the
			        // points as a whole number.
			        notificFlipPanel.setInfo(textFlipInfo, "Height " + flipHeight.ToString(), "+ " + ((int)localFlipScore).ToString());
					localScore += (int)localFlipScore;
					textScore.text = localScore.ToString();
				
				}
			}
		}
	}

	/// <summary>
	/// A fall costs 15 seconds and resets the combo, with the same guards as notificFlipInfo.
	/// </summary>
	public void notificFallInfo()
	{
		if(!gameEnded)
		{
			if(levelMode != "free")
            {
            	if(!inReplay)
            	{
            		
			        notificFlipPanel.gameObject.SetActive(true);
					// The penalty shows up at the next timer tick. If it pushes gameTimer past
					// maxTimer, that tick ends the level.
					gameTimer += 15000f;
			        notificFlipPanel.setFallInfo("- 0:15");

					combo = 0;
					comboNotification();
				}
			}
		}
	}

	/// <summary>
	/// Ends the level. It pauses physics, blurs the camera, pays coins, saves the statistics and
	/// best scores, and shows the end page.
	/// </summary>
	void levelEnd()
	{
		audioEffects.effectOn(7,0.4f);
		gameEnded = true;
		physhicPause(true);
		cameraControllerScript.gameObject.GetComponent<Blur>().enabled = true;
		gamePage.SetActive(false);
		// Coins are 5% of the score, truncated. For example, 271 points pay 13 coins.
		int localCoinCount = (int)(localScore*0.05f);
		this.endPage.GetComponent<endPage>().localScore = localScore;
		// The end page receives the previous best before it is updated below, so it can compare
		// the new score against it.
		this.endPage.GetComponent<endPage>().levelBestScore = globalManager.gameLevel[globalManager.selectedLevel.index].bestScore;
		this.endPage.GetComponent<endPage>().localCoinCount = localCoinCount;

		globalManager.localPlayerStats.coinCount += localCoinCount;
		PlayerPrefs.SetInt("coinCount",globalManager.localPlayerStats.coinCount);

		globalManager.gameStatistics.totalCoinsReceived += localCoinCount;
		PlayerPrefs.SetInt("totalCoinsReceived",globalManager.gameStatistics.totalCoinsReceived);

		// A new best for this level is saved, and the total score is recomputed from every level's
		// best score.
		if(localScore > globalManager.gameLevel[globalManager.selectedLevel.index].bestScore)
		{
			globalManager.gameLevel[globalManager.selectedLevel.index].bestScore = localScore;
			PlayerPrefs.SetInt("gameLevelBestScores" + globalManager.selectedLevel.index.ToString(),localScore);

			int localTotalScore = 0;
			for (byte i = 0; i < globalManager.gameLevel.Length; i++)
			{
				localTotalScore += globalManager.gameLevel[i].bestScore;
			}

			globalManager.gameStatistics.totalScore = localTotalScore;
			PlayerPrefs.SetInt("totalScore",globalManager.gameStatistics.totalScore);
		}



		// Every level end counts as a completed match. Pausing does not.
		globalManager.gameStatistics.completedMathes += 1;
		PlayerPrefs.SetInt("completedMathes",globalManager.gameStatistics.completedMathes);

		this.endPage.SetActive(true);
	}

	/// <summary>
	/// Pauses the game onto the end page. gameEnded is set, so the timer, flip scoring and
	/// end-of-flip callbacks stop until pauseOff.
	/// </summary>
	public void pauseOn()
	{
		audioEffects.effectOn(0,1f);
		// pauseOn sets gameEnded itself, and physhicPause(false) in pauseOff is what clears it.
		gameEnded = true;
		physhicPause(true);
		cameraControllerScript.gameObject.GetComponent<Blur>().enabled = true;
		gamePage.SetActive(false);
		// onPause tells the end page that it is shown for a pause and not for a finished level.
		this.endPage.GetComponent<endPage>().onPause = true;
		this.endPage.SetActive(true);
	}

	/// <summary>
	/// Resumes from pauseOn. physics resumes, gameEnded is cleared, the blur is removed and the
	/// game page comes back.
	/// </summary>
	public void pauseOff()
	{

		physhicPause(false);	

		cameraControllerScript.gameObject.GetComponent<Blur>().enabled = false;
		this.endPage.SetActive(false);
		gamePage.SetActive(true);
		// A fall notice that was still showing when the game paused is set up again, so the
		// penalty text is shown after resuming.
		if(notificFlipPanel.gameObject.activeSelf)
        {
            if(notificFlipPanel.gameObject.transform.GetChild(0).GetComponent<Text>().text == "Fall")
            {
                notificFlipPanel.setFallInfo("- 0:15");
            }
        }

		

	}

    /// <summary>
    /// Formats milliseconds as minutes and two-digit seconds, dropping the rest. For example,
    /// 125000 gives "2:05" and 59999 gives "0:59".
    /// </summary>
    string floatToTime(float floatNumber)
    {
        int minutes = (int)(floatNumber / 60000);
        floatNumber -= minutes * 60000;

        int seconds = (int)(floatNumber / 1000);
        return minutes.ToString("0") + ":" + seconds.ToString("00");
    }

    /// <summary>
    /// Freezes or resumes both heroes. Freezing stores their velocities, makes the bodies kinematic
    /// and disables their animators and controllers. Resuming reverses this and also clears
    /// gameEnded.
    /// </summary>
    public void physhicPause(bool isPause)
    {
        if (isPause)
        {
            // The flip hero's velocities are saved each time it is frozen.
            if(currentHeroController != null)
            {
                currentHeroController.heroAnimator.enabled = false;
                forceMemory = currentHeroController.rigidbodyTaz.velocity;
                angularVelocityMemory = currentHeroController.rigidbodyTaz.angularVelocity;
                currentHeroController.rigidbodyTaz.isKinematic = true;
                currentHeroController.enabled = false;
            }

            // The walking hero is frozen only if its body was dynamic, and iskinematicMemory
            // records that, so a body that was already kinematic stays that way on resume.
            if (currentHeroMoveController != null)
            {
                currentHeroMoveController.GetComponent<Animator>().enabled = false;
                if (!currentHeroMoveController.GetComponent<Rigidbody>().isKinematic)
                {

                    iskinematicMemory = true;
                    forceMemoryMove = currentHeroMoveController.GetComponent<Rigidbody>().velocity;
                    angularVelocityMemoryMove = currentHeroMoveController.GetComponent<Rigidbody>().angularVelocity;
                    currentHeroMoveController.GetComponent<Rigidbody>().isKinematic = true;
                }
                currentHeroMoveController.enabled = false;
            }

        }
        else
        {
            // The flip hero's body becomes dynamic again, with its saved velocities, only if it is
            // in flight. Otherwise it stays kinematic.
            if (currentHeroController != null)
            {
                currentHeroController.heroAnimator.enabled = true;
                if (currentHeroController.inFly)
                {
                    currentHeroController.rigidbodyTaz.isKinematic = false;
                    currentHeroController.rigidbodyTaz.velocity = forceMemory;
                    currentHeroController.rigidbodyTaz.angularVelocity = angularVelocityMemory;

                }
                currentHeroController.enabled = true;
            }

            if (currentHeroMoveController != null)
            {
                currentHeroMoveController.GetComponent<Animator>().enabled = true;
                // isKinematic is cleared before the saved velocities are written back, so they
                // apply to a dynamic body.
                if (iskinematicMemory)
                {
                    iskinematicMemory = false;

                    currentHeroMoveController.GetComponent<Rigidbody>().isKinematic = false;
                    currentHeroMoveController.GetComponent<Rigidbody>().angularVelocity = angularVelocityMemoryMove;
                    currentHeroMoveController.GetComponent<Rigidbody>().velocity = forceMemoryMove;
                }
                currentHeroMoveController.enabled = true;
            }
            // Resuming always clears gameEnded. This is how pauseOff and the tutorial taps in
            // setRunState restart the timer and the callbacks.
            gameEnded = false;
        }

    }


	/// <summary>
	/// Raises the points by 10% per combo step and rounds down. For example, combo 3 turns 200 into
	/// 260, and combo 0 leaves the points unchanged apart from the floor.
	/// </summary>
	public float calculateCombo(float points)
	{
		if(combo > 0)
		{
			points *= 1f + combo/10f;
		}

		return Mathf.Floor(points);
	}

	/// <summary>
	/// Shows "Combo n" and "+ n×10%" while a combo is running, and hides the panel in free mode or
	/// at combo zero.
	/// </summary>
	void comboNotification()
	{
		if(globalManager.selectedLevel.mode == "free")
			comboNotificationPanel.SetActive(false);

		else if (combo > 0)
		{
			comboNotificationPanel.GetComponent<RectTransform>().GetChild(0).GetComponent<Text>().text = "Combo " + combo.ToString();
			comboNotificationPanel.GetComponent<RectTransform>().GetChild(1).gameObject.SetActive(true);
			comboNotificationPanel.GetComponent<RectTransform>().GetChild(2).gameObject.SetActive(true);
			// The percentage matches calculateCombo. Combo 3 shows "+ 30%" for the 1.3 multiplier.
			comboNotificationPanel.GetComponent<RectTransform>().GetChild(1).GetComponent<Text>().text =  "+ " + (combo*10).ToString() +"%";
			comboNotificationPanel.SetActive(true);
		}
		else
			comboNotificationPanel.SetActive(false);
	}
}
