// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): Text, Image, Button, InputField as
// components with state and no drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		/// <summary>
		/// Only listeners added in code run here; Unity also calls those set in the inspector.
		/// </summary>
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour, IRectLayout
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour, IRectLayout
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : Behaviour, IRectLayout
	{
		public string text = "";
	}
}
