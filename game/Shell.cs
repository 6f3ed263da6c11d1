using UnityEngine;
using System.Diagnostics;
using System;


[System.Serializable]
public class Shell : MonoBehaviour
{   		
	
public static Process shellp(string filename, string arguments) 
{

  Process p = new Process();

  p.StartInfo.Arguments = arguments;
  p.StartInfo.CreateNoWindow = true;
  p.StartInfo.UseShellExecute = false;
  p.StartInfo.RedirectStandardOutput = true;
  p.StartInfo.RedirectStandardInput = true;
  p.StartInfo.RedirectStandardError = true;
  
     p.StartInfo.FileName = filename;
  
  p.Start();
  return p;
}

//
// Execute a shell command such as "ls" and return the STDOUT.
//
public static String shell(string filename, string arguments) 
{
  using (Process process = shellp(filename, arguments))
  {
    // Standard error is drained alongside, so a child that writes much there never blocks.
    process.BeginErrorReadLine();

    String response = process.StandardOutput.ReadToEnd();

    process.WaitForExit();

    return response;
  }
}	

}
