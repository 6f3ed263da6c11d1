/*
 * Shows a centred "Loading..." label near the bottom of the screen and hides its object once
 * LevelControl.isReadyToPlay is set.
 */
using UnityEngine;

[System.Serializable]
public class Billboard : MonoBehaviour
{
    public GUIStyle loadingText;

	void Update ()
	{
        if (LevelControl.isReadyToPlay)
            gameObject.SetActive(false);
	}

    void OnGUI()
    {
        GUI.Label(new Rect(Screen.width * 0.5f - 200, Screen.height - 60, 400, 50), "Loading...", loadingText);
    }
}
