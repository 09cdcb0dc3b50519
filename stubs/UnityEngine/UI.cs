// Stand-in for the Unity engine's UI: Canvas, CanvasGroup, UnityEngine.UI (Graphic, Text, Image, Button, GridLayoutGroup), UnityEngine.Events and UnityEngine.EventSystems. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		[field: SerializeField] public int sortingOrder { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		[field: SerializeField] public float alpha { get; set; } = 1f;
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[field: SerializeField] public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		[field: SerializeField] public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
		[field: SerializeField] public Sprite sprite { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		[field: SerializeField] public bool interactable { get; set; } = true;
	}

	// Listeners added in code are not serialized, so a copy made by Instantiate starts with none.
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class GridLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		// As when the event system delivers a click, a listener's exception is logged and the others still run.
		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
			{
				try { call(); } catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();
		// The host taps the world, never a UI element.
		public bool IsPointerOverGameObject(int pointerId = -1) => false;
	}
}
