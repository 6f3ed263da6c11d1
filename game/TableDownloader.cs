/*
 * A Unity component that fetches a table list, table files and decal artwork over HTTP in
 * coroutines, falling back to a local artwork folder when the artwork count cannot be fetched.
 * Each coroutine clears errorLoading and its loaded flag before the request and sets the flag only
 * on success, so callers poll these public fields. A response containing an HTML head tag counts
 * as a failed download. Downloaded thumbnails and decals are saved to the local folder, where
 * GetLocalThumbNail and GetLocalDecal read them back. The fields fileName, decalIMG and
 * errorLoading are shared by every call, so they stay consistent only with one download at a time.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

[System.Serializable]
public class TableDownloader : MonoBehaviour {
	public string[] tableList;
	public byte[] tableData;
	public bool isTableLoaded = true;
	public bool isDecalLoaded = true;
	public bool isListLoaded;
	public bool errorLoading;
	public int numOfdecals = 1;
	public Texture2D thumbnailTexture;
	public Texture2D decalTexture;
	public int decalNumber;
	public Texture2D noDecalImg;

	string tableListURL = "http://www.pinball-tables.example/Pinball/tables/tables.txt";
	string tablePath = "http://www.pinball-tables.example/Pinball/tables/";
	
	string decalCountURL = "http://www.pinball-tables.example/Pinball/artwork/artwork.txt";
	string decalPath = "http://www.pinball-tables.example/Pinball/artwork/";
	string localDecalPath;
	
	WWW table;
	bool isOffline;
	WWW decalIMG;
	string fileName;
	/// <summary>
	/// Filled only by MakeLocalList: position i holds the digit suffix of the i-th sorted thumbnail
	/// name, such as "007" for TN007.png.
	/// </summary>
	string[] indexes;
	int i;
	
	public void Start () {
		localDecalPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +"/Library/Application Support/quabeTix Games/Pinball/Artwork";
		// Both requests start in the same frame and run concurrently, and both write errorLoading,
		// so it shows whichever finished last.
		StartCoroutine(GetNumOfDecals());
		tableList = new string[0];
		StartCoroutine (GetTablesOnline ());
		decalNumber = 0;
	}

	public IEnumerator GetNumOfDecals()
	{
		errorLoading=false;
		isDecalLoaded = false;
		WWW page = new WWW(decalCountURL);
		yield return page;
		if(!string.IsNullOrEmpty(page.error))
		{
			Debug.Log(page.error);
			errorLoading=true;
			// A failed count request switches the component to offline mode, where indexes
			// replaces the zero-padded numbering.
			MakeLocalList();
			yield break;
		}
		
		if (page.text.Contains("<head>") || page.text.Contains("<HEAD>")) {
			Debug.Log("Error downloading decal from the server");
			errorLoading=true;
			MakeLocalList();
			yield break;
		}
		// Text that is not a plain integer makes int.Parse throw, which ends the coroutine with
		// isDecalLoaded still false.
		numOfdecals = int.Parse(page.text);
		isDecalLoaded = true;
	}

	public void MakeLocalList()
	{
		isOffline = true;
		string dirPath = localDecalPath;
		Directory.CreateDirectory(dirPath);
		string[] theFiles = Directory.GetFiles(dirPath, "TN*");
		// The folder's order is not the names' order on every system: positions follow the names.
		Array.Sort(theFiles, StringComparer.Ordinal);
		
		// Five files, TN000 to TN004, give numOfdecals 4.
		numOfdecals = theFiles.Length-1;
		indexes = new string[theFiles.Length];
		for (i=0;i<theFiles.Length;++i)
		{
			theFiles[i] = theFiles[i].Replace("\\","/");
			// Example: ".../Artwork/TN012.png" becomes "TN012.png", then "TN012", and the suffix
			// stored in indexes is "012".
			theFiles[i] = theFiles[i].Substring(theFiles[i].LastIndexOf("/")+1);
			theFiles[i] = theFiles[i].Remove(theFiles[i].IndexOf(".png"));
			indexes[i] = theFiles[i].Substring(2);
		}
	}
	
	public IEnumerator GetTablesOnline()
	{ 
		isListLoaded = false;
		errorLoading=false;
		WWW page = new WWW(tableListURL);
		yield return page;
		if(!string.IsNullOrEmpty(page.error))
		{
			Debug.Log(page.error);
			errorLoading=true;
			yield break;
		}
		if (page.text.Contains("<head>") || page.text.Contains("<HEAD>")) {
			Debug.Log("Error downloading table list from the server");
			errorLoading=true;
			yield break;
		}
		// Splitting on "\n" alone keeps any "\r" at line ends, and a trailing newline leaves an
		// empty last entry.
		tableList = Regex.Split (page.text,"\n");
		isListLoaded = true;
	}
	
	public IEnumerator DownloadTable(string tableName)
	{
		isTableLoaded = false;
		errorLoading=false;
		// Spaces are escaped and the extension added, so "Space Race" requests "Space%20Race.pbt"
		// under tablePath.
		table = new WWW(tablePath + tableName.Replace(" ","%20") + ".pbt");
		yield return table;
		if(!string.IsNullOrEmpty(table.error))
		{
			Debug.Log(table.error);
			errorLoading=true;
			yield break;
		}
		// The bytes are read as text only to look for an error page; tableData takes the raw
		// bytes.
		if (table.text.Contains("<head>") || table.text.Contains("<HEAD>")) {
			Debug.Log("Error downloading table from the server");
			errorLoading=true;
			yield break;
		}
		tableData = table.bytes;
		isTableLoaded = true;
	}
	
	public IEnumerator DownloadThumbNail(int decalIndex)
	{
		// Unity textures are not freed by garbage collection, so the previous one is destroyed
		// before it is replaced.
		Destroy(thumbnailTexture);
		thumbnailTexture=null;
		fileName = "TN";
		// Pads the number to three digits: 7 gives TN007.png, 42 gives TN042.png, 123 gives
		// TN123.png.
		if (decalIndex<100) fileName = fileName+"0";
		if (decalIndex<10) fileName = fileName+"0";
		fileName = fileName + decalIndex + ".png";
		
		errorLoading=false;
		isDecalLoaded = false;
		decalIMG = new WWW(decalPath+fileName);
		yield return decalIMG;
		
		if(!string.IsNullOrEmpty(decalIMG.error))
		{
			Debug.Log(decalIMG.error);
			thumbnailTexture=null;
			errorLoading=true;
			yield break;
		}
		if (decalIMG.text.Contains("<head>") || decalIMG.text.Contains("<HEAD>")) {
			Debug.Log("Error downloading thumbnail from the server");
			thumbnailTexture=null;
			errorLoading=true;
			yield break;
		}
		thumbnailTexture = decalIMG.texture;
		// Saves the raw download under the same name so the offline path can load it later.
		Directory.CreateDirectory(localDecalPath);
		File.WriteAllBytes(localDecalPath+"/"+fileName,decalIMG.bytes);
		isDecalLoaded = true;
	}
	
	public IEnumerator DownloadDecal(int decalIndex)
	{
		Destroy(decalTexture);
		decalTexture=null;
		fileName = "AW";
		if (decalIndex<100) fileName = fileName + "0";
		if (decalIndex<10) fileName = fileName + "0";
		fileName = fileName + decalIndex + ".png";
		
		errorLoading=false;
		isDecalLoaded = false;
		decalIMG = new WWW(decalPath+fileName);
		yield return decalIMG;
		
		if(!string.IsNullOrEmpty(decalIMG.error))
		{
			Debug.Log(decalIMG.error);
			decalTexture=null;
			errorLoading=true;
			yield break;
		}
		if (decalIMG.text.Contains("<head>") || decalIMG.text.Contains("<HEAD>")) {
			Debug.Log("Error downloading decal from the server");
			decalTexture=null;
			errorLoading=true;
			yield break;
		}
		decalTexture = decalIMG.texture;
		Directory.CreateDirectory(localDecalPath);
		File.WriteAllBytes(localDecalPath+"/"+fileName,decalIMG.bytes);
		isDecalLoaded = true;
	}
	
	public void GetLocalThumbNail(int decalIndex)
	{
		Destroy(thumbnailTexture);
		thumbnailTexture=null;
		// Index 0 always means no decal and returns a copy of noDecalImg, so destroying thumbnailTexture
		// later never destroys the shared asset.
		if (decalIndex==0) {
			thumbnailTexture=(Texture2D)UnityEngine.Object.Instantiate(noDecalImg);
			isDecalLoaded = true;
			errorLoading=false;
			return;
		}
		fileName = "TN";
		// Offline, the position picks a sorted stored file, so position 1 may name TN005.png if
		// lower numbers are absent.
		if (isOffline) fileName = fileName + indexes[decalIndex]+".png";
		else {
			if (decalIndex<100) fileName = fileName+"0";
			if (decalIndex<10) fileName = fileName+"0";
			fileName = fileName + decalIndex + ".png";
		}
		
		errorLoading=false;
		isDecalLoaded = false;
		
		try
		{
			// The starting size is only a placeholder, since LoadImage resizes the texture to the
			// decoded image.
			thumbnailTexture = new Texture2D(64,128, TextureFormat.ARGB32, false);
			thumbnailTexture.LoadImage(File.ReadAllBytes(localDecalPath+"/"+fileName));
			isDecalLoaded = true;
		}
		catch(Exception)
		{
			thumbnailTexture = null;
			errorLoading = true;
		}
	}
	
	public void GetLocalDecal(int decalIndex)
	{
		Destroy(decalTexture);
		decalTexture=null;
		errorLoading=false;
		isDecalLoaded = false;
		
		try
		{
			// A decal with no local copy (offline, an index past the stored ones) counts as
			// missing, like a file that cannot be read.
			fileName = "AW";
			if (isOffline) {
				// decalNumber keeps the stored number, not the position: position 2 holding "007"
				// gives decalNumber 7.
				decalNumber = int.Parse(indexes[decalIndex]);
				fileName = fileName + indexes[decalIndex]+".png";
			}
			else {
				if (decalIndex<100) fileName = fileName + "0";
				if (decalIndex<10) fileName = fileName + "0";
				fileName = fileName + decalIndex + ".png";
				decalNumber = decalIndex;
			}
			decalTexture=new Texture2D(512,1024, TextureFormat.ARGB32, false);
			decalTexture.LoadImage(File.ReadAllBytes(localDecalPath+"/"+fileName));
			isDecalLoaded = true;
		}
		catch(Exception)
		{
			decalTexture=null;
			errorLoading=true;
		}
	}
}
