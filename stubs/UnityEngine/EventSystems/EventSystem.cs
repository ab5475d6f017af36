// Stand-in for Unity's UnityEngine.EventSystems: the event system (current selection), the pointer
// handler interfaces with their event data, EventTrigger and the raycaster components.
// No input arrives here: a host or test calls a handler itself (e.g. OnPointerDown) with a
// PointerEventData, and EventTrigger passes such calls on to the entries of that type.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>Base of the UI components: a MonoBehaviour.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		// The enabled systems, in the order they were enabled; the first one is current.
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
		GameObject selected;

		/// <summary>The first enabled system; null while none is enabled. Setting one moves it first.</summary>
		public static EventSystem current
		{
			get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; }
			set
			{
				int index = enabledSystems.IndexOf(value);
				if (index < 0) return;
				enabledSystems.RemoveAt(index);
				enabledSystems.Insert(0, value);
			}
		}

		protected virtual void OnEnable() { enabledSystems.Add(this); }

		protected virtual void OnDisable() { enabledSystems.Remove(this); }

		public GameObject currentSelectedGameObject { get { return selected; } }

		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
	}

	public interface IEventSystemHandler { }

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerUp = 3
	}

	/// <summary>Passes pointer calls on to the callbacks of its entries of the same type.</summary>
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerDown;
			public TriggerEvent callback = new TriggerEvent();
		}

		List<Entry> entries = new List<Entry>();

		public List<Entry> triggers { get { return entries; } set { entries = value; } }

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in entries.ToArray())
				if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
		}

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
	}

	/// <summary>Raycasts into 3D physics; finds nothing here.</summary>
	public class PhysicsRaycaster : BaseRaycaster
	{
	}

	public class Physics2DRaycaster : PhysicsRaycaster
	{
	}
}
