// Engine stand-in: Unity's UI components, pointer events and UnityEvent. Nothing renders here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners added at run time; a clone starts with none, as in Unity.</summary>
	[Serializable]
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
		public int pointerId;
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		/// <summary>Nothing renders here, so there is no mesh to empty.</summary>
		public void Clear() { }
	}

	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		protected virtual void Awake() { }
		protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class InputField : MonoBehaviour
	{
		public string text = "";
		public Events.UnityEvent<string> onEndEdit = new Events.UnityEvent<string>();
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool blocksRaycasts = true;
		public bool interactable = true;
	}
}
