// Stand-in for Standard Assets' Blur image effect: only its enabled state; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
	public class Blur : UnityEngine.MonoBehaviour { }
}
