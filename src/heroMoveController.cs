using UnityEngine;
using pkflightdll;

/// <summary>
/// The runner. While set to run it runs at speed in moveDirection, taken from the camera's yaw.
/// Jump points (tag "jumpPoint", a trigger that is a child of its obstacle) and flip points (tag
/// "flipPoint", or "barPoint" under a horizontal bar; their yaw 0, 180, 90 or 270 gives the flip
/// direction right, left, back or forward) set stats.letJump and stats.letFlip while the runner
/// is inside them, and tell the level manager.
/// </summary>
public class heroMoveController : MonoBehaviour {

	static readonly string[] directions = { "front", "front_right", "right", "back_right", "back", "back_left", "left", "front_left" };
	static readonly string[] flipDirections = { "right", "back", "left", "forward" };

	public string moveDirection = "front";
	public moveHeroStats stats;
	public flipPositionOptions flipPositionOptions;
	public float speed = 6f;
	bool run;
	Collider jumpObstacle;
	Rigidbody body;

	void Awake () {

		body = GetComponent<Rigidbody> ();

	}

	public void setStateRun (bool state) {

		run = state;
		GetComponent<Animator> ().SetBool ("run", state);

	}

	void FixedUpdate () {

		int direction = System.Array.IndexOf (directions, moveDirection);
		Vector3 velocity = Vector3.zero;
		if (run && direction >= 0) {
			transform.eulerAngles = new Vector3 (0f, Camera.main.transform.eulerAngles.y + direction * 45f, 0f);
			velocity = transform.forward * speed;
		}
		body.velocity = new Vector3 (velocity.x, body.velocity.y, velocity.z);

	}

	void OnTriggerEnter (Collider point) {

		setPoint (point, true);

	}

	void OnTriggerExit (Collider point) {

		setPoint (point, false);

	}

	void setPoint (Collider point, bool inside) {

		if (point.tag == "jumpPoint") {
			stats.letJump = inside;
			jumpObstacle = point.transform.parent.GetComponent<Collider> ();
			levelManager.currentLevelManager.changeLetJumpCallback ();
		} else if (point.tag == "flipPoint" || point.tag == "barPoint") {
			stats.letFlip = inside;
			flipPositionOptions.position = point.transform.position;
			flipPositionOptions.direction = flipDirections [Mathf.RoundToInt (point.transform.eulerAngles.y / 90f) % 4];
			flipPositionOptions.isHorizontalBar = point.tag == "barPoint";
			flipPositionOptions.horizontalbarTransform = flipPositionOptions.isHorizontalBar ? point.transform.parent : null;
			levelManager.currentLevelManager.changeLetFlipCallback ();
		}

	}

	/// <summary>
	/// Puts the runner on top of the obstacle of its jump point, just inside the edge it stands at.
	/// </summary>
	public void jumpOnCollider () {

		Bounds top = jumpObstacle.bounds;
		Bounds runner = GetComponent<CapsuleCollider> ().bounds;
		transform.position = new Vector3 (
			Mathf.Clamp (transform.position.x, top.min.x + runner.extents.x, top.max.x - runner.extents.x),
			top.max.y + transform.position.y - runner.min.y,
			Mathf.Clamp (transform.position.z, top.min.z + runner.extents.z, top.max.z - runner.extents.z));
		body.velocity = Vector3.zero;

	}

}
