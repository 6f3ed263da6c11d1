/*
 * Controls one placeable piece in the editor and game scenes. Awake caches scene objects, measures
 * how far its "ComparePoints" children reach from its pivot, and applies the shared material set.
 * In the editor, clicks select or deselect it through the shared GUISettingss.selectedObjects
 * list. Drags go through MoveObject, which clamps it with FixObjectInSpace and, for pieces with an
 * "Obstacle" child, snaps it with FixObjectIntoGrid. For linked pairs (isConnecting),
 * ReleaseObject writes positions into GameObject names as "*"-separated fields, and Start reads
 * them back when such an object is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Elements/General/FloorControl")]
[System.Serializable]
public class FloorControl : MonoBehaviour
{
	public int obstacleWeight = 1;
	public int myType;
	public int order;
	
	public bool isCreated = true;
	bool isSelected = true;
	public bool isConnecting
	,isMoving;
	bool hasObstacle;
	
	public Vector3 mypos
	,properSize
	,properCenter;

	public int modifierType;

	/// <summary>
	/// Distance from the pivot to the farthest ComparePoints child on each side. Left and bottom
	/// are zero or negative, right and top zero or positive. FixObjectInSpace adds them so the
	/// whole footprint, not just the pivot, stays inside the bounds.
	/// </summary>
	public float leftOffset
	,rightOffset
	,topOffset
	,bottomOffset
	,minimumDistance;

	public Mesh[] meshes;
	public MeshFilter[] myFilters;
	public Color capColor;
	public GameObject altObstacle;

	public Renderer[] renderers;
	public Material[] otherMaterials;
	
	LineRenderer myLine;
	Transform myTransform;
	Vector3 screenSpace
	,offsetVect
	,curPosition
	,diffVect;
	float newz
	,diffX
	,diffY;
	
	TileControl replacedFloorData;
	int tempTileID;
	int[] tempTileIDs;
	
	Transform mainTable
	,innerCube;
	
	bool isInGame;

	/// <summary>
	/// Scratch values shared by the list searches in OnMouseDown and DestroyMe; index ends as the
	/// position of this object in GUISettingss.selectedObjects.
	/// </summary>
	private int index;
	private bool isReady;
	private Vector3 origPos;
	private Quaternion origRot;
	private bool isInList;
	private int i;
	private Transform[] refLimits;
	private float leftX;
	private float rightX;
	private float topZ;
	private float bottomZ;
	private GameObject childGO;
	private GameObject parentGO;
	private string parentOrigName;
	/// <summary>
	/// Guards the one-time trimming of refLimits, the collider resize and the name suffix in
	/// ReleaseObject.
	/// </summary>
	private bool isFirstRelease = true;
	private DecalControl decalControl;
	private Renderer capRenderer;
	private Transform theTable;
	private bool hasActivated = false;
	private bool hasBigName = true;
	private bool targetSelected;
	private GameObject iterGameOb;
	private string goName;
	
	public virtual void Awake()
	{
		parentGO = null;
		childGO = null;
		myTransform = transform;
		
		// Each extreme starts at the pivot with a zero offset, so an offset changes only if some
		// child lies beyond the pivot on that side.
		leftOffset = 0;
		leftX = myTransform.position.x;
		rightOffset = 0;
		rightX = myTransform.position.x;
		topOffset = 0;
		topZ = myTransform.position.z;
		bottomOffset = 0;
		bottomZ = myTransform.position.z;
		
		refLimits = null;
		
		mainTable = GameObject.Find("Table/Floor").transform;
		innerCube = myTransform.Find("CubeSelect");

		hasObstacle = myTransform.Find("Obstacle") != null;
		
		isInGame = Application.loadedLevelName.Equals( "Game" );
		
		ChangeTexture();
		
		// In the Game scene the selection cube and collider are removed, so the mouse handlers can
		// no longer be triggered on this piece.
		if (innerCube && isInGame)
		{
			Destroy(innerCube.gameObject);
			Destroy(GetComponent(typeof(Collider)));
			innerCube = null;
		}
		
		decalControl = (DecalControl)mainTable.parent.Find( "Table_New/Table Decal").GetComponent(typeof(DecalControl));
		
		capRenderer = myTransform.Find("Cap").renderer;
		capRenderer.material.color = capColor;
		
		theTable = GameObject.Find("Table/Obstacles").transform;
		
		// Children are found by the names P1..Pn, where n is the child count, so they must be
		// named consecutively from P1. Example: pivot x 0, P1 at x -3 and P2 at x 2 give
		// leftOffset -3 and rightOffset 2.
		if (myTransform.Find("ComparePoints") != null)
		{
			Transform tempPoint = myTransform.Find("ComparePoints");
			refLimits = new Transform[tempPoint.childCount];
			tempTileIDs = new int[tempPoint.childCount];
			for (i = 1; i <= refLimits.Length; i++)
			{
				refLimits[i - 1] = tempPoint.Find("P" + i);
				if (leftX > refLimits[i - 1].position.x)
				{
					leftX = refLimits[i - 1].position.x;
					leftOffset = leftX - myTransform.position.x;
				}
				
				if (rightX < refLimits[i - 1].position.x)
				{
					rightX = refLimits[i - 1].position.x;
					rightOffset = rightX - myTransform.position.x;
				}
				
				if (topZ < refLimits[i - 1].position.z)
				{
					topZ = refLimits[i - 1].position.z;
					topOffset = topZ - myTransform.position.z;
				}
				
				if (bottomZ > refLimits[i - 1].position.z)
				{
					bottomZ = refLimits[i - 1].position.z;
					bottomOffset = bottomZ - myTransform.position.z;
				}
			}
		}
		
		// A connecting piece with no parent takes its Hole_Out or Saucer_01_Out child as childGO
		// and moves under Obstacles. A piece that already has a parent keeps it as parentGO and
		// starts unselected with its cube made transparent.
		if (isConnecting)
		{
			if (myTransform.parent == null)
			{
				if (myTransform.Find("Hole_Out")) childGO = myTransform.Find("Hole_Out").gameObject;
				else childGO = myTransform.Find("Saucer_01_Out").gameObject;
				myTransform.parent = theTable;
			}
			else
			{
				parentGO = myTransform.parent.gameObject;
				isSelected = false;
				
				if (innerCube)
				{
					Color cubeColor = innerCube.renderer.material.color;
					cubeColor.a = 0;
					innerCube.renderer.material.color = cubeColor;
				}
			}
		}
		
		if (myTransform.Find("Line") != null) myLine = (LineRenderer)myTransform.Find("Line").GetComponent(typeof(LineRenderer));
	}

	// Use this for initialization
	public virtual void Start ()
	{	
		if (!isCreated) capRenderer.enabled = false;
		
		// A name containing "*" marks a restored object. Fields 1 to 3 are the child's x, y, z as
		// appended in ReleaseObject. The child is placed there and activated unless this is a
		// saucer, and the object is released as if it had just been dropped.
		string[] tempData = gameObject.name.Split( "*"[0] );
		
		if (tempData.Length > 1)
		{
			isCreated = false;
			hasBigName = true;
			if (childGO)
			{
				childGO.transform.position = new Vector3( float.Parse(tempData[1]), float.Parse(tempData[2]), float.Parse(tempData[3]) );
				if (!gameObject.name.Contains( "Saucer" )) ((FloorControl)childGO.GetComponent( typeof( FloorControl ) )).Activate();
			}
			
			ReleaseObject();
		}
		else hasBigName = false;
	}
	
	public virtual void  Update ()
	{
		// When play starts, a selected piece is deselected and put back under Obstacles. In the
		// Game scene the component then disables itself, so Update stops running.
		if (GUISettingss.isPlayStarted)
		{
			if (isSelected)
			{
				isSelected = false;
				myTransform.parent = theTable;
					
				if (innerCube != null)
				{
					Color cubeColor = innerCube.renderer.material.color;
					cubeColor.a = 0;
					innerCube.renderer.material.color = cubeColor;
				}
			}
			if (isInGame) enabled = false;
			
			return;
		}
		
		if (!isInGame)
		{
			// isCreated marks a piece that follows the mouse while the left button is held. When
			// the button is released, the piece is dropped once and the decal update is started
			// unless one is already calculating; then the flag is cleared.
			if (isCreated)
			{
				if (Input.GetKey( KeyCode.Mouse0 ))
				{
					MoveObject();
				}
				else
				{
					ReleaseObject();
					if (!GUISettingss.isDecalCalculating) StartCoroutine( decalControl.PrepareForUpdate() );
					isCreated = false;
				}
			}
			else
			{
				isInList = false;
				
				// A selected piece checks the shared list every frame, so removing it from
				// GUISettingss.selectedObjects is enough to deselect it on the next Update.
				if (isSelected)
				{
					foreach (GameObject idTemp in GUISettingss.selectedObjects)
					{
						if (idTemp != null && idTemp.GetInstanceID() == gameObject.GetInstanceID())
						{
							isInList = true;
							break;
						}
					}
				
					if (!isInList)
					{
						isSelected = false;
						myTransform.parent = theTable;
					
						if (innerCube != null)
						{
							Color cubeColor = innerCube.renderer.material.color;
							cubeColor.a = 0;
							innerCube.renderer.material.color = cubeColor;
						}
					}
				}
				
				// FixObjectIntoGrid moves the piece, and the position saved in curPosition is then
				// put back, so this call leaves the piece where it was. The cap is switched on
				// once per activation through hasActivated.
				if (MultipleObjectsControl.multipleActive)
				{
					curPosition = myTransform.position;

					FixObjectIntoGrid( true );
					
					myTransform.position = curPosition;
					
					if (!hasActivated && isSelected)
					{
						hasActivated = true;
						capRenderer.enabled = true;
					}
					
					
					if (myLine && isSelected)
					{
						myLine.SetPosition(0, myTransform.position);
						myLine.SetPosition(1, childGO == null ? parentGO.transform.position : childGO.transform.position);
					}
				}
				else
				{
					// Outside multiple mode, an idle piece collapses its line to the origin and
					// hides a cap that multiple mode had shown.
					if (myLine && !isMoving)
					{
						myLine.SetPosition(0, Vector3.zero);
						myLine.SetPosition(1, Vector3.zero);
						if (hasActivated)
						{
							hasActivated = false;
							capRenderer.enabled = false;
						}
					}
				}
			}
		}
		
	}

	public virtual void OnMouseDown()
	{
		
		if (GUISettingss.isPlayStarted) return;

		// offsetVect keeps the gap between the click point and the pivot, so MoveObject can
		// subtract it and the piece does not jump to the cursor. Only the z of the viewport point
		// is used as the depth, which is the distance from the camera.
		screenSpace = Camera.main.WorldToViewportPoint(myTransform.position);
		curPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
		offsetVect =  curPosition - myTransform.position;
		

		// Clicking an unselected piece selects it; without Shift the list is cleared first, so it
		// becomes the only selection.
		if (!isSelected)
		{
			isSelected = true;
			
			Color cubeColor = innerCube.renderer.material.color;
			cubeColor.a = 0.7f;
			innerCube.renderer.material.color = cubeColor;
			
			if (  !Input.GetKey( KeyCode.LeftShift ) && !Input.GetKey( KeyCode.RightShift ) )
				GUISettingss.selectedObjects.Clear();
			
			GUISettingss.selectedObjects.Add( gameObject );
			
			capRenderer.enabled = true;
		}
		else
		{
			// Shift-clicking a selected piece finds its index in the list, removes it from the
			// list and deselects it.
			if (  Input.GetKey( KeyCode.LeftShift ) || Input.GetKey( KeyCode.RightShift ) )
			{
				index = 0;
				isReady = false;
				foreach (GameObject idTemp in GUISettingss.selectedObjects)
				{
					if (idTemp.GetInstanceID() == gameObject.GetInstanceID())
					{
						isReady = true;
						break;
					}
					index++;
				}
				if (isReady)
				{
					isSelected = false;
					myTransform.parent = theTable;
					Color cubeColor = innerCube.renderer.material.color;
					cubeColor.a = 0;
					innerCube.renderer.material.color = cubeColor;
					GUISettingss.selectedObjects.RemoveAt( index );
					
					capRenderer.enabled = false;						
				}
			}
			else
			{
				// A plain click on a selected piece makes it the only entry in the list.
				myTransform.parent = theTable;
				GUISettingss.selectedObjects.Clear();
				GUISettingss.selectedObjects.Add( gameObject );
				
				capRenderer.enabled = true;
			}
		}
	}
	
	public virtual void OnMouseDrag()
	{
		// The line is redrawn toward childGO when present, otherwise toward parentGO.
		if ( GUISettingss.isPlayStarted || MultipleObjectsControl.multipleActive ) return;
		
		MoveObject();
		if (myLine)
		{
			myLine.SetPosition(0, myTransform.position);
			myLine.SetPosition(1, childGO == null ? parentGO.transform.position : childGO.transform.position);
		}
	}
	
	public virtual void OnMouseUp()
	{
		if ( GUISettingss.isPlayStarted || MultipleObjectsControl.multipleActive ) return;
		
		ReleaseObject();
		StartCoroutine( decalControl.PrepareForUpdate() );
	}

	public virtual void MoveObject()
	{
		if (isSelected)
		{
			isMoving = true;
			
			screenSpace = Camera.main.WorldToViewportPoint(myTransform.position);
			// y is forced to 0 so the piece stays on the plane. The clamp runs before the snap, so
			// the snap gets the last move.
			curPosition = (Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z)) - offsetVect);
			myTransform.position = new Vector3( curPosition.x, 0, curPosition.z );
			
			FixObjectInSpace();
			if (hasObstacle) FixObjectIntoGrid( false );
		}
	}

	public virtual void ReleaseObject()
	{
		if (isSelected)
		{
			// Dropping with the cursor less than 90 pixels above the bottom of the screen calls
			// DestroyMe, which destroys the piece only if it is in the selected list.
			if (Input.mousePosition.y < 90) DestroyMe();
			
			origRot = myTransform.rotation;
			GUISettingss.isObjectInstanced = false;
			
			origPos = myTransform.position;
			
			// On the first release of a pair's owning half, ComparePoints whose HoleControl
			// isToDelete are destroyed and the rest are kept. The collider and cube then take
			// properCenter and properSize, and the offsets are recomputed. The child is detached,
			// its cap is hidden, and its position is appended, e.g. child at (4,0,-6) turns "Name"
			// into "Name*4*0*-6".
			if (isConnecting && childGO && isFirstRelease)
			{
				List<Transform> n = new List<Transform>();
				
				for (i = 1; i <= refLimits.Length; i++)
					if ( ((HoleControl)refLimits[i - 1].GetComponent(typeof( HoleControl ))).isToDelete )
						Destroy( refLimits[i - 1].gameObject );
					else n.Add( refLimits[i - 1] );
				
				refLimits = n.ToArray();
				
				isFirstRelease = false;
				
				((BoxCollider)GetComponent(typeof(BoxCollider))).center = properCenter;
				((BoxCollider)GetComponent(typeof(BoxCollider))).size = properSize;
				if (innerCube)
				{
					innerCube.localPosition = properCenter;
					innerCube.localScale = properSize;
				}
				
				CalculateOffsets();
				
				childGO.transform.parent = theTable;
				
				childGO.transform.Find("Cap").renderer.enabled = false;
				
				gameObject.name += "*" + childGO.transform.position.x + "*" + childGO.transform.position.y + "*" + childGO.transform.position.z;
			}
			
			if (isConnecting && parentGO)
			{
				// The base name is taken once from the first three "+" fields, with the third cut
				// at "*". The parent is renamed to an optional "$", that base and this piece's x,
				// y, z. Fields 4 to 6 of the old "*" split are kept, so "A+B+C*1*0*2*0*1*0" with
				// this piece at (3,0,5) becomes "A+B+C*3*0*5*0*1*0".
				if (string.IsNullOrEmpty( parentOrigName ))
				{
					string[] tempData = parentGO.name.Split( "+"[0] );	
			
					if (tempData.Length >= 3)
					{
						parentOrigName = ( tempData[0] + "+" + tempData[1] + "+" + tempData[2].Split('*')[0] );
						tempData = parentGO.name.Split( "*"[0] );	
						
						parentGO.name = ( (targetSelected ? "$" : string.Empty) + parentOrigName + "*" + myTransform.position.x + "*" + myTransform.position.y + "*" + myTransform.position.z );
					
						if (tempData.Length > 4)
							parentGO.name += ( "*" + tempData[4] + "*" + tempData[5] + "*" + tempData[6] );
					}
				}
				else
				{
					// Later releases reuse the cached base, so only the position fields change.
					string[] tempData = parentGO.name.Split( "*"[0] );	
					
					parentGO.name = ( (targetSelected ? "$" : string.Empty) + parentOrigName + "*" + myTransform.position.x + "*" + myTransform.position.y + "*" + myTransform.position.z );
				
					if (tempData.Length > 4)
						parentGO.name += ( "*" + tempData[4] + "*" + tempData[5] + "*" + tempData[6] );
				}
			}

			if (myLine)
			{
				myLine.SetPosition(0, Vector3.zero);
				myLine.SetPosition(1, Vector3.zero);
			}
			
			isMoving = false;
			capRenderer.enabled = false;
		}
	}

	public virtual void FixObjectInSpace()
	{
		// A pair closer than minimumDistance is pushed apart: this piece is placed on the line
		// from its partner at exactly that distance.
		if (isConnecting)
		{
			if (childGO) diffVect = childGO.transform.position - myTransform.position;
			else diffVect = parentGO.transform.position - myTransform.position;
			
			if (diffVect.magnitude < minimumDistance)
			{
				if (childGO) myTransform.position = childGO.transform.position - diffVect.normalized * minimumDistance;
				else myTransform.position = parentGO.transform.position - diffVect.normalized * minimumDistance;
			}
		}
		
		// For z strictly between -17 and 12, the footprint is clamped to x in [-11, 11] and z in
		// [-23, 23]. Outside that band the piece is kept inside a circle instead.
		if (myTransform.position.z > -17 && myTransform.position.z < 12)
		{
			if (myTransform.position.x + leftOffset < -11)
			{
				myTransform.position = new Vector3( -11 - leftOffset, myTransform.position.y, myTransform.position.z );
			}
			if (myTransform.position.x + rightOffset > 11)
			{
				myTransform.position = new Vector3( 11 - rightOffset, myTransform.position.y, myTransform.position.z );
			}
			
			if (myTransform.position.z + bottomOffset < -23)
			{
				myTransform.position = new Vector3( myTransform.position.x, myTransform.position.y, -23 - bottomOffset );
			}
			if (myTransform.position.z + topOffset > 23)
			{
				myTransform.position = new Vector3( myTransform.position.x, myTransform.position.y, 23 - topOffset );
			}
		}
		else
		{
			// For z at or above 12, the left, right and top edge points are each pulled to radius
			// 11 around (0,0,12), one after another. Example: pivot (0,0,24) with topOffset 0
			// gives distance 12, so the piece moves to (0,0,23).
			if (myTransform.position.z >= 12)
			{
				diffVect = myTransform.position - new Vector3(0, 0, 12);
				diffVect.x += leftOffset;
				if (diffVect.magnitude > 11)
				{
					myTransform.position = diffVect.normalized * 11 + new Vector3(0, 0, 12);
					myTransform.position = new Vector3( myTransform.position.x - leftOffset, myTransform.position.y, myTransform.position.z );
				}
				
				diffVect = myTransform.position - new Vector3(0, 0, 12);
				diffVect.x += rightOffset;
				if (diffVect.magnitude > 11)
				{
					myTransform.position = diffVect.normalized * 11 + new Vector3(0, 0, 12);
					myTransform.position = new Vector3( myTransform.position.x - rightOffset, myTransform.position.y, myTransform.position.z );
				}
				
				diffVect = myTransform.position - new Vector3(0, 0, 12);
				diffVect.z += topOffset;
				if (diffVect.magnitude > 11)
				{
					myTransform.position = diffVect.normalized * 11 + new Vector3(0, 0, 12);
					myTransform.position = new Vector3( myTransform.position.x, myTransform.position.y, myTransform.position.z - topOffset );
				}
			}
			else
			{
				// Below -17 the centre is (-1,0,-3), and only the left, right and bottom edges are
				// checked. A point beyond radius 17 is put back at radius 16, e.g. pivot
				// (-1,0,-21) moves to (-1,0,-19).
				diffVect = myTransform.position - new Vector3(-1, 0, -3);
				diffVect.x += leftOffset;
				if (diffVect.magnitude > 17)
				{
					myTransform.position = diffVect.normalized * 16 + new Vector3(-1, 0, -3);
					myTransform.position = new Vector3( myTransform.position.x - leftOffset, myTransform.position.y, myTransform.position.z );
				}
				
				diffVect = myTransform.position - new Vector3(-1, 0, -3);
				diffVect.x += rightOffset;
				if (diffVect.magnitude > 17)
				{
					myTransform.position = diffVect.normalized * 16 + new Vector3(-1, 0, -3);
					myTransform.position = new Vector3( myTransform.position.x - rightOffset, myTransform.position.y, myTransform.position.z );
				}
				
				diffVect = myTransform.position - new Vector3(-1, 0, -3);
				diffVect.z += bottomOffset;
				if (diffVect.magnitude > 17)
				{
					myTransform.position = diffVect.normalized * 16 + new Vector3(-1, 0, -3);
					myTransform.position = new Vector3( myTransform.position.x, myTransform.position.y, myTransform.position.z - bottomOffset );
				}
			}
		}
	}
	
	public virtual void FixObjectIntoGrid( bool isMultiple )
	{
		// Local x and z are shifted by 13 and 25, then rounded using the remainder mod 2, then
		// shifted back. Without isMultiple this lands on odd local values: x 0.4 gives 13.4,
		// remainder 1.4, plus 0.6 gives 14, so x becomes 1. With isMultiple the extra 1 moves the
		// result to even values.
		Vector3 localPos = myTransform.localPosition;
		localPos.x += 13;
		localPos.z += 25;
		
		diffX = ( localPos.x + (isMultiple ? 1 : 0) ) % 2;
		diffY = ( localPos.z + (isMultiple ? 1 : 0) ) % 2;
		
		if (diffX != 0)
		{
			if (Mathf.Abs(diffX) <= 1) localPos.x -= diffX;
			else localPos.x += 2 - diffX;
		}
		
		if (diffY != 0)
		{
			if (Mathf.Abs(diffY) <= 1) localPos.z -= diffY;
			else localPos.z += 2 - diffY;
		}
		
		localPos.x -= 13;
		localPos.z -= 25;
		myTransform.localPosition = localPos;
	}

	public virtual void OnDestroy()
	{
		// Destroying either half of a pair also destroys its partner.
		if (isConnecting && parentGO) Destroy( parentGO );
		if (isConnecting && childGO) Destroy( childGO );
	}
	
	public virtual void DestroyMe()
	{
		index = 0;
		isReady = false;
		
		// Only an object present in the selected list is removed from it and destroyed.
		foreach (GameObject idTemp in GUISettingss.selectedObjects)
		{
			if (idTemp == gameObject)
			{
				isReady = true;
				break;
			}
			
			index++;
		}
		
		if (isReady)
		{
			GUISettingss.selectedObjects.RemoveAt( index );
			Destroy( gameObject );
		}
	}
	
	public virtual Transform  GetOtherControl ()
	{
		// Returns the partner's "Teleport" child, preferring parentGO over childGO.
		return parentGO ? parentGO.transform.Find("Teleport") : childGO.transform.Find("Teleport");
	}
	
	public virtual void  Activate ()
	{
		// World x and z map to a tile number with 24 tiles per x step of 2. Example: x -7 and z
		// -19 give 24*2 + 2 = 50, so the TileControl of Floor_01-50 is deactivated.
		tempTileID = (int)(24 * ( (myTransform.position.x + 11) / 2 ) + (myTransform.position.z + 23)/2);
		if ( mainTable.Find( "Floor_01-" + tempTileID ) )
		{
			replacedFloorData = (TileControl)mainTable.Find( "Floor_01-" + tempTileID).GetComponent(typeof(TileControl));
			if (replacedFloorData != null) replacedFloorData.Deactivate();
		}
	}
	
	public virtual void  CalculateOffsets ()
	{
		// Same measurement as in Awake, run again from the current pivot after refLimits has been
		// trimmed.
		leftOffset = 0;
		leftX = myTransform.position.x;
		rightOffset = 0;
		rightX = myTransform.position.x;
		topOffset = 0;
		topZ = myTransform.position.z;
		bottomOffset = 0;
		bottomZ = myTransform.position.z;
		
		for (i = 1; i <= refLimits.Length; i++)
		{
			if (leftX > refLimits[i - 1].position.x)
			{
				leftX = refLimits[i - 1].position.x;
				leftOffset = leftX - myTransform.position.x;
			}
			
			if (rightX < refLimits[i - 1].position.x)
			{
				rightX = refLimits[i - 1].position.x;
				rightOffset = rightX - myTransform.position.x;
			}
			
			if (topZ < refLimits[i - 1].position.z)
			{
				topZ = refLimits[i - 1].position.z;
				topOffset = topZ - myTransform.position.z;
			}
			
			if (bottomZ > refLimits[i - 1].position.z)
			{
				bottomZ = refLimits[i - 1].position.z;
				bottomOffset = bottomZ - myTransform.position.z;
			}
		}
	}
	
	public virtual IEnumerator ChangeMesh ()
	{
		// The replacement copy keeps this name. After one frame its cube is tinted as selected,
		// this object is destroyed, and the copy becomes the only selection.
		if (altObstacle)
		{
			GameObject newObject = (GameObject)Instantiate( altObstacle, myTransform.position, myTransform.rotation );
			newObject.name = gameObject.name;
			GUISettingss.selectedObjects.Clear();
			
			yield return null;
			
			Color newColor = newObject.transform.Find("CubeSelect").renderer.material.color;
			newColor.a = 0.7f;
			newObject.transform.Find("CubeSelect").renderer.material.color = newColor;
			
			Destroy( gameObject );
			
			GUISettingss.selectedObjects.Add( newObject );
			
			StartCoroutine( decalControl.PrepareForUpdate() );
		}
		else
		{
			// myType cycles through 0 to numOfTypes-1. Meshes are stored in blocks of
			// myFilters.Length per type, so with 2 filters and myType 1 the filters get meshes[2]
			// and meshes[3].
			myType++;
			if (myType >= GUISettingss.numOfTypes) myType = 0;
			
			if (myFilters != null && myFilters.Length > 0)
				for (i = 0; i < myFilters.Length; i ++)
					myFilters[i].mesh = meshes[i + myFilters.Length * myType];
		}
	}
	
	public virtual void  ChangeCurve ()
	{
		// The name that carries the pair's fields is this one when it holds childGO, otherwise the
		// parent's. At least 7 "*" fields are required, and field 4 cycles through 0, 1, 2.
		string tempData = string.Empty;
		
		if (childGO)
		 tempData = gameObject.name;
		else
		 tempData = parentGO.name;
		
		string[] tempDatas = tempData.Split( "*"[0] );
		
		if (tempDatas.Length >= 7)
		{
			int tempID = int.Parse( tempDatas[4] );
			tempID ++;
			if (tempID > 2) tempID = 0;
			
			tempData = tempDatas[0] + "*" + tempDatas[1]  + "*" + tempDatas[2]  + "*" + tempDatas[3]  + "*" + tempID + "*" + tempDatas[5] + "*" + tempDatas[6];
			
			if (childGO)
				gameObject.name = tempData;
			else
				parentGO.name = tempData;
		}
	}
	
	public virtual void  ChangeTheme ()
	{
		string tempData;
		
		if (childGO)
		 tempData = gameObject.name;
		else
		 tempData = parentGO.name;
		
		string[] tempDatas = tempData.Split( "*"[0] );
		
		if (tempDatas.Length >= 7)
		{
			// Field 5 cycles between 0 and 1; all other fields are written back unchanged.
			int tempID = int.Parse( tempDatas[5] );
			tempID ++;
			if (tempID > 1) tempID = 0;
			
			tempData = tempDatas[0] + "*" + tempDatas[1]  + "*" + tempDatas[2]  + "*" + tempDatas[3]  + "*" + tempDatas[4]  + "*" + tempID + "*" + tempDatas[6];
			
			if (childGO)
				gameObject.name = tempData;
			else
				parentGO.name = tempData;
		}
	}
	
	public virtual void  ChangeTexture ()
	{
		Material[] tempSet = null;
		
		// The material set comes from LevelControl in the Game scene and from GUIEditor otherwise,
		// and is indexed by GUISettingss.tableIndex.
		if (isInGame)
		 tempSet = ((LevelControl)GameObject.Find("Manager").GetComponent(typeof(LevelControl))).sets;
		else
		 tempSet = ((GUIEditor)GameObject.Find("GUIEditor").GetComponent(typeof(GUIEditor))).sets;
		
		for (i = 0; i < renderers.Length; i ++)
			if (renderers[i].materials.Length == 1)
				renderers[i].material = tempSet[GUISettingss.tableIndex];
			else
			{
				// For two-material renderers, order picks which slot gets the set material, and
				// the other slot gets the matching otherMaterials entry. With order 1, slot 1 gets
				// the set material and slot 0 the other.
				Material[] newMats = new Material[2];
				
				int index = order;
				
				newMats[(index)] = tempSet[GUISettingss.tableIndex];
				
				if ((++index) >= 2) index = 0;
				
				newMats[(index)] = otherMaterials[GUISettingss.tableIndex];
				
				renderers[i].materials = newMats;
			}
	}
}
