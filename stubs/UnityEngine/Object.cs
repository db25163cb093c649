// Stand-in for Unity's engine (UnityEngine): objects, components and the transform tree, kept plain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroying;
		[NonSerialized] internal bool gone;
		[NonSerialized] private string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.gone, bNull = b is null || b.gone;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return o is Object other ? this == other : o is null && gone; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static T FindObjectOfType<T>() where T : Object { return Engine.FindObjectOfType<T>(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool isAsset;
		internal bool activeSelfField = true;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Engine.BuildingAsset;
			// Every object gets a RectTransform here, whereas in Unity a new GameObject has a
			// plain Transform unless a UI component needs a RectTransform.
			transform = new RectTransform();
			Attach(transform);
			foreach (var type in components)
				AddComponent(type);
		}

		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get { return activeSelfField && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (!was && activeInHierarchy)
				Engine.AwakeTree(this);
		}

		internal void Attach(Component component)
		{
			component.go = this;
			components.Add(component);
			Engine.Register(component);
		}

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			Attach(component);
			if (activeInHierarchy)
				Engine.AwakeIfReady(component);
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroying && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		/// <summary>
		/// Returns this object's own component even when the object is inactive, and skips only
		/// children whose own active flag is off, whereas Unity returns only components on objects
		/// active in the hierarchy.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			var own = GetComponent(typeof(T));
			if (own != null)
				return (T)(object)own;
			foreach (var child in transform.children)
			{
				if (!child.gameObject.activeSelf)
					continue;
				var found = child.gameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public static GameObject Find(string path) { return Engine.Find(path); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waitingOn;
		internal int lastStep = -1;
		internal bool done;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentField;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Transform parent { get { return parentField; } set { SetParent(value); } }

		public Vector3 lossyScale
		{
			get { return parentField is null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
		}

		/// <summary>
		/// Rotation is ignored: a parent at (10,0,0) with scale 2 and a local position of (3,1,0)
		/// gives (16,2,0), whereas Unity also applies the parent's rotation.
		/// </summary>
		public Vector3 position
		{
			get { return parentField is null ? localPosition : parentField.position + Vector3.Scale(parentField.lossyScale, localPosition); }
			set { localPosition = parentField is null ? value : Vector3.Unscale(value - parentField.position, parentField.lossyScale); }
		}

		public void SetParent(Transform newParent)
		{
			var worldPosition = position;
			var worldScale = lossyScale;
			if (parentField != null)
				parentField.children.Remove(this);
			parentField = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			position = worldPosition;
			localScale = newParent is null ? worldScale : Vector3.Unscale(worldScale, newParent.lossyScale);
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
		}
	}
}
