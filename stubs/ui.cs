// Stand-in for Unity's UI, events and event-system API that the game calls (Image, Text,
// CanvasScaler, UnityEvent, pointer handlers); nothing is drawn. Not the engine.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary>
	/// Holds the UI values the game sets and draws nothing. UnityEvent calls a copy of its listener
	/// list, so listeners added during Invoke wait for the next call.
	/// </summary>
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Text : Graphic { public string text = ""; }

	public class CanvasScaler : Behaviour { public Vector2 referenceResolution = new Vector2 (800, 600); }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction> ();
		public void AddListener (UnityAction call) { calls.Add (call); }
		public void Invoke () { foreach (UnityAction call in calls.ToArray ()) call (); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown (PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp (PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag (PointerEventData eventData); }

	public class PointerEventData { public Vector2 position; }
}
