// Stand-in for the Unity engine (UnityEngine): the object tree, components and messages that the
// game's scripts call. Not Unity's code; written from what the scripts use.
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
		string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object o)
		{
			return this == o as Object;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Gives the bare name. Unity's ToString adds the type in brackets, as in Cube
		/// (UnityEngine.GameObject).
		/// </summary>
		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Copies the whole tree under the original's object; references that point inside the tree
		/// point at the copy's own parts.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject or a component can be copied here, and any other Object, such as a
			// clip, fails the cast. Unity copies those too.
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			}
			Player.Placed(copy);
			return original is Component ? map[original] : copy;
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
				copy.transform.SetParentLocal(parent, source.transform.localPosition);
			else
				copy.transform.localPosition = source.transform.localPosition;
			copy.transform.rotation = source.transform.rotation;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				var made = (Component)Activator.CreateInstance(c.GetType());
				made.gameObject = copy;
				copy.components.Add(made);
				if (c is Behaviour)
					((Behaviour)made).enabledField = ((Behaviour)c).enabledField;
				map[c] = made;
			}
			foreach (Transform child in source.transform.children.ToArray())
				Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null)
				return map.ContainsKey(o) ? map[o] : o;
			if (value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(Remap(source.GetValue(i), map), i);
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					copy.Add(Remap(item, map));
				return copy;
			}
			// Any other value, including an instance of a serializable class, is shared by
			// reference with the original. Unity gives the copy its own instance.
			return value;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			if ((object)o != null)
				Player.Destroy(o);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Player.Objects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
						return c;
			}
			return null;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf_ = true;
		internal bool prefab;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true)
		{
		}

		readonly Transform transformField;

		internal GameObject(string name, bool place)
		{
			this.name = name;
			transformField = new Transform();
			transformField.gameObject = this;
			components.Add(transformField);
			if (place)
				Player.Placed(this);
		}

		public Transform transform
		{
			get { return transformField; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelf_; }
			internal set { activeSelf_ = value; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf_)
				return;
			bool was = activeInHierarchy;
			activeSelf_ = value;
			if (was != activeInHierarchy)
				Player.ActiveChanged(this, activeInHierarchy);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T)
					return c as T;
			return null;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds the components that RequireComponent names first, as the editor does.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Player.Added(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			// Compares the whole name only. Unity also reads a name holding a slash as a path down
			// the hierarchy.
			return Player.Objects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Any tag gives an array, empty when nothing matches. Unity throws for a tag that is
			// not defined in its tag list.
			return Player.Objects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options, false);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			SendMessage(methodName, value, options, true);
		}

		void SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour)
					received |= Player.Call((Behaviour)c, methodName, hasValue, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		internal bool awoken;
		internal bool started;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (value == enabledField)
					return;
				enabledField = value;
				if (awoken && gameObject.activeInHierarchy)
					Player.Call(this, value ? "OnEnable" : "OnDisable", false, null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<IEnumerator> coroutines = new List<IEnumerator>();

		public void Invoke(string methodName, float time)
		{
			Player.Invoke(this, methodName, time);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// The routine is only queued here and first runs in the frame's coroutine pass. Unity
			// runs it up to its first yield inside StartCoroutine.
			coroutines.Add(routine);
			return new Coroutine();
		}
	}

	public sealed class Coroutine
	{
	}

	public sealed class WaitForEndOfFrame
	{
	}

	/// <summary>
	/// Position follows the parent: a child keeps its offset when the parent moves. Rotation is the
	/// object's own.
	/// </summary>
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentField;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parentField == null ? localPosition : parentField.position + localPosition; }
			set { localPosition = parentField == null ? value : value - parentField.position; }
		}

		public Transform parent
		{
			get { return parentField; }
			set
			{
				Vector3 world = position;
				SetParentLocal(value, Vector3.zero);
				position = world;
			}
		}

		internal void SetParentLocal(Transform value, Vector3 local)
		{
			if (parentField != null)
				parentField.children.Remove(this);
			parentField = value;
			if (value != null)
				value.children.Add(this);
			localPosition = local;
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException, where Unity
			// throws a UnityException.
			return children[index];
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		/// <summary>
		/// Takes one type only. Unity's attribute also has constructors for two and three types.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
