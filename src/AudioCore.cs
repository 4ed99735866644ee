/*
 * Plays named sound effects through the static Play method, which raises an event each AudioCore
 * subscribes to in Awake and leaves in OnDestroy; ToPlay ignores names it does not match.
 */
using UnityEngine;

public class AudioCore : MonoBehaviour {
	public AudioClip GameOver;
	public AudioClip Win;
	public AudioClip Buble;
	public AudioClip Frame;
	public AudioClip StrikeOut;
	public AudioClip DelLine;
	public AudioSource audio;


	static event System.Action<string> play;

	void Awake () {
		play += ToPlay;
	}

	public static void Play(string s){
		play(s);
	}

	void OnDestroy () {
		play -= ToPlay;
	}
		
	void ToPlay(string s){
		switch(s){
		case "GameOver":
			// Only this clip plays louder, at volume scale 1.2.
			audio.PlayOneShot (GameOver,1.2f);
			break;
		case "Win":
			audio.PlayOneShot (Win);
			break;
		case "Bubble":
			audio.PlayOneShot (Buble);
			break;
		case "Frame":
			audio.PlayOneShot (Frame);
			break;
		case "StrikeOut":
			audio.PlayOneShot (StrikeOut);
			break;
		case "DelLine":
			audio.PlayOneShot (DelLine);
			break;
		}
	}
}
