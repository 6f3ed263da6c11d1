/*
 * Lets a table element be placed, selected, dragged, rotated and retyped in the editor scene, then
 * freezes it once play starts. Awake caches the transform and the "Table/Obstacles" parent,
 * applies the table material and, in the "Game" scene, strips the selection cube and collider.
 * Mouse events and Update share the static GUISettingss.selectedObjects list and isPlayStarted
 * flag. OnMouseDown edits the selection, MoveObject clamps, snaps and reparents while dragging,
 * and ReleaseObject ends the drag. The extents from CalculateOffsets feed the clamps in
 * FixObjectInSpace and ChangeAngle.
 */
using UnityEngine;

[AddComponentMenu("Elements/General/ObstacleControl")]
public class ObstacleControl : MonoBehaviour
{
	/// <summary>
	/// While true, Update drags the object with the held left button even without a click on it,
	/// and the first frame the button is up it releases the object and clears this flag.
	/// </summary>
	public bool isCreated = true;
	public int obstacleWeight = 1;
	/// <summary>
	/// The four offsets are signed distances from the pivot to the outermost refLimits points; left
	/// and bottom are zero or negative, right and top zero or positive.
	/// </summary>
	public float leftOffset;
	public float rightOffset;
	public float topOffset;
	public float bottomOffset;
	public bool isMoving;
	public Mesh[] meshes;
	public MeshFilter[] myFilters;
	/// <summary>
	/// Half-width in x of the straight part of the playfield, and the radius of the arc above z =
	/// 12 in FixObjectInSpace.
	/// </summary>
	public float sideLimit = 11f;
	public int myType;
	public Renderer[] renderers;
	
	private Transform myTransform;
	private Vector3 screenSpace;
	private Vector3 offsetVect;
	private Vector3 curPosition;
	private Vector3 diffVect;
	private float newz;
	private float diffX;
	private float diffY;
	/// <summary>
	/// Starts true, so a new object counts as selected until Update or play start clears it.
	/// </summary>
	private bool isSelected = true;
	private Transform innerCube;
	private GameObject iterGameOb;
	private int index;
	private bool isReady;
	private Vector3 origPos;
	private Quaternion origRot;
	private bool isInGame;
	private bool isInList;
	private bool firstChosen;
	
	private Collider[] nearColliders;
	private Collider closeCollider;
	private Transform nearestTransform;
	private int i;
	/// <summary>
	/// While null, ChangeAngle skips its bounds check; CalculateOffsets indexes it and needs it
	/// non-null.
	/// </summary>
	private Transform[] refLimits;
	private float leftX;
	private float rightX;
	private float topZ;
	private float bottomZ;
	private Transform theTable;
	
	public void Awake()
	{
		myTransform = transform;
		leftOffset = 0;
		leftX = myTransform.position.x;
		rightOffset = 0;
		rightX = myTransform.position.x;
		topOffset = 0;
		topZ = myTransform.position.z;
		bottomOffset = 0;
		bottomZ = myTransform.position.z;
		refLimits = null;
		innerCube = myTransform.Find("CubeSelect");
		isInGame = Application.loadedLevelName.Equals("Game");
		ChangeTexture();
		// With innerCube nulled here, the null checks in Update skip the cube.
		if(innerCube && isInGame)
		{
			Destroy(innerCube.gameObject);
			Destroy(GetComponent(typeof(Collider)));
			innerCube = null;
		}
		// Every deselect and release reparents to this; Awake throws if the object is not found.
		theTable = GameObject.Find("Table/Obstacles").transform;
	}
	
	public void Update()
	{
		if(GUISettingss.isPlayStarted)
		{
			// Runs once after play starts: hides the selection cube and reparents to the table; in
			// the Game scene the component then disables itself.
			if(isSelected)
			{
				isSelected = false;
				myTransform.parent = theTable;
				if(innerCube != null)
				{
					Color testColor = innerCube.renderer.material.color;
					testColor.a = 0;
					innerCube.renderer.material.color = testColor;
				}
			}
			if(isInGame)
				enabled = false;
		}
		else if(!isInGame && !GUISettingss.isPlayStarted)
		{
			if(isCreated)
			{
				if(Input.GetKey(KeyCode.Mouse0))
				{
					MoveObject();
				}
				else
				{
					ReleaseObject();
					isCreated = false;
				}
			}
			else
			{
				// A selected object that is no longer in the shared list is deselected; entries
				// match by name, so objects sharing a name count as one.
				isInList = false;
				if(isSelected)
				{
					foreach(GameObject iter in GUISettingss.selectedObjects)
					{
						if(iter != null && iter.name == gameObject.name)
						{
							isInList = true;
							break;
						}
					}
					if(!isInList)
					{
						isSelected = false;
						myTransform.parent = theTable;
						if(innerCube != null)
						{
							Color testColor = innerCube.renderer.material.color;
							testColor.a = 0;
							innerCube.renderer.material.color = testColor;
						}
					}
				}
			}
		}
	}
	
	public void OnMouseDown()
	{
		if(GUISettingss.isPlayStarted)
			return;
		
		// offsetVect is the gap between the cursor's world point, at the object's camera depth,
		// and the pivot, so MoveObject keeps the grab point under the cursor.
		screenSpace = Camera.main.WorldToViewportPoint(myTransform.position);
		curPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
		offsetVect = curPosition - myTransform.position;
		// Unselected: select it, replacing the selection unless Shift adds to it. Selected with
		// Shift: remove it from the list. Selected without Shift: make it the only selection.
		if(!isSelected)
		{
			isSelected = true;
			Color testColor = innerCube.renderer.material.color;
			testColor.a = 0.7f;
			innerCube.renderer.material.color = testColor;
			if(!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
				GUISettingss.selectedObjects.Clear();
			GUISettingss.selectedObjects.Add(gameObject);
		}
		else if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			// index counts entries before the first name match, giving the RemoveAt position.
			index = 0;
			isReady = false;
			foreach(GameObject iter in GUISettingss.selectedObjects)
			{
				if(iter.name == gameObject.name)
				{
					isReady = true;
					break;
				}
				index++;
			}
			if(isReady)
			{
				isSelected = false;
				Color testColor = innerCube.renderer.material.color;
				testColor.a = 0f;
				innerCube.renderer.material.color = testColor;
				myTransform.parent = theTable;
				GUISettingss.selectedObjects.RemoveAt(index);
			}
		}
		else
		{
			myTransform.parent = theTable;
			GUISettingss.selectedObjects.Clear();
			GUISettingss.selectedObjects.Add(gameObject);
		}
	}
	
	/// <summary>
	/// Adds angles degrees to the y Euler angle. If the new extents leave x in [-11, 11] or z in
	/// [-23, 23], the old rotation and offsets are restored; e.g. at x = 10 a turn that makes
	/// rightOffset 1.5 reaches 11.5 and is reverted.
	/// </summary>
	public void ChangeAngle(float angles)
	{
		Quaternion lastRot = myTransform.rotation;
		Quaternion qnew = myTransform.rotation;
		Vector3 newVal = qnew.eulerAngles;
		newVal.y = myTransform.rotation.eulerAngles.y + angles;
		qnew.eulerAngles = newVal;
		myTransform.rotation = qnew;
		if(refLimits != null)
		{
			CalculateOffsets();
			if(myTransform.position.x + leftOffset < -11 || myTransform.position.x + rightOffset > 11 ||
					myTransform.position.z + bottomOffset < -23 || myTransform.position.z + topOffset > 23)
			{
				myTransform.rotation = lastRot;
				CalculateOffsets();
			}
		}
		// Wall objects rebuild their filler through the WallControl on the SpacePoints child after
		// each turn.
		if(gameObject.name.Contains("Wall_0"))
			StartCoroutine(((WallControl)myTransform.Find("SpacePoints").GetComponent(typeof(WallControl))).CreateFiller());
	}
	
	/// <summary>
	/// Scans refLimits from the pivot outward for the smallest and largest x and z. Example: pivot
	/// x = 2, limits at 0.5 and 3 give leftOffset -1.5 and rightOffset 1; if no limit lies left of
	/// the pivot, leftOffset stays 0.
	/// </summary>
	public void CalculateOffsets()
	{
		leftOffset = 0;
		leftX = myTransform.position.x;
		rightOffset = 0;
		rightX = myTransform.position.x;
		topOffset = 0;
		topZ = myTransform.position.z;
		bottomOffset = 0;
		bottomZ = myTransform.position.z;
		for(i=1; i<=refLimits.Length; i++)
		{
			if(leftX > refLimits[i-1].position.x)
			{
				leftX = refLimits[i-1].position.x;
				leftOffset = leftX - myTransform.position.x;
			}
			if(rightX < refLimits[i-1].position.x)
			{
				rightX = refLimits[i-1].position.x;
				rightOffset = rightX - myTransform.position.x;
			}
			if(topZ < refLimits[i-1].position.z)
			{
				topZ = refLimits[i-1].position.z;
				topOffset = topZ - myTransform.position.z;
			}
			if(bottomZ > refLimits[i-1].position.z)
			{
				bottomZ = refLimits[i-1].position.z;
				bottomOffset = bottomZ - myTransform.position.z;
			}
		}
	}
	
	public void OnMouseDrag()
	{
		if(GUISettingss.isPlayStarted)
			return;
		
		MoveObject();
	}
	
	public void OnMouseUp()
	{
		if(GUISettingss.isPlayStarted)
			return;
		
		ReleaseObject();
	}
	
	public void MoveObject()
	{
		if(isSelected)
		{
			isMoving = true;
			screenSpace = Camera.main.WorldToViewportPoint(myTransform.position);
			// Cursor world point minus the grab offset, with y forced to 0 to keep the object on
			// the table plane.
			curPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z)) - offsetVect;
			myTransform.position = new Vector3(curPosition.x, 0, curPosition.z);
			// Clamp first, then snap with Ctrl or Cmd; the snap works in localPosition, so its
			// grid follows whatever parent the previous call set.
			FixObjectInSpace();
			if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey("left cmd") || Input.GetKey("right cmd"))
				FixObjectIntoGrid();
			// Among colliders within radius 2, the nearest layer-8 object with another name
			// becomes the parent unless Shift is held; if none qualifies, the table does.
			nearColliders = Physics.OverlapSphere(myTransform.position, 2);
			firstChosen = false;
			if(nearColliders.Length > 0)
			{
				nearestTransform = null;
				foreach(var iter in nearColliders)
				{
					if(!firstChosen)
					{
						if(iter.gameObject.layer == 8 && iter.gameObject.name != gameObject.name)
						{
							nearestTransform = iter.transform;
							firstChosen = true;
						}
					}
					else
					{
						if(iter.gameObject.layer == 8 && iter.gameObject.name != gameObject.name)
						{
							if(Vector3.Distance(nearestTransform.position, myTransform.position) > Vector3.Distance(iter.transform.position, myTransform.position))
								nearestTransform = iter.transform;
						}
					}
				}
				if(!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
				{
					if(nearestTransform != null)
					{
						myTransform.parent = nearestTransform;
					}
					else
					{
						myTransform.parent = theTable;
					}
				}
			}
		}
	}
	
	public void ReleaseObject()
	{
		if(isSelected)
		{
			// Releasing within 90 pixels of the screen bottom removes the object through
			// DestroyMe.
			if(Input.mousePosition.y < 90)
				DestroyMe();
			
			origRot = myTransform.rotation;
			GUISettingss.isObjectInstanced = false;
			origPos = myTransform.position;
			isMoving = false;
			if(!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
			{
				myTransform.parent = theTable;
			}
		}
	}
	
	/// <summary>
	/// Between z = -17 and 12 the extents are clamped to a rectangle. Above, they are kept inside a
	/// circle of radius sideLimit centred at (0,0,12); e.g. with sideLimit 11 and topOffset 0,
	/// pivot (0,0,25) moves to (0,0,23). Below, the test radius about (-1,0,-3) is 17 but the
	/// pull-back radius is 16; e.g. pivot (-1,0,-21) with zero offsets moves to (-1,0,-19).
	/// </summary>
	public void FixObjectInSpace()
	{
		if(myTransform.position.z > -17 && myTransform.position.z < 12)
		{
			if(myTransform.position.x + leftOffset < -sideLimit)
			{
				Vector3 tempV = myTransform.position;
				tempV.x = -sideLimit - leftOffset;
				myTransform.position = tempV;
			}
			if(myTransform.position.x + rightOffset > sideLimit)
			{
				Vector3 tempV = myTransform.position;
				tempV.x = sideLimit - rightOffset;
				myTransform.position = tempV;
			}
			if(myTransform.position.z + bottomOffset < -23)
			{
				Vector3 tempV = myTransform.position;
				tempV.z = -23 - bottomOffset;
				myTransform.position = tempV;
			}
			if(myTransform.position.z + topOffset > 23)
			{
				Vector3 tempV = myTransform.position;
				tempV.z = 23 - topOffset;
				myTransform.position = tempV;
			}
		}
		else
		{
			if(myTransform.position.z >= 12)
			{
				diffVect = myTransform.position - new Vector3(0, 0, 12);
				diffVect.x += leftOffset;
				// Each edge is checked in turn: the offset is added, the point is pulled onto the
				// circle, then the offset is taken back off.
				if(diffVect.magnitude > sideLimit)
				{
					myTransform.position = (diffVect.normalized * sideLimit) + new Vector3(0, 0, 12);
					Vector3 tempV = myTransform.position;
					tempV.x -= leftOffset;
					myTransform.position = tempV;
				}
				diffVect = myTransform.position - new Vector3(0, 0, 12);
				diffVect.x += rightOffset;
				if(diffVect.magnitude > sideLimit)
				{
					myTransform.position = (diffVect.normalized * sideLimit) + new Vector3(0, 0, 12);
					Vector3 tempV = myTransform.position;
					tempV.x -= rightOffset;
					myTransform.position = tempV;
				}
				diffVect = myTransform.position - new Vector3(0, 0, 12);
				diffVect.z += topOffset;
				if(diffVect.magnitude > sideLimit)
				{
					myTransform.position = (diffVect.normalized * sideLimit) + new Vector3(0, 0, 12);
					Vector3 tempV = myTransform.position;
					tempV.z -= topOffset;
					myTransform.position = tempV;
				}
			}
			else
			{
				diffVect = myTransform.position - new Vector3(-1, 0, -3);
				diffVect.x += leftOffset;
				if(diffVect.magnitude > 17)
				{
					myTransform.position = (diffVect.normalized * 16) + new Vector3(-1, 0, -3);
					Vector3 tempV = myTransform.position;
					tempV.x -= leftOffset;
					myTransform.position = tempV;
				}
				diffVect = myTransform.position - new Vector3(-1, 0, -3);
				diffVect.x += rightOffset;
				if(diffVect.magnitude > 17)
				{
					myTransform.position = (diffVect.normalized * 16) + new Vector3(-1, 0, -3);
					Vector3 tempV = myTransform.position;
					tempV.x -= rightOffset;
					myTransform.position = tempV;
				}
				diffVect = myTransform.position - new Vector3(-1, 0, -3);
				diffVect.z += bottomOffset;
				if(diffVect.magnitude > 17)
				{
					myTransform.position = (diffVect.normalized * 16) + new Vector3(-1, 0, -3);
					Vector3 tempV = myTransform.position;
					tempV.z -= bottomOffset;
					myTransform.position = tempV;
				}
			}
		}
	}
	
	public void FixObjectIntoGrid()
	{
		// Shifting by (13, 25) keeps values positive before %, since C# % keeps the dividend's
		// sign; after the shift back, snapped local x and z are even. Example: x 2.4 -> 15.4,
		// remainder 0.4 -> 15 -> 2; z -3.7 -> 21.3, remainder 0.3 -> 21 -> -4.
		Vector3 tempV = myTransform.localPosition;
		tempV.x += 13;
		myTransform.localPosition = tempV;
		Vector3 tempZ = myTransform.localPosition;
		tempZ.z += 25;
		myTransform.localPosition = tempZ;
		diffX = (myTransform.localPosition.x + 1) % 2;
		diffY = (myTransform.localPosition.z + 1) % 2;
		// Snap to an odd grid line. If x+1 leaves a remainder of 0.3, subtract 0.3; if it leaves
		// 1.6, add 2-1.6 = 0.4. Both give a multiple of 2, minus 1.
		if(diffX != 0)
		{
			if(Mathf.Abs(diffX) <= 0.5f)
			{
				Vector3 tempV2 = myTransform.localPosition;
				tempV2.x -= diffX;
				myTransform.localPosition = tempV2;
			}
			else
			{
				Vector3 tempV3 = myTransform.localPosition;
				tempV3.x += (2 - diffX);
				myTransform.localPosition = tempV3;
			}
		}
		if(diffY != 0)
		{
			if(Mathf.Abs(diffY) <= 0.5f)
			{
				Vector3 tempZ2 = myTransform.localPosition;
				tempZ2.z -= diffY;
				myTransform.localPosition = tempZ2;
			}
			else
			{
				Vector3 tempZ3 = myTransform.localPosition;
				tempZ3.z += (2 - diffY);
				myTransform.localPosition = tempZ3;
			}
		}
		Vector3 tempV4 = myTransform.localPosition;
		tempV4.x -= 13;
		myTransform.localPosition = tempV4;
		Vector3 tempZ4 = myTransform.localPosition;
		tempZ4.z -= 25;
		myTransform.localPosition = tempZ4;
	}
	
	/// <summary>
	/// Destroys only objects found in the selection list, matched here by reference rather than by
	/// name, and removes the entry first.
	/// </summary>
	public void DestroyMe()
	{
		index = 0;
		isReady = false;
		foreach(GameObject iter in GUISettingss.selectedObjects)
		{
			if(iter == gameObject)
			{
				isReady = true;
				break;
			}
			index++;
		}
		if(isReady)
		{
			GUISettingss.selectedObjects.RemoveAt(index);
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Cycles myType through 0 to numOfTypes-1. meshes holds one block of myFilters.Length meshes
	/// per type, so 2 filters at type 1 use meshes[2] and meshes[3]. The target notification sits
	/// inside the loop and runs once per filter.
	/// </summary>
	public void ChangeMesh()
	{
		myType++;
		if(myType >= GUISettingss.numOfTypes)
			myType = 0;
		if(myFilters != null && myFilters.Length > 0)
		{
			for(i=0; i<myFilters.Length; i++)
			{
				myFilters[i].mesh = meshes[i + myFilters.Length*myType];
				if(gameObject.name.Contains("Target_02"))
					StartCoroutine(((Target2Control)myTransform.Find("Obstacle/SubObstacle").GetComponent(typeof(Target2Control))).ChangeTargetType(myType));
				else if(gameObject.name.Contains("Target_03"))
					((Target3Control)myTransform.Find("Obstacle/SubObstacle").GetComponent(typeof(Target3Control))).ChangeTargetType(myType);
			}
		}
	}
	
	public void ChangeTexture()
	{
		// Ramps, lights and objects tagged Percentage keep their own materials.
		if(gameObject.name.Contains("Ramp(") || gameObject.name.Contains("Light(") || gameObject.tag.Equals("Percentage"))
			return;
		
		Material[] sets = null;
		// The material set comes from LevelControl in the Game scene and from GUIEditor otherwise,
		// indexed by GUISettingss.tableIndex.
		if(isInGame)
			sets = ((LevelControl)GameObject.Find("Manager").GetComponent(typeof(LevelControl))).sets;
		else
			sets = ((GUIEditor)GameObject.Find("GUIEditor").GetComponent(typeof(GUIEditor))).sets;
		for(i=0; i<renderers.Length; i++)
			renderers[i].material = sets[GUISettingss.tableIndex];
	}
	
	/// <summary>
	/// Passes the request to the WallControl on the SpacePoints child.
	/// </summary>
	public void AddSpace()
	{
		((WallControl)myTransform.Find("SpacePoints").GetComponent(typeof(WallControl))).ProjectSpace();
	}
}
