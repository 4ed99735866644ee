// Stand-in for Unity's animation, sound and renderer components (UnityEngine). Nothing is drawn or
// heard: clips keep time and send their events, and sounds are recorded by name for the screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length = 1;
		public bool loop;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent e)
		{
			events.Add(e);
		}
	}

	/// <summary>
	/// Plays its clip in game time; each event is sent to the object as the clip passes its time.
	/// </summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		AnimationClip playing;
		float time;

		public bool isPlaying
		{
			get { return playing != null; }
		}

		public string PlayingClip
		{
			get { return playing == null ? null : playing.name; }
		}

		public bool Play()
		{
			if (clip == null || !gameObject.activeInHierarchy)
				return false;
			playing = clip;
			time = 0;
			return true;
		}

		public void Stop()
		{
			playing = null;
		}

		internal void Tick(float delta)
		{
			if (playing == null)
				return;
			AnimationClip current = playing;
			float from = time;
			time += delta;
			foreach (AnimationEvent e in current.events.Where(e => e.time > from && e.time <= time).ToArray())
				gameObject.SendMessage(e.functionName);
			if (playing == current && time >= current.length)
			{
				if (current.loop)
					time -= current.length;
				else
					playing = null;
			}
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// The clips played since the host last took them.
		/// </summary>
		public static readonly List<string> Played = new List<string>();

		public AudioClip clip;

		public void Play()
		{
			if (clip != null)
				Played.Add(clip.name);
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip one)
		{
			if (one != null)
				Played.Add(one.name);
		}

		public void PlayOneShot(AudioClip one, float volumeScale)
		{
			PlayOneShot(one);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}
}
