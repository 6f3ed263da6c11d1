using UnityEngine;

// The table editor scene's script, on the object named "GUIEditor": it holds the table materials
// that the pieces take, and starts the editor with nothing selected and no holes in the floor.
[System.Serializable]
public class GUIEditor : MonoBehaviour
{
	public Material[] sets;

	void Awake()
	{
		GUISettingss.selectedObjects = new UnityScript.Lang.Array();
		GUISettingss.floorMatrix = new int[288];
		GUISettingss.levelsFilled = new bool[20];
		GUISettingss.pipeLevel = 0;
		GUISettingss.isPlayStarted = false;
		GUISettingss.isCameraReady = false;
	}
}
