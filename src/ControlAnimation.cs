/*
 * Drives a tk2d sprite animator that writes digits or a frame, and slides the object toward a
 * point set by GoToPosition. Awake stops any playing clip and clears Destination. Update then
 * moves the object at 300 units per second until it arrives. WriteNumber plays the clip for digits
 * 1 to 9 and ignores other values.
 */
using UnityEngine;

public class ControlAnimation : MonoBehaviour 
{
	public tk2dSpriteAnimator ani;
	GameObject Object;
	bool WaitAnimationEnd;
	GameObject Game;
	
	Vector3 Destination; //назначение мобильного 3д объекта
	
	
	void Awake()
	{
		ani = this.GetComponent<tk2dSpriteAnimator>();
		ani.Stop ();
		Destination = Vector3.zero;
	}
	
	void Update()
	{
		// Vector3.zero means no target, so the world origin can never be a destination.
		if (transform.position != Destination && Destination != Vector3.zero)
		{
			transform.position = Vector3.MoveTowards (transform.position, Destination, Time.deltaTime*300);
		}
	}
	
	void GoToPosition (Vector3 NewPosition)
	{
		Destination = NewPosition;
	}
	
	void WriteNumber (int Num)
	{
		switch (Num) {
		case 1:
			ani.Play ("WriteOne");
			break;
		case 2:
			ani.Play ("WriteTwo");
			break;
		case 3:
			ani.Play ("WriteThree");
			break;
		case 4:
			ani.Play ("WriteFour");
			break;
		case 5:
			ani.Play ("WriteFive");
			break;
		case 6:
			ani.Play ("WriteSix");
			break;
		case 7:
			ani.Play ("WriteSeven");
			break;
		case 8:
			ani.Play ("WriteEight");
			break;
		case 9:
			ani.Play ("WriteNine");
			break;
			default :
			break;
		}
	}
	
	void Frame ()
	{
		ani.Play ("WriteFrame");
	}
}
