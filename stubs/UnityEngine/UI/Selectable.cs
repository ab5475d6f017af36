// Stand-in for Unity's UnityEngine.UI selectables: Selectable, Button, Toggle and InputField.
// Holders of their values; their events fire their listeners: Button.onClick when a host or test
// invokes it, Toggle.onValueChanged when isOn changes, InputField.onValueChanged when text changes
// (onEndEdit when the typing ends).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool on;

		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>Setting a different value raises onValueChanged with it.</summary>
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }

		string value = "";
		OnChangeEvent changed = new OnChangeEvent();

		public OnChangeEvent onValueChanged { get { return changed; } set { changed = value; } }

		/// <summary>Raised by whoever ends the typing (the host's type action), with the text.</summary>
		public OnChangeEvent onEndEdit = new OnChangeEvent();

		/// <summary>Setting a different text raises onValueChanged with it, as Unity does.</summary>
		public string text
		{
			get { return value; }
			set
			{
				string next = value ?? "";
				if (next == this.value) return;
				this.value = next;
				changed.Invoke(next);
			}
		}
	}
}
