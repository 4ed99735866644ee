/*
 * Holds an inspector-editable list of positions for other components to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationCorrectPosition : MonoBehaviour
{
	public List<Vector3> Positions;
}
