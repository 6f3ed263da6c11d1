/*
 * Stores a pinball table layout (named element placements, ten light positions, an image and a few
 * header values) and reads or writes it as a binary ".pbt" file under one of three folders in the
 * user's Documents folder. SetElements and SetLights fill the in-memory lists from scene objects
 * before a save, and the load methods refill them from a file or a byte buffer for
 * GetElementsArray and GetLightsArray. Each Save, Load and Exists wrapper first points the shared
 * tablesPath at its folder, so the path in use is whatever the last such call set.
 */
using System.Collections.Generic;
using UnityEngine;

using System.IO;

public class PinballTable
{
	private List<TableElement> elements;
	/// <summary>
	/// Flat list of x, y, z triples, three floats per light; saving writes the first 30 and
	/// GetLightsArray reads them as 10 vectors, so at least 30 entries must be present.
	/// </summary>
	private List<float> lights;
	
	private string originalTableDirectory;
	private string onlineTableDirectory;
	private string customTableDirectory;
	/// <summary>
	/// Shared by the save, load and exists methods; each wrapper overwrites it right before use.
	/// </summary>
	private string tablesPath;
	private string tableFile;
	
	public string tableName;
	public string verificationName;
	public string author;
	public int tableType;
	public byte[] imageData;
	/// <summary>
	/// Loads replace a negative stored value with 0.
	/// </summary>
	public int decalIndex = -1;
    public int tableIndex;
	
	/// <summary>
	/// Raw file bytes given to the byte-array constructor; only LoadOnlineTable reads them.
	/// </summary>
	private byte[] tableData;
	private int imgArraysize;
	
	private BinaryReader binReader;
	private BinaryWriter binWriter;
	
	public static int ORIGINAL_TYPE = 0;
	public static int ONLINE_TYPE = 1;
    public static int CUSTOM_TYPE = 2;
	
	public PinballTable ()
	{
		customTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Custom Tables";
		onlineTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Online Tables";
		originalTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Original Tables";
		
		elements = new List<TableElement>();
		lights = new List<float>();
		
		tablesPath = originalTableDirectory;
		tableType = CUSTOM_TYPE;
	}
	
	public PinballTable (string tableName, int tableType)
	{
		customTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Custom Tables";
		onlineTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Online Tables";
		originalTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Original Tables";
		
		this.tableName = tableName;
		
		elements = new List<TableElement>();
		lights = new List<float>();
		
		tablesPath = originalTableDirectory;
		this.tableType = tableType;
	}
	
	/// <summary>
	/// Keeps the bytes for a later LoadOnlineTable call instead of parsing them here.
	/// </summary>
	public PinballTable (string tableName, byte[] tableData)
	{
		customTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Custom Tables";
		onlineTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Online Tables";
		originalTableDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/Pinball/Original Tables";
		
		this.tableName = tableName;
		this.tableData = tableData;
		
		elements = new List<TableElement>();
		lights = new List<float>();
		
		tablesPath = originalTableDirectory;
		tableType = ONLINE_TYPE;
	}
	
	/// <summary>
	/// The two arrays are parallel by index, so themes needs at least as many entries as elements.
	/// Entries are appended, never cleared, and every new element gets tableID 0.
	/// </summary>
	public void SetElements(GameObject[] elements, int[] themes)
	{
		TableElement tableElement = null;
		GameObject element = null;
		for(int e = 0;e < elements.Length; e++)
		{
			element = elements[e];
			// Skipped objects are never stored, but themes is still indexed by e, so the other
			// themes stay aligned with their objects.
			if(element.name.Contains("Floor_01") || element.name.Equals("Hole_Out") || element.name.Equals("Saucer_01_Out"))continue;
			
			tableElement = new TableElement(element.name, 0);
            tableElement.theme = themes[e];
			tableElement.position[0] = element.transform.position.x;
			tableElement.position[1] = element.transform.position.y;
			tableElement.position[2] = element.transform.position.z;
			tableElement.rotation[0] = element.transform.eulerAngles.x;
			tableElement.rotation[1] = element.transform.eulerAngles.y;
			tableElement.rotation[2] = element.transform.eulerAngles.z;
			
			this.elements.Add(tableElement);
		}
	}
	
	/// <summary>
	/// Appends three floats per object without clearing; saving and GetLightsArray need at least 10
	/// objects to have been added.
	/// </summary>
	public void SetLights(GameObject[] elements)
	{
		GameObject element = null;
		for(int e = 0;e < elements.Length; e++)
		{
			element = elements[e];
			lights.Add(element.transform.position.x);
			lights.Add(element.transform.position.y);
			lights.Add(element.transform.position.z);
		}
	}
	
	public void SaveOriginalTable()
	{
		tablesPath = originalTableDirectory;
		SaveTableData ();
	}
	
	public void SaveOnlineTable()
	{
		tablesPath = onlineTableDirectory;
		SaveTableData ();
	}
	
	public void SaveCustomTable()
	{
		tablesPath = customTableDirectory;
		SaveTableData ();
	}
	
	/// <summary>
	/// Writes, in order: name, author, decalIndex, tableIndex, element count, then per element
	/// name, tableID, theme and six floats, then 30 light floats, then the image length and bytes.
	/// Both load methods read this exact order, so any change must be made on both sides. author
	/// and imageData must be set before calling.
	/// </summary>
	public void SaveTableData()
	{
		if(!Directory.Exists(tablesPath))
		{
			Directory.CreateDirectory(tablesPath);
		}
		
		tableFile = tablesPath+"/"+tableName+".pbt";
		
	    // FileMode.Create replaces any existing file of the same name.
	    binWriter = new BinaryWriter(File.Open(tableFile, FileMode.Create));
		try
		{
		binWriter.Write(tableName);
		binWriter.Write(author);
		binWriter.Write(decalIndex);
		binWriter.Write(tableIndex);
		
		binWriter.Write(elements.Count);
		
		foreach(TableElement element in elements)
		{
			binWriter.Write(element.name);
			binWriter.Write(element.tableID);
            binWriter.Write(element.theme);
			binWriter.Write(element.position[0]);
			binWriter.Write(element.position[1]);
			binWriter.Write(element.position[2]);	
			binWriter.Write(element.rotation[0]);
			binWriter.Write(element.rotation[1]);
			binWriter.Write(element.rotation[2]);
		}
		
		// Always 30 floats (10 lights), whatever the list length.
		for(int l=0;l<30;l++)
		{
			binWriter.Write(lights[l]);
		}
		
		// The length prefix lets the reader know how many image bytes to take.
		imgArraysize = imageData.Length;
		binWriter.Write(imgArraysize);
		binWriter.Write(imageData);
		}
		finally
		{
        binWriter.Close();
		}
	}
	
	public bool LoadOriginalTable()
	{
		tablesPath = originalTableDirectory;
		return LoadTableData ();
	}
	
	public bool LoadOfflineTable()
	{
        bool retVal = false;
		tablesPath = onlineTableDirectory;
		
		// OnlineTableExists sets tablesPath to the online folder itself, so a missing file returns
		// false without reading.
		if(OnlineTableExists())
			retVal = LoadTableData ();
        return retVal;
	}
	
	public bool LoadCustomTable()
	{
		tablesPath = customTableDirectory;
		return LoadTableData ();
	}
	
	/// <summary>
	/// Returns false if the file is missing, the stored name differs from tableName, or reading
	/// fails; the exception is only logged.
	/// </summary>
	public bool LoadTableData()
	{
		// The lists are emptied before reading, so a failed load can leave them partly filled.
		elements.Clear();
		lights.Clear();
		
		tableFile = tablesPath+"/"+tableName+".pbt";
		bool result = false;
		
		if(File.Exists(tableFile))
		{
	        binReader = new BinaryReader(File.Open(tableFile, FileMode.Open));
			
			try
			{
				verificationName = binReader.ReadString ();
				// The first string in the file must equal the name used to build the path, so a
				// renamed file is rejected.
				if(!verificationName.Equals(tableName))throw new System.Exception("FileNameHasChanged");
				author = binReader.ReadString ();
				decalIndex = binReader.ReadInt32 ();
				tableIndex = binReader.ReadInt32 ();
				
				if(decalIndex<0)decalIndex = 0;
				
				int elemCount = binReader.ReadInt32 ();
				for(int e=0;e<elemCount;e++)
				{
					TableElement element = new TableElement();
					// Older element names are mapped on load, so "Wall_04" comes back as "S_Wall".
					element.name = binReader.ReadString ().Replace("Wall_04","S_Wall");
					element.tableID = binReader.ReadInt32 ();
                    element.theme = binReader.ReadInt32();
					element.position[0] = binReader.ReadSingle ();
					element.position[1] = binReader.ReadSingle ();
					element.position[2] = binReader.ReadSingle ();
					element.rotation[0] = binReader.ReadSingle ();
					element.rotation[1] = binReader.ReadSingle ();
					element.rotation[2] = binReader.ReadSingle ();
					
					elements.Add(element);
				}
				
				for(int l=0;l<30;l++)
				{
					lights.Add(binReader.ReadSingle ());
				}
				
				imgArraysize = binReader.ReadInt32 ();
				imageData = binReader.ReadBytes (imgArraysize);
				result = true;
			}
			catch(EndOfStreamException ex)
			{
				Debug.Log (ex.Message);
			}
			catch(System.Exception ex)
			{
				Debug.Log (ex.Message);
			}
			finally
			{
				binReader.Close();
			}
		}
		return result;
	}
	
	/// <summary>
	/// Parses tableData with the same layout as LoadTableData, reading from memory instead of a
	/// file.
	/// </summary>
	public bool LoadOnlineTable()
	{
		elements.Clear();
		lights.Clear();
		
		bool result = false;
		
		MemoryStream sourceStream = new MemoryStream(tableData);
	    binReader = new BinaryReader(sourceStream);
		
		try
		{
			verificationName = binReader.ReadString ();
			if(!verificationName.Equals(tableName))throw new System.Exception("FileNameHasChanged");
			author = binReader.ReadString ();
			decalIndex = binReader.ReadInt32 ();
			tableIndex = binReader.ReadInt32 ();
			
			if(decalIndex<0)decalIndex = 0;
			
			int elemCount = binReader.ReadInt32 ();
			for(int e=0;e<elemCount;e++)
			{
				TableElement element = new TableElement();
				element.name = binReader.ReadString ().Replace("Wall_04","S_Wall");
				element.tableID = binReader.ReadInt32 ();
                element.theme = binReader.ReadInt32();
				element.position[0] = binReader.ReadSingle ();
				element.position[1] = binReader.ReadSingle ();
				element.position[2] = binReader.ReadSingle ();
				element.rotation[0] = binReader.ReadSingle ();
				element.rotation[1] = binReader.ReadSingle ();
				element.rotation[2] = binReader.ReadSingle ();
				
				elements.Add(element);
			}
			
			for(int l=0;l<30;l++)
			{
				lights.Add(binReader.ReadSingle ());
			}

			imgArraysize = binReader.ReadInt32 ();
			imageData = binReader.ReadBytes (imgArraysize);
			result = true;
		}
		catch(EndOfStreamException ex)
		{
			Debug.Log (ex.Message);
		}
		catch(System.Exception ex)
		{
			Debug.Log (ex.Message);
		}
		finally
		{
			binReader.Close();
		}
		return result;
	}

	/// <summary>
	/// Checks only the original folder, and leaves tablesPath pointing there.
	/// </summary>
	public bool TableExists()
	{
		tablesPath = originalTableDirectory;
		string file = tablesPath+"/"+tableName+".pbt";
		return File.Exists(file);
	}
	
	public bool OnlineTableExists()
	{
		tablesPath = onlineTableDirectory;
		string file = tablesPath+"/"+tableName+".pbt";
		return File.Exists(file);
	}
	
	public TableElement[] GetElementsArray()
	{
		return elements.ToArray();
	}
	
	/// <summary>
	/// Light v comes from entries 3v to 3v+2; for example, light 2 uses lights[6], lights[7] and
	/// lights[8].
	/// </summary>
	public Vector3[] GetLightsArray()
	{
		Vector3[] vectors = new Vector3[10];
		for(int v=0;v<10;v++)
			vectors[v] = new Vector3(lights[3*v],lights[3*v+1],lights[3*v+2]);
		return vectors;
	}
	
	public string GetOriginalDirectoryPath()
	{
		return originalTableDirectory;
	}
	
	public string GetOfflineDirectoryPath()
	{
		return onlineTableDirectory;
	}
	
	public string GetCustomDirectoryPath()
	{
		return customTableDirectory;
	}
}
