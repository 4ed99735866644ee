/*
 * Tracks a UI time step that ignores Time.timeScale and is refreshed when Update is called each
 * frame; also defines a touch record copied from a Unity Touch or built from explicit values.
 */
using System.Linq;
using UnityEngine;


public static class tk2dUITime
{
	
	private static double lastRealTime;

	
	private static float _deltaTime = 0.016666668f;

	
	public static float deltaTime
	{
		get
		{
			return _deltaTime;
		}
	}

	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		// Until the first Update, deltaTime reports Time.maximumDeltaTime.
		_deltaTime = Time.maximumDeltaTime;
	}

	public static void Update()
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		// A near-zero time scale makes scaled time useless, so real elapsed time is used, capped
		// at 0.0667 s; otherwise the scaling is divided out, e.g. 0.01 at scale 0.5 gives 0.02.
		if (Time.timeScale < 0.001f)
		{
			_deltaTime = Mathf.Min(0.06666667f, (float)(realtimeSinceStartup - lastRealTime));
		}
		else
		{
			_deltaTime = Time.deltaTime / Time.timeScale;
		}
		lastRealTime = realtimeSinceStartup;
	}
}

public struct tk2dUITouch
{
	public const int MOUSE_POINTER_FINGER_ID = 9999;

	public TouchPhase phase { get; private set; }

	public int fingerId { get; private set; }

	public Vector2 position { get; private set; }

	public Vector2 deltaPosition { get; private set; }

	public float deltaTime { get; private set; }

	public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime)
	{
		phase = _phase;
		fingerId = _fingerId;
		position = _position;
		deltaPosition = _deltaPosition;
		deltaTime = _deltaTime;
	}

	public tk2dUITouch(Touch touch)
	{
		phase = touch.phase;
		fingerId = touch.fingerId;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		deltaTime = touch.deltaTime;
	}

	public override string ToString()
	{
		return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
	}
}
