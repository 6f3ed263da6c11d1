using UnityEngine;

// Editor: whether several pieces are selected and moved together.
[System.Serializable]
public class MultipleObjectsControl : MonoBehaviour
{
	public static bool multipleActive;
}
