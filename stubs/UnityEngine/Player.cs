// Stand-in for the Unity player loop (UnityEngine): scenes, the life cycle of scripts and the frame.
// Not Unity's code; it follows the order of messages that Unity documents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Player
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		static string pendingScene;
		static bool loading;

		public static string SceneName { get; private set; }
		public static bool Quitting { get; private set; }

		class Invocation
		{
			public MonoBehaviour Target;
			public string Method;
			public float Due;
		}

		/// <summary>
		/// Registers the code that builds a scene's objects, as the scene file would hold them.
		/// </summary>
		public static void Scene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				Remove(go);
			objects = new List<GameObject>();
			behaviours = new List<Behaviour>();
			invocations.Clear();
			doomed.Clear();
			SceneName = name;
			loading = true;
			try
			{
				scenes[name]();
			}
			finally
			{
				loading = false;
			}
			foreach (Behaviour b in behaviours.ToArray())
				Wake(b);
		}

		internal static void RequestScene(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingScene = name;
		}

		internal static void Quit()
		{
			foreach (Behaviour b in behaviours.ToArray())
				Call(b, "OnApplicationQuit", false, null);
			PlayerPrefs.Save();
			Quitting = true;
		}

		/// <summary>
		/// Keeps an object tree out of the scene, to be copied by Instantiate.
		/// </summary>
		public static void MakePrefab(GameObject root)
		{
			foreach (GameObject go in Tree(root))
			{
				go.prefab = true;
				objects.Remove(go);
				foreach (Component c in go.components)
					behaviours.Remove(c as Behaviour);
			}
		}

		public static IEnumerable<GameObject> Objects()
		{
			return objects.Where(go => !go.destroyed);
		}

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (GameObject go in Tree(child.gameObject))
					yield return go;
		}

		internal static void Placed(GameObject root)
		{
			var added = new List<Behaviour>();
			foreach (GameObject go in Tree(root))
			{
				if (!objects.Contains(go))
					objects.Add(go);
				added.AddRange(go.components.OfType<Behaviour>());
			}
			behaviours.AddRange(added);
			if (!loading)
				foreach (Behaviour b in added)
					Wake(b);
		}

		internal static void Added(Component c)
		{
			var b = c as Behaviour;
			if (b == null || c.gameObject.prefab)
				return;
			behaviours.Add(b);
			if (!loading)
				Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (b.destroyed || !b.gameObject.activeInHierarchy || b.gameObject.prefab)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", false, null);
			}
			if (b.enabled)
				Call(b, "OnEnable", false, null);
		}

		internal static void ActiveChanged(GameObject root, bool active)
		{
			if (loading || root.prefab)
				return;
			foreach (GameObject go in Tree(root))
			{
				if (go != root && !go.activeSelf)
					continue;
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
				{
					if (active)
						Wake(b);
					else if (b.awoken && b.enabled)
					{
						Call(b, "OnDisable", false, null);
						var mb = b as MonoBehaviour;
						if (mb != null)
							mb.coroutines.Clear();
					}
				}
			}
		}

		internal static void Destroy(Object o)
		{
			if (!doomed.Contains(o))
				doomed.Add(o);
		}

		static void Remove(GameObject root)
		{
			foreach (GameObject go in Tree(root).ToArray())
			{
				foreach (Component c in go.components.ToArray())
					Remove(c);
				go.destroyed = true;
				objects.Remove(go);
			}
			if (root.transform.parent != null)
				root.transform.parent.children.Remove(root.transform);
		}

		static void Remove(Component c)
		{
			var b = c as Behaviour;
			if (b != null && b.awoken)
			{
				if (b.enabled && b.gameObject.activeInHierarchy)
					Call(b, "OnDisable", false, null);
				Call(b, "OnDestroy", false, null);
			}
			behaviours.Remove(b);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static void Invoke(MonoBehaviour target, string method, float time)
		{
			invocations.Add(new Invocation { Target = target, Method = method, Due = Time.time + time });
		}

		/// <summary>
		/// One frame: Start, FixedUpdate, Update, coroutines and Invoke timers, animations, LateUpdate,
		/// then destroyed objects go and a requested scene replaces this one.
		/// </summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (Behaviour b in Live())
			{
				if (!b.started)
				{
					b.started = true;
					Call(b, "Start", false, null);
				}
			}
			// FixedUpdate runs exactly once per frame here. Unity runs it zero or more times a
			// frame to keep a fixed time step.
			Run("FixedUpdate");
			Run("Update");
			foreach (MonoBehaviour mb in behaviours.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.destroyed || !mb.gameObject.activeInHierarchy)
					continue;
				foreach (IEnumerator routine in mb.coroutines.ToArray())
				{
					// Whatever the routine yields is ignored, so each yield waits one frame. In
					// Unity, a WaitForSeconds or a nested coroutine waits for its time or its end.
					if (!Step(routine))
						mb.coroutines.Remove(routine);
				}
			}
			foreach (Invocation due in invocations.Where(i => i.Due <= Time.time).ToArray())
			{
				invocations.Remove(due);
				if (due.Target.destroyed)
					continue;
				if (!Call(due.Target, due.Method, false, null))
					Debug.LogError("Trying to Invoke method: " + due.Target.GetType().Name + "." + due.Method + " couldn't be called.");
			}
			foreach (Animation a in Live().OfType<Animation>())
				a.Tick(Time.deltaTime);
			Run("LateUpdate");
			foreach (Object o in doomed.ToArray())
			{
				if (o.destroyed)
					continue;
				// A Transform passed to Destroy is removed like any other component. Unity refuses
				// to destroy a Transform and logs an error.
				if (o is GameObject)
					Remove((GameObject)o);
				else
					Remove((Component)o);
			}
			doomed.Clear();
			Input.EndFrame();
			// Lets worker threads move on, as real frames take time.
			Thread.Sleep(1);
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				LoadScene(next);
			}
		}

		static bool Step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
		}

		static Behaviour[] Live()
		{
			return behaviours.Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy).ToArray();
		}

		static void Run(string message)
		{
			foreach (Behaviour b in Live())
			{
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
					Call(b, message, false, null);
			}
		}

		/// <summary>
		/// Calls the named method, public or not, on one script; false when it has none.
		/// </summary>
		internal static bool Call(Behaviour target, string name, bool hasValue, object value)
		{
			if ((object)target == null)
				return false;
			MethodInfo[] found = Find(target.GetType(), name);
			MethodInfo method = null;
			if (hasValue)
				method = found.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			if (method == null)
				method = found.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (method == null)
				return false;
			try
			{
				method.Invoke(target, method.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static MethodInfo[] Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsAbstract));
				found = list.ToArray();
				methods[key] = found;
			}
			return found;
		}
	}
}
