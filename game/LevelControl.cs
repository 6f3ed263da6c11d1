/*
 * Builds and runs a pinball play scene from shared static settings. Start resets the GUISettingss
 * and GUIGame flags, lays a 12 by 24 grid of floor tiles, spawns spare life balls and starts the
 * LoadTable coroutine. LoadTable reads the chosen table by type and instantiates its elements. It
 * places the ten tagged lights and the camera, merges meshes through UniteMeshes, then goes to
 * LoadDecal or straight to StartGame, which spawns the ball and raises the ready flags on a timer.
 * LoadTableList and LoadOnlineTableList fill the table name lists and end with GetIndexFromName,
 * and loop counters i and j are fields shared by several methods.
 */
using UnityEngine;
using System;
using System.Collections;
using Array = UnityScript.Lang.Array;

[Serializable]
public class LevelControl : MonoBehaviour
{
    //GameObject Instances New
    public GameObject[] objectsIntances;
    /// <summary>
    /// Set by LoadTable to the number of elements in the loaded table.
    /// </summary>
    public int numOfInstances;
    /// <summary>
    /// Root for the "Floor", "Table_New/Table" and "Obstacles" lookups, and parent of the three
    /// merged meshes built by UniteMeshes.
    /// </summary>
    public Transform mainTable;
    /// <summary>
    /// Prefab copied 288 times by Start to tile the floor grid.
    /// </summary>
    public GameObject floorFiller;
    public GameObject mainLight;
    public GameObject secondaryLight;
    /// <summary>
    /// Prefab spawned by StartGame at (11, 0, -17.6) for each new turn.
    /// </summary>
    public GameObject theBall;
    /// <summary>
    /// Receives the decal texture chosen in LoadDecal, or is reset when the download fails.
    /// </summary>
    public DecalControl decalControl;
    public Texture2D loadingThumb;
    /// <summary>
    /// Wall materials indexed by GUISettingss.tableIndex for the merged wall mesh, so it needs an
    /// entry for every table index in use.
    /// </summary>
    public  Material[] sets; 
    /// <summary>
    /// Static so other scripts can read it without a reference; set false by Start and by each
    /// LoadTable call, and true two seconds after StartGame spawns a ball.
    /// </summary>
    [NonSerialized]
    public static bool isReadyToPlay = false;
    /// <summary>
    /// Prefab for the spare balls beside the table; Start makes ballsAvailable - 1 of them.
    /// </summary>
    public GameObject lifeBall;

    /// <summary>
    /// The table last built by LoadTable; its decalIndex decides whether LoadDecal runs before
    /// StartGame.
    /// </summary>
    PinballTable table;
    TableControl tableControl;
    TableDownloader tableDownloader;
    /// <summary>
    /// Highest number found in the third '+' field of the element names, after any '*' suffix is
    /// cut off.
    /// </summary>
    int numOfObjects;
    /// <summary>
    /// Copied from the table and handed to the downloader; LoadDecal uses it for both the local
    /// lookup and the download.
    /// </summary>
    int decalIndex;
    /// <summary>
    /// Shared loop counters: Start, LoadTable, RearrangeLights, GetIndexFromName and the fallback
    /// branch of LoadOnlineTableList all reuse i, so a value left here means nothing between calls.
    /// </summary>
    int i;
    int j;
    /// <summary>
    /// Chooses where the error window's small corner button is drawn.
    /// </summary>
    bool isWindows;
    Transform myTransform;
    Transform camTransform;
    Transform obstacleParent;
    GameObject tempObj;
    GameObject ballInstance;
    /// <summary>
    /// Kept between OnGUI calls because GUI.Window returns the dragged position, which is stored
    /// back here.
    /// </summary>
    Rect loadErrorRect;
    /// <summary>
    /// Spare ball objects in creation order; PrepareforNextGame pops the last one added, which is
    /// the ball with the lowest x.
    /// </summary>
    Array lifeBalls;
    GameObject ballIndex;
    /// <summary>
    /// Objects tagged "Percentage"; every placement loop indexes 0 to 9, so the scene needs at
    /// least ten of them.
    /// </summary>
    GameObject[] theLights;
    /// <summary>
    /// Ten positions read from the table, applied in the order FindGameObjectsWithTag returns the
    /// lights.
    /// </summary>
    Vector3[] lightPos;

	/// <summary>
	/// Resets all shared state before anything loads, since static fields keep their values from a
	/// previous visit to this scene; LoadTable is started last, after the tile grid and the
	/// references it uses exist.
	/// </summary>
	void Start ()
	{
		Debug.Log("Initialize Setting Variables......");
        GUISettingss.selectedObjects = new Array();
        // One slot per floor tile: 12 columns times 24 rows, matching the loops below.
        GUISettingss.floorMatrix = new int[288];
        GUISettingss.isSaving = false;
        GUISettingss.isLoading = false;
        GUISettingss.isHelping = false;

        GUISettingss.isPlayStarted = false;
        GUISettingss.isCameraReady = false;
        GUISettingss.isObjectInstanced = false;
        GUISettingss.isLoadingFiles = false;
        GUISettingss.isTableOfNewVersion = false;

        GUISettingss.pipeLevel = 0;
        GUISettingss.levelsFilled = new bool[20];
        GUISettingss.elementType = 0;
        // Starts full every time the scene loads; PrepareforNextGame counts it down.
        GUISettingss.ballsAvailable = GUISettingss.maxBalls;
        GUISettingss.tableIndex = 0;
        Debug.Log("Initialize static Variables......");
        isReadyToPlay = false;
        GUIGame.obstaclesIDs = new Array();
        lifeBalls = new Array();
        // Puts the ten lights in their default two rows before any table moves them.
        RearrangeLights();
        isWindows = Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer;
        Debug.Log("Prepare the scene.............");
		myTransform = this.transform;
		camTransform = Camera.main.transform;
		obstacleParent = mainTable.Find("Obstacles");
		tableControl = (TableControl)mainTable.GetComponent(typeof(TableControl));
		Debug.Log("Loading list of tables......................");
		tableDownloader = (TableDownloader)this.GetComponent(typeof(TableDownloader));

		// The table lists are built once; if an earlier visit filled originalTableList they are
		// reused as they are, and GetIndexFromName is not reached from this path.
		if (GUISettingss.originalTableList == null || GUISettingss.originalTableList.Length == 0)
			LoadTableList();

        Debug.Log("Populating matrix............................");
		// i runs over 12 odd x values from -11 to 11 and j over 24 odd z values from -23 to 23,
		// one tile every two units.
		for(i=-11;i<=11;i+=2)
			for(j=-23;j<=23;j+=2) {
				// Maps each tile to 0..287 column by column: i = -11, j = -23 gives 0; i = -9, j =
				// -21 gives 24 + 1 = 25; i = 11, j = 23 gives 24 * 11 + 23 = 287. The index also
				// ends the tile's name.
				var tempIndex = 24*((i+11)/2) + (j+23)/2;
                GUISettingss.floorMatrix[tempIndex] = 0;
				tempObj = (GameObject)Instantiate(floorFiller,new Vector3(i,0,j),Quaternion.identity);
				tempObj.transform.parent = mainTable.Find("Floor");
				tempObj.name = "Floor_01-" + tempIndex;
			}

        Debug.Log("Prepare Balls............................");
        // Spares are laid out 0.8 units apart from x = 8 leftward; with 3 balls available, two
        // appear at x = 8 and x = 7.2, and PrepareforNextGame keeps the count at ballsAvailable -
        // 1 by popping one per decrement.
        for (i = 0; i < GUISettingss.ballsAvailable-1; i++)
        {
            GameObject ballIndex = (GameObject)GameObject.Instantiate(lifeBall, new Vector3(8 - 0.8f * i, .75f, -21.6f), Quaternion.identity);
            lifeBalls.Add(ballIndex);
        }
        // Centres a 250 by 170 window on the main camera's pixel size.
        loadErrorRect = new Rect(Camera.main.pixelWidth * 0.5f - 125, Camera.main.pixelHeight * 0.5f - 85, 250, 170);

        GUIGame.goalNumber = 10;

        Debug.Log("Load a Table............................");
        // LoadTable is a coroutine, so Start returns before the table is built.
        StartCoroutine(LoadTable());
	}
	
	void Update ()
	{
	}

    public void OnGUI()
    {
        // LoadTable sets this flag when an element names a prefab index the array lacks; the
        // window stays up until one of its buttons clears it.
        if (GUISettingss.isTableOfNewVersion)
            loadErrorRect = GUI.Window(50, loadErrorRect, DisplayLoadingErrorWindow, "New Version Required");
    }

    public void DisplayLoadingErrorWindow(int windowID)
    {
        GUI.Label(new Rect(20,50,210,100), "The track "+ GUISettingss.tableName + " requires a new version of Pinball, please update to the newest version");
        if (GUI.Button(new Rect(95, 120, 60, 30), "Ok"))
        {
            GUISettingss.isTableOfNewVersion = false;
            Application.LoadLevel("Settings");
        }
        // Switches to the default skin for the small button drawn next.
        GUI.skin = null;
        // Drawn at x = 230 on Windows and x = 5 elsewhere; it does the same as Ok: clear the flag
        // and load "Settings".
        if (GUI.Button(new Rect(isWindows? 230 : 5, 5, 13, 13), string.Empty))
        {
            GUISettingss.isTableOfNewVersion = false;
            Application.LoadLevel("Settings");
        }
        // Lets the user drag the window by any area not taken by a control.
        GUI.DragWindow();
    }

    /// <summary>
    /// Rebuilds the playfield for GUISettingss.tableName and tableType. Each branch follows the
    /// same steps: load the data, copy tableIndex and decalIndex, instantiate every element, place
    /// lights and camera, wait two seconds, merge meshes, then start LoadDecal when decalIndex is
    /// above 0 or StartGame otherwise.
    /// </summary>
    public IEnumerator LoadTable()
	{
        // Cleared first so nothing treats the half-built table as playable.
        isReadyToPlay = false;
        // List entries show spaces where stored names have underscores (LoadTableList does the
        // reverse), so the name is converted back before lookup.
        string tempTableName = GUISettingss.tableName.Replace(" ", "_");
        GUISettingss.isTableOfNewVersion = false;
        GUISettingss.currentTotalWeight = 0;
        GUISettingss.selectedObjects.Clear();
        // Elements of the previous table are removed; Unity destroys them at the end of the frame,
        // well before UniteMeshes searches the same tag after the two-second wait.
        GameObject[] theObstacles = GameObject.FindGameObjectsWithTag("PinballElement");
        foreach (GameObject ob in theObstacles)
            Destroy(ob);

        // Lights go back to their default rows before the new table's positions are applied.
        RearrangeLights();
        TableElement[] elementsArray = null;
        String[] subArray =null;
        GameObject instance = null;
        Quaternion rotIndex = Quaternion.identity;
        GUIGame.obstaclesIDs.Clear();

        // Original tables, online tables (tried first with LoadOfflineTable and then by download),
        // and any other tableType treated as custom.
        if (GUISettingss.tableType == PinballTable.ORIGINAL_TYPE)
        {
            Debug.Log("Loading Original table");
            table = new PinballTable(tempTableName, PinballTable.ORIGINAL_TYPE);
            if (table.LoadOriginalTable())
            {
                Debug.Log("Reading Original table");
                // UniteMeshes later indexes myTextures, sets and spaceMaterials with this value;
                // it is set before ChangeTexture runs.
                GUISettingss.tableIndex = table.tableIndex;
                yield return null;

                    //read texture
                tableControl.ChangeTexture();
                //setup decal index
                decalIndex = table.decalIndex;
                tableDownloader.decalNumber = decalIndex;
                //read the elements
                elementsArray = table.GetElementsArray();
                subArray = null;
                instance = null;
                numOfObjects = 0;

                // Counts every element, including any the loop never reaches if it stops early.
                numOfInstances = elementsArray.Length;

                Debug.Log("Populating Original table");
                for (i = 0; i < elementsArray.Length; i++)
                {
                    // Names split on '+': field 1 is the prefab index and field 2 a number that
                    // may carry a '*' suffix. For "A+3+12*2", prefab 3 is used and 12 competes for
                    // numOfObjects.
                    subArray = elementsArray[i].name.Split("+"[0]);
                    // The coroutine stops here, leaving the elements already created in place, and
                    // OnGUI then shows the new-version window.
                    if (objectsIntances.Length <= int.Parse(subArray[1]))
                    {
                        GUISettingss.isTableOfNewVersion = true;
                        yield break;
                    }
                    if (subArray[2].Contains("*"))
                        subArray[2] = subArray[2].Split("*"[0])[0];

                    if (numOfObjects < int.Parse(subArray[2]))
                        numOfObjects = int.Parse(subArray[2]);

                    // The stored rotation is three Euler angles, applied through one reused
                    // Quaternion.
                    rotIndex.eulerAngles = new Vector3(elementsArray[i].rotation[0], elementsArray[i].rotation[1], elementsArray[i].rotation[2]);
                    instance = (GameObject)GameObject.Instantiate(objectsIntances[int.Parse(subArray[1])], 
                        new Vector3(elementsArray[i].position[0],elementsArray[i].position[1],elementsArray[i].position[2]), rotIndex);

                    // The full name stays on the instance; UniteMeshes later matches "Wall" and
                    // "Wall_" in it.
                    instance.name = elementsArray[i].name;
                    // Every element must carry ObstacleControl or FloorControl; when
                    // ObstacleControl is absent, FloorControl is used without a null check.
                    if ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl)) != null)
                        ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl))).isCreated = false;
                    else ((FloorControl)instance.GetComponent(typeof(FloorControl))).isCreated = false;
                    // Theme 0 keeps the prefab mesh; any other theme swaps it, through a plain
                    // call on obstacles and a coroutine on floor pieces.
                    if (elementsArray[i].theme != 0)
                        if ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl)) != null)
                            ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl))).ChangeMesh();
                        else
                            StartCoroutine(((FloorControl)instance.GetComponent(typeof(FloorControl))).ChangeMesh());
                }
                Debug.Log("Place the lights");
                // The lights placed by RearrangeLights are moved to the table's saved positions.
                theLights = GameObject.FindGameObjectsWithTag("Percentage");
                lightPos = table.GetLightsArray();
                for (i = 0; i < 10; i++)
                    theLights[i].transform.position = lightPos[i];

                // Fixed overview pose: raised, pulled back along -z and pitched down 40 degrees.
                Camera.main.transform.position = new Vector3(0, 35.35332f, -42.13245f);
                var camRot = Camera.main.transform.rotation;
                camRot.eulerAngles = new Vector3(40, 0, 0);
                Camera.main.transform.rotation = camRot;

                // UniteMeshes runs only after this pause, so it combines whatever meshes the floor
                // ChangeMesh coroutines have set by then.
                yield return new WaitForSeconds(2);

                Debug.Log("Optimize");
                UniteMeshes();
                Debug.Log("Ready");
                // A decal index above 0 routes through LoadDecal, which starts StartGame at its
                // end.
                if (table.decalIndex > 0)
                    
                    StartCoroutine(LoadDecal());
                else
                    StartCoroutine(StartGame());
            }
        }
        else if (GUISettingss.tableType == PinballTable.ONLINE_TYPE)
        {
            table = new PinballTable(tempTableName, PinballTable.ONLINE_TYPE);
            // A stored copy is tried first; the table is downloaded only when LoadOfflineTable
            // fails.
            if (table.LoadOfflineTable())
            {
                GUISettingss.tableIndex = table.tableIndex;
                //read texture
                tableControl.ChangeTexture();
                //setup decal index
                decalIndex = table.decalIndex;
                tableDownloader.decalNumber = decalIndex;
                //read the elements
                elementsArray = table.GetElementsArray();
                subArray = null;
                instance = null;
                numOfObjects = 0;
                numOfInstances = elementsArray.Length;

                for (i = 0; i < elementsArray.Length; i++)
                {
                    subArray = elementsArray[i].name.Split("+"[0]);
                    if (objectsIntances.Length <= int.Parse(subArray[1]))
                    {
                        GUISettingss.isTableOfNewVersion = true;
                        yield break;
                    }
                    if (subArray[2].Contains("*"))
                        subArray[2] = subArray[2].Split("*"[0])[0];
                    if (numOfObjects < int.Parse(subArray[2]))
                        numOfObjects = int.Parse(subArray[2]);

                    rotIndex.eulerAngles = new Vector3(elementsArray[i].rotation[0], elementsArray[i].rotation[1], elementsArray[i].rotation[2]);
                    instance = (GameObject)GameObject.Instantiate(objectsIntances[int.Parse(subArray[1])],
                        new Vector3(elementsArray[i].position[0], elementsArray[i].position[1], elementsArray[i].position[2]), rotIndex);

                    instance.name = elementsArray[i].name;
                    if ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl)) != null)
                        ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl))).isCreated = false;
                    else ((FloorControl)instance.GetComponent(typeof(FloorControl))).isCreated = false;
                    if (elementsArray[i].theme != 0)
                        if ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl)) != null)
                            ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl))).ChangeMesh();
                        else
                            StartCoroutine(((FloorControl)instance.GetComponent(typeof(FloorControl))).ChangeMesh());
                }

                theLights = GameObject.FindGameObjectsWithTag("Percentage");
                lightPos = table.GetLightsArray();
                for (i = 0; i < 10; i++)
                    theLights[i].transform.position = lightPos[i];

                Camera.main.transform.position = new Vector3(0, 35.35332f, -42.13245f);
                var camRot = Camera.main.transform.rotation;
                camRot.eulerAngles = new Vector3(40,0,0);
                Camera.main.transform.rotation = camRot;

                yield return new WaitForSeconds(2);

                UniteMeshes();
                if (table.decalIndex > 0)
                    StartCoroutine(LoadDecal());
                else
                    StartCoroutine(StartGame());
            }
            else
            {
                // The download runs in its own coroutine; this loop checks once per frame until
                // isTableLoaded or errorLoading is set.
                StartCoroutine(tableDownloader.DownloadTable(tempTableName));
                while ( !tableDownloader.isTableLoaded )
                {
                    if (tableDownloader.errorLoading)
                        break;
                    yield return null;
                }
                // On a download error, or data that LoadOnlineTable rejects, control goes back to
                // the "Settings" scene.
                if (!tableDownloader.errorLoading)
                {
                    // Built from the downloaded data rather than from a name lookup.
                    table = new PinballTable(tempTableName, tableDownloader.tableData);
                    if (table.LoadOnlineTable())
                    {
                        GUISettingss.tableIndex = table.tableIndex;
                        yield return null;
                        //read texture
                        tableControl.ChangeTexture();
                        //setup decal index
                        decalIndex = table.decalIndex;
                        tableDownloader.decalNumber = decalIndex;
                        // Reached only after LoadOnlineTable succeeds, so data that failed to
                        // parse is never saved.
                        table.SaveOnlineTable();

                        //read the elements
                        elementsArray = table.GetElementsArray();
                        subArray = null;
                        instance = null;
                        numOfObjects = 0;
                        numOfInstances = elementsArray.Length;

                        for (i = 0; i < elementsArray.Length; i++)
                        {
                            subArray = elementsArray[i].name.Split("+"[0]);
                            if (objectsIntances.Length <= int.Parse(subArray[1]))
                            {
                                GUISettingss.isTableOfNewVersion = true;
                                yield break;
                            }
                            if (subArray[2].Contains("*"))
                                subArray[2] = subArray[2].Split("*"[0])[0];

                            if (numOfObjects < int.Parse(subArray[2]))
                                numOfObjects = int.Parse(subArray[2]);

                            rotIndex.eulerAngles = new Vector3(elementsArray[i].rotation[0], elementsArray[i].rotation[1], elementsArray[i].rotation[2]);
                            instance = (GameObject)GameObject.Instantiate(objectsIntances[int.Parse(subArray[1])],
                                new Vector3(elementsArray[i].position[0], elementsArray[i].position[1], elementsArray[i].position[2]), rotIndex);

                            instance.name = elementsArray[i].name;
                            if ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl)) != null)
                                ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl))).isCreated = false;
                            else ((FloorControl)instance.GetComponent(typeof(FloorControl))).isCreated = false;
                            if (elementsArray[i].theme != 0)
                                if ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl)) != null)
                                    ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl))).ChangeMesh();
                                else
                                    StartCoroutine(((FloorControl)instance.GetComponent(typeof(FloorControl))).ChangeMesh());
                        }

                        theLights = GameObject.FindGameObjectsWithTag("Percentage");
                        lightPos = table.GetLightsArray();
                        for (i = 0; i < 10; i++)
                            theLights[i].transform.position = lightPos[i];

                        Camera.main.transform.position = new Vector3(0, 35.35332f, -42.13245f);
                        var camRot = Camera.main.transform.rotation;
                        camRot.eulerAngles = new Vector3(40,0,0);
                        Camera.main.transform.rotation = camRot;

                        yield return new WaitForSeconds(2);

                        UniteMeshes();
                        if (table.decalIndex > 0)
                            StartCoroutine(LoadDecal());
                        else
                            StartCoroutine(StartGame());
                    }
                    else
                    {
                        Application.LoadLevel("Settings");
                    }
                }
                else
                {
                    Application.LoadLevel("Settings");
                }
            }
        }
        else
        {
            // Any tableType other than original or online is read as a custom table; a failed read
            // returns to "Settings".
            table = new PinballTable(tempTableName, PinballTable.CUSTOM_TYPE);
            if (table.LoadCustomTable())
            {
                GUISettingss.tableIndex = table.tableIndex;
                //read texture
                tableControl.ChangeTexture();
                //setup decal index
                decalIndex = table.decalIndex;
                tableDownloader.decalNumber = decalIndex;
                //read the elements
                elementsArray = table.GetElementsArray();
                subArray = null;
                instance = null;
                numOfObjects = 0;
                numOfInstances = elementsArray.Length;

                for (i = 0; i < elementsArray.Length; i++)
                {
                    subArray = elementsArray[i].name.Split("+"[0]);
                    if (objectsIntances.Length <= int.Parse(subArray[1]))
                    {
                        GUISettingss.isTableOfNewVersion = true;
                        yield break;
                    }
                    if (subArray[2].Contains("*"))
                        subArray[2] = subArray[2].Split("*"[0])[0];
                    if (numOfObjects < int.Parse(subArray[2]))
                        numOfObjects = int.Parse(subArray[2]);

                    rotIndex.eulerAngles = new Vector3(elementsArray[i].rotation[0], elementsArray[i].rotation[1], elementsArray[i].rotation[2]);
                    instance = (GameObject)GameObject.Instantiate(objectsIntances[int.Parse(subArray[1])],
                        new Vector3(elementsArray[i].position[0], elementsArray[i].position[1], elementsArray[i].position[2]), rotIndex);

                    instance.name = elementsArray[i].name;
                    if ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl)) != null)
                        ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl))).isCreated = false;
                    else ((FloorControl)instance.GetComponent(typeof(FloorControl))).isCreated = false;
                    if (elementsArray[i].theme != 0)
                        if ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl)) != null)
                            ((ObstacleControl)instance.GetComponent(typeof(ObstacleControl))).ChangeMesh();
                        else
                            StartCoroutine(((FloorControl)instance.GetComponent(typeof(FloorControl))).ChangeMesh());
                }

                theLights = GameObject.FindGameObjectsWithTag("Percentage");
                lightPos = table.GetLightsArray();
                for (i = 0; i < 10; i++)
                    theLights[i].transform.position = lightPos[i];

                Camera.main.transform.position = new Vector3(0, 35.35332f, -42.13245f);
                var camRot = Camera.main.transform.rotation;
                camRot.eulerAngles = new Vector3(40, 0, 0);
                Camera.main.transform.rotation = camRot;

                yield return new WaitForSeconds(2);

                UniteMeshes();
                if (table.decalIndex > 0)
                    StartCoroutine(LoadDecal());
                else
                    StartCoroutine(StartGame());

            }
            else
            {
                Application.LoadLevel("Settings");
            }
        }
	}

	/// <summary>
	/// Starts one turn: a single active ball is spawned and stored in GUISettingss.activeBall,
	/// isReadyToPlay turns true after two seconds and isPlayStarted after eight in total.
	/// </summary>
	public IEnumerator StartGame()
	{
        GUISettingss.numActiveBalls = 1;
        GameObject ballInstance = (GameObject)GameObject.Instantiate(theBall, new Vector3(11, 0, -17.6f), Quaternion.identity);
        GUISettingss.activeBall = ballInstance;

        yield return new WaitForSeconds(2);
        isReadyToPlay = true;
        yield return new WaitForSeconds(6);
        GUISettingss.isPlayStarted = true;
	}

    /// <summary>
    /// Called after a ball is lost. With 3 balls: 3 to 2 pops a spare and restarts, 2 to 1 pops the
    /// last spare and restarts, 1 to 0 does nothing further here.
    /// </summary>
    public IEnumerator PrepareforNextGame()
    {
        GUISettingss.ballsAvailable--;
        if (GUISettingss.ballsAvailable > 0)
        {
            GameObject.Destroy(lifeBalls.Pop() as GameObject);
            yield return new WaitForSeconds(2);
            StartCoroutine(StartGame());
        }
    }

	/// <summary>
	/// Fills the original and custom lists at once from TableRepository, showing underscores as
	/// spaces, and leaves the online list empty until LoadOnlineTableList fills it.
	/// </summary>
	public void LoadTableList()
    {
        Debug.Log("Populate List part 1");
        var repo = new TableRepository();

        var tempList = repo.GetOriginalTableList();
        GUISettingss.originalTableList = new string[tempList.Length];
        for( int i=0; i<tempList.Length; i++)
            GUISettingss.originalTableList[i] = tempList[i].Replace("_", " ");

        tempList = repo.GetCustomTableList();
        GUISettingss.customTableList = new string[tempList.Length];
        for (int i = 0; i < tempList.Length; i++)
            GUISettingss.customTableList[i] = tempList[i].Replace("_", " ");

        GUISettingss.onlineTableList = new string[0];
        StartCoroutine(LoadOnlineTableList());

    }
    /// <summary>
    /// Waits on flags set by tableDownloader rather than starting a request itself; whichever of
    /// errorLoading or isListLoaded is set first ends the wait.
    /// </summary>
    public IEnumerator LoadOnlineTableList()
    {
        Debug.Log("Populate List part 2");
        while (true)
        {
            if( tableDownloader.errorLoading)
                break;

            if (tableDownloader.isListLoaded)
                break;

            yield return null;
        }
        // Cleared so a later wait starts from false instead of ending at once.
        tableDownloader.isListLoaded = false;
        if (!tableDownloader.errorLoading)
        {
            GUISettingss.onlineTableList = new string[tableDownloader.tableList.Length];
            string itemText = null;
            for (int i = 0; i < tableDownloader.tableList.Length; i++)
            {
                // Keeps the text before the first '|', trimmed: the table's file name, whose
                // four-character ".pbt" is then dropped.
                itemText = tableDownloader.tableList[i].Split("|"[0])[0];

                // Example: " My_Table.pbt " trims to "My_Table.pbt", loses four characters to
                // "My_Table" and becomes "My Table". A trimmed entry shorter than four characters
                // makes Substring throw.
                itemText = itemText.Trim().Substring(0, itemText.Trim().Length - 4);
                GUISettingss.onlineTableList[i] = itemText.Replace("_", " ");
            }
        }
        else
        {
            // With no list from the server, the names come from TableRepository.GetOnlineTableList
            // instead.
            var repo = new TableRepository();
            var tempList = repo.GetOnlineTableList();
            GUISettingss.onlineTableList = new string[tempList.Length];
            for (i = 0; i < tempList.Length; i++)
                GUISettingss.onlineTableList[i] = tempList[i].Replace("_", " ");
        }
        Debug.Log("Populate List part 3");
        // Runs only once the online list exists, so tables of any type can be matched.
        GetIndexFromName();
    }

    /// <summary>
    /// Uses a local decal when GetLocalDecal finds one, otherwise downloads it. On a download error
    /// the old image is destroyed and the decal reset; otherwise the old image is replaced by a
    /// clone of the texture. After that, PrepareForUpdate starts and StartGame follows two seconds
    /// later.
    /// </summary>
    public IEnumerator LoadDecal()
    {
        GUISettingss.isDecalLoading = true;
        // GetLocalDecal leaves decalTexture null when no local copy exists, which sends control to
        // the download path.
        tableDownloader.GetLocalDecal(decalIndex);
        if (tableDownloader.decalTexture == null)
        {
            // Polls once per frame until isDecalLoaded or errorLoading is set.
            StartCoroutine(tableDownloader.DownloadDecal(decalIndex));
            while (!tableDownloader.isDecalLoaded)
            {
                if (tableDownloader.errorLoading)
                    break;
                yield return null;
            }
            if (tableDownloader.errorLoading)
            {
                Destroy(decalControl.decalImg);
                decalControl.ResetTexture();
            }
            else
            {
                Destroy(decalControl.decalImg);
                if (tableDownloader.decalTexture == null)
                    yield break;
                // Instantiate passes a clone, so decalControl does not receive the downloader's
                // own texture object.
                decalControl.SetDecalImage((Texture2D)Instantiate(tableDownloader.decalTexture));
            }
        }
        else
        {
            Destroy(decalControl.decalImg);
            if (tableDownloader.decalTexture == null)
                yield break;
            decalControl.SetDecalImage((Texture2D)Instantiate(tableDownloader.decalTexture));
        }

        StartCoroutine(decalControl.PrepareForUpdate());
        GUISettingss.isDecalLoading = false;
        yield return new WaitForSeconds(2);
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Lays the ten lights in two rows of five, z = -2 for indices 0 to 4 and z = 2 for 5 to 9,
    /// with x = -4, -2, 0, 2, 4; index 7, for example, goes to (0, 0, 2).
    /// </summary>
    public void RearrangeLights()
    {
        var percentageLights = GameObject.FindGameObjectsWithTag("Percentage");
        for (i = 0; i < 10; i++)
            if( i < 5 )
                percentageLights[i].transform.position = new Vector3(-4 + 2 * i, 0, -2);
            else
                percentageLights[i].transform.position = new Vector3(-4 + 2 * (i-5), 0, 2);
    }

    /// <summary>
    /// Merges geometry into three meshes under mainTable: floor tiles plus the table body, wall
    /// obstacle meshes, and wall fill meshes. Vertices are baked with each filter's
    /// localToWorldMatrix and the new objects start at the world origin, so each source keeps its
    /// place on screen.
    /// </summary>
    public void UniteMeshes()
    {
        GameObject unitedMesh = new GameObject("TableUnitedMesh", typeof(MeshFilter), typeof(MeshRenderer));
        unitedMesh.transform.parent = mainTable;
        // Material from TableControl.myTextures at tableIndex, so that array needs an entry for
        // every table index.
        unitedMesh.renderer.material = this.tableControl.myTextures[GUISettingss.tableIndex];

        // Every MeshFilter under "Floor" (the 288 tiles from Start) plus the single table body
        // filter.
        Array gettingComponents = new Array(mainTable.Find("Floor").GetComponentsInChildren(typeof(MeshFilter)));
        gettingComponents.Add((MeshFilter)mainTable.Find("Table_New/Table").GetComponent(typeof(MeshFilter)));
        Component[] filters = (Component[])gettingComponents.ToBuiltin(typeof(Component));
        Array passingComponents = new Array();
        CombineInstance combine = new CombineInstance();
        foreach (MeshFilter filter in filters)
        {
            // Filters with disabled renderers are left out and their objects untouched.
            if (filter.renderer.enabled == false) continue;

            combine = new CombineInstance();
            combine.mesh = filter.sharedMesh;
            combine.transform = filter.transform.localToWorldMatrix;
            passingComponents.Push(combine);
            // Removing the source renderer and filter leaves only the merged copy drawn; other
            // components on the source objects, such as colliders, are not touched here.
            Destroy(filter.renderer);
            Destroy(filter);
        }
        CombineInstance[] combineFilters = (CombineInstance[])passingComponents.ToBuiltin(typeof(CombineInstance));
        ((MeshFilter)unitedMesh.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
        ((MeshFilter)unitedMesh.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combineFilters);

        GameObject unitedWalls1 = new GameObject("WallUnitedMesh", typeof(MeshFilter), typeof(MeshRenderer));
        GameObject unitedWalls2 = new GameObject("WallFillUnitedMesh", typeof(MeshFilter), typeof(MeshRenderer));
        unitedWalls1.transform.parent = mainTable;
        unitedWalls2.transform.parent = mainTable;
        unitedWalls1.renderer.material = sets[GUISettingss.tableIndex];

        gettingComponents.Clear();
        Array gettingComponents2 = new Array();
        // Runs after the wait in LoadTable, by which time the previous table's destroyed elements
        // are gone.
        GameObject[] gettingWalls = GameObject.FindGameObjectsWithTag("PinballElement");
        int k = 0;
        for (k = 0; k < gettingWalls.Length; k++)
        {
            // Names with "Wall" supply their "Obstacle" child; names with "Wall_" also match
            // "Wall", so those elements add a "SpacePoints" child to the second list as well.
            if (gettingWalls[k].name.Contains("Wall"))
                gettingComponents.Add((MeshFilter)gettingWalls[k].transform.Find("Obstacle").GetComponent(typeof(MeshFilter)));
            if (gettingWalls[k].name.Contains("Wall_"))
                gettingComponents2.Add((MeshFilter)gettingWalls[k].transform.Find("SpacePoints").GetComponent(typeof(MeshFilter)));

        }
        filters = (Component[])gettingComponents.ToBuiltin(typeof(Component));
        passingComponents.Clear();
        combine = new CombineInstance();
        foreach (MeshFilter filter in filters)
        {
            if (filter.renderer.enabled == false) continue;

            combine = new CombineInstance();
            combine.mesh = filter.sharedMesh;
            combine.transform = filter.transform.localToWorldMatrix;
            passingComponents.Push(combine);
            Destroy(filter.renderer);
            Destroy(filter);
        }


        combineFilters = (CombineInstance[])passingComponents.ToBuiltin(typeof(CombineInstance));
        ((MeshFilter)unitedWalls1.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
        ((MeshFilter)unitedWalls1.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combineFilters);

        filters = (Component[])gettingComponents2.ToBuiltin(typeof(Component));

        passingComponents.Clear();
        combine = new CombineInstance();
        // The fill mesh takes its material from the first enabled filter's WallControl at
        // tableIndex; later filters' WallControl is not read.
        bool isMaterialAssigned = false;
        foreach (MeshFilter filter in filters)
        {
            if (filter.renderer.enabled == false) continue;

            combine = new CombineInstance();
            combine.mesh = filter.sharedMesh;
            combine.transform = filter.transform.localToWorldMatrix;
            passingComponents.Push(combine);
            if (!isMaterialAssigned)
            {
                unitedWalls2.renderer.material = ((WallControl)filter.GetComponent(typeof(WallControl))).spaceMaterials[GUISettingss.tableIndex];
                isMaterialAssigned = true;
            }
            // Only the renderer is removed here; the MeshFilter stays on each SpacePoints child.
            Destroy(filter.renderer);
        }


        combineFilters = (CombineInstance[])passingComponents.ToBuiltin(typeof(CombineInstance));
        ((MeshFilter)unitedWalls2.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
        ((MeshFilter)unitedWalls2.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combineFilters);
    }

    /// <summary>
    /// Picks the list for the current tableType and sets listIndex to the first entry equal to
    /// tableName.
    /// </summary>
    public void GetIndexFromName()
    {
        string[] tempArray = null; 
        if (GUISettingss.tableType == PinballTable.ORIGINAL_TYPE)
            tempArray = GUISettingss.originalTableList;
        else if (GUISettingss.tableType == PinballTable.ONLINE_TYPE)
            tempArray = GUISettingss.onlineTableList;
        else
            tempArray = GUISettingss.customTableList;

        // Stays 0 when no entry matches, which also points at the first entry.
        GUISettingss.listIndex = 0;
        for (i = 0; i < tempArray.Length; i++)
            if ( tempArray[i].Equals(GUISettingss.tableName) )
            {
                GUISettingss.listIndex = i;
                break;
            }
    }
}
