/*
 * Copies bundled assets to disk on start: artwork and thumbnail PNGs into an Artwork folder under
 * Documents, and .pbt table files into PinballTable's original directory. It then makes sure the
 * offline and custom table directories exist. Existing files are never overwritten.
 */
using UnityEngine;
using System.IO;

public class Splash : MonoBehaviour 
{
	public TextAsset[] artworks;
	public TextAsset[] thumbnails;
	public TextAsset[] tables;
	
	private string localPath;
	private PinballTable table;
	private int i;

	public void  Start ()
    {
		localPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Library/Application Support/quabeTix Games/Pinball/Artwork";
		if(!Directory.Exists(localPath))
			Directory.CreateDirectory(localPath);
		// thumbnails is read with the artworks index, so it needs at least as many entries.
		for(i=0; i<artworks.Length; i++)
		{
			if(!File.Exists(localPath + "/" + artworks[i].name + ".png"))
				File.WriteAllBytes(localPath + "/" + artworks[i].name + ".png", artworks[i].bytes);
			if(!File.Exists(localPath + "/" + thumbnails[i].name + ".png"))
				File.WriteAllBytes(localPath + "/" + thumbnails[i].name + ".png", thumbnails[i].bytes);
		}
		// The PinballTable instance is only used for its directory paths.
		table = new PinballTable();
		localPath = table.GetOriginalDirectoryPath();
		if(!Directory.Exists(localPath))
			Directory.CreateDirectory(localPath);
		for(i=0; i<tables.Length; i++)
			if(!File.Exists(localPath + "/" + tables[i].name + ".pbt"))
				File.WriteAllBytes(localPath + "/" + tables[i].name + ".pbt", tables[i].bytes);	
		if(!Directory.Exists(table.GetOfflineDirectoryPath()))
			Directory.CreateDirectory(table.GetOfflineDirectoryPath());
		if(!Directory.Exists(table.GetCustomDirectoryPath()))
			Directory.CreateDirectory(table.GetCustomDirectoryPath());
	}
}
