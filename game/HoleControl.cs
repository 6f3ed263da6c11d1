using UnityEngine;

// On a floor piece's compare points: marks the ones dropped when the piece is first released.
[System.Serializable]
public class HoleControl : MonoBehaviour
{
	public bool isToDelete;
}
