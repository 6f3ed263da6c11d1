using UnityEngine;
using System.Collections;
using System;
using System.IO;
using UnityScript.Lang;

/// <summary>
/// Persistent background music player. It fetches a song list, picks songs at random without
/// repeats until every one has played, and keeps downloaded songs byte-inverted in the songs
/// folder. When the list cannot be fetched it plays from that cache.
/// </summary>
[System.Serializable]
public class MusicPlayer : MonoBehaviour
{
	
	string song;//Generic Var to store song
	float tduration;//Generic Var to store song time duration
	string status = string.Empty;//Generic var to synchronize downloads
	UnityScript.Lang.Array playedSongs =  new UnityScript.Lang.Array(); //Storage of previous songs
	WWW www; //Generic var to play songs and save them 
	string songfilename;//string to store the current song filename
	string songspath;//string to store the path of songs folder
	string separator;//separator for paths and files according to platform
	bool offline;//records if the game is offline (no internet or server down)
	string songs=string.Empty;//store songs file text
	string theurl;//store base songs url


//song variables
	
	string ext =".ogg";
	string audioURL = "http://www.arcade-tunes.example/audio/macpinballurl.txt";	
	string songsURL = "http://www.arcade-tunes.example/audio/macpinballsongs.txt";
	string gameName = "Pinball";

	
	public void Awake ()//force background mp3 box to persist
	{
	DontDestroyOnLoad(transform.gameObject);
	}
	// Use this for initialization
	public void Start ()
	{
		
		
		
		if(Application.platform==RuntimePlatform.OSXEditor)//MAC editor
			{
			songspath =Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Songs";
			if(!System.IO.Directory.Exists(songspath))
					System.IO.Directory.CreateDirectory(songspath);
	
			}
		offline=false;
		// This is the default separator. Only the Windows branch below switches it to a backslash,
		// and every path in this class is built with it.
		separator="/";
		if(Application.platform==RuntimePlatform.OSXPlayer)//MAC OSX standalone
			{
			songspath =Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Songs";
			if(!System.IO.Directory.Exists(songspath))
					System.IO.Directory.CreateDirectory(songspath);
			}
			
		
		
		
		if(Application.platform==RuntimePlatform.IPhonePlayer)//IPHONE
			{
			songspath =Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library/Caches")+"/"+gameName+"/Songs";
			if(!System.IO.Directory.Exists(songspath))
					System.IO.Directory.CreateDirectory(songspath);
	
			}
			
		
		
		
		if(Application.platform==RuntimePlatform.Android) //ANDROID
			{
			songspath=Application.persistentDataPath + "/Songs";
			if(!System.IO.Directory.Exists(songspath))
					System.IO.Directory.CreateDirectory(songspath);	
			}
		
		
		if(Application.platform==RuntimePlatform.WindowsPlayer)//WINDOWS
			{
			string datadir=Application.dataPath;
			datadir=datadir.Replace("/","\\");
			songspath =datadir +"\\Songs";
			separator="\\";
			System.IO.Directory.CreateDirectory(songspath);  
			System.IO.File.SetAttributes(songspath,System.IO.File.GetAttributes(songspath) | FileAttributes.Hidden );
		
			}

		if(Application.platform==RuntimePlatform.LinuxPlayer)//LINUX
			{
			songspath =Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Songs";
			if(!System.IO.Directory.Exists(songspath))
					System.IO.Directory.CreateDirectory(songspath);
	
			}
		
		StartCoroutine(PlaySongs()); 
		
	}
	
	/// <summary>
	/// The status handshake runs empty while work is in progress, then "loaded" or "failed" for the
	/// list, then "downloading" once a clip is ready and "playing" once it started. GetNewSong
	/// resets it to empty.
	/// </summary>
	public IEnumerator PlaySongs ()//routine to sync downloading requests and playback
	{
		while(Application.loadedLevelName=="Splash")
				yield return new WaitForSeconds(1*Time.timeScale);
		StartCoroutine(GetSongsInfo());
		var starttime=Time.time;
		// The list gets at most 10 real seconds. A timeout is treated like a failure and switches
		// to the cached list.
		while(status==string.Empty && Time.time-starttime < 10*Time.timeScale)
				yield return null;
		if(status=="failed" || !(Time.time-starttime < 10*Time.timeScale))
				offline=true;
		
		StartCoroutine(GetNewSong());
		while(status==string.Empty)
				yield return null;
		if(status=="failed")
				yield break;
		while(true)
		{
			// A clip is started only after GetNewSong sets "downloading". Setting "playing" keeps
			// this branch from firing again until the next song is ready.
			if(song!=string.Empty && audio.clip.isReadyToPlay && status=="downloading")
			{
				yield return new WaitForSeconds(3*Time.timeScale);
			
			// At zero background volume nothing plays, and the check repeats every 3 seconds.
			if(GUISettingss.volumeBG > 0)
				{	
				audio.Play();
				status="playing";
				// tduration is the third comma field of the song line, in seconds. The next song
				// is fetched only after this one has run.
				yield return new WaitForSeconds(tduration*Time.timeScale);
				StartCoroutine(GetNewSong());
				}
			} 
			yield return null;
		}
	}


	public void Update ()
	{
		if (Application.loadedLevelName=="Settings")
			audio.volume=GUISettingss.volumeBG;
	
		

	}
	
	public IEnumerator GetSongsInfo ()//gets from cloud byte encrypted files with songs and urls to validate updated versions
	{
		
		
		song=string.Empty;
		songfilename=string.Empty;
		tduration=0;
	
	

		WWW urlsongs = new WWW(audioURL);
		yield return urlsongs;
		if (!string.IsNullOrEmpty(urlsongs.error)) 
			{ 
			status="failed";
			yield break;
			}
			else
			theurl = urlsongs.text;
		
		WWW getsongs = new WWW(songsURL);
		yield return getsongs;
		if (!string.IsNullOrEmpty(getsongs.error)) 
			{ 
			status="failed";
			yield break;
			}
			else
			songs =  getsongs.text;
		
		// The list is kept on disk so GetNewSong can read it in offline mode.
		System.IO.File.WriteAllBytes(songspath + separator + "songs.txt", getsongs.bytes);
			
	
		if(songs!=string.Empty)
			status="loaded";
		else
			status="failed";
	

	
	}
	
	public IEnumerator GetNewSong ()//gets new song name to download or uses the offline version stored local
	{
	status=string.Empty;
	if(offline)
	{ 
	if(System.IO.File.Exists(songspath + separator + "songs.txt"))
		 www = new WWW("file://"+songspath + separator + "songs.txt");
		else
			{
			status="failed";
			yield break;
			}
		yield return www;
		songs =  www.text;
		// songs.txt counts among these files, so offline play needs it plus at least two more.
		if(Directory.GetFiles(songspath).Length<3)
		{
		status="failed";
		yield break;
		}
	} // for offline playback continued below
	
		// Each line is one song as name,field,duration. For example, "Night Run,x,185" gives the
		// file "NightRun.ogg" and a 185-second wait. Empty lines are dropped, and an empty list
		// throws at the first pick.
		string[] songsinfo = songs.Split(new char[] {"\n"[0]}, StringSplitOptions.RemoveEmptyEntries);
		string tempsong;
		string songname;
	
		string[] songsplit;
		
		tempsong=songsinfo[UnityEngine.Random.Range(0,songsinfo.Length)];//picks songs randomly
		songsplit=tempsong.Split(","[0]);
		songname = songsplit[0].Replace(" ",string.Empty);
		songfilename = songname+ext;
	
		// Every retry yields a frame. Clearing the played list once all entries are marked lets
		// the pick start over.
		while(played(tempsong) || (offline && !System.IO.File.Exists(songspath + separator +songfilename)))//keeps picking until finding non played song or one that exists in local source if offline
		{
		if(offline && !played(tempsong))//offline, a song not stored counts as played, so the list still starts over
			playedSongs.Add(tempsong);
		if(songsinfo.Length==playedSongs.length)
			playedSongs.Clear();
		tempsong=songsinfo[UnityEngine.Random.Range(0,songsinfo.Length)];
		songsplit=tempsong.Split(","[0]);
		songname = songsplit[0].Replace(" ",string.Empty);
		songfilename = songname+ext;
		yield return null;
		}
		
		playedSongs.Add(tempsong);
		 if(songsinfo.Length==playedSongs.length)
				playedSongs.Clear();

		
		song = songsplit[0];

		// A line with fewer than three fields ends here, and status stays empty.
		if(songsplit.Length<3)//if array is wrong
			yield break;
		tduration=UnityBuiltins.parseInt(songsplit[2]);
		if(!System.IO.File.Exists(songspath  + separator +songfilename))
		{
		www = new WWW(theurl+songfilename);
		yield return www;
		StartCoroutine(SaveSong());
		}
		else
		{
		www = new WWW("file://"+songspath + separator +songfilename);	
		yield return www;
		
			var bytes =  www.bytes;
			// Bitwise NOT of every byte, for example 0x4F becomes 0xB0. Applying the same pass
			// again restores the original, which turns a stored song back into a playable file.
			var idx = 0;
			while (idx < bytes.Length) 
			{
				bytes[idx] = (byte)~bytes[idx];
				idx++;
			}
			
			// The decoded clip is loaded from a file, so it is written as Temp.ogg and deleted
			// only after that load has finished.
			System.IO.File.WriteAllBytes(songspath  + separator +"Temp"+ext, bytes);
			www= new WWW("file://"+songspath  + separator +"Temp"+ext);
			yield return www;
			
			System.IO.File.Delete(songspath  + separator +"Temp"+ext);
		}
		if(ext==".mp3"){
		// The arguments mean not 3D and streamed.
		audio.clip = www.GetAudioClip(false,true, AudioType.MPEG); }
			else if(ext==".ogg"){
			audio.clip = www.GetAudioClip(false,true, AudioType.OGGVORBIS); }
			else
			yield break;
	
		audio.volume=GUISettingss.volumeBG;
		status="downloading";
	}
	
	public bool played(object songnumber)//auxiliary routine to aid new song selection checking if already played
	{
	var found=false;
	for(var i = 0; i < playedSongs.length; i++) {
		
		if(object.Equals(playedSongs[i],songnumber))
			found=true;
			
   		}
	
	return found;
	}
	
	public IEnumerator SaveSong ()//routine to save downloaded songs in a secure way
	{
		while(!www.isDone) 
		{
		yield return new WaitForSeconds(0.5f*Time.timeScale);
		}

		var bytes =  www.bytes;
		var idx = 0;
		while (idx < bytes.Length) 
		{
			bytes[idx] = (byte)~bytes[idx];
			idx++;
		}

		if(string.IsNullOrEmpty(www.error) && IsInSongsFolder(songfilename))
			System.IO.File.WriteAllBytes(songspath  + separator +songfilename, bytes);
		else
			Debug.Log("Error");

	}
	
	private bool IsInSongsFolder(string filename)//checks that a song file resolves inside the songs folder
	{
		// The trailing separator makes the prefix test match whole folder names. A name like
		// "../x.ogg" resolves outside and fails, and a name resolving to the folder itself fails
		// the length test.
		string basePath = Path.GetFullPath(songspath + separator);
		string fullPath = Path.GetFullPath(songspath + separator + filename);
		return fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath.Length > basePath.Length;
	}
}
