using UnityEngine;

/// <summary>
/// The menu canvas's script; gcSender finds it on the object named menuCanvas.
/// </summary>
public class menuManager : MonoBehaviour {

}
