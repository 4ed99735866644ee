/*
 * Each frame the left button is held and the cursor ray hits this object first, sends Click to the
 * parent.
 */
using UnityEngine;

public class Click_On : MonoBehaviour {
	void Update () {
		if(Input.GetMouseButton(0))
		{
			RaycastHit hit;
			Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out hit);
		    if(hit.transform == transform)
			{
				transform.parent.SendMessage("Click", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
