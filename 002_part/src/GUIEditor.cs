using UnityEngine;

// The table editor scene's script, on the object named "GUIEditor": it holds the table materials
// that the pieces take.
[System.Serializable]
public class GUIEditor : MonoBehaviour
{
	public Material[] sets;
}
