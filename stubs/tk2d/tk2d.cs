// Replacement for the 2D Toolkit (tk2d) classes that the game uses: sprites from named collections,
// text meshes, clip animators and buttons. Art is blank: a sprite is its collection and name, and a
// clip is a name with a frame count and a rate.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A collection's runtime data: its name and its sprite names, the index of a name being its id.
/// </summary>
public class tk2dSpriteCollectionData : Object
{
	public List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		return spriteNames.IndexOf(name);
	}
}

/// <summary>
/// The editor's collection asset, which holds the runtime data.
/// </summary>
public class tk2dSpriteCollection : Object
{
	public tk2dSpriteCollectionData spriteCollection;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public tk2dSpriteCollectionData Collection;
	public int spriteId;

	public string CurrentSprite
	{
		get { return Collection == null || spriteId < 0 || spriteId >= Collection.spriteNames.Count ? null : Collection.name + "/" + Collection.spriteNames[spriteId]; }
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		int id = newCollection.GetSpriteIdByName(spriteName);
		if (id == -1)
		{
			Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
			return;
		}
		SetSprite(newCollection, id);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		spriteId = newSpriteId;
	}

	/// <summary>
	/// Nothing is meshed here: the screen reads the sprite's state each time it is drawn.
	/// </summary>
	public void ForceBuild()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	/// <summary>
	/// The part of the sprite drawn, in fractions of its size.
	/// </summary>
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;

	/// <summary>
	/// The text as last committed, which is what is drawn.
	/// </summary>
	public string Shown { get; private set; }

	public void Commit()
	{
		Shown = text;
	}
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public int frames;
	public float fps;
	public bool loop;

	public tk2dSpriteAnimationClip(string name, int frames, float fps, bool loop)
	{
		this.name = name;
		this.frames = frames;
		this.fps = fps;
		this.loop = loop;
	}
}

/// <summary>
/// Which clip shows, at which frame, and whether it still runs.
/// </summary>
public class tk2dSpriteAnimationState
{
	public tk2dSpriteAnimationClip Clip;
	public bool Playing;
	float time;

	public void Play(tk2dSpriteAnimationClip clip, int frame)
	{
		Clip = clip;
		time = frame;
		Playing = clip != null;
		Advance(0);
	}

	public void Advance(float deltaTime)
	{
		if (!Playing)
			return;
		time += deltaTime * Clip.fps;
		if (time >= Clip.frames)
		{
			if (Clip.loop)
				time %= Clip.frames;
			else
				Playing = false;
		}
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSpriteAnimator : MonoBehaviour
{
	public List<tk2dSpriteAnimationClip> Clips = new List<tk2dSpriteAnimationClip>();
	/// <summary>
	/// The clip that Play and PlayFromFrame without a name start.
	/// </summary>
	public int DefaultClipId;
	readonly tk2dSpriteAnimationState state = new tk2dSpriteAnimationState();

	public bool Playing
	{
		get { return state.Playing; }
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return state.Clip; }
	}

	public void Play()
	{
		PlayFromFrame(0);
	}

	public void Play(string name)
	{
		PlayFromFrame(name, 0);
	}

	public void PlayFromFrame(int frame)
	{
		state.Play(state.Clip ?? (Clips.Count > DefaultClipId ? Clips[DefaultClipId] : null), frame);
	}

	public void PlayFromFrame(string name, int frame)
	{
		tk2dSpriteAnimationClip clip = Clips.Find(c => c.name == name);
		if (clip == null)
		{
			Debug.LogError("Unable to find clip named '" + name + "' in library");
			return;
		}
		state.Play(clip, frame);
	}

	public void Stop()
	{
		state.Playing = false;
	}

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
		state.Advance(deltaTime);
	}
}

/// <summary>
/// The older animated sprite: a sprite that plays its own clips, the default one from the start
/// when playAutomatically is set.
/// </summary>
public class tk2dAnimatedSprite : tk2dSprite
{
	public List<tk2dSpriteAnimationClip> Clips = new List<tk2dSpriteAnimationClip>();
	public bool playAutomatically;
	readonly tk2dSpriteAnimationState state = new tk2dSpriteAnimationState();

	public bool Playing
	{
		get { return state.Playing; }
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return state.Clip; }
	}

	void Awake()
	{
		if (playAutomatically && Clips.Count > 0)
			state.Play(Clips[0], 0);
	}

	/// <summary>
	/// Starting the clip that already runs lets it run on.
	/// </summary>
	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = Clips.Find(c => c.name == name);
		if (clip == null)
			Debug.LogError("Unable to find clip named '" + name + "'");
		else if (clip != state.Clip || !state.Playing)
			state.Play(clip, 0);
	}

	void LateUpdate()
	{
		state.Advance(Time.deltaTime);
	}
}

/// <summary>
/// Sends messageName to targetObject when the mouse is pressed and released on its collider while
/// it is enabled.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = string.Empty;
	bool pressed;

	bool Hit()
	{
		RaycastHit hit;
		return GetComponent<BoxCollider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit);
	}

	void OnDisable()
	{
		pressed = false;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			pressed = Hit();
		if (Input.GetMouseButtonUp(0))
		{
			if (pressed && Hit() && targetObject != null)
				targetObject.SendMessage(messageName);
			pressed = false;
		}
	}
}

/// <summary>
/// Keeps tk2dUITime going: started on Awake, updated each frame.
/// </summary>
public class tk2dUIManager : MonoBehaviour
{
	void Awake()
	{
		tk2dUITime.Init();
	}

	void Update()
	{
		tk2dUITime.Update();
	}
}
