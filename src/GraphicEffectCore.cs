using UnityEngine;

/// <summary>
/// Holds no state or behaviour; attaching it has no effect.
/// </summary>
public class GraphicEffectCore : MonoBehaviour {
	

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
