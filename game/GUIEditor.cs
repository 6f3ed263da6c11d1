using System.Collections;
using UnityEngine;

// The table editor scene's script, on the object named "GUIEditor": it holds the table materials
// that the pieces take, and starts the editor with nothing selected and no holes in the floor. Its
// toolbar makes new pieces, calls the selected pieces' own commands, picks the decal and saves the
// table as a custom table.
[System.Serializable]
public class GUIEditor : MonoBehaviour
{
	public Material[] sets;
	// The piece prefabs, by the index a table file names, as LevelControl's.
	public GameObject[] objectsIntances;
	public DecalControl decalControl;
	// The picture saved with the table.
	public TextAsset tableImage;
	private TableDownloader tableDownloader;
	private string tableName = string.Empty;
	private int decalIndex;
	private int made;
	private int i;

	void Awake()
	{
		GUISettingss.selectedObjects = new UnityScript.Lang.Array();
		GUISettingss.floorMatrix = new int[288];
		GUISettingss.levelsFilled = new bool[20];
		GUISettingss.pipeLevel = 0;
		GUISettingss.isPlayStarted = false;
		GUISettingss.isCameraReady = false;
	}

	void Start()
	{
		tableDownloader = (TableDownloader)GetComponent(typeof(TableDownloader));
	}

	public virtual void OnGUI()
	{
		for (i = 0; i < objectsIntances.Length; i++)
			if (GUI.Button(new Rect(10, 10 + 28 * i, 120, 25), objectsIntances[i].name))
				NewPiece(i);
		float x = Screen.width - 130;
		if (GUI.Button(new Rect(x, 10, 120, 25), "Turn"))
			OnSelection("ChangeAngle", GUISettingss.rotationAngle);
		if (GUI.Button(new Rect(x, 40, 120, 25), "Style"))
			OnSelection("ChangeMesh", null);
		bool pipe = false, wall = false;
		foreach (GameObject piece in GUISettingss.selectedObjects)
			if (piece)
			{
				pipe |= piece.GetComponentsInChildren(typeof(PipeExtrude)).Length > 0;
				wall |= piece.transform.Find("SpacePoints") != null;
			}
		if (pipe)
		{
			if (GUI.Button(new Rect(x, 70, 120, 25), "Curve"))
				OnSelection("ChangeCurve", null);
			if (GUI.Button(new Rect(x, 100, 120, 25), "Theme"))
				OnSelection("ChangeTheme", null);
		}
		if (wall && GUI.Button(new Rect(x, 130, 120, 25), "Space"))
			OnSelection("AddSpace", null);
		if (GUI.Button(new Rect(x, 160, 120, 25), "Decal"))
			StartCoroutine(NextDecal());
		tableName = GUI.TextField(new Rect(x, 190, 120, 25), tableName);
		if (GUI.Button(new Rect(x, 220, 120, 25), "Save"))
			SaveTable();
	}

	// A new piece, named as table files name pieces, selected; it follows the mouse until released.
	void NewPiece(int index)
	{
		GameObject piece = (GameObject)Instantiate(objectsIntances[index]);
		piece.name = objectsIntances[index].name + "+" + index + "+" + (++made);
		GUISettingss.selectedObjects.Clear();
		GUISettingss.selectedObjects.Add(piece);
	}

	void OnSelection(string command, object value)
	{
		foreach (GameObject piece in new UnityScript.Lang.Array(GUISettingss.selectedObjects))
			if (piece)
				piece.SendMessage(command, value);
	}

	// The next stored artwork as the table's decal, taken as LevelControl.LoadDecal takes it; after
	// the last one the table has none.
	IEnumerator NextDecal()
	{
		decalIndex = decalIndex < tableDownloader.numOfdecals ? decalIndex + 1 : 0;
		if (decalIndex == 0)
		{
			decalControl.ResetTexture();
			yield break;
		}
		tableDownloader.GetLocalDecal(decalIndex);
		if (tableDownloader.decalTexture == null)
		{
			StartCoroutine(tableDownloader.DownloadDecal(decalIndex));
			while (!tableDownloader.isDecalLoaded && !tableDownloader.errorLoading)
				yield return null;
		}
		if (tableDownloader.decalTexture == null)
			yield break;
		Destroy(decalControl.decalImg);
		decalControl.SetDecalImage((Texture2D)Instantiate(tableDownloader.decalTexture));
		StartCoroutine(decalControl.PrepareForUpdate());
	}

	// The placed pieces and the lights, stored as a custom table.
	void SaveTable()
	{
		GameObject[] pieces = GameObject.FindGameObjectsWithTag("PinballElement");
		int[] themes = new int[pieces.Length];
		for (i = 0; i < pieces.Length; i++)
			themes[i] = pieces[i].GetComponent<ObstacleControl>() ? pieces[i].GetComponent<ObstacleControl>().myType : pieces[i].GetComponent<FloorControl>().myType;
		PinballTable table = new PinballTable(tableName, PinballTable.CUSTOM_TYPE);
		table.author = System.Environment.UserName;
		table.tableIndex = GUISettingss.tableIndex;
		table.decalIndex = decalIndex;
		table.imageData = tableImage.bytes;
		table.SetElements(pieces, themes);
		table.SetLights(GameObject.FindGameObjectsWithTag("Percentage"));
		table.SaveCustomTable();
	}
}
