/*
 * Lists the table names in the original, online or custom folders. Each list method creates a
 * fresh PinballTable only to get the folder path, creates the folder if missing, and returns file
 * names with the folder and the ".pbt" extension removed. A name with spaces is also renamed on
 * disk with underscores, so the returned names match the files and later loads by name find them.
 */
using UnityEngine;
using System.IO;

public class TableRepository
{
	public PinballTable table;
	
	public TableRepository ()
	{
	}
	
	public string[] GetOriginalTableList()
	{
		table= new PinballTable(); 
	    if(!Directory.Exists(table.GetOriginalDirectoryPath()))
			Directory.CreateDirectory(table.GetOriginalDirectoryPath());
		
		string[] tableFiles = Directory.GetFiles(table.GetOriginalDirectoryPath(),"*.pbt");
		for(int f=0;f<tableFiles.Length;f++)
		{
			tableFiles[f] = tableFiles[f].Replace("\\","/");
			tableFiles[f] = tableFiles[f].Substring(tableFiles[f].LastIndexOf("/")+1);
			// Cuts at the first ".pbt" in the name.
			tableFiles[f] = tableFiles[f].Remove(tableFiles[f].IndexOf(".pbt"));
			// Example: "My Table.pbt" is moved to "My_Table.pbt" and the list holds "My_Table".
			if(tableFiles[f].IndexOf(" ") != -1)
			{
				System.IO.File.Move(table.GetOriginalDirectoryPath()+"/"+tableFiles[f]+".pbt",table.GetOriginalDirectoryPath()+"/"+tableFiles[f].Replace(" ","_")+".pbt");
				tableFiles[f] = tableFiles[f].Replace(" ","_");
			}
		}
		return tableFiles;
	}
	
	public string[] GetOnlineTableList()
	{
		table= new PinballTable(); 
	    if(!Directory.Exists(table.GetOfflineDirectoryPath()))
			Directory.CreateDirectory(table.GetOfflineDirectoryPath());
		
		string[] tableFiles = Directory.GetFiles(table.GetOfflineDirectoryPath(),"*.pbt");
		for(int f=0;f<tableFiles.Length;f++)
		{
			tableFiles[f] = tableFiles[f].Replace("\\","/");
			tableFiles[f] = tableFiles[f].Substring(tableFiles[f].LastIndexOf("/")+1);
			tableFiles[f] = tableFiles[f].Remove(tableFiles[f].IndexOf(".pbt"));
			if(tableFiles[f].IndexOf(" ") != -1)
			{
				System.IO.File.Move(table.GetOfflineDirectoryPath()+"/"+tableFiles[f]+".pbt",table.GetOfflineDirectoryPath()+"/"+tableFiles[f].Replace(" ","_")+".pbt");
				tableFiles[f] = tableFiles[f].Replace(" ","_");
			}
		}
		return tableFiles;
	}
	
	public string[] GetCustomTableList()
	{
		table= new PinballTable(); 
		
	    if(!Directory.Exists(table.GetCustomDirectoryPath()))
			Directory.CreateDirectory(table.GetCustomDirectoryPath());
		
		string[] tableFiles = Directory.GetFiles(table.GetCustomDirectoryPath(),"*.pbt");

		for(int f=0;f<tableFiles.Length;f++)
		{
			tableFiles[f] = tableFiles[f].Replace("\\","/");
			tableFiles[f] = tableFiles[f].Substring(tableFiles[f].LastIndexOf("/")+1);
			tableFiles[f] = tableFiles[f].Remove(tableFiles[f].IndexOf(".pbt"));
			if(tableFiles[f].IndexOf(" ") != -1)
			{
				System.IO.File.Move(table.GetCustomDirectoryPath()+"/"+tableFiles[f]+".pbt",table.GetCustomDirectoryPath()+"/"+tableFiles[f].Replace(" ","_")+".pbt");	
				tableFiles[f] = tableFiles[f].Replace(" ","_");
			}
		}
		return tableFiles;
	}
}
