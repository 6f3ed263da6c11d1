/*
 * Runs the table-selection menu of a pinball game. It builds display-name lists for three table
 * kinds and lets the player pick a table with radio buttons, arrow keys, arrow buttons or a
 * slider. It shows the picked table's preview image and author, plus a star rating for online
 * tables, and starts the "Game" scene when the preview is clicked. Start fills the lists and finds
 * listIndex from tableName, Update turns slider and key moves into UpdateTableImage runs and
 * merges the downloaded online list, and OnGUI draws everything and takes clicks. The choice lives
 * in static fields that survive scene loads, and isImageLoaded and isButtonPressed act as locks
 * between input and the image-loading coroutines.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class GUISettingss : MonoBehaviour {
	
	public static float rotationAngle = 22.5f;
	public static int numOfTypes = 2;
	public static int[] floorMatrix;
	public static int maxNumOfBalls = 1;
	public static bool isCameraReady = false;
	public static bool  isPlayStarted = false;
	/// <summary>
	/// Cleared while a table download is in flight; Update then snaps the slider back to listIndex
	/// instead of starting another load.
	/// </summary>
	public static bool isOnlineTableLoaded = true;
	/// <summary>
	/// Screens narrower than this are drawn through a scaling matrix, so the layout is always
	/// computed in a space at least this wide.
	/// </summary>
	public static int widthLimit = 1280;
	public static int maxNumberOfElements = 100;
	/// <summary>
	/// Display form with spaces; file and download names are made by turning spaces back into
	/// underscores.
	/// </summary>
	public static string tableName = "01_-_First_Table";
	public static int maxBalls = 3;
	public static bool isTableOfNewVersion;
 	// All GUI Skins
	public GUISkin skintop;
    public GUISkin skinmiddle;
	public GUISkin skinbottom;
    public GUISkin skinrest;
	public GUISkin skinleft;
    public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinImage;
	public GUISkin skinArrowLeft;
	public GUISkin skinArrowRight;
	public GUISkin emptySkin;

	public Texture2D loadingImage;
	public Texture2D checkedImage;
	/// <summary>
	/// Each of the three lists holds display names, with underscores already replaced by spaces.
	/// </summary>
	public static string[] originalTableList;
	public static string[] onlineTableList;
	public static string[] customTableList;
	private TableDownloader tableDownloader;
	private PinballTable table;
	private Texture2D tableImage;
	/// <summary>
	/// Labels for the three radio buttons, in the order original, online, custom.
	/// </summary>
	private string[] tableTypes = {"Original", "Online", "Custom"};
	private string[] tableList;
	/// <summary>
	/// Raw '|' separated entries from the downloader, index-aligned with onlineTableList; the
	/// second field is the author. Update merges the downloaded list only while this is null.
	/// </summary>
	private string[] longOnlineTableList;
	private string tableAuthor;
	private string pair;
	/// <summary>
	/// Slider value as a float; it is compared with prevTableSliderPos each frame to tell when a
	/// drag has stopped.
	/// </summary>
	private float tableSliderPos;
	private float tableSliderMaxPos;
	private float prevTableSliderPos;
	/// <summary>
	/// Loop counters shared as fields by several methods; each method resets them before its own
	/// loop.
	/// </summary>
	private int i;
	private int j;
	/// <summary>
	/// Set by GetIndexFromName; Update waits for it before merging the downloaded online list.
	/// </summary>
	private bool isTableFound;
	/// <summary>
	/// False while the shown preview is stale, such as after a slider move. Clicks on the preview
	/// and on the arrow buttons are ignored until a load sets it back.
	/// </summary>
	private bool isImageLoaded;
	/// <summary>
	/// Set by an arrow-button click and cleared when an original or custom load succeeds or
	/// GetRating finishes; while set, Update's slider logic starts no loads.
	/// </summary>
	private bool isButtonPressed;
	private bool isOnlineListLoaded;
	private int prevTableType;
	public static int currentTotalWeight;
	public        bool isDownloadingRating;
	public static int elementType;
	public static GameObject activeBall;
	public static int numActiveBalls;
	public static UnityScript.Lang.Array ratedTables = new UnityScript.Lang.Array();
	/// <summary>
	/// A value of -1 means no rating, and the stars are drawn only when this is above 0.
	/// </summary>
	private float rating;

	
	private string trackRanking;
	private string hash;
	private WWW getrating;
	
	public static bool isDecalCalculating;
	public static bool isDecalLoading;
	public static int  tableIndex;
	public static bool startNewGame     = false;
	public static bool fastRender		  	= false;
	public static bool relaxMode		  	= false;
	public static bool showInstructions = false;
	public static bool isObjectInstanced = false;
	public static UnityScript.Lang.Array selectedObjects;
	public static bool[] levelsFilled;

	public static bool isLoading = false;
	public static bool isLoadingFiles = false;
	public static bool isSaving = false;
	public static bool isHelping = false;
	public static bool isLoadingDecal = false;
	public static bool isTakingImage  = false;

	public static int pipeLevel = 0;
	public static int tableType = 0;
	public static int ballsAvailable = 0;

	/// <summary>
	/// Entries are strings whose first '|' field is a table display name; a match marks that table
	/// as completed.
	/// </summary>
	public static UnityScript.Lang.Array tableScores;
	/// <summary>
	/// Index into the list of the current tableType; being static, it carries the selection across
	/// scene loads.
	/// </summary>
	public static int listIndex = 0;
	public static float volumeFX = 1;
	public static float volumeBG = 0.5f;
	
	/// <summary>
	/// Five slots filled by RatingToStars and drawn in OnGUI, so the array needs at least five
	/// elements.
	/// </summary>
	public Texture2D[] stars;
	public Texture2D emptystar;
	public Texture2D halfstar;
	public Texture2D fullstar;
	 
	public static bool lite = false;

//
// 		Initialization
//		 	Loading Table Index, Data
public virtual void Start() {
	// The static score list is kept if it already exists, so earlier entries survive a return to
	// this menu.
	if( tableScores == null ) tableScores = new UnityScript.Lang.Array();
	tableImage = new Texture2D( 200, 150 );
	Screen.showCursor = true;
	// Starts unlocked so the first clicks are accepted before any load finishes.
	isImageLoaded = true;
	tableDownloader = (TableDownloader)GetComponent(typeof(TableDownloader));
	// Besides filling the lists, this sets listIndex from tableName and starts the first image
	// load.
	LoadTableList();
	// Both are reset so that Update merges the downloader's list once in this scene.
	isOnlineListLoaded = false;
	longOnlineTableList = null;
	tableSliderPos = listIndex;
	// Matching the current type keeps the first Update from treating it as a type switch and
	// resetting listIndex.
	prevTableType = tableType;
	isDownloadingRating = false;
}

//		Update button behavior
public virtual void Update() {
	// Once longOnlineTableList is set, this block is skipped, so the merge runs a single time.
	if( longOnlineTableList == null )
		if( isTableFound ) if( tableDownloader.isListLoaded ) {
				tableDownloader.isListLoaded = false;
				onlineTableList = new string[tableDownloader.tableList.Length];
				longOnlineTableList = new string[tableDownloader.tableList.Length];
				i=0;
				while ( i < tableDownloader.tableList.Length  ) {
					onlineTableList[i] = tableDownloader.tableList[i].Split('|')[0];
					// The first '|' field, trimmed, is the table's file name: its four-character
					// ".pbt" is removed, then underscores become spaces. For example, "001_-_Comet.pbt "
					// gives "001 - Comet".
					onlineTableList[i] = onlineTableList[i].Trim().Substring(0, (onlineTableList[i].Trim().Length - 4));
					onlineTableList[i] = onlineTableList[i].Replace("_", " ");
					// The whole entry is kept at the same index so the author can be read later by
					// listIndex.
					longOnlineTableList[i] = tableDownloader.tableList[i];
					i++;
				}
				// The online radio button is enabled only when this list has entries.
				if( onlineTableList.Length > 0 ) isOnlineListLoaded = true;
		}else{
			// When the download reports an error, the names come from the locally stored online
			// list instead.
			if( tableDownloader.errorLoading ) {
				TableRepository repository = new TableRepository();
				string[] tempTableList = repository.GetOnlineTableList();
				onlineTableList = new string[tempTableList.Length];
				i=0;
				while ( i < tempTableList.Length ) {
					onlineTableList[i] = tempTableList[i].Replace("_", " ");
					i++;
				}
				if( onlineTableList.Length > 0 ) isOnlineListLoaded = true;
			}
		}

	// The slider's range follows the list of the current type; an online list that is still null
	// gives a range of 0.
	if ( tableType == PinballTable.ORIGINAL_TYPE ) {
		tableSliderMaxPos = originalTableList.Length -1;
	}else if( tableType == PinballTable.ONLINE_TYPE ) {
		tableSliderMaxPos = (onlineTableList == null ) ? 0 : onlineTableList.Length -1;
	}else{
		tableSliderMaxPos = customTableList.Length -1;
	}
	// Switching type restarts at the first entry and loads its preview.
	if( prevTableType != tableType ) {
		listIndex = 0;
		StartCoroutine(UpdateTableImage());
	}
	prevTableType = tableType;
	// The slider has stayed still for a frame after moving (isImageLoaded false), so the drag is
	// over. For online tables the download waits for the mouse release, and while the button is
	// held only the locally stored copy is shown.
	if( prevTableSliderPos - tableSliderPos == 0 && !isImageLoaded && !isButtonPressed ) {
		if( tableType != PinballTable.ONLINE_TYPE || (tableType == PinballTable.ONLINE_TYPE && Input.GetMouseButtonUp(0)) ) {
			if( isOnlineTableLoaded ) {
				// Slider values are floored, so 3.7 selects index 3.
				listIndex = (int)Mathf.Floor( tableSliderPos );
				StartCoroutine(UpdateTableImage());
			}else tableSliderPos = listIndex;
		}else if( prevTableSliderPos - tableSliderPos == 0 && !isImageLoaded && !isButtonPressed && tableType == PinballTable.ONLINE_TYPE && Input.GetMouseButton(0) ) {
			listIndex = (int)Mathf.Floor( tableSliderPos );
			UpdateTempTableImage();
		}
	}else if ( prevTableSliderPos != tableSliderPos && !isButtonPressed ) {
		isImageLoaded = false;
	}
	prevTableSliderPos = tableSliderPos;
	// Arrow keys clamp at 0 and at the last index of the current list, and they do not set the
	// button lock.
	if ( Input.GetKeyDown( KeyCode.LeftArrow ) ){
		listIndex--;
		if( listIndex >= 0 ) {
			tableSliderPos = listIndex;
			StartCoroutine(UpdateTableImage()); 
		}else listIndex = 0;
		if( !isDownloadingRating && tableType == PinballTable.ONLINE_TYPE ) StartCoroutine(GetRating());
	}else if ( Input.GetKeyDown( KeyCode.RightArrow ) ) {
		listIndex++;
		if( ( tableType == PinballTable.ORIGINAL_TYPE && listIndex < originalTableList.Length ) || ( tableType == PinballTable.ONLINE_TYPE && listIndex < onlineTableList.Length ) || ( tableType == PinballTable.CUSTOM_TYPE && listIndex < customTableList.Length ) ) {
			tableSliderPos = listIndex;
			StartCoroutine(UpdateTableImage()); 
		}else{
			if ( tableType == PinballTable.ORIGINAL_TYPE ) listIndex = originalTableList.Length -1;
			else if ( tableType == PinballTable.ONLINE_TYPE ) listIndex = onlineTableList.Length - 1;
			else listIndex = customTableList.Length -1;
			tableSliderPos = listIndex;
		}
		if( !isDownloadingRating && tableType == PinballTable.ONLINE_TYPE ) StartCoroutine(GetRating());
	}
	// The "r" key fetches the current online table again, replacing the stored copy.
	if ( Input.GetKeyDown( "r" ) && tableType == PinballTable.ONLINE_TYPE ) {
		StartCoroutine(RedownloadTable());
	}
	// Releasing the mouse fetches the rating for online tables, which covers selections made by
	// dragging the slider.
	if( !isDownloadingRating && Input.GetKeyUp( KeyCode.Mouse0) && tableType == PinballTable.ONLINE_TYPE && !isButtonPressed) StartCoroutine( GetRating() );
}
//
//		Drawing
//		One function generating whole GUI
public virtual void OnGUI() {
	int limitedWidth;
	int limitedHeight;
	// Example: a screen 960 by 540 is scaled by 0.75, and the layout uses limitedWidth 1280 and
	// limitedHeight 1280*540/960 = 720.
	if( Screen.width < widthLimit ) {
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0, new Vector3 (0, 1, 0)),
            new Vector3 (1f*Screen.width/widthLimit, 1f*Screen.width/widthLimit, 1));
			limitedWidth    = widthLimit;
			limitedHeight   = widthLimit * Screen.height/Screen.width;
	}else{
		limitedWidth = Screen.width;
		limitedHeight = Screen.height;
	}
	// Setting Radio Buttons for Tables
	GUI.skin = skintop;
	// Each type gets a one-entry grid. This first one is shown selected only when tableType is 0,
	// and clicking it sets tableType to 0.
	tableType 		= GUI.SelectionGrid(	new Rect( limitedWidth * 0.5f - 400 , limitedHeight*0.5f - 140 , 120 , 60 ), tableType, new string[] {tableTypes[0]}, 1);
	GUI.skin = skinmiddle;
	GUI.enabled = isOnlineListLoaded ;
	// The offset makes this grid show as selected only when tableType equals ONLINE_TYPE; clicking
	// it returns 0, which sets tableType to ONLINE_TYPE, and otherwise the value passes through
	// unchanged.
	tableType       = PinballTable.ONLINE_TYPE + GUI.SelectionGrid(new Rect( limitedWidth * 0.5f - 400 , limitedHeight*0.5f - 80 , 120 , 60 ), tableType - PinballTable.ONLINE_TYPE , new string[] { tableTypes[1] }, 1);
	GUI.enabled = true;
	GUI.skin = skinbottom;
	// The custom button can be used only when custom tables exist.
	GUI.enabled = customTableList.Length > 0;
	tableType       = PinballTable.CUSTOM_TYPE + GUI.SelectionGrid(new Rect( limitedWidth * 0.5f - 400 , limitedHeight*0.5f - 20 , 120 , 60 ), tableType - PinballTable.CUSTOM_TYPE, new string[] {tableTypes[2] }, 1);
	GUI.enabled = true;
	GUI.skin = skinrest;
	// Drawing Table Image
	GUI.DrawTexture( new Rect( limitedWidth * 0.5f - 120,  limitedHeight*0.5f - 140 , 240, 180 ), tableImage );
	// Button For loading table
	GUI.skin = skinImage;
	if( GUI.Button( new Rect( limitedWidth * 0.5f - 120,  limitedHeight*0.5f - 140 , 240, 180 ) ,"") && isImageLoaded ) {
		// The choices are kept for the next run, under the names the intros read.
		PlayerPrefs.SetString("TableName", tableName);
		PlayerPrefs.SetInt("TableType", tableType);
		PlayerPrefs.SetFloat("VolumeFX", volumeFX);
		PlayerPrefs.SetFloat("VolumeBG", volumeBG);
		PlayerPrefs.SetInt("RelaxMode", relaxMode ? 1 : 0);
		PlayerPrefs.SetInt("FasterRender", fastRender ? 1 : 0);
		PlayerPrefs.SetInt("ShowInstructions", showInstructions ? 1 : 0);
		Application.LoadLevel("Game");
	}
	GUI.skin = skinArrowLeft;
	// The click also needs isImageLoaded, and it sets the button lock, which the image load or
	// GetRating clears.
	if( GUI.Button( new Rect( limitedWidth * 0.5f - 170,  limitedHeight*0.5f - 140 , 40, 180 ), "") && isImageLoaded ) {
		listIndex--;
		isButtonPressed = true;
		if( listIndex >= 0 ) {
			tableSliderPos = listIndex;
			StartCoroutine(UpdateTableImage());
			if( !isDownloadingRating && tableType == PinballTable.ONLINE_TYPE ) StartCoroutine(GetRating());
		}else{
			listIndex = 0;
			// No load runs at the start of the list, so nothing else releases the arrow-click lock.
			isButtonPressed = false;
		}
	}
	GUI.skin = skinArrowRight;
	if( GUI.Button( new Rect( limitedWidth * 0.5f + 130,  limitedHeight*0.5f - 140 , 40, 180 ), "") && isImageLoaded ) {
		listIndex++;
		isButtonPressed = true;
		if( ( tableType == PinballTable.ORIGINAL_TYPE && listIndex < originalTableList.Length ) || ( tableType == PinballTable.ONLINE_TYPE && listIndex < onlineTableList.Length ) || ( tableType == PinballTable.CUSTOM_TYPE && listIndex < customTableList.Length ) ) {
			tableSliderPos = listIndex;
			// Matching the previous position keeps Update from reading this jump as a slider drag.
			prevTableSliderPos = tableSliderPos;
			StartCoroutine(UpdateTableImage());
			if( !isDownloadingRating && tableType == PinballTable.ONLINE_TYPE ) StartCoroutine(GetRating());
		}else{
			if ( tableType == PinballTable.ORIGINAL_TYPE ) listIndex = originalTableList.Length -1;
			else if ( tableType == PinballTable.ONLINE_TYPE ) listIndex = onlineTableList.Length - 1;
			else listIndex = customTableList.Length -1;
			tableSliderPos = listIndex;
			prevTableSliderPos = tableSliderPos;
			isButtonPressed = false;
		}
	}

	GUI.skin = skinrest;
	GUI.Label( new Rect( limitedWidth * 0.5f - 140, limitedHeight*0.5f + 50, 200, 60 ),tableName);
	GUI.Label( new Rect( limitedWidth * 0.5f + 60, limitedHeight*0.5f + 50, 120, 60 ), tableAuthor);
	// Five 32-pixel star labels are set 16 pixels apart, so they overlap by half.
	if( rating > 0 && tableType == PinballTable.ONLINE_TYPE ) {
		GUI.skin = emptySkin;
		GUI.Label( new Rect( limitedWidth * 0.5f - 40, limitedHeight*0.5f + 100, 32, 32 ), stars[0] );
		GUI.Label( new Rect( limitedWidth * 0.5f - 24, limitedHeight*0.5f + 100, 32, 32 ), stars[1] );
		GUI.Label( new Rect( limitedWidth * 0.5f - 8, limitedHeight*0.5f + 100, 32, 32 ), stars[2] );
		GUI.Label( new Rect( limitedWidth * 0.5f + 8, limitedHeight*0.5f + 100, 32, 32 ), stars[3] );
		GUI.Label( new Rect( limitedWidth * 0.5f + 24, limitedHeight*0.5f + 100, 32, 32 ), stars[4] );
	}
	GUI.skin = skinrest;
	// The range shrinks when the type changes, so the value is clamped before the slider is drawn.
	if( tableSliderPos > tableSliderMaxPos ) tableSliderPos = tableSliderMaxPos;
	tableSliderPos = GUI.HorizontalSlider( new Rect( limitedWidth * 0.5f - 120 , limitedHeight*0.5f + 140 , 240 , 20 ), tableSliderPos, 0, tableSliderMaxPos);
	//
	//		ADDITIONAL MENU
	//				Render Graphic Filter
	//
	GUI.skin = skinrest;
	showInstructions = GUI.Toggle( new Rect( limitedWidth*0.5f + 280,limitedHeight*0.5f - 140, 300, 60 ),showInstructions, "Show Instructions");
	fastRender 		  = GUI.Toggle( new Rect( limitedWidth*0.5f + 280,limitedHeight*0.5f - 60, 300, 60 ),fastRender, "Faster Render");
	GUI.Label(new Rect(limitedWidth*0.5f + 280,limitedHeight*0.5f + 20, 200, 40),"Sounds Volume");
	volumeFX			  = GUI.HorizontalSlider( new Rect( limitedWidth*0.5f + 280,limitedHeight*0.5f + 60, 200, 40 ), volumeFX, 0, 1);
	GUI.Label(new Rect(limitedWidth*0.5f + 280,limitedHeight*0.5f + 100,200,40),"Music Volume");
	// Music volume is capped at 0.5 by the slider range.
	volumeBG			  = GUI.HorizontalSlider( new Rect( limitedWidth*0.5f + 280,limitedHeight*0.5f + 140, 200, 40 ), volumeBG, 0, .5f);
	GUI.skin = skinrest;

	// The download button appears only when the two version strings differ and the
	// GUIAbout.macappstore flag is off.
	if ( (string)PlayIntroSound.publmayorversion != (string)PlayIntroSound.mayorversion && !GUIAbout.macappstore ) {
		if( GUI.Button( new Rect( limitedWidth/2 - 120, limitedHeight - 60, 240, 60 ),"Download New Version" ) ) {
			// Each desktop platform opens its own archive, and Linux goes through xdg-open.
			if( Application.platform == RuntimePlatform.OSXPlayer) {
				Application.OpenURL("http://www.pinball-updates.example/Pinball/downloads/MacOSX/Pinball.zip");
			}
			if(Application.platform == RuntimePlatform.WindowsPlayer) {
				Application.OpenURL("http://www.pinball-updates.example/Pinball/downloads/Windows/Pinball.zip");
			}
			if(Application.platform == RuntimePlatform.LinuxPlayer) {
				Shell.shell("xdg-open","http://www.pinball-updates.example/Pinball/downloads/Linux/Pinball.zip");
			}
		}
	}



}
//
//
//
//	Loading Table List From Different Types
//
//
public virtual void LoadTableList() {
	// Names from the repository have underscores turned into spaces for display.
	TableRepository repository = new TableRepository();
	string[] tempTableList = repository.GetOriginalTableList();
	originalTableList = new string[tempTableList.Length];
		i=0;
		while ( i < tempTableList.Length  ) {
			originalTableList[i] = tempTableList[i].Replace("_", " ");
			i++;
		}
	tempTableList = repository.GetCustomTableList();
	customTableList = new string[tempTableList.Length];
		i=0;
		while ( i < tempTableList.Length ) {
			customTableList[i] = tempTableList[i].Replace("_", " ");
			i++;
		}
	tempTableList = repository.GetOnlineTableList();
	onlineTableList = new string[tempTableList.Length];
		i=0;
		while ( i < tempTableList.Length ) {
			onlineTableList[i] = tempTableList[i].Replace("_", " ");
			i++;
		}
	//	Defining Index by Name
	GetIndexFromName();
	StartCoroutine(UpdateTableImage());
	if( !isDownloadingRating && tableType == PinballTable.ONLINE_TYPE ) StartCoroutine(GetRating());
}
//
//	LoadingRedownloaded Tables
//
public virtual IEnumerator RedownloadTable() {
	// The loading image replaces the preview while the download runs.
	Destroy( tableImage );
	tableImage = (Texture2D)Instantiate( loadingImage );
	// This blocks slider selection in Update until the download ends.
	isOnlineTableLoaded = false;
	string innerTName = tableName.Replace(" ", "_");
	StartCoroutine(tableDownloader.DownloadTable(innerTName));
	// The loop waits a frame at a time. A mouse click aborts it by forcing errorLoading, which
	// sends control to the offline branch below.
	while( !tableDownloader.isTableLoaded ) {
		if( tableDownloader.errorLoading || Input.GetKeyDown( KeyCode.Mouse0 ) ) {
			tableDownloader.errorLoading = true;
			break;
		}
		yield return null;
	}
	if( !isOnlineTableLoaded ) {
		if( !tableDownloader.errorLoading ) {
			table = new PinballTable(innerTName, tableDownloader.tableData);
			if( table.LoadOnlineTable() ) {
				Destroy( tableImage );
				tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
				tableImage.LoadImage( table.imageData );
				isImageLoaded = true;
				isOnlineTableLoaded = true;
				table.tableName = innerTName;
				// The fresh download is stored locally, and its completion record is removed so
				// the check mark clears.
				table.SaveOnlineTable();
				ResetCompletedTable();
			}
		}else{
			// If the download fails, the locally stored copy is shown.
			if(table == null) table = new PinballTable(innerTName, tableType); else {
				table.tableName = innerTName;
				table.tableType = tableType;
			}
			if ( table.LoadOfflineTable() ) {
				tableAuthor = "by: " + table.author;
				Destroy( tableImage );
				tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
				tableImage.LoadImage( table.imageData );
				isImageLoaded = true;
				isOnlineTableLoaded = true;
			}else {
				// With no local copy either, the menu falls back to the first original table and
				// switches the type to original.
				listIndex = 0;
				tableType = PinballTable.ORIGINAL_TYPE;
				tableName = originalTableList[listIndex];
				innerTName = tableName.Replace(" ", "_");

				if( table == null ) table = new PinballTable(innerTName, PinballTable.ORIGINAL_TYPE); else {
					table.tableName = innerTName;
					table.tableType = PinballTable.ORIGINAL_TYPE;
				}
				if( table.LoadOriginalTable() ) {
					Destroy( tableImage );
					tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
					tableImage.LoadImage( table.imageData );
					tableAuthor = "by: " + table.author;
					isImageLoaded = true;
					isOnlineTableLoaded = true;
				}
			}
		}
	}
}
//	Temp Updates for Table Image creates smoth animations when moving slider
public virtual void UpdateTempTableImage() {
	// Runs while the slider is held on an online table; it reads only local copies and never
	// downloads.
	string tempTName = string.Empty;
	if( longOnlineTableList != null && longOnlineTableList.Length > listIndex ) {
		string[] split = longOnlineTableList[listIndex].Split('|');
		// The author is the trimmed second field of the raw entry.
		tableAuthor = "by: " + split[1].Trim();
	}
	if( onlineTableList != null && onlineTableList.Length > listIndex )
		tableName = onlineTableList[listIndex];
	tempTName = tableName.Replace( " ", "_" );
	table = new PinballTable( tempTName, tableType );
	// Without a local copy the loading image is shown and isImageLoaded stays false.
	if( table.LoadOfflineTable() ) {
		Destroy( tableImage );
		tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
		tableImage.LoadImage( table.imageData );
		if( IsTableCompleted() ) {
			// SetPixels needs checkedImage to hold exactly 20×20 = 400 pixels; the mark covers x
			// 169–188 and y 119–138, near the upper right because texture rows start at the
			// bottom.
			tableImage.SetPixels(169, 119, 20, 20,checkedImage.GetPixels());
			tableImage.Apply();
		}
		isImageLoaded = true;
		isOnlineTableLoaded = true;
	}else{
		Destroy( tableImage );
		tableImage = (Texture2D)Instantiate( loadingImage );
	}
}
//	Loading Tables
public virtual IEnumerator UpdateTableImage() {
	// The stars are hidden until GetRating supplies a new value.
	rating = -1;
	string tempTName = string.Empty;
	if( tableType == PinballTable.ONLINE_TYPE ) {
		if( longOnlineTableList != null && longOnlineTableList.Length > listIndex ) {
			string[] split = longOnlineTableList[listIndex].Split('|');
			tableAuthor = "by: " + split[1].Trim();
		}
		if( onlineTableList != null && onlineTableList.Length > listIndex )
			tableName = onlineTableList[listIndex];
		tempTName = tableName.Replace( " ", "_" );
		if( table == null ) table = new PinballTable( tempTName, tableType ); else {
			table.tableName = tempTName;
			table.tableType = tableType;
		}
		// A locally stored copy is used first, and the table is downloaded only when that fails.
		if( table.LoadOfflineTable() ) {
			Destroy( tableImage );
			tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
			tableImage.LoadImage( table.imageData );
			if( IsTableCompleted() ) {
				tableImage.SetPixels(169, 119, 20, 20,checkedImage.GetPixels());
				tableImage.Apply();
			}
			isImageLoaded = true;
			isOnlineTableLoaded = true;
		}else{
			Destroy( tableImage );
			tableImage = (Texture2D)Instantiate( loadingImage );
			isOnlineTableLoaded = false;
			// A mouse click during the wait aborts it the same way as in RedownloadTable.
			StartCoroutine(tableDownloader.DownloadTable(tempTName));
			while( !tableDownloader.isTableLoaded ){
				if( tableDownloader.errorLoading || Input.GetKeyDown( KeyCode.Mouse0 ) ) {
					tableDownloader.errorLoading = true;
					break;
				}
				yield return null;
			}
			if( !isOnlineTableLoaded ) {
				if( !tableDownloader.errorLoading ) {
					
					table = new PinballTable(tempTName, tableDownloader.tableData);
					if( table.LoadOnlineTable() ) {
						Destroy( tableImage );
						tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
						tableImage.LoadImage( table.imageData );
						if( IsTableCompleted() ) {
							tableImage.SetPixels(169, 119, 20, 20,checkedImage.GetPixels());
							tableImage.Apply();
						}
						isImageLoaded = true;
						isOnlineTableLoaded = true;
						table.tableName = tempTName;
						table.SaveOnlineTable();
					}
				}else if ( listIndex == 0 ) {
					tableType = PinballTable.ORIGINAL_TYPE;
					tableName = originalTableList[listIndex];
					tempTName = tableName.Replace( " ", "_" );
					if( table == null ) table = new PinballTable( tempTName, PinballTable.ORIGINAL_TYPE ); else {
						table.tableName = tempTName;
						table.tableType = PinballTable.ORIGINAL_TYPE;
					}
					if( table.LoadOriginalTable() ) {
						Destroy( tableImage );
						tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
						tableImage.LoadImage( table.imageData );
						if( IsTableCompleted() ) {
							tableImage.SetPixels(169, 119, 20, 20,checkedImage.GetPixels());
							tableImage.Apply();
						}
						tableAuthor = "by: " + table.author;
						isImageLoaded = true;
						isOnlineTableLoaded = true;
					}
				}else{
					// Any other failed entry steps back one place and tries that table's local
					// copy.
					listIndex--;
					tableName = onlineTableList[listIndex];
					tempTName = tableName.Replace( " ", "_" );
					if( table == null ) table = new PinballTable( tempTName, tableType ); else {
						table.tableName = tempTName;
						table.tableType = tableType;
					}
					if( table.LoadOfflineTable() ) {
						Destroy( tableImage );
						tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
						tableImage.LoadImage( table.imageData );
						if( IsTableCompleted() ) {
							tableImage.SetPixels(169, 119, 20, 20,checkedImage.GetPixels());
							tableImage.Apply();
						}
						tableAuthor = "by: " + table.author;
						isImageLoaded = true;
						isOnlineTableLoaded = true;
					}
				}
			}
		}
	}else{
		if( tableType == PinballTable.ORIGINAL_TYPE ) {
			tableName = originalTableList[listIndex];
			tempTName = tableName.Replace( " ", "_" );
			if( table == null ) table = new PinballTable( tempTName, tableType ); else {
				table.tableName = tempTName;
				table.tableType = tableType;
			}
			// For original and custom tables the texture is replaced before loading. On success
			// the button lock is cleared here; for online tables GetRating clears it.
			Destroy( tableImage );
			tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
			if( table.LoadOriginalTable() ) {
				tableImage.LoadImage( table.imageData );
				if( IsTableCompleted() ) {
					tableImage.SetPixels(169, 119, 20, 20,checkedImage.GetPixels());
					tableImage.Apply();
				}
				tableAuthor = "by: " + table.author;
				isImageLoaded = true;
				isOnlineTableLoaded = true;
				isButtonPressed = false;
			}
		}else{
			tableName = customTableList[listIndex];
			tempTName = tableName.Replace( " ", "_" );
			if( table == null ) table = new PinballTable( tempTName, tableType ); else {
				table.tableName = tempTName;
				table.tableType = tableType;
			}
			Destroy( tableImage );
			tableImage = new Texture2D( 200, 150, TextureFormat.ARGB32 ,false );
			if( table.LoadCustomTable() ) {
				tableImage.LoadImage( table.imageData );
				if( IsTableCompleted() ) {
					tableImage.SetPixels(169, 119, 20, 20,checkedImage.GetPixels());
					tableImage.Apply();
				}
				tableAuthor = "by: " + table.author;
				isImageLoaded = true;
				isOnlineTableLoaded = true;
				isButtonPressed = false;
			}
		}
	}
}

/// <summary>
/// A linear scan that matches the first '|' field of each score entry against the display name;
/// with no scores it returns false.
/// </summary>
public virtual bool IsTableCompleted() {
	pair = string.Empty;
	i=0;
	while ( i < tableScores.length ) {
		pair = (tableScores[i] as string).Split('|')[0];
		if( pair.Equals( tableName ) ) return true;
		i++;
	}
	return false;
}

/// <summary>
/// Only the first matching entry is removed.
/// </summary>
public virtual void ResetCompletedTable() {
	pair = string.Empty;
	i = 0;
	while ( i < tableScores.length ) {
		pair = ((string)tableScores[i]).Split('|')[0];
		if( pair.Equals( tableName ) ) {
			tableScores.RemoveAt(i);
			break;
		}
		i++;
	}
}
//	Define the correct index for the indicated Table Name
public virtual void GetIndexFromName() {
	tableList = null;
	if( tableType == PinballTable.ORIGINAL_TYPE ) tableList = originalTableList;
	else if( tableType == PinballTable.ONLINE_TYPE ) tableList = onlineTableList;
	else tableList = customTableList;
	listIndex = 0;
	j=0;
	while ( j < tableList.Length ) {
		if( tableList[j].Equals( tableName ) ) {
			listIndex = j;
			break;
		}
		j++;
	}
	isTableFound = true;
}

/// <summary>
/// Star n is full when rating &gt; n − 0.25 and half when rating &gt; n − 0.75. Example: 3.6 gives
/// full, full, full, half (3.6 &gt; 3.25), empty.
/// </summary>
public virtual void RatingToStars() {
	i=1;
	while ( i < 6 ) {
		if( rating > i-0.25 ) stars[i-1] = fullstar;
		else if( rating > i-0.75 ) stars[i-1] = halfstar;
		else stars[i-1] = emptystar;
		i++;
	}
}

public virtual IEnumerator GetRating() {
	// This flag keeps callers from starting a second request while one is pending.
	isDownloadingRating = true;
	// The name is taken before the request so it can be compared with the selection once the
	// request ends.
	string tableRanking = onlineTableList[listIndex].Replace(" ", "_");
	// The request sends an MD5 of the name joined to a fixed string.
	hash = Md5.Md5Sum(tableRanking+"RATING_SALT_PLACEHOLDER");
	getrating = new WWW("http://www.pinball-updates.example/Pinball/GetRating.php?Table="+tableRanking+"&Hash="+hash);
	yield return getrating;
	// The result is kept only if the same table is still selected, and a request error also gives
	// -1.
	if( tableRanking.Equals( onlineTableList[listIndex].Replace(" ", "_")  ) ) if( getrating.error != null ) rating = -1; else rating = UnityScript.Lang.UnityBuiltins.parseFloat(getrating.text); else rating = -1;
	RatingToStars();
	isDownloadingRating = false;
	// Finishing the rating fetch releases the arrow-button lock, including for online tables.
	isButtonPressed = false;
}
}
