/*
 * Builds the pipe between this end and the end under contactTube while the level is being edited,
 * and fixes it as a solid collider once play starts. Start reads curve type, mesh type and level
 * from '*'-separated pieces of an element's name. It then swaps in the matching pipe prefabs and
 * stacks height segments. In each edit frame Update hands off to DrawStraight, DrawSin or
 * DrawAround. These walk the helper objects tempGO1 and tempGO2 along a path and either feed
 * points to TubeRendering (mesh type 0) or collect section matrices for MeshExtrusion. They
 * rebuild only while the FloorControl reports movement or hasModified is set, and they write the
 * current settings back into the name once movement stops; the loop counters i, j and k are fields
 * shared by every method and by the CallDraw coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
[AddComponentMenu("Elements/Extruding/PipeExtrude")]
public class PipeExtrude : MonoBehaviour
{
    public bool autoCalculateOrientation = true;
    
    public bool invertFaces = false;
    
    /// <summary>
    /// Tube at the far end of the pipe; its parent is otherParent, and each path built here starts
    /// at its position and forward direction.
    /// </summary>
    public Transform contactTube;
    
    /// <summary>
    /// Prefab placed on every third step of a path when meshType is 1; each instance gets '*' plus
    /// myLevel appended to its name so rings can be matched to a level later.
    /// </summary>
    public GameObject ring;

    public Mesh[] turbineMeshes;

    public Mesh[] saucerMeshes;

    public GameObject entrance;

    public GameObject turbine;

    /// <summary>
    /// Cross-section meshes indexed by meshType; the selected one is extruded for every mesh type
    /// except 0 and is also put back on contactTube's Ext while editing.
    /// </summary>
    public Mesh[] meshes;
    
    /// <summary>
    /// Curve prefabs indexed by meshType; one replaces Pipe_1 whenever the mesh type is applied.
    /// </summary>
    public GameObject[] pipeCurves;
    
    /// <summary>
    /// Height segment prefabs indexed by meshType, stacked myLevel times at 2-unit spacing.
    /// </summary>
    public GameObject[] pipeHeights;
    
    public bool isBallEntrance = false;
    
    /// <summary>
    /// Index 5 is used for meshType 1; the other mesh types use the entry at
    /// GUISettingss.tableIndex.
    /// </summary>
    public Material[] myMaterials;
    
    public GameObject myEntrance;
    
    private MeshFilter entranceRenderer;
    
    private MeshFilter turbineRenderer;
    
    private string origName;
    
    /// <summary>
    /// Object whose name holds the pipe settings: this end's grandparent when imHoleIn is true,
    /// otherwise contactTube's grandparent.
    /// </summary>
    private GameObject theElementParent;
    
    private Transform myParent;
    
    private Transform otherParent;
    
    private FloorControl parentControl;
    
    /// <summary>
    /// Becomes true on the first rebuild frame of a move and false on the first frame without one.
    /// The false-to-true change resets the contact tube and this level's rings. The true-to-false
    /// change writes the settings back into the name.
    /// </summary>
    private bool isParentMoving = false;
    
    private float theAngle;
    
    private float theAngle2;
    
    private Vector3 theLookUp;
    
    private float theLookUpMag;
    
    /// <summary>
    /// Whole number of unit steps for the current straight run; the fractional rest is handled
    /// separately.
    /// </summary>
    private int intMag;
    
    /// <summary>
    /// Shared loop counter; DrawAround carries it from a straight run into the following bend loop,
    /// so ring spacing continues across both.
    /// </summary>
    private int i = 0;
    
    private int j;
    
    private int k;
    
    private float multiplier;
    
    private float tempVal;
    
    private int tempIVal;
    
    private Vector3 rotPoint;
    
    private Vector3 limitVect;
    
    private MeshCollider myCollider;
    
    /// <summary>
    /// +1 when this end lies at a smaller x than the other end, -1 when larger, and unchanged when
    /// the two x values are equal.
    /// </summary>
    private float sign;
    
    /// <summary>
    /// True when this end's grandparent name lacks '_Out'; only such an end schedules CallDraw.
    /// </summary>
    private bool imHoleIn = false;
    
    /// <summary>
    /// Section matrices in this object's local space, ordered from contactTube toward this end.
    /// </summary>
    private Array sections;
    
    /// <summary>
    /// Sections built outward from this end in DrawAround; Unshift keeps them ordered toward this
    /// end, so they can be appended to sections.
    /// </summary>
    private Array sections2;
    
    private Matrix4x4[] finalSections;
    
    private Mesh srcMesh;
    
    private Transform myTransform;
    
    /// <summary>
    /// Edge data for srcMesh; rebuilt wherever srcMesh is reassigned, because ExtrudeMesh takes the
    /// two together.
    /// </summary>
    private MeshExtrusion.Edge[] precomputedEdges;
    
    private bool isInGame;
    
    private Matrix4x4 worldToLocal;
    
    private Transform obstacleTr;
    
    /// <summary>
    /// Distance moved per arc step in DrawSin and DrawAround; DrawSin scales it by multiplier.
    /// </summary>
    private float theMagnitude = 0.7673005F;
    
    /// <summary>
    /// Cursor walked from contactTube along the path; its position and forward direction at each
    /// step become a section.
    /// </summary>
    private GameObject tempGO1;
    
    /// <summary>
    /// Cursor walked outward from this end in DrawAround.
    /// </summary>
    private GameObject tempGO2;
    
    private int upperIVal;
    
    /// <summary>
    /// Name split on '*'. Pieces 4, 5 and 6 hold curveType, meshType and myLevel. The first four
    /// pieces are kept untouched when the name is rewritten.
    /// </summary>
    private string[] namePieces;
	
	/// <summary>
	/// Forces a rebuild even when the floor is still; CallDraw sets it and every rebuild clears it.
	/// </summary>
	private bool hasModified = false;
	
	private int meshType;
	
	private int curveType;
	
	private GameObject thePipe;
	
	private GameObject[] thePipeExts;
	
	private GameObject tempGO;
	
	/// <summary>
	/// Height level: the pipe and this end are raised 2 units per level, with that many height
	/// segments beneath.
	/// </summary>
	private int myLevel;
	
	private GameObject[] rings;

	/// <summary>
	/// Rings created by the last rebuild, destroyed at the start of the next rebuild.
	/// </summary>
	private Array ringArray;
	
	private Rigidbody theBall;
	
	private bool isBallIn = false;
	
	private GameObject tempRing;
	
	private string[] tempRingName;
	
	/// <summary>
	/// Whether the Ext collider is currently a trigger, so Update switches it only once per change
	/// between editing and play.
	/// </summary>
	private bool isColTrigger = false;
	
	private TubeRendering tubeRender;
	
	private int textType;

    /// <summary>
    /// Gathers references from the hierarchy, reads the settings and builds the pipe pieces for the
    /// current mesh type and level. Expects a child named Ext with a MeshCollider, a sibling
    /// Pipe_1, a FloorControl on the parent's parent, and contactTube set.
    /// </summary>
    public virtual void  Start()
    {
        tubeRender = new TubeRendering();
		
		sections = new Array();
		
        sections2 = new Array();
		
		ringArray = new Array();
		
        entranceRenderer = entrance.GetComponent(typeof(MeshFilter)) as MeshFilter;
		
        turbineRenderer = turbine.GetComponent(typeof(MeshFilter)) as MeshFilter;
		
        myTransform = this.transform;
		
        obstacleTr = myTransform.Find("Ext");
		
        myCollider = obstacleTr.GetComponent(typeof(MeshCollider)) as MeshCollider;
		
        isInGame = Application.loadedLevelName.Equals("Game");
		
		myParent = myTransform.parent;
		
		thePipe = myParent.Find("Pipe_1").gameObject;
		
		parentControl = myParent.parent.GetComponent(typeof(FloorControl)) as FloorControl;
		
		otherParent = contactTube.parent;
		
		// An end whose grandparent name contains '_Out' takes its settings from the opposite end's
		// grandparent, so both ends share one name.
		imHoleIn = !myParent.parent.name.Contains("_Out");
		
		if(imHoleIn)
			theElementParent = myParent.parent.gameObject;
		else
			theElementParent = otherParent.parent.gameObject;
		
		origName = theElementParent.name;
		
		// A name such as a*b*c*d*2*1*3 gives curveType 2, meshType 1 and myLevel 3.
		namePieces = origName.Split("*"[0]);
		
        // With no settings pieces, the pipe takes the current global level and keeps curveType and
        // meshType at their default 0.
        if (namePieces.Length > 4)
		{
			curveType = UnityBuiltins.parseInt(namePieces[4]);
			
			meshType = UnityBuiltins.parseInt(namePieces[5]);
				
			myLevel = UnityBuiltins.parseInt(namePieces[6]);
			
			// Raises the global highest level and marks this level's slot as used; OnDestroy
			// clears the slot again.
			if(GUISettingss.pipeLevel < myLevel)
			{
				GUISettingss.pipeLevel = myLevel;
				GUISettingss.levelsFilled[myLevel - 1] = true;
			}
			
			// Only the end that owns its settings schedules the forced redraws.
			if(imHoleIn)
				StartCoroutine(CallDraw());
		}
		else
			myLevel = GUISettingss.pipeLevel;
		
		textType = GUISettingss.tableIndex;
		
		// Replaces the placeholder Pipe_1 with the curve prefab for this mesh type, at the same
		// pose and under the same parent.
		tempGO = Instantiate(pipeCurves[meshType], thePipe.transform.position, thePipe.transform.rotation) as GameObject;
		tempGO.transform.parent = myParent;
		
		// Mesh type 1 uses its fixed material slot; the other types follow the table selection
		// held in textType.
		if(meshType == 1)
		{
			tempGO.renderer.material = myMaterials[5];
			myEntrance.renderer.material = myMaterials[5];
			obstacleTr.renderer.material = myMaterials[5];
			myEntrance.renderer.material = myMaterials[5];
		}
		else
		{
			tempGO.renderer.material = myMaterials[textType];
			myEntrance.renderer.material = myMaterials[textType];
			obstacleTr.renderer.material = myMaterials[textType];
			myEntrance.renderer.material = myMaterials[textType];
		}
		
		Destroy(thePipe);
		
		thePipe = tempGO;
		
		if(myLevel > 0)
		{
			thePipeExts = new GameObject[myLevel];
			
			for(i = 0; i < myLevel; i++)
			{
				tempGO = Instantiate(pipeHeights[meshType], thePipe.transform.position, thePipe.transform.rotation) as GameObject;
				tempGO.transform.parent = myParent;
				
				if(meshType == 1)
					tempGO.renderer.material = myMaterials[5];
				else
					tempGO.renderer.material = myMaterials[textType];
				
				// Segment i sits 2*i units above the base, so level 3 fills y+0, y+2 and y+4
				// before the pipe is lifted to y+6 below.
				tempGO.transform.position = new Vector3(tempGO.transform.position.x, tempGO.transform.position.y + (i * 2), tempGO.transform.position.z);

				Destroy(thePipeExts[i]);
				
				thePipeExts[i] = tempGO;
			}
		}
		
		// Lifts the pipe and this end 2 units per level so they sit on top of the stack.
		thePipe.transform.position = new Vector3(thePipe.transform.position.x, thePipe.transform.position.y + (myLevel * 2), thePipe.transform.position.z);
		
		myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y + (myLevel * 2), myTransform.position.z);
		
		// Saucer, turbine and extrusion cross-section all follow the same meshType index.
		entranceRenderer.sharedMesh = saucerMeshes[meshType];
		
		turbineRenderer.sharedMesh = turbineMeshes[meshType];

        srcMesh = meshes[meshType];

        precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);

		
		// Used only as movable cursors while walking paths; they are never rendered.
		tempGO1 = new GameObject("one");
		tempGO2 = new GameObject("two");
    }
    
    /// <summary>
    /// While play runs, fixes the collider once and returns. While editing, makes the collider a
    /// trigger, redraws the pipe and reacts to changes in the name or the table selection.
    /// </summary>
    public virtual void  Update()
    {
        if(GUISettingss.isPlayStarted)
		{
			// First play frame after editing: the collider takes whichever mesh the last rebuild
			// produced and stops being a trigger. For type 0 that is the tube renderer's newMesh
			// when the filter's mesh is named 'extruded'.
			if(isColTrigger)
			{
				if(meshType != 0)
				{
					myCollider.sharedMesh = (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
				}
				else
				{
					if((obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.name.Equals("extruded"))
					{
                        myCollider.sharedMesh = tubeRender.newMesh;
					}					
					else					
						myCollider.sharedMesh = (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
				}	
				
				myCollider.isTrigger = false;
                
				isColTrigger = false;
			}
			
			return;	
		}
		
		// Entering edit mode turns the Ext collider back into a trigger, once per switch.
		if(!isColTrigger)
		{
			myCollider.isTrigger = true;
			isColTrigger = true;
		}
		
        // curveType 0 draws straight, 1 draws the S curve, and any other value routes around the z
        // = 12 region.
        if (curveType == 0)
            DrawStraight();
        else if (curveType == 1)
            DrawSin();
        else
            DrawAround();
		
		// Re-reads the name every edit frame so that a changed curve type, mesh type or table
		// index takes effect.
		origName = theElementParent.name;
		
		namePieces = origName.Split("*"[0]);
		
		if(namePieces.Length >= 5)
		{
			// A curve type change only forces redraws; the next rebuild replaces the old geometry.
			if(UnityBuiltins.parseInt(namePieces[4]) != curveType)
			{
				curveType = UnityBuiltins.parseInt(namePieces[4]);
				if(imHoleIn)
					StartCoroutine(CallDraw());
			}
			else if(UnityBuiltins.parseInt(namePieces[5]) != meshType || textType != GUISettingss.tableIndex)
			{
				
				textType = GUISettingss.tableIndex;
				
				meshType = UnityBuiltins.parseInt(namePieces[5]);
				
				// Rebuilds the prefabs for the new mesh type. Unlike in Start, thePipe is already
				// lifted here, so the segments are placed below it.
				tempGO = Instantiate(pipeCurves[meshType], thePipe.transform.position, thePipe.transform.rotation) as GameObject;
				
				if(meshType == 1)
				{
					tempGO.renderer.material = myMaterials[5];
					obstacleTr.renderer.material = myMaterials[5];
					myEntrance.renderer.material = myMaterials[5];
				}
				else
				{
					tempGO.renderer.material = myMaterials[textType];
					obstacleTr.renderer.material = myMaterials[textType];
					myEntrance.renderer.material = myMaterials[textType];
				}
				tempGO.transform.parent = myParent;
				
				Destroy(thePipe);
				
				thePipe = tempGO;
				

				if(myLevel > 0)
				{
					
					for(i = 0; i < myLevel; i++)
					{
						tempGO = Instantiate(pipeHeights[meshType], thePipe.transform.position, thePipe.transform.rotation) as GameObject;
						
						if(meshType == 1)
							tempGO.renderer.material = myMaterials[5];
						else
							tempGO.renderer.material = myMaterials[textType];
						
						tempGO.transform.parent = myParent;
						
						// Offset -(i+1)*2 from the lifted pipe: at level 2 with the pipe at y+4,
						// the segments land at y+2 and y+0, the same heights Start used.
						tempGO.transform.position = new Vector3(tempGO.transform.position.x, tempGO.transform.position.y - ((i+1) * 2), tempGO.transform.position.z);

						Destroy(thePipeExts[i]);
						
						thePipeExts[i] = tempGO;
					}
				}
				
				entranceRenderer.sharedMesh = saucerMeshes[meshType];
		
				turbineRenderer.sharedMesh = turbineMeshes[meshType];
				
				srcMesh = meshes[meshType];

        		// Edge data must follow the new source mesh before the next extrusion.
        		precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);
				
				if(imHoleIn)
					StartCoroutine(CallDraw());
			}
		}
        
    }
    
    /// <summary>
    /// Sets hasModified now and on each of the next four frames. Each draw clears the flag, and the
    /// coroutine resumes after Update and raises it again, giving about five forced rebuilds while
    /// the floor is still. k is a field, so a second CallDraw started meanwhile restarts the shared
    /// count.
    /// </summary>
    public virtual IEnumerator  CallDraw()
    {
        for (k = 0; k < 5; k++)
        {
            hasModified = true;
			yield return null;
        }
    }
    
    /// <summary>
    /// Builds a straight pipe from contactTube to this end, one section per unit step. A 5.6-unit
    /// gap gives intMag 5 and seven sections: the start, five steps and the end.
    /// </summary>
    public virtual void  DrawStraight()
    {
        // This end faces along its parent, which the LookAt below aims at the other end.
        myTransform.localRotation = Quaternion.identity;
		
        if (parentControl.isMoving || hasModified)
        {
            tubeRender.ResetAll();
			
			// The two parents face each other, so contactTube's forward, once its local rotation
			// is reset, points along the gap toward this end.
			myParent.LookAt(otherParent);
			
			otherParent.LookAt(myParent);
            
            // First rebuild frame of a move. Restores the plain source mesh and clears this
            // level's rings left in the scene. Returns the contact tube's Ext to the undeformed
            // mesh as a hidden trigger.
            if (!isParentMoving)
            {
                isParentMoving = true;
				
                srcMesh = meshes[meshType];

				obstacleTr.renderer.enabled = true;
				
                precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);				
				
				rings = GameObject.FindGameObjectsWithTag("Ring");
				
				for(i = 0; i < rings.Length; i++)
				{
					// Ring names end in '*' plus their level, so piece 1 selects the rings on this
					// pipe's level.
					tempRingName = rings[i].name.Split("*"[0]);
						
					if(UnityBuiltins.parseInt(tempRingName[1]) == myLevel)
						Destroy(rings[i]);
				}
				
				(contactTube.Find("Ext").GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh = meshes[meshType];
				
				contactTube.localRotation = Quaternion.identity;
				
				(contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).sharedMesh = meshes[meshType];
				(contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).isTrigger = true;
				
				contactTube.Find("Ext").renderer.enabled = false;
            }
			
			// Rings from the previous rebuild are destroyed on every frame of the move and
			// recreated along the new path.
			rings = (ringArray.ToBuiltin(typeof(GameObject)) as GameObject[]);
			
			for(i = 0; i < rings.Length; i ++)
				Destroy(rings[i]);

			ringArray.Clear();
            sections.Clear();

            sections2.Clear();

            // Sections are converted into this object's local space before extrusion.
            worldToLocal = myTransform.worldToLocalMatrix;


			// Type 0 feeds the tube renderer local points with directions; other types collect
			// full matrices for MeshExtrusion.
			if(meshType == 0)
				tubeRender.AddPoint(myTransform.InverseTransformPoint(contactTube.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(contactTube.forward), Vector3.up));
			else
				sections.Add(worldToLocal * Matrix4x4.TRS(contactTube.position, Quaternion.LookRotation(contactTube.forward, Vector3.up), Vector3.one));
			
			tempGO1.transform.position = contactTube.position;
			tempGO1.transform.rotation = contactTube.rotation;

            theLookUp = myTransform.position - contactTube.position;
			
			// Only whole unit steps are taken; the final section at this end covers the remainder.
			intMag = Mathf.FloorToInt(theLookUp.magnitude);
			

			for(i = 0; i < intMag; i++)
			{
				tempGO1.transform.position += tempGO1.transform.forward;
				
				// Rings go at steps 1, 4, 7 and so on, every third step.
				if(meshType == 1 && i % 3 == 1)
				{
					tempRing = Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation) as GameObject;
					tempRing.name += "*" + myLevel;
					ringArray.Add(tempRing);
					(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
				}
				
				if(meshType == 0)
					tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
				else
					sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));

			}

            if (meshType == 0)
            {
				// The end section faces back along -forward, matching the direction the path
				// travels.
				tubeRender.AddPoint(myTransform.InverseTransformPoint(myTransform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-myTransform.forward), Vector3.up));

                tubeRender.BuildTube((obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh);
            }
            else
            {
                sections.Add(worldToLocal * Matrix4x4.TRS(myTransform.position, Quaternion.LookRotation(-myTransform.forward, Vector3.up), Vector3.one));

                finalSections = (sections.ToBuiltin(typeof(Matrix4x4)) as Matrix4x4[]);

                MeshExtrusion.ExtrudeMesh(srcMesh, (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh, finalSections, precomputedEdges, invertFaces);
			}
			
			// Clearing the flag lets a still floor stop rebuilding until movement or CallDraw
			// resumes.
			hasModified = false;
        }
        else if (isParentMoving)
        {
            // Movement just ended: the settings are written into pieces 4 to 6 of the name,
            // keeping the first four pieces.
            isParentMoving = false;
			
			origName = theElementParent.name;
			
			namePieces = origName.Split("*"[0]);
			
			if(namePieces.Length >= 4)
			{
				origName = namePieces[0] + "*" + namePieces[1] + "*" + namePieces[2] + "*" + namePieces[3] + "*" + curveType + "*" + meshType + "*" + myLevel;
				theElementParent.name = origName;
			}
			
        }
    
    }
    
    /// <summary>
    /// Builds an S-shaped pipe from arcs, or falls back to DrawStraight when the ends are less than
    /// 4 units apart. Gaps of 8 or more use 17 steps forming two opposite arcs joined by a short
    /// straight run. Shorter gaps use 7 steps forming one arc.
    /// </summary>
    public virtual void  DrawSin()
    {
        theLookUp = myParent.position - otherParent.position;

        theLookUpMag = theLookUp.magnitude;
        
        intMag = Mathf.FloorToInt(theLookUpMag);
		
        if (theLookUpMag >= 4)			
        {

            if (parentControl.isMoving || hasModified)
            {
				tubeRender.ResetAll();
				
				
                if (!isParentMoving)
                {
					
					isParentMoving = true;
                    
					srcMesh = meshes[meshType];
                    
					obstacleTr.renderer.enabled = true;
                    
					precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);				
					
					rings = GameObject.FindGameObjectsWithTag("Ring");

					for(i = 0; i < rings.Length; i++)
					{
						tempRingName = rings[i].name.Split("*"[0]);
						
						if(UnityBuiltins.parseInt(tempRingName[1]) == myLevel)
							Destroy(rings[i]);
					}
					
					(contactTube.Find("Ext").GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh = meshes[meshType];
					
					contactTube.localRotation = Quaternion.identity;
					
					(contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).sharedMesh = meshes[meshType];
					(contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).isTrigger = true;
					
					contactTube.Find("Ext").renderer.enabled = false;
					
                }
				
				rings = (ringArray.ToBuiltin(typeof(GameObject)) as GameObject[]);
			
				for(i = 0; i < rings.Length; i ++)
					Destroy(rings[i]);
				
				ringArray.Clear();
                sections.Clear();       

                sections2.Clear();
				
				otherParent.LookAt(myParent);
				
				
				
				// Turns the far end 90 degrees away from facing this end, so the path leaves it
				// sideways.
				otherParent.eulerAngles = new Vector3(otherParent.eulerAngles.x, otherParent.eulerAngles.y + 90, otherParent.eulerAngles.z);
				
				
				myParent.LookAt(otherParent);
				
				// This end turns +90 for long gaps and -90 for short ones, so its end section
				// lines up with the double or single bend.
				myParent.eulerAngles = new Vector3 (myParent.eulerAngles.x, myParent.eulerAngles.y + (theLookUpMag >= 8 ? 90 : -90), myParent.eulerAngles.z);
				
                worldToLocal = myTransform.worldToLocalMatrix;

				if(meshType == 0)
					tubeRender.AddPoint(myTransform.InverseTransformPoint(contactTube.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(contactTube.forward), Vector3.up));
				else
					sections.Add(worldToLocal * Matrix4x4.TRS(contactTube.position, Quaternion.LookRotation(contactTube.forward, Vector3.up), Vector3.one));
				
				tempGO1.transform.position = contactTube.position;
				
				tempGO1.transform.rotation = contactTube.rotation;
				
                tempVal = 0;

                // With 17 steps, steps 0-7 form the first arc, steps 8-9 are straight 2-unit moves
                // and steps 10-16 form the second arc; with 7 steps there is one arc only.
                j = (theLookUpMag >= 8 ? 17 : 7);

                // Scales arc step length with the gap: a 10-unit gap gives multiplier 1.25 and a
                // 6-unit gap gives 1.5.
                multiplier = (theLookUpMag >= 8 ? theLookUpMag * 0.125F : theLookUpMag * 0.25F);
				
				for (i = 0; i < j; i++)
                {
                    if (i == 8 || i == 9)
                    {
						tempGO1.transform.position += tempGO1.transform.forward * 2;
					}					
					else
					{
						// Integer division makes tempIVal 0 for steps 0-7 and 1 for steps 10-16,
						// which selects a -11.25 or +11.25 degree half turn.
						if(i < 8)
                            tempIVal = i / 8;
                        else
                            tempIVal = (i - 2) / 8;
					
						// Rings are placed only on arc steps, never on the straight steps 8 and 9.
						if(meshType == 1 && i % 3 == 1)
						{
							tempRing = Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation) as GameObject;
							tempRing.name += "*" + myLevel;
							ringArray.Add(tempRing);
							(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
						}
						
						// Half turn, move, half turn: each arc step turns 22.5 degrees in total,
						// so eight steps turn 180 degrees and seven turn 157.5.
						tempGO1.transform.eulerAngles = new Vector3(tempGO1.transform.eulerAngles.x, tempGO1.transform.eulerAngles.y + 11.25f * (tempIVal % 2 != 0 ? 1 : -1), tempGO1.transform.eulerAngles.z);	
					
						tempGO1.transform.position += tempGO1.transform.forward * theMagnitude * multiplier;
						
						tempGO1.transform.eulerAngles = new Vector3(tempGO1.transform.eulerAngles.x, tempGO1.transform.eulerAngles.y + 11.25f * (tempIVal % 2 != 0 ? 1 : -1), tempGO1.transform.eulerAngles.z);
					}
					
					if(meshType == 0)
						tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
					else
						sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
				}
				
				if(meshType == 0)
				{

					tubeRender.AddPoint(myTransform.InverseTransformPoint(myTransform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-myTransform.forward), Vector3.up));

					tubeRender.BuildTube((obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh);
				}
				else
				{
					sections.Add(worldToLocal * Matrix4x4.TRS(myTransform.position, Quaternion.LookRotation(-myTransform.forward, Vector3.up), Vector3.one));
					
					finalSections = (sections.ToBuiltin(typeof(Matrix4x4)) as Matrix4x4[]);

                    MeshExtrusion.ExtrudeMesh(srcMesh, (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh, finalSections, precomputedEdges, invertFaces);					
				}
				
				hasModified = false;
				
            }
            else if (isParentMoving)
            {
                // Movement just ended: the settings are written back into the name, as in
                // DrawStraight.
                isParentMoving = false;
				
				origName = theElementParent.name;
			
				namePieces = origName.Split("*"[0]);
				
				if(namePieces.Length >= 4)
				{
					origName = namePieces[0] + "*" + namePieces[1] + "*" + namePieces[2] + "*" + namePieces[3] + "*" + curveType + "*" + meshType + "*" + myLevel;
					theElementParent.name = origName;
				}

            }
        }
        else
            DrawStraight();
    }
    
    /// <summary>
    /// Routes the pipe around the region centred at x = 0, z = 12. Each end runs toward x = ±11, or
    /// toward a radius-11 circle when it lies at z ≥ 12, then bends 90 degrees and heads to z = 12.
    /// The far side then sweeps an arc around the centre, and a straight bridge joins the two
    /// halves. Falls back to DrawStraight when both ends lie at z ≥ 12, or when one does and both
    /// are on the same side of x = 0.
    /// </summary>
    public virtual void  DrawAround()
    {
        if (otherParent.position.z >= 12.0F)
        {
            if (myParent.position.z >= 12.0F)
            {
                DrawStraight();
                return;
            }

        }
        
        myTransform.localRotation = Quaternion.identity;
        
        if (parentControl.isMoving || hasModified)
        {
			tubeRender.ResetAll();

            tempGO1.transform.position = Vector3.zero;
            tempGO2.transform.position = Vector3.zero;

            tempGO1.transform.rotation = Quaternion.identity;
            tempGO2.transform.rotation = Quaternion.identity;

            sections.Clear();
            sections2.Clear();

			rings = (ringArray.ToBuiltin(typeof(GameObject)) as GameObject[]);
			
			for(i = 0; i < rings.Length; i ++)
				Destroy(rings[i]);
			
			ringArray.Clear();
			
			if (!isParentMoving)
			{
				isParentMoving = true;
				
				srcMesh = meshes[meshType];
				
				obstacleTr.renderer.enabled = true;
				
				precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);
				
				rings = GameObject.FindGameObjectsWithTag("Ring");
					
				for(i = 0; i < rings.Length; i++)
				{
					tempRingName = rings[i].name.Split("*"[0]);
					
					if(UnityBuiltins.parseInt(tempRingName[1]) == myLevel)
						Destroy(rings[i]);
				}
				
				(contactTube.Find("Ext").GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh = meshes[meshType];
				
				contactTube.localRotation = Quaternion.identity;
				
				(contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).sharedMesh = meshes[meshType];
				(contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).isTrigger = true;
				
				contactTube.Find("Ext").renderer.enabled = false;
			}
			
            // sign decides which way every bend and the arc turn; the far end bends with -sign and
            // this end with +sign.
            if(myParent.position.x < otherParent.position.x)
			{
				sign = 1.0F;
			}
			else if(myParent.position.x > otherParent.position.x)
			{
				sign = -1.0F;
			}
			
			// The far end lies beyond z = 12, so its run targets a radius-11 circle around (0, y,
			// 12).
			if(otherParent.position.z >= 12.0F)
			{
				if((otherParent.position.x < 0 && myParent.position.x < 0) || (otherParent.position.x > 0 && myParent.position.x > 0))
				{
					DrawStraight();
					return;
				}
				
				// For a far end at (-5, y, 12), the offset is (-5, 0, 0), limitVect is (-6, 0, 0),
				// theLookUpMag is 2 and the look target is (-20, y, 12).
				theLookUp = otherParent.position - new Vector3(0, otherParent.position.y, 12.0F);
				
				limitVect = theLookUp.normalized * 11.0F - theLookUp;
				
				theLookUpMag = limitVect.magnitude - 4.0F;
				
				intMag = Mathf.FloorToInt(theLookUpMag);

				theLookUp = new Vector3(0, otherParent.position.y, 12.0F) + (theLookUp.normalized * 20.0F);
				
				// Arc step count from the target's angle: with target (-20, y, 12) and sign 1,
				// atan2 gives about 149 degrees, and (180 - 149) / 180 * 24 is about 4.1, so
				// upperIVal is 3.
				upperIVal = Mathf.FloorToInt((180 - Mathf.Atan2(theLookUp.z, theLookUp.x * sign) * Mathf.Rad2Deg) / 180.0F * 24.0F) - 1;
			}
			else
			{
				// Otherwise the run heads sideways toward x = 11 * sign. A far end at x = 3 with
				// sign 1 gives limitVect (8, 0, 0), theLookUpMag 4 and upperIVal 24, which is 180
				// degrees of 7.5-degree arc steps.
				theLookUp = otherParent.position + (Vector3.right * 9.0F * sign);

                limitVect = new Vector3(11.0F * sign - otherParent.position.x, 0, 0);

				theLookUpMag = limitVect.magnitude - 4.0F;
				
				intMag = Mathf.FloorToInt(theLookUpMag);
				
				upperIVal = 24;
				
			}

			tempGO1.transform.position = theLookUp;
			
			otherParent.LookAt(tempGO1.transform);

            theAngle = 0;

            // An end closer than 4 units to its limit is turned in advance. A distance of 3 gives
            // theAngle of about 45 and a distance of 0 about 84. The bend later covers only 90
            // minus this.
            if (limitVect.magnitude < 4.0F)
            {
                theAngle = 90.0F * (1 - Mathf.Exp(-0.6931F * (4.0F - limitVect.magnitude)));

                if (theAngle > 90.0F)
                {
                    theAngle = 90.0F;
                }

                otherParent.eulerAngles = new Vector3(otherParent.eulerAngles.x, otherParent.eulerAngles.y - (theAngle * sign), otherParent.eulerAngles.z);
            }

            tempGO1.transform.position = contactTube.position;
            tempGO1.transform.rotation = contactTube.rotation;

            worldToLocal = myTransform.worldToLocalMatrix;

            if (meshType == 0)
			{
				tubeRender.AddPoint(myTransform.InverseTransformPoint(contactTube.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(contactTube.forward), Vector3.up));
			}
            else
                sections.Add(worldToLocal * Matrix4x4.TRS(contactTube.position, Quaternion.LookRotation(contactTube.forward, Vector3.up), Vector3.one));
			
			
			
			// A negative theLookUpMag makes intMag negative and skips this loop. The fractional
			// step after it still moves theLookUpMag - intMag, which lies in [0, 1).
			for (i = 0; i < intMag; i++)
			{
				tempGO1.transform.position += tempGO1.transform.forward;
				
				if(meshType == 1 && i % 3 == 1)
				{
					tempRing = Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation) as GameObject;
					tempRing.name += "*" + myLevel;
					ringArray.Add(tempRing);
					(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
				}
				    
				if(meshType == 0)
					tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
				else
					sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
			}
			
			tempGO1.transform.position += (tempGO1.transform.forward * (theLookUpMag - intMag));
			
			if(meshType == 0)
				tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
			else
				sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
			
            theAngle2 = 90.0F - theAngle;

            // Bends the remaining 90 - theAngle in 22.5-degree steps, and the step after the loop
            // turns the rest. With theAngle 0 the loop runs three times and the last step turns
            // 22.5, for 90 in total.
            while (theAngle2 - 22.5F > 0)
            {
                tempGO1.transform.eulerAngles = new Vector3 (tempGO1.transform.eulerAngles.x, tempGO1.transform.eulerAngles.y - (11.25F * sign), tempGO1.transform.eulerAngles.z);
				
				tempGO1.transform.position += tempGO1.transform.forward * theMagnitude;
				
				tempGO1.transform.eulerAngles = new Vector3(tempGO1.transform.eulerAngles.x, tempGO1.transform.eulerAngles.y - (11.25F * sign), tempGO1.transform.eulerAngles.z);	
				
				// i carries on from the straight run and is incremented below, so the
				// every-third-step ring pattern continues through the bend.
				if(meshType == 1 && i % 3 == 1)
				{
					tempRing = Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation) as GameObject;
					tempRing.name += "*" + myLevel;
					ringArray.Add(tempRing);
					(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
				}
				
				
				
				if(meshType == 0)
					tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
				else
					sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));


                i++;
                theAngle2 -= 22.5F;
            }

            tempGO1.transform.eulerAngles = new Vector3(tempGO1.transform.eulerAngles.x, tempGO1.transform.eulerAngles.y - (theAngle2 * 0.5F * sign), tempGO1.transform.eulerAngles.z);

            tempGO1.transform.position += tempGO1.transform.forward * theMagnitude;

            tempGO1.transform.eulerAngles = new Vector3(tempGO1.transform.eulerAngles.x, tempGO1.transform.eulerAngles.y - (theAngle2 * 0.5F * sign), tempGO1.transform.eulerAngles.z);			
		
			if(meshType == 0)
				tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
			else
				sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
				
			// Runs forward in 2-unit steps while more than 2 units remain to z = 12. For example,
			// 7 remaining gives three steps, passing 7, 5 and 3.
			tempVal = 12.0F - tempGO1.transform.position.z;

			
            for (i = 0; tempVal - 2 > 0; i++)
            {                                                                  

                tempGO1.transform.position += tempGO1.transform.forward * 2;
				
				
				if(meshType == 1 && i % 3 == 1)
				{
					tempRing = Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation) as GameObject;
					tempRing.name += "*" + myLevel;
					ringArray.Add(tempRing);
					(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
				}
				if(meshType == 0)
					tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
				else
					sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));


                tempVal -= 2;
            }
			
			// The same construction for this end with sign reversed, walking tempGO2 outward from
			// this end.
			if(myParent.position.z >= 12.0F)
			{
				if((otherParent.position.x < 0 && myParent.position.x < 0) || (otherParent.position.x > 0 && myParent.position.x > 0))
				{
					DrawStraight();
					return;
				}
				
				theLookUp = myParent.position - new Vector3(0, myParent.position.y, 12.0F);
				
				limitVect = theLookUp.normalized * 11.0F - theLookUp;
				
				theLookUpMag = limitVect.magnitude - 4.0F;
				
				intMag = Mathf.FloorToInt(theLookUpMag);
				
				theLookUp = new Vector3(0, myParent.position.y, 12.0F) + (theLookUp.normalized * 20.0F);
				
				upperIVal = Mathf.FloorToInt((180 - Mathf.Atan2(theLookUp.z, theLookUp.x * -sign) * Mathf.Rad2Deg) / 180.0F * 24.0F) - 1;
			}
			else
			{
				// This branch leaves upperIVal as set for the far end.
				theLookUp = myParent.position + (Vector3.right * 9.0F * -sign);

                limitVect = new Vector3(11.0F * -sign - myParent.position.x, 0, 0);

				theLookUpMag = limitVect.magnitude - 4.0F;
				
				intMag = Mathf.FloorToInt(theLookUpMag);
			}
			tempGO2.transform.position = theLookUp;
			
			myParent.LookAt(tempGO2.transform);

            theAngle = 0;

            if (limitVect.magnitude < 4)
            {
                theAngle = 90.0F * (1.0F - Mathf.Exp(-0.6931F * (4.0F - limitVect.magnitude)));

                if (theAngle > 90.0F)
                {
                    theAngle = 90.0F;
                }

                myParent.eulerAngles = new Vector3(myParent.eulerAngles.x, myParent.eulerAngles.y + (theAngle * sign), myParent.eulerAngles.z);
            }

            tempGO2.transform.position = myTransform.position;
            tempGO2.transform.rotation = myTransform.rotation;

            // These sections face against tempGO2's forward so they point toward this end. Unshift
            // prepends each one, so sections2 runs from the outermost point back to this end.
            if (meshType == 0)
                tubeRender.AddPoint2(myTransform.InverseTransformPoint(myTransform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-myTransform.forward), Vector3.up));
            else
                sections2.Unshift(worldToLocal * Matrix4x4.TRS(myTransform.position, Quaternion.LookRotation(-myTransform.forward, Vector3.up), Vector3.one));

            for (i = 0; i < intMag; i++)
            {
                tempGO2.transform.position += tempGO2.transform.forward;
				
				if(meshType == 1 && i % 3 == 1)
				{
					tempRing = Instantiate(ring, tempGO2.transform.position, tempGO2.transform.rotation) as GameObject;
					tempRing.name += "*" + myLevel;
					ringArray.Add(tempRing);
					(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
				}
				
				if(meshType == 0)
					tubeRender.AddPoint2(myTransform.InverseTransformPoint(tempGO2.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-tempGO2.transform.forward), Vector3.up));
				else
                    sections2.Unshift(worldToLocal * Matrix4x4.TRS(tempGO2.transform.position, Quaternion.LookRotation(-tempGO2.transform.forward, Vector3.up), Vector3.one));

				
            }
			
			tempGO2.transform.position += (tempGO2.transform.forward * (theLookUpMag - intMag));
			if(meshType == 0)
				tubeRender.AddPoint2(myTransform.InverseTransformPoint(tempGO2.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-tempGO2.transform.forward), Vector3.up));
			else
                sections2.Unshift(worldToLocal * Matrix4x4.TRS(tempGO2.transform.position, Quaternion.LookRotation(-tempGO2.transform.forward, Vector3.up), Vector3.one));

            theAngle2 = 90.0F - theAngle;

            while (theAngle2 - 22.5F > 0)
            {
                tempGO2.transform.eulerAngles = new Vector3(tempGO2.transform.eulerAngles.x, tempGO2.transform.eulerAngles.y + (11.25F * sign), tempGO2.transform.eulerAngles.z);

                tempGO2.transform.position += tempGO2.transform.forward * theMagnitude;

                tempGO2.transform.eulerAngles = new Vector3(tempGO2.transform.eulerAngles.x, tempGO2.transform.eulerAngles.y + (11.25F * sign), tempGO2.transform.eulerAngles.z);
				
				if(meshType == 1 && i % 3 == 1)
				{
					tempRing = Instantiate(ring, tempGO2.transform.position, tempGO2.transform.rotation) as GameObject;
					tempRing.name += "*" + myLevel;
					ringArray.Add(tempRing);
					(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
				}
				
				if(meshType == 0)
					tubeRender.AddPoint2(myTransform.InverseTransformPoint(tempGO2.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-tempGO2.transform.forward), Vector3.up));
				else
                    sections2.Unshift(worldToLocal * Matrix4x4.TRS(tempGO2.transform.position, Quaternion.LookRotation(-tempGO2.transform.forward, Vector3.up),  Vector3.one));

                i++;
                theAngle2 -= 22.5F;
            }

            tempGO2.transform.eulerAngles = new Vector3(tempGO2.transform.eulerAngles.x, tempGO2.transform.eulerAngles.y + (theAngle2 * 0.5F * sign), tempGO2.transform.eulerAngles.z);

            tempGO2.transform.position += tempGO2.transform.forward * theMagnitude;

            tempGO2.transform.eulerAngles = new Vector3(tempGO2.transform.eulerAngles.x, tempGO2.transform.eulerAngles.y + (theAngle2 * 0.5F * sign), tempGO2.transform.eulerAngles.z);

            if (meshType == 0)
                tubeRender.AddPoint2(myTransform.InverseTransformPoint(tempGO2.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-tempGO2.transform.forward), Vector3.up));
            else
                sections2.Unshift(worldToLocal * Matrix4x4.TRS(tempGO2.transform.position, Quaternion.LookRotation(-tempGO2.transform.forward, Vector3.up), Vector3.one));

            // The far side's cursor sweeps around (0, y, 12) at contactTube's height in 7.5-degree
            // steps against sign, upperIVal times.
            for (i = 0; i < upperIVal; i++)
            {
                tempGO1.transform.RotateAround(new Vector3(0, contactTube.position.y, 12.0F), Vector3.up, 7.5f * -sign);
				
				
				if(meshType == 1 && i % 3 == 1)
				{
					tempRing = Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation) as GameObject;
					tempRing.name += "*" + myLevel;
					ringArray.Add(tempRing);
					(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
				}
				
				if(meshType == 0)
					tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
				else
                	sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));

            }

			
			
            // A straight bridge from tempGO1 toward tempGO2; stopping after intMag - 1 steps
            // leaves the last gap to the first section of sections2.
            theLookUp = tempGO2.transform.position - tempGO1.transform.position;

            tempGO1.transform.LookAt(tempGO2.transform);

            theLookUpMag = theLookUp.magnitude;

            intMag = Mathf.FloorToInt(theLookUpMag);
			
            for (i = 0; i < intMag - 1; i++)
            {
                tempGO1.transform.position += tempGO1.transform.forward;
				
				if(meshType == 1 && i % 3 == 1)
				{
					tempRing = Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation) as GameObject;
					tempRing.name += "*" + myLevel;
					ringArray.Add(tempRing);
					(ringArray[ringArray.length - 1] as GameObject).transform.parent = myParent;
				}
				
				if(meshType == 0)
					tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
				else
                	sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));

            }

                                                                 
            if (meshType == 0)
                tubeRender.BuildTube((obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh);
            else
            {
                // sections run from the far end to the bridge and sections2 continue to this end,
                // giving one ordered list for the extrusion.
                sections = sections.Concat(sections2);
                finalSections = (sections.ToBuiltin(typeof(Matrix4x4)) as Matrix4x4[]);

                MeshExtrusion.ExtrudeMesh(srcMesh, (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh, finalSections, precomputedEdges, invertFaces);
			}

			
			hasModified = false;
		
        }
        else if (isParentMoving)
        {
            // Movement just ended: the settings are written back into the name, as in
            // DrawStraight.
            isParentMoving = false;
			
			origName = theElementParent.name;
			
			namePieces = origName.Split("*"[0]);
			
			if(namePieces.Length >= 4)
			{
				origName = namePieces[0] + "*" + namePieces[1] + "*" + namePieces[2] + "*" + namePieces[3] + "*" + curveType + "*" + meshType + "*" + myLevel;
				theElementParent.name = origName;
			}
        }
    }
	
	/// <summary>
	/// Frees this pipe's level slot. The loop stops at index myLevel - 1, so a level of 0 or above
	/// the array length leaves every slot as it is.
	/// </summary>
	public virtual void OnDestroy()
	{
		for(i = 0; i < GUISettingss.levelsFilled.Length; i++)
		{
			if(i + 1 == myLevel)
			{
				GUISettingss.levelsFilled[i] = false;
				break;
			}
		}
		
	}
}
