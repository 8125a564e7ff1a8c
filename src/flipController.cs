/*
 * Runs one tap-driven gymnastic jump for a hero body. touchTheScreen moves numberTouch from 0 to 5
 * through preparation, take-off, first trick, second trick or twist, and exit. Update and
 * FixedUpdate carry out each stage: they pin the planted foot or finger, swing on the bar, ramp
 * the pre-jump rotation, spin the twist and time the tap block. addForce and addTorque push
 * rigidbodyTaz. onHandOn ends the jump either in successLanding, an animated finish, or in
 * ragdollOn, which hands the pose to a separate ragdoll. Outside replay each stage sends a
 * snapshot to frameCaptureManager, and setFrameFromCapture writes a snapshot back.
 */
using UnityEngine;
using pkflightdll;

/// <summary>
/// Start reads currentFlipOptions, rigidbodyTaz, rightStopaHero, transformPartRagdoll[0] and,
/// depending on the mode, transformPart entries 0, 14, 17 and 20 without null checks, so the
/// Inspector references must be filled before the object starts.
/// </summary>
public class flipController : MonoBehaviour {
	/// <summary>
	/// Becomes true only after a successful landing, once the final animation has been reported
	/// finished.
	/// </summary>
	public bool finalState;
	/// <summary>
	/// Set by ragdollOn, the failed counterpart of finalState.
	/// </summary>
	public bool finalFall;
	private int finalStateTimer;
	/// <summary>
	/// Set through finalAnimationEnded; while onFinal is set, the next Update then closes the
	/// landing.
	/// </summary>
	private bool finalAnimEnded;
	
	public Vector3 handBarDot;

    public flipOptions currentFlipOptions;
	public Animator heroAnimator;
    public Transform tazHero;
    public Transform headHero;
    public Transform rightPalecHero;
    public Transform rightStopaHero;
	public Rigidbody rigidbodyTaz;

	/// <summary>
	/// Height at which the foot is pinned after a hand landing: successLanding adds 0.07 to it and
	/// also hands it to the capture manager.
	/// </summary>
	public float targetOnGandY;

	/// <summary>
	/// Fixed anchor for the foot. Update shifts the pelvis by the foot's offset from this point, so
	/// it is recorded in Start and moved again only in successLanding.
	/// </summary>
	Vector3 prevRightStopaVec;
    /// <summary>
    /// Hand-stand anchor for the finger, recorded at the preparation tap.
    /// </summary>
    Vector3 prevRightFingerVec;
	public Transform rightFingerTransform;
	/// <summary>
	/// jumpPos covers the crouch before the jump, rotatePos the FixedUpdate rotation ramp, and jump
	/// the stand-up before addForce fires.
	/// </summary>
	bool jumpPos;
	float timerToRotate;
	bool rotatePos;
	bool jump;
	/// <summary>
	/// Set once the jump has an outcome. ragdollOn checks it, so a fall happens at most once per
	/// jump.
	/// </summary>
	public bool inFall;
	/// <summary>
	/// Set by letFlyFunc or at the end of the rotation ramp. Flip counting, successful landings and
	/// ragdollOn all need it.
	/// </summary>
	public bool inFly;

	/// <summary>
	/// Stage counter: 0 before any tap, 1 prepared, 2 took off, 3 first trick, 4 second trick, 5
	/// exited; getCaptureStatus maps the same values to labels.
	/// </summary>
	public byte numberTouch;
	/// <summary>
	/// Set when the hero leaves the trick. onHandOn needs it for a successful landing.
	/// </summary>
	public bool inOut;
	bool onFinal;
	/// <summary>
	/// Target rotation that the landing Lerp in Update eases toward. It is taken from tazHero at
	/// the preparation tap (or in Start for a hand stand), and each twist half-turn switches it.
	/// </summary>
	public Quaternion basicQuartion;

	public Vector3 startPositionHero;
	/// <summary>
	/// Bone transforms. ragdollOn copies all 23 one-to-one into transformPartRagdoll, so both
	/// arrays must list the bones in the same order. Index 1 is the bone stored in capture frames.
	/// </summary>
	public Transform[] transformPart = new Transform[23];

	public bool inFlip;
	/// <summary>
	/// While set, touchTheScreen ignores taps; every tap that sets it also sets blockLimit.
	/// </summary>
	bool blockTouch;
	byte blockTimer;
	byte blockLimit;

	public bool fail;

	/// <summary>
	/// Grows by 6% each physics step of the ramp. From 1.1 it first reaches 500 after 106 steps
	/// (about 2 s at a 0.02 s fixed step), turning the body roughly 93 degrees in total. It is
	/// never reset.
	/// </summary>
	float speedRotate = 1.1f;
	/// <summary>
	/// Degrees turned around rotationDotBar per physics step, so one full swing takes about 92
	/// steps.
	/// </summary>
	float speedRotateBar = 3.9f;
	/// <summary>
	/// Number of flips counted in Update and reported on a successful landing. As a byte it wraps
	/// after 255.
	/// </summary>
	byte angleFlip;
	/// <summary>
	/// Latch so that each pass through the 0–25 degree window is counted once.
	/// </summary>
	bool flipCalc;

	Vector3 rotationDotBar;
	bool isRotateBar;
	/// <summary>
	/// When true, FixedUpdate pauses both the bar swing and the rotation ramp.
	/// </summary>
	public bool blockRotate;
	/// <summary>
	/// True when the rotation axis has a z component beyond ±0.1. The motion then lies in the X-Y
	/// plane, so the foot-pinning code corrects x and y; when false it corrects y and z.
	/// </summary>
	bool xzDir;
	
    cameraController cameraControllerScript;
	[HideInInspector]public levelManager levelManagerScript;
	/// <summary>
	/// Running maximum of the pelvis height; successLanding turns it into the reported jump height.
	/// </summary>
	float startHeightPosition;
	// USE MESH RENDERER
    SkinnedMeshRenderer bodyMeshRenderer;
    SkinnedMeshRenderer topMeshRenderer;
    SkinnedMeshRenderer bottomMeshRenderer;
    SkinnedMeshRenderer footMeshRenderer;
    MeshRenderer hairMeshRenderer;

	/// <summary>
	/// Degrees the twist has turned since the last half-turn; the remainder above 180 is carried
	/// over.
	/// </summary>
	float twistAngle;
	/// <summary>
	/// Set by a tap during a twist. It is acted on at the next 180 degree boundary, not at the
	/// moment of the tap.
	/// </summary>
	bool inTwist;

	/// <summary>
	/// Time windows opened by a tap and closed by setSitDownAnim and setStandUpAnim through Invoke.
	/// </summary>
	bool sitDownAnim;
	bool standUpAnim;

	bool addForceFront;
	byte timerToAddForce;
	/// <summary>
	/// Pelvis velocity sampled every physics step. On a fall it becomes the start velocity of every
	/// ragdoll body.
	/// </summary>
	public Vector3 forceVector;

	#region RAGDOLL
	/// <summary>
	/// Index 0 becomes the camera target when the ragdoll takes over.
	/// </summary>
	public Rigidbody[] rigidbodyPartRagdoll = new Rigidbody[11];
	/// <summary>
	/// Index 0 is the ragdoll root: Start detaches it from the hero, and ragdollOn activates it.
	/// </summary>
	public Transform[] transformPartRagdoll = new Transform[23];
	#endregion
	
    void Start() {
		cameraControllerScript = Camera.main.GetComponent<cameraController>();

		if (currentFlipOptions.isHorizontalBar) {
			// если прыжок на турнике - отключаем меш тела
			bodyMeshRenderer   = transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();
			topMeshRenderer    = transform.GetChild(5).GetComponent<SkinnedMeshRenderer>();
			bottomMeshRenderer = transform.GetChild(3).GetComponent<SkinnedMeshRenderer>();
			footMeshRenderer   = transform.GetChild(2).GetComponent<SkinnedMeshRenderer>();
			hairMeshRenderer   = transformPart[20].GetChild(1).GetComponent<MeshRenderer>();

			// включение раскачки на турнике
			heroAnimator.SetBool("barStay", true);
			// устанавливаем точку для вращения тела на турнике
			rotationDotBar = currentFlipOptions.horizontalBarRotateDot;
			// обновляем стартовый угол
			currentFlipOptions.startAngle = 0f;
			// Выключаем коллайдер турника, иначе герой будет блочиться об него
			currentFlipOptions.horizontalbarTransform.GetComponent<BoxCollider>().enabled = false;

			// если лунный прыжок, меняем направление
			if (currentFlipOptions.isMoon) {
				currentFlipOptions.rotateDirection = -currentFlipOptions.rotateDirection;
			}

			hideMeshOnStart();
		}

		// смена начального угла поворота
		transformPart[0].eulerAngles = new Vector3(transformPart[0].eulerAngles.x, transformPart[0].eulerAngles.y + currentFlipOptions.startAngle, transformPart[0].eulerAngles.z);

		// Looks up the same child indices as the bar branch, so both modes depend on the hierarchy
		// keeping this order.
		if (currentFlipOptions.isHandStay) {
			bodyMeshRenderer   = transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();
			topMeshRenderer    = transform.GetChild(5).GetComponent<SkinnedMeshRenderer>();
			bottomMeshRenderer = transform.GetChild(3).GetComponent<SkinnedMeshRenderer>();
			footMeshRenderer   = transform.GetChild(2).GetComponent<SkinnedMeshRenderer>();
			hairMeshRenderer   = transformPart[20].GetChild(1).GetComponent<MeshRenderer>();

			// устанавливаем текущий угол вращения для вращения в обратную сторону после приземления
			basicQuartion = tazHero.rotation;
			// поворот тела
			transformPart[0].eulerAngles = new Vector3(transformPart[0].eulerAngles.x, transformPart[0].eulerAngles.y, transformPart[0].eulerAngles.z + 180);
			// включение анимации
			heroAnimator.SetBool("onHandStay", true);

			// отключение коллайдеров пальцев, чтобы герой не блочился об пол
			transformPart[14].GetComponent<BoxCollider>().enabled = false;
			transformPart[17].GetComponent<BoxCollider>().enabled = false;
		
			hideMeshOnStart();
		}

		// отключения родительского трансформа регдола от героя
		transformPartRagdoll[0].parent = null;
		
		// смена вращения сальто
		// если начальный угол не горизонтальний (нога перед прыжком не горизонтальна) - меняем направление
		if (currentFlipOptions.startAngle < 179f) {
			currentFlipOptions.rotateFlipDirection = -currentFlipOptions.rotateFlipDirection;
		}
		
		// Freezes the position axis perpendicular to the flip plane. For example, a
		// rotateDirection of (0,0,1) freezes Z and sets xzDir, while (1,0,0) freezes X.
		if (currentFlipOptions.rotateDirection.z < -0.1f || currentFlipOptions.rotateDirection.z > 0.1f) {
			rigidbodyTaz.constraints= RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
			xzDir = true;
		} else {
			rigidbodyTaz.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionX;
			xzDir = false;
		}

		// Taken before any animation moves the foot, so the first pinning frames hold the foot
		// where it stood at start.
		prevRightStopaVec = rightStopaHero.position;

		startHeightPosition = tazHero.position.y;
    } 

	// скрытие меша перед применением анимации для корректного отображения
	void hideMeshOnStart() {
		bodyMeshRenderer.enabled   = false;
		topMeshRenderer.enabled    = false;
		bottomMeshRenderer.enabled = false;
		footMeshRenderer.enabled   = false;
		hairMeshRenderer.enabled   = false;

		Invoke("showMesh", 0.05f);
	}

	// добавление усилия вращения
	void addTorque(byte numberTrick) {
		string trick = string.Empty;
		rigidbodyTaz.angularVelocity = Vector3.zero;

		float dirModficator = 0f;

		// dirModficator is +1 on the floor and −1 on the bar. It flips sign for back flips and is
		// scaled to 0.7 for a backward moon jump on the bar.
		if (currentFlipOptions.isHorizontalBar) {
			dirModficator = -1f;
		} else {
			dirModficator = 1f;
		}

		if (currentFlipOptions.flipSide == "back") {
			dirModficator = -dirModficator;
			if (currentFlipOptions.isHorizontalBar && currentFlipOptions.isMoon) {
				dirModficator *= 0.7f;
			}
		}

		float flipMlt = 1.4833333f;
		// In the tutorial the factor is fixed at 1.4833333, which is the value a flipSpeed of 1
		// gives (1.4 + 1/12). For example, basicGroup in phase 1 on the floor, front side, gives
		// 35 × 1.4833 ≈ 51.9. levelManagerScript has to be assigned before the first trick tap.
		if (levelManagerScript.tutorialManagerLocal == null) {
			flipMlt = 1.4f + globalManager.localPlayerStats.heroSkills.flipSpeed/12f;
		}
		
		switch (numberTrick) {
			// первая фаза
			case 1:
				// определяем тип ocсновного трюка
				trick = currentFlipOptions.firstTrick;
				// добавляем силу вращения в зависимости от трюка
				switch (trick) {
					case "basicGroup":
						rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 35 *flipMlt, ForceMode.Impulse);
						break;
					case "blansh":
						if (currentFlipOptions.isHandStay) {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 15 *flipMlt, ForceMode.Impulse);
						} else {
							if (currentFlipOptions.flipSide == "back") {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 25 *flipMlt, ForceMode.Impulse);
							} else {
								rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 20 *flipMlt, ForceMode.Impulse);
							}
						}
						break;
					case "open":
						if (currentFlipOptions.flipSide == "back") {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 15 *flipMlt, ForceMode.Impulse);
						} else if (currentFlipOptions.isHorizontalBar) {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 10 *flipMlt, ForceMode.Impulse);
						} else {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 15 *flipMlt, ForceMode.Impulse);
						}
						break;
					case "pike":
						if (currentFlipOptions.flipSide == "back") {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 30 *flipMlt, ForceMode.Impulse);
						} else {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 18 *flipMlt, ForceMode.Impulse);
						}
						break;
					case "twist":
						if (currentFlipOptions.flipSide == "back") {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 18 *flipMlt, ForceMode.Impulse);
						} else if (currentFlipOptions.isHorizontalBar) {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 10 *flipMlt, ForceMode.Impulse);
						} else {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 18 *flipMlt, ForceMode.Impulse);
						}
						break;
				} // switch
				break;

			// вторая фаза
			case 2:
				// определяем тип трюка для второй фазы
				trick = currentFlipOptions.twoTrick;
				// добавляем силу вращения в зависимости от трюка
				switch (trick) {
					case "basicGroup":
						rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 40 *flipMlt, ForceMode.Impulse);
						break;
					case "blansh":
						if (currentFlipOptions.flipSide == "back") {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 9 *flipMlt, ForceMode.Impulse);
						} else if (currentFlipOptions.firstTrick == "basicGroup") {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 7 *flipMlt, ForceMode.Impulse);
						} else {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 9 *flipMlt, ForceMode.Impulse);
						}
						break;
					case "open":
						rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 5 *flipMlt, ForceMode.Impulse);
						break;
					case "pike":
						if (currentFlipOptions.flipSide == "back") {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 25 *flipMlt, ForceMode.Impulse);
						} else if (currentFlipOptions.firstTrick == "basicGroup") {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 9 *flipMlt, ForceMode.Impulse);
						} else {
							rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * dirModficator * 19 *flipMlt, ForceMode.Impulse);
						}
						break;
				} // switch
				break;
		} // switch
	} // addTorque

	public void sleepRigidbody() {
		rigidbodyTaz.Sleep();
	}

	/// <summary>
	/// Once this is called, the landing branch in Update sets finalState and calls
	/// changeFinalStateCallback a single time.
	/// </summary>
	public void finalAnimationEnded() {
		finalAnimEnded = true;
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it, setSitDownAnim, setStandUpAnim or letFlyFunc
	/// breaks the delayed call without a compile error.
	/// </summary>
	void showMesh() {
		bodyMeshRenderer.enabled   = true;
		topMeshRenderer.enabled    = true;
		bottomMeshRenderer.enabled = true;
		footMeshRenderer.enabled   = true;
		hairMeshRenderer.enabled   = true;
	}

	/// <summary>
	/// Invoked 0.65 s after the preparation tap. Update then switches from the crouch to the
	/// rotation ramp.
	/// </summary>
	void setSitDownAnim() {
		sitDownAnim = false;
	}

	/// <summary>
	/// Invoked 0.0833 s after the jump tap. Until then Update keeps the foot pinned, and on the
	/// next frame it fires addForce once.
	/// </summary>
	void setStandUpAnim() {
		standUpAnim = false;
	}
	
	void Update() {
		// Kept as a maximum because a landing may be far below the start; only the highest point
		// counts toward the reported height.
		if (tazHero.position.y > startHeightPosition) {
			startHeightPosition = tazHero.position.y;
		}

		// анимация подготовки к прыжку
		if (jumpPos) {
			if (sitDownAnim) {
				if (!xzDir) {
					if (!currentFlipOptions.isHandStay) {
						// Moves the pelvis by the opposite of how far the foot moved since
						// prevRightStopaVec was recorded, so the animation cannot slide the
						// planted foot. The axis not frozen by the constraints set in Start is the
						// one corrected. The hand-stand branch does the same with the finger.
						tazHero.position = new Vector3 (tazHero.position.x, tazHero.position.y - (rightStopaHero.position.y - prevRightStopaVec.y), tazHero.position.z - (rightStopaHero.position.z - prevRightStopaVec.z));
					} else {
						tazHero.position = new Vector3 (tazHero.position.x, tazHero.position.y - (rightFingerTransform.position.y - prevRightFingerVec.y), tazHero.position.z - (rightFingerTransform.position.z - prevRightFingerVec.z));
					}
				} else {
					if (!currentFlipOptions.isHandStay) {
						tazHero.position = new Vector3 (tazHero.position.x - (rightStopaHero.position.x - prevRightStopaVec.x), tazHero.position.y - (rightStopaHero.position.y - prevRightStopaVec.y), tazHero.position.z);
					} else {
						tazHero.position = new Vector3 (tazHero.position.x - (rightFingerTransform.position.x - prevRightFingerVec.x), tazHero.position.y - (rightFingerTransform.position.y - prevRightFingerVec.y), tazHero.position.z);
					}
				}
				
				// A hand stand moves straight to rotatePos during the sit-down window. The other
				// modes wait until setSitDownAnim clears sitDownAnim.
				if (currentFlipOptions.isHandStay) {
					rotatePos = true;
					jumpPos = false;
				}
			} else {
				// If the player has not tapped again by the end of the crouch, the rotation ramp
				// starts. When that ramp runs out, FixedUpdate calls ragdollOn, so a missed
				// take-off tap ends in a fall.
				rotatePos = true;
				jumpPos = false;
			}
		}

		// анимация прыжка
		if (jump) {
			if (!xzDir) {
				if (!currentFlipOptions.isHandStay) {
					tazHero.position = new Vector3(tazHero.position.x, tazHero.position.y - (rightStopaHero.position.y - prevRightStopaVec.y), tazHero.position.z - (rightStopaHero.position.z - prevRightStopaVec.z));
				} else {
					tazHero.position = new Vector3(tazHero.position.x, tazHero.position.y - (rightFingerTransform.position.y - prevRightFingerVec.y), tazHero.position.z - (rightFingerTransform.position.z - prevRightFingerVec.z));
				}
			} else {
				if (!currentFlipOptions.isHandStay) {
					tazHero.position = new Vector3(tazHero.position.x - (rightStopaHero.position.x - prevRightStopaVec.x), tazHero.position.y - (rightStopaHero.position.y - prevRightStopaVec.y), tazHero.position.z);
				} else {
					tazHero.position = new Vector3(tazHero.position.x - (rightFingerTransform.position.x - prevRightFingerVec.x), tazHero.position.y - (rightFingerTransform.position.y - prevRightFingerVec.y), tazHero.position.z);
				}
			}

			// The hand-stand jump tap never sets standUpAnim, so in that mode the impulse comes on
			// the very next Update.
			if (!standUpAnim) {
				jump = false;
				addForce();
			}
		}

		// когда враскачке - наклоняет тело при приземлении
		if (onFinal) {
			if (!finalAnimEnded) {
				tazHero.rotation = Quaternion.Lerp(tazHero.rotation, basicQuartion, 3f * Time.deltaTime);
				
				if (!xzDir) {
					tazHero.position = new Vector3(tazHero.position.x, tazHero.position.y - (rightStopaHero.position.y - prevRightStopaVec.y), tazHero.position.z - (rightStopaHero.position.z - prevRightStopaVec.z));
				} else {
					tazHero.position = new Vector3(tazHero.position.x - (rightStopaHero.position.x - prevRightStopaVec.x), tazHero.position.y - (rightStopaHero.position.y - prevRightStopaVec.y), tazHero.position.z);
				}
			} else {
				// Clearing onFinal first keeps the callback from repeating on later frames.
				onFinal = false;
				finalState = true;
				levelManager.currentLevelManager.changeFinalStateCallback();
			}
		}

		// вычисление угла прыжка для анимации и перехода между этапами
		if (inFly) {
			// eulerAngles.z lies in [0, 360). A flip is counted when the angle is strictly between
			// 0 and 25. The latch is released only after the angle passes 25 while the pelvis is
			// above the right foot, so a rotation that wobbles around 10 degrees counts once.
			if (tazHero.eulerAngles.z > 0) {
				if (tazHero.eulerAngles.z < 25 && !flipCalc) {
					angleFlip += 1;
					flipCalc = true;
				}
			}

			if (tazHero.eulerAngles.z > 25) {
				if (tazHero.position.y > rightStopaHero.position.y && flipCalc) {
					flipCalc = false;
				}
			}
		}

		// TWIST
		if (numberTouch == 3 && currentFlipOptions.firstTrick == "twist") {
			// Transform.Rotate turns about the pelvis's own Y axis at 400 degrees per second, so a
			// half-turn takes 0.45 s (about 27 frames at 60 fps).
			tazHero.transform.Rotate(new Vector3(0, 1, 0), 400 * Time.deltaTime);
			twistAngle += 400 * Time.deltaTime;

			// определение соответствия basicQuartion bodyPart_5 tt_pelvis_snap
			if (twistAngle / 180 >= 1) {
				twistAngle = twistAngle - 180;
				
				// At most one entry of the table below is applied per half-turn. Each matched
				// value leads to the other value of its pair, so successive half-turns alternate
				// between them. If basicQuartion matches no entry within the ±0.01 tolerance, it
				// stays unchanged.
				bool applyQuartion = false;

				// определяем за счет чего делается твист
				// переключаем на порот за счет колена
				if (currentFlipOptions.rotateDirection.z > 0) {
					if (basicQuartion.x < -0.99f && !applyQuartion) {
						basicQuartion = new Quaternion(0, 0, -1, 0);
						applyQuartion = true;
					}
					
					if (basicQuartion.z < -0.99f && !applyQuartion) {
						basicQuartion = new Quaternion (-1, 0, 0, 0);
						applyQuartion = true;
					}

				// переключаем поворот тела на команде
				} else {
					if (basicQuartion.x < 0.01f && basicQuartion.x > -0.01f && basicQuartion.z < -0.99f && basicQuartion.z > -1.01f && !applyQuartion) {
						basicQuartion = new Quaternion(1, 0, 0, 0);
						applyQuartion = true;
					}

					if (basicQuartion.x > 0.99f && basicQuartion.x < 1.01f && basicQuartion.z < 0.01f && basicQuartion.z > -0.01f && !applyQuartion) {
						basicQuartion = new Quaternion (0, 0, -1, 0);
						applyQuartion = true;
					}
				}

				// The 0.69–0.71 windows bracket the 0.7 literals written here, so a value set on
				// one half-turn is matched again on the next.
				if (currentFlipOptions.rotateDirection.x < 0) {
					if (basicQuartion.x < -0.69f && basicQuartion.x > -0.71f && basicQuartion.z < -0.69f && basicQuartion.z > -0.71f && !applyQuartion) {
						basicQuartion = new Quaternion (0.7f, 0, -0.7f, 0);
						applyQuartion = true;
					}

					if (basicQuartion.x > 0.69f && basicQuartion.x < 0.71f && basicQuartion.z < -0.69f && basicQuartion.z > -0.71f && !applyQuartion) {
						basicQuartion = new Quaternion (-0.7f, 0, -0.7f, 0);
						applyQuartion = true;
					}

				} else {
					if (basicQuartion.x < -0.69f && basicQuartion.x > -0.71f && basicQuartion.z > 0.69f && basicQuartion.z < 0.71f && !applyQuartion) {
						basicQuartion = new Quaternion (-0.7f, 0, -0.7f, 0);
						applyQuartion = true;
					}

					if (basicQuartion.x < -0.69f && basicQuartion.x > -0.71f && basicQuartion.z < -0.69f && basicQuartion.z > -0.71f && !applyQuartion) {
						basicQuartion = new Quaternion (-0.7f, 0, 0.7f, 0);
						applyQuartion = true;
					}
				}

				// Takes the same exit as stage 3 in touchTheScreen. Moving numberTouch to 4 or 5
				// also stops the twist block from running again.
				if (inTwist) {
					if (currentFlipOptions.twoTrick != "none") {
						addTorque(2);

						heroAnimator.SetBool(currentFlipOptions.firstTrick, false);
						heroAnimator.SetBool(currentFlipOptions.twoTrick, true);

						numberTouch = 4;
						blockTouch = true;
						blockLimit = 3;
					} else {
						rigidbodyTaz.angularVelocity = rigidbodyTaz.angularVelocity * 0.35f;

						heroAnimator.SetBool("out", true);

						inOut = true;
						numberTouch = 5;
					}
					if (!levelManager.currentLevelManager.inReplay) {
						sendFrameToJumpCapture("touch");
					}

					inTwist = false;
				}
			}
		}

		// таймер блокировки дабл тапа на экране
		if (blockTouch) {
			// blockTimer counts frames, not seconds, so the length of the block depends on the
			// frame rate. The limits set in touchTheScreen (25, 8, 3, 2) are frame counts.
			// touchTheScreen ignores taps while blockTouch is set.
			if (blockTimer < blockLimit) {
				blockTimer++;
			} else {
				blockTimer = 0;
				blockTouch = false;
			}
		} // timer for blocking
	} // Update

	/// <summary>
	/// Runs 0.25 s after addForce. It restores the colliders that Start disabled (finger colliders
	/// in hand-stand mode, the bar in bar mode) and marks the hero as flying.
	/// </summary>
	void letFlyFunc() {
		transformPart[14].GetComponent<BoxCollider>().enabled = true;
		transformPart[17].GetComponent<BoxCollider>().enabled = true;
		
		if (currentFlipOptions.isHorizontalBar) {
			currentFlipOptions.horizontalbarTransform.GetComponent<BoxCollider>().enabled = true;
		}
		
		inFly = true;
	}

	// обработка нажатия на экран
	public void touchTheScreen() {
		if (blockTouch) {
			return;
		}
		// ПРИСТЕГИВАНИЕ ПОСЛЕ ТВИСТА
		if (numberTouch == 4 && !inTwist) {
			audioEffects.effectOn(5, 1f);

			numberTouch = 5;

			rigidbodyTaz.angularVelocity = rigidbodyTaz.angularVelocity * 0.35f;

			heroAnimator.SetBool("out", true);

			inOut = true;

			if (!levelManager.currentLevelManager.inReplay) {
				sendFrameToJumpCapture("touch");
			}
		}

		// ВЫХОД ИЗ ВТОРОГО ТРЮКА или ПОВОРОТ ДЛЯ ТВИСТА
		if (numberTouch == 3 && !inTwist) {
			audioEffects.effectOn(5, 1f);

			if (currentFlipOptions.firstTrick != "twist") {
				if (currentFlipOptions.twoTrick != "none") {
					addTorque(2);

					heroAnimator.SetBool(currentFlipOptions.firstTrick, false);
					heroAnimator.SetBool(currentFlipOptions.twoTrick, true);
					// умощьняем условие
					numberTouch = 4;
					blockTouch = true;
					blockLimit = 3;
				} else {
					rigidbodyTaz.angularVelocity = rigidbodyTaz.angularVelocity * 0.35f;
					// на всякий случай
					heroAnimator.SetBool("out", true);

					inOut = true;
					numberTouch = 5;
				}
			} else {
				inTwist = true;
			}

			if (!levelManager.currentLevelManager.inReplay) {
				sendFrameToJumpCapture("touch");
			}
		} // 3 touche

		// ВТОРОЙ ТРЮК
		if (numberTouch == 2) {
			audioEffects.effectOn(5, 1f);

			blockTouch = true;
			blockLimit = 2;

			numberTouch = 3;
			addTorque(1);

			heroAnimator.SetBool(currentFlipOptions.firstTrick, true);

			inFlip = true;

			if (!levelManager.currentLevelManager.inReplay) {
				sendFrameToJumpCapture("touch");
			}
		} // 2 tap

		// ПЕРВЫЙ ТАП
		if (numberTouch == 1) {
			audioEffects.effectOn(5, 1f);

			numberTouch = 2;

			blockTouch = true;
			blockLimit = 8;

			// On the bar, stopping isRotateBar ends the swing and the impulse comes right away. On
			// the floor, the impulse waits for the stand-up window in Update.
			if (currentFlipOptions.isHorizontalBar) {
				isRotateBar = false;
				heroAnimator.SetBool("barJump", true);
				addForce ();
			} else {
				rotatePos = false;
				jump = true;

				jumpPos = false;
				// анимация завершения поворота и прыжок
				if (!currentFlipOptions.isHandStay) {
					standUpAnim = true;
					Invoke("setStandUpAnim", 0.0833f);

					heroAnimator.SetBool("jumpBack", true);
				} else {
					heroAnimator.SetBool("barJump", true);
				}
			}
			if (!levelManager.currentLevelManager.inReplay) {
				sendFrameToJumpCapture("touch");
			}
		}
			
		// ПОДГОТОВКА
		if (numberTouch == 0) {
			// Bar and hand-stand preparation set no tap block, so the next tap is accepted at
			// once. The floor preparation blocks for 25 frames.
			if (currentFlipOptions.isHorizontalBar) {
				numberTouch = 1;
				basicQuartion = tazHero.rotation;
				heroAnimator.SetBool ("rotateBar", true);
				isRotateBar = true;
			} else {
				numberTouch = 1;

				if (!currentFlipOptions.isHandStay) {
					blockTouch = true;
					blockLimit = 25;
					basicQuartion = tazHero.rotation;

					if (currentFlipOptions.flipSide == "back") {
						heroAnimator.SetBool ("jumpPosBack", true);
					} else {
						heroAnimator.SetBool ("jumpPosForward", true);
					}
				} else {
					heroAnimator.SetBool("prepareJumpWithHands", true);
				}
		        
				sitDownAnim = true;
		        Invoke("setSitDownAnim" ,0.65f);

		        // Recorded in every floor mode, though only the hand-stand pinning reads it.
		        prevRightFingerVec = rightFingerTransform.position;
		        jumpPos = true;
			}
			
			if (!levelManager.currentLevelManager.inReplay) {
				sendFrameToJumpCapture("touch");
			}
		} // 0 tap
   	} // touchTheScreen

	void FixedUpdate() {
		// Sampled before the steps below, so ragdollOn always has the last physics velocity of the
		// pelvis.
		forceVector = rigidbodyTaz.velocity;

		// если прыжок на турнике - раскачивает
		if (isRotateBar && !blockRotate) {
			if (!currentFlipOptions.isMoon) {
				// Each animator toggle also checks the current bool, so it fires once per pass
				// through its angle window rather than on every step spent inside it.
				if (heroAnimator.transform.localEulerAngles.z > 45) {
					if (heroAnimator.transform.localEulerAngles.z < 50 && !heroAnimator.GetBool("rotateBar")) {
						heroAnimator.SetBool ("rotateBar", true);
					}
				}

				if (heroAnimator.transform.localEulerAngles.z > 280) {
					if (heroAnimator.transform.localEulerAngles.z < 285 && heroAnimator.GetBool ("rotateBar")) {
						heroAnimator.SetBool ("rotateBar", false);
					}
				}
			} else {
				if (heroAnimator.transform.localEulerAngles.z > 130) {
					if (heroAnimator.transform.localEulerAngles.z < 140 && !heroAnimator.GetBool ("rotateBar")) {
						heroAnimator.SetBool ("rotateBar", true);
					}
				}

				if (heroAnimator.transform.localEulerAngles.z > 270) {
					if (heroAnimator.transform.localEulerAngles.z < 280 && heroAnimator.GetBool ("rotateBar")) {
						heroAnimator.SetBool ("rotateBar", false);
					}
				}
			}

			// With the startAngle of 0 that Start sets in bar mode, the else branch is taken
			// unless startAngle is changed later.
			if (currentFlipOptions.startAngle > 1 || currentFlipOptions.startAngle < -1) {
				heroAnimator.transform.RotateAround(rotationDotBar, -currentFlipOptions.rotateDirection, speedRotateBar);
			} else {
				heroAnimator.transform.RotateAround(rotationDotBar, currentFlipOptions.rotateDirection, speedRotateBar);
			}
		}

		// компенсация эффекта выпрямления головы
		if (rotatePos && !blockRotate) {
			speedRotate += speedRotate * 0.06f;
			transform.RotateAround(currentFlipOptions.rotateAroundVector, currentFlipOptions.rotateDirection, 0.01f * speedRotate);
			
			// Ending the ramp is a failure path: inFly is set first so that ragdollOn's guard
			// passes.
			if (speedRotate >= 500) {
				rotatePos = false;
				inFly = true;
				ragdollOn();
			}
		}
	} // FixedUpdate

	// добавление усилия к герою после рывка
	public void addForce() {
		rigidbodyTaz.isKinematic = false;

		if (currentFlipOptions.isHorizontalBar) {
			if (!currentFlipOptions.isMoon) {
				rigidbodyTaz.AddForce(-tazHero.right * 70f, ForceMode.Impulse);
			} else {
				rigidbodyTaz.AddForce(tazHero.right * 75f, ForceMode.Impulse);
			}

			if (currentFlipOptions.flipSide == "back") {
				if (!currentFlipOptions.isMoon) {
					rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * 15, ForceMode.Impulse);
				} else {
					rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * 6f, ForceMode.Impulse);
				}
			} else {
				if (!currentFlipOptions.isMoon) {
					rigidbodyTaz.AddTorque(-currentFlipOptions.rotateFlipDirection * 6, ForceMode.Impulse);
				} else {
					rigidbodyTaz.AddTorque(-currentFlipOptions.rotateFlipDirection * 15, ForceMode.Impulse);
				}
			}
		} else {
			// если прыжок обычный без битья хлопков
			if (!currentFlipOptions.isHandStay) {
				// The push scales as 1 + jumpPower/15. For example, jumpPower 3 gives 55 × 1.2 =
				// 66. The tutorial's 1.0666667 equals a jumpPower of 1.
				if (levelManagerScript.tutorialManagerLocal == null) {
					rigidbodyTaz.AddForce(-tazHero.up * 55f * (1 + globalManager.localPlayerStats.heroSkills.jumpPower/15f), ForceMode.Impulse);
				} else {
					rigidbodyTaz.AddForce(-tazHero.up * 55f * 1.0666667f, ForceMode.Impulse);
				}
			} else {
				rigidbodyTaz.AddForce(tazHero.up * 35f * 1.0666667f, ForceMode.Impulse);
			}

			if (currentFlipOptions.flipSide == "back") {
				rigidbodyTaz.AddTorque(-currentFlipOptions.rotateFlipDirection * 7f, ForceMode.Impulse);
			} else {
				 rigidbodyTaz.AddTorque(currentFlipOptions.rotateFlipDirection * 7f, ForceMode.Impulse);
			}
		}
		
		Invoke("letFlyFunc", 0.25f);
	} // addForce

	// приземление на руки
	public void onHandOn() {
		if (levelManager.currentLevelManager.inReplay) {
			successLanding();
		} else {
			if (!inFall && inFly && inOut) {
				if (tazHero.eulerAngles.z > 130) {
					if (tazHero.eulerAngles.z < 205) {
						successLanding();
					} else {
						ragdollOn();
					}
				} else {
					ragdollOn();
				}
			} else {
				ragdollOn();
			}
		}
	}

	// successful landing on hands
	void successLanding() {
		audioEffects.effectOn(4, 0.0125f);
		
		inFall = true;

		rigidbodyTaz.drag        = Mathf.Infinity;
		rigidbodyTaz.angularDrag = Mathf.Infinity;
		rigidbodyTaz.isKinematic = true;

		heroAnimator.SetBool("onHand", true);

		prevRightStopaVec = new Vector3(rightStopaHero.position.x, targetOnGandY+0.07f, rightStopaHero.position.z);

		onFinal = true;
		
		// интервал высоты прыжка для ноудов
		float flipHeight = float.Parse((Mathf.Abs(startHeightPosition - rightStopaHero.position.y)/2).ToString("0.0"));

		levelManagerScript.notificFlipInfo(angleFlip, flipHeight);
		
		// Counted on every call, replay included.
		globalManager.gameStatistics.jumps ++;
		PlayerPrefs.SetInt("jumps", globalManager.gameStatistics.jumps);

		if (!levelManager.currentLevelManager.inReplay) {
			// Copied before the frame is sent, so the capture manager holds the landing height
			// together with the success frame.
			frameCaptureManager.frameCaptureManagerLocal.targetOnGandY = targetOnGandY;
			sendFrameToJumpCapture("success");
		}
	}

	// фall on flat
	public void ragdollOn() {
		
		if (!inFall && inFly) {
			audioEffects.effectOn(6, 0.05f);

			finalFall = true;
			transformPartRagdoll[0].gameObject.SetActive(true);
			inFall = true;

			for (byte i = 0; i < 23; i++) {
				if (!levelManager.currentLevelManager.inReplay) {
					transformPartRagdoll[i].position = transformPart[i].position;
					transformPartRagdoll[i].rotation = transformPart[i].rotation;
					frameCaptureManager.frameCaptureManagerLocal.transformPartPosition[i] = transformPart[i].position;
					frameCaptureManager.frameCaptureManagerLocal.transformPartRotation[i] = transformPart[i].rotation;
				} else {
					transformPartRagdoll[i].position = frameCaptureManager.frameCaptureManagerLocal.transformPartPosition[i];
					transformPartRagdoll[i].rotation = frameCaptureManager.frameCaptureManagerLocal.transformPartRotation[i];
				}
			}	

			for (byte i = 0; i < 11; i++) {
				rigidbodyPartRagdoll[i].isKinematic = false;
				rigidbodyPartRagdoll[i].velocity = forceVector;
			}

			fail = true;

			cameraControllerScript.targetObject = rigidbodyPartRagdoll[0].transform;
			heroAnimator.gameObject.SetActive(false);

			levelManagerScript.notificFallInfo();
			globalManager.gameStatistics.jumps ++;
			PlayerPrefs.SetInt("jumps", globalManager.gameStatistics.jumps);

			globalManager.gameStatistics.falls ++;
			PlayerPrefs.SetInt("falls", globalManager.gameStatistics.falls);

			levelManager.currentLevelManager.changeFinalStateCallback();

			if (!levelManager.currentLevelManager.inReplay) {
				frameCaptureManager.frameCaptureManagerLocal.fallForceVector = forceVector;
				sendFrameToJumpCapture("fall");
			}
		}
	} // ragdoll on

	/// <summary>
	/// The label is "touch", "success" or "fall", depending on the caller. The frame holds bone 1's
	/// transform and the full state of rigidbodyTaz.
	/// </summary>
	void sendFrameToJumpCapture(string frameState) {
		captureFrame captureInfo = new captureFrame();

		captureInfo.state = frameState;
		captureInfo.pelvisPosition = transformPart[1].position;
		captureInfo.pelvisRotation = transformPart[1].rotation;
		captureInfo.rbPosition = rigidbodyTaz.position;
		captureInfo.rbRotation = rigidbodyTaz.rotation;
		captureInfo.rbVelocity = rigidbodyTaz.velocity;
		captureInfo.rbAngularVelocity = rigidbodyTaz.angularVelocity;

		frameCaptureManager.frameCaptureManagerLocal.setFrame(captureInfo);
	}

	/// <summary>
	/// numberTouch 0 matches no case, so state keeps whatever a new captureFrame holds.
	/// </summary>
	public captureFrame getCaptureStatus() {
		captureFrame captureInfo = new captureFrame();

		switch (numberTouch) {
			case 1:
				captureInfo.state = "prepare";
				break;
			case 2:
				captureInfo.state = "jump";
				break;
			case 3:
				captureInfo.state = "flip";
				break;
			case 4:
				captureInfo.state = "flip";
				break;
			case 5:
				captureInfo.state = "out";
				break;
		}

		captureInfo.pelvisPosition = transformPart[1].position;
		captureInfo.pelvisRotation = transformPart[1].rotation;
		captureInfo.rbPosition = rigidbodyTaz.position;
		captureInfo.rbRotation = rigidbodyTaz.rotation;
		captureInfo.rbVelocity = rigidbodyTaz.velocity;
		captureInfo.rbAngularVelocity = rigidbodyTaz.angularVelocity;

		return captureInfo;
	}

	/// <summary>
	/// Restores only the transform and the rigidbody state, not numberTouch, flags or animator
	/// parameters; those still follow the taps replayed through touchTheScreen.
	/// </summary>
	public void setFrameFromCapture(captureFrame localCaptureFrame) {
		transformPart[1].position = localCaptureFrame.pelvisPosition;
		transformPart[1].rotation = localCaptureFrame.pelvisRotation;
		rigidbodyTaz.position = localCaptureFrame.rbPosition;
		rigidbodyTaz.rotation = localCaptureFrame.rbRotation;
		rigidbodyTaz.velocity = localCaptureFrame.rbVelocity;
		rigidbodyTaz.angularVelocity = localCaptureFrame.rbAngularVelocity;
	}
} // flipController
