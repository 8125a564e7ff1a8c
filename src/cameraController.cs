using UnityEngine;

/// <summary>
/// Orbits targetObject at maxOffset while enabled: _rotX is the pitch and _rotY the yaw, in
/// degrees, turned by levelManager from the camera stick at rotateSpeed.
/// </summary>
public class cameraController : MonoBehaviour {

	public float _rotX, _rotY;
	public Transform targetObject;
	public float maxOffset = 5f;
	public float rotateSpeed;

	void Start () {

		rotateSpeed = globalManager.cameraRotateSpeed;

	}

	public void swapTarget (Transform newTarget) {

		targetObject = newTarget;

	}

	void LateUpdate () {

		transform.rotation = Quaternion.Euler (_rotX, _rotY, 0f);
		transform.position = targetObject.position - transform.forward * maxOffset;

	}

}
