/*
 * A floor tile that can be switched off and on. Activate and Deactivate toggle the renderer and
 * the collider, and write 0 or 1 into GUISettingss.floorMatrix at the tile's ID.
 */
using UnityEngine;

[AddComponentMenu("Elements/General/TileControl")]
public class TileControl : MonoBehaviour
{
	public int myID;
	public bool isActive;
	public Material[] myMaterials;
	
	private Renderer myRenderer;
	private BoxCollider myCollider;
	private Vector3 myColliderSize;
	private float origY;
	private bool isInGame;
    
	public void  Start ()
    {
		// The ID is the number starting at the tenth character of the name; int.Parse throws if
		// anything else is there.
		myID = int.Parse(gameObject.name.Substring(9));
		myCollider = (BoxCollider)GetComponent(typeof(BoxCollider));
		myRenderer = GetComponent<Renderer>();
		// Saved so Activate can restore the size and height that Deactivate zeroes and moves.
		myColliderSize = myCollider.size;
		isActive = false;
		origY = myCollider.center.y;
		isInGame = (Application.loadedLevelName == "Game");
		ChangeTexture();
	}
	
	public void  Update ()
    {
		// In the Game scene the tile stops updating once play starts.
		if(GUISettingss.isPlayStarted && isInGame)
			enabled = false;
	}
	
	public void Activate ()
    {
		myRenderer.enabled = true;
		myCollider.size = myColliderSize;
		isActive = true;
		GUISettingss.floorMatrix[myID] = 0;
		Vector3 tempV = myCollider.center;
		tempV.y = origY;
		myCollider.center = tempV;
	}

	public void Deactivate ()
    {
        myRenderer.enabled = false;
		// Zero size and a centre at y = -100 keep the collider from being hit while hidden.
		myCollider.size = Vector3.zero;
		isActive = false;
		// The tile's floorMatrix entry marks a hole there (the first hole image), which the decal
		// is cut by.
		GUISettingss.floorMatrix[myID] = 1;
		Vector3 tempV = myCollider.center;
		tempV.y = -100;
		myCollider.center = tempV;
	}
	
	public void ChangeTexture ()
	{
		// Throws if myMaterials has no entry for the current tableIndex.
		myRenderer.material = myMaterials[GUISettingss.tableIndex];
	}
}
