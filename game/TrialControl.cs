using UnityEngine;
using System.Collections;
using UnityScript.Lang;
[System.Serializable]
public class TrialControl : MonoBehaviour
{

	bool checkTrial;
	public AudioClip gameOverSnd;	
	
	// Use this for initialization
	public void Start ()
	{
	checkTrial=true;
	GUIAbout.coincharged=false;
	myAudio=audio;
	}
	
	public void Update ()
	{
	// A new coroutine starts every frame, but checkTrial is cleared before any yield, so only the
	// first one to pass the check does anything.
	StartCoroutine(CheckGame());
	}
	
	public IEnumerator CheckGame ()
	{
	if(checkTrial){
	// Fires once the percentage passes 48 or at least one ball has been used.
	if(GUIGame.percentage > 48 || GUISettingss.ballsAvailable <= GUISettingss.maxBalls-1){
		checkTrial=false;
		// Unlocked players continue free of charge. Players with koins are charged at most once
		// per scene, because Start resets coincharged.
		if(GUIAbout.unlocked || GUIAbout.koins>0)
		{
		if(!GUIAbout.coincharged && GUIAbout.koins>0)
		{
		StartCoroutine(checkPPPRegister());
		}
		}
		else{
		// Players who are neither unlocked nor holding koins get the game-over sound and, 8
		// seconds later, the About scene.
		GUIGame.isGameOver=true;
		
		myAudio.PlayOneShot(gameOverSnd,GUISettingss.volumeFX);
		yield return new WaitForSeconds(8);
		Application.LoadLevel("About");	
		}
	}
	}
	}
	
	public AudioClip koinSnd;	
	AudioSource myAudio;
	public IEnumerator checkPPPRegister ()
	{
	// Stays 0 when no reply is parsed, which then counts as having no koins.
	int tempkoins=0;
	
	WWWForm myform = new WWWForm(); //here you create a new form connection
	myform.AddField( "id", "null" ); //adding Key same as PHP
	myform.AddField( "Key", (string)PlayIntroSound.thecode ); //adding Key same as PHP
		
	WWW macaddress_post = new WWW(GUIAbout.thepaddress,myform); //here we create a var called 'www' and we sync with our URL and the form
	yield return macaddress_post; // we wait for the form to check the PHP file, so our games dont just hang ;D 
 
	string theresult=null;//check if php returned correct value
	// "Error" never equals the MAC address, so a failed request changes nothing below.
	if (!string.IsNullOrEmpty(macaddress_post.error)) 
			theresult = "Error";
		else
			{	
			theresult = macaddress_post.text;
			if(theresult!=null && theresult!=string.Empty)
			{	
			theresult=theresult.Replace("<br",string.Empty);
			// Once "<br" is removed, each "<br>" leaves a '>' separator. For example,
			// "x<br>AA<br>3" gives ["x","AA","3"]: field 1 is compared with the MAC address and
			// field 2 is the koin count. A reply with fewer than two '>' throws here.
			var lines=theresult.Split(">"[0]);
			theresult=lines[1];
			tempkoins=UnityBuiltins.parseInt(lines[2]);
			
			}
		}
		
		// Because an error sets "Error", only a null reply text reaches this retry; an empty text
		// does not.
		if(theresult==null)//if database is offline retry once
			{
			yield return new WaitForSeconds(2);
			macaddress_post = new WWW(GUIAbout.thepaddress,myform); //here we create a var called 'www' and we sync with our URL and the form
			yield return macaddress_post;
			if (!string.IsNullOrEmpty(macaddress_post.error)) 
			theresult = "Error";
		else
			{	
			theresult = macaddress_post.text;
			if(theresult!=null && theresult!=string.Empty)
			{	
			theresult=theresult.Replace("<br",string.Empty);
			var lines=theresult.Split(">"[0]);
			theresult=lines[1];
			tempkoins=UnityBuiltins.parseInt(lines[2]);
			
			}
		}
		}		
		
		var themacaddress = GUIAbout.getMacAddress();

		// A reply for another address leaves the local koins as they are.
		if(theresult==themacaddress){
		if(tempkoins<1)
			{
			GUIAbout.koins=0;
			}
			else
			{
			/// start remove one koin in server
	
	WWWForm pppform = new WWWForm(); //here you create a new form connection
	pppform.AddField( "id", "null" ); //adding Key same as PHP
	pppform.AddField( "Key", (string)PlayIntroSound.thecode ); //adding Key same as PHP

	macaddress_post = new WWW(GUIAbout.theppaddress,pppform); //here we create a var called 'www' and we sync with our URL and the form
	yield return macaddress_post; // we wait for the form to check the PHP file, so our games dont just hang ;D 
			if (string.IsNullOrEmpty(macaddress_post.error)) 
				{
				// Counts down from the server's figure, not the local one, and only after the
				// second request succeeds.
				GUIAbout.koins=tempkoins-1;
				GUIAbout.coincharged=true;
				
				myAudio.PlayOneShot(koinSnd,GUISettingss.volumeFX);						
				}
		}
		
		}//if themac address returned corretly
	}
	


}
