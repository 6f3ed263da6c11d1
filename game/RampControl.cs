/*
 * Gives this renderer two materials, picked from the main and transparent arrays by the shared
 * table index, at start and whenever Update sees that index change.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/RampControl")]
public class RampControl : MonoBehaviour {
	
	public Material[] mainMaterials;
   	public Material[] transMaterials;
   
   	private int myIndex;
   
   	private Material[] myMaterials;
   
   	private Renderer myRenderer;
   
   	private bool isReady = true;
   
   	public void Start() {
      	myRenderer = renderer;
      	myIndex = GUISettingss.tableIndex;
      	ChangeText ();
      
   	}
   
   	public void Update() {
      
      	if (myIndex != GUISettingss.tableIndex && isReady == true){
         	isReady = false;
         	ChangeText();
      	}
   	}
   
   	public void ChangeText() {
      	// If either array is too short for the index, the exception is swallowed and isReady stays
      	// false, so Update makes no further attempts.
      	try {
         	myIndex = GUISettingss.tableIndex;
         	myMaterials = new Material[2];
         	myMaterials[0] = mainMaterials[myIndex];
         	myMaterials[1] = transMaterials[myIndex];
         	renderer.materials = myMaterials;
         	isReady = true;
      	} catch (System.Exception) {
      	}
   	}
}
