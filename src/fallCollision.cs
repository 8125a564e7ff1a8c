using UnityEngine;

/// <summary>
/// Sits on the flip hero's pelvis, whose body carries the hero's colliders. Every contact goes to
/// the hero's flipController, which decides between a landing and a fall.
/// </summary>
public class fallCollision : MonoBehaviour {

	void OnCollisionEnter (Collision collision) {

		GetComponentInParent<flipController> ().onHandOn ();

	}

}
