// Stand-in for Unity's input, time, screen and application classes (UnityEngine). The host sets the
// mouse and keys before each frame; a press or release shows for that one frame only.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool held, down, up;
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		/// <summary>
		/// Sets the mouse for the next frame; a change of the button is a press or a release.
		/// </summary>
		public static void SetMouse(bool buttonHeld, Vector3 position)
		{
			mousePosition = position;
			down = buttonHeld && !held;
			up = !buttonHeld && held;
			held = buttonHeld;
		}

		public static void SetKey(KeyCode key, bool keyHeld)
		{
			if (keyHeld && keysHeld.Add(key))
				keysDown.Add(key);
			if (!keyHeld && keysHeld.Remove(key))
				keysUp.Add(key);
		}

		internal static void EndFrame()
		{
			down = up = false;
			keysDown.Clear();
			keysUp.Clear();
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static bool GetKey(KeyCode key)
		{
			return keysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float deltaTime
		{
			get { return 1f / 60f * timeScale; }
		}

		public static float timeScale = 1;

		public static float maximumDeltaTime = 1f / 3f;

		public static float time { get; private set; }

		public static float realtimeSinceStartup
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}

		internal static void Advance()
		{
			time += deltaTime;
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return 800; }
		}

		public static int height
		{
			get { return 1280; }
		}

		public static int sleepTimeout;
	}

	public static class Application
	{
		/// <summary>
		/// The scene is replaced at the end of this frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Player.RequestScene(name);
		}

		public static void Quit()
		{
			Player.Quit();
		}
	}

	public static class Debug
	{
		/// <summary>
		/// What was logged since the host last took it.
		/// </summary>
		public static readonly List<string> Lines = new List<string>();

		public static void Log(object message)
		{
			lock (Lines)
				Lines.Add("log: " + message);
		}

		public static void LogError(object message)
		{
			Log("error: " + message);
		}

		public static void LogException(Exception e)
		{
			Log("error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n')[0].Trim());
		}
	}
}
