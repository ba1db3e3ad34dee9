// Engine stand-in: Unity's object model (Object, GameObject, components, transforms, coroutines, attributes) and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }

		static bool Alive(Object o) => (object)o != null && !o.destroyed;
		/// <summary>As in Unity, a destroyed object equals null.</summary>
		public static bool operator ==(Object x, Object y) => Alive(x) || Alive(y) ? ReferenceEquals(x, y) : true;
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original);
		public static void Destroy(Object obj) => Host.Destroy(obj);
		/// <summary>Nothing here loads another scene, so every object already stays.</summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public Transform transform { get; }

		public GameObject(string name = "New Game Object", params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
		{
			foreach (Type type in components)
				if (!typeof(Transform).IsAssignableFrom(type))
					AddComponent(type);
		}

		internal GameObject(string name, bool rect, bool active = true)
		{
			this.name = name;
			this.active = active;
			Host.objects.Add(this);
			transform = (Transform)Attach(rect ? new RectTransform() : new Transform());
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Host.Propagate(this, !was);
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is Behaviour b) Host.behaviours.Add(b);
			if (c is Camera cam) Camera.all.Add(cam);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (activeInHierarchy) Host.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true, awoken, started, onEnableSent;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (!awoken || !gameObject.activeInHierarchy) return;
				if (value) Host.Activate(this);
				else Host.Deactivate(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs to the first yield at once; the rest resumes at the end of each later frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { routine = routine, owner = this };
			if (Host.Step(co)) Host.coroutines.Add(co);
			return co;
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Positions, scales and angles are kept per transform; nothing renders, so no parent moves its children.</summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
		public Transform parent { get => parentTransform; set => SetParent(value); }

		public void SetParent(Transform newParent)
		{
			bool was = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (was != gameObject.activeInHierarchy) Host.Propagate(gameObject, !was);
		}

		public void SetAsLastSibling()
		{
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	/// <summary>
	/// The required type is ignored and never added, unlike Unity, whose AddComponent adds it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

	/// <summary>
	/// Instantiate as Unity does it: the whole hierarchy is cloned, each component is a new instance that
	/// takes a copy of the original's serialized fields, and references into the hierarchy go to the clones.
	/// </summary>
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

		public static T Clone<T>(T original) where T : Object
		{
			GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(root, null, map);
			copy.name = root.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			if (copy.activeSelf) Host.Propagate(copy, true);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform, source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) copy.transform.SetParent(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
				map[c] = n;
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static FieldInfo[] Serialized(Type type)
		{
			// Only public fields are copied; Unity also copies non-public fields marked
			// SerializeField.
			if (!serialized.TryGetValue(type, out FieldInfo[] fields))
				serialized[type] = fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public)
					.Where(f => !f.IsNotSerialized && !f.IsInitOnly).ToArray();
			return fields;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Serialized(source.GetType()))
				if (TryCopy(f.GetValue(source), f.FieldType, map, out object value))
					f.SetValue(target, value);
		}

		/// <summary>False for what Unity does not serialize: the clone keeps its own initial value.</summary>
		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value is Object o && map.TryGetValue(o, out Object mapped)) copy = mapped;
				return true;
			}
			// Every value type is copied, whereas Unity copies a custom struct only when it is
			// marked Serializable.
			if (type.IsValueType || type == typeof(string)) return true;
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				// A null array or list stays null in the clone; Unity's serializer turns it into
				// an empty one.
				if (value == null) return true;
				Array source = (Array)value, array = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					if (!TryCopy(source.GetValue(i), element, map, out object item)) return false;
					array.SetValue(item, i);
				}
				copy = array;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (value == null) return true;
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					if (!TryCopy(item, type.GetGenericArguments()[0], map, out object itemCopy)) return false;
					list.Add(itemCopy);
				}
				copy = list;
				return true;
			}
			if (type.IsClass && (type.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(type))
			{
				// A null stays null, whereas Unity's serializer gives such a field a new instance.
				if (value == null) return true;
				copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return true;
			}
			return false;
		}
	}
}
