using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/TableControl")]
public class TableControl : MonoBehaviour
{
	public GameObject[] selectedChildren;	//array with gameobjects for change textures
	public Material[] myTextures;			//the textures

	private AudioSource myAudio;			//tilt sound
	private int i=0;						//used for commands
	private float nudgeValue;				//the nudge input, if "L" key is pressed
	private bool isPressed=false;			//is the key pressed?
	private float movSpeed=2;				//the nudge movement speed
	private Transform myTransform;			//the table(plane) transform
	private int state=0;					//the nudge-unnudge state
	private int tiltCount=0;				//how many times the tilt has been activated
	private float[] times;					//the sequence of times when arrow was pressed thrice, to check if it is not the same press
	private float minTime=5;				//min time when it does not has to tilt
	private bool isInGame;					//is in game level
	private int numOfballs;					//number of balls available
	private bool isTilt=false;			//is tilted?
	
	public virtual void Awake()			//on load, the game tilt state must be false
	{
		GUIGame.isTilt=false;
	}

	// Use this for initialization
	public virtual void Start ()
	{
		// Slots 1 and 2 hold the first two presses of the current set of three; slot 0 holds the
		// last press of the set before.
		times=new float[3];
		myTransform=transform;
		myAudio=audio;
		myAudio.volume=GUISettingss.volumeFX;
		isInGame=Application.loadedLevelName=="Game";
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// The tilt reset waits until a ball is available; until then isTilt stays set and is
		// retried every frame.
		if(isTilt)							//if tilted, reset balls positions
		{
			if(GUISettingss.ballsAvailable>0)
			{
				GUISettingss.activeBall.rigidbody.velocity=Vector3.zero;
				GUISettingss.activeBall.rigidbody.angularVelocity=Vector3.zero;
				GUISettingss.activeBall.rigidbody.position=new Vector3(0,0.6f,-19);
				isTilt=false;
			
				if(isInGame)
				GUIGame.isTilt=true;
			}
		}
		
		// Input is ignored while the camera is not ready or the game is tilted, so nudges do not
		// count then.
		if(!GUISettingss.isCameraReady||GUIGame.isTilt) 
		return;						//if camera if not ready for play or is tilt, it does not process input
		
		nudgeValue=Input.GetAxis("Nudge");	//get input of "L" key

		// A nudge starts only from rest (state 0) and only on a fresh press; holding the key does
		// not repeat it.
		if(state==0&&nudgeValue==1&&isPressed==false) //if is not nudged and was not pressed and the key is pressed
		{
			state=1;						//begin nudge operation
			myAudio.Play();					//play nudge sound
			isPressed=true;					//the key is pressed
			tiltCount++;					//add a value in time table
			if(tiltCount>=3)				//if the key is pressed 3 times in a row
			{
				tiltCount=0;				//reset operatio
				// The set runs from its first press, times[1], to this third one.
				if(Time.time-times[1]<minTime)	//if the sequence took less than the min. time
				{
					isTilt=true;
					numOfballs=GUISettingss.numActiveBalls;
				}
			}
			// tiltCount must wrap to 0 before this write, or index 3 would overflow the three-slot
			// array.
			times[tiltCount]=Time.time;		//add a new value in time table
		}
		
		// The key counts as released below 0.1, which re-arms the next nudge.
		if(nudgeValue<0.1f&&isPressed)
		isPressed=false;

		// At movSpeed 2 the table takes about 0.15 s to reach z 0.3 and the same time to return to
		// 0.
		if(state==1)						//if nudged, move the table to +Z
		{
			var newZ= myTransform.position.z+Time.deltaTime*movSpeed;
			var pos= myTransform.position;
			pos.z= newZ;
			myTransform.position= pos;
			if(myTransform.position.z>0.3f)
			{
				var limitPos= myTransform.position;
				limitPos.z= 0.3f;
				myTransform.position= limitPos;
				state=2;					//go back
			}
		}
		else if(state==2)					//if not nudged and want to move back
		{
		    var newZ= myTransform.position.z-Time.deltaTime*movSpeed;
			var pos= myTransform.position;
			pos.z= newZ;
			myTransform.position= pos;
			if(myTransform.position.z<0)
			{
				var restPos= myTransform.position;
				restPos.z= 0;
				myTransform.position= restPos;
				state=0;					//reset operation
			}
		}
	}
	
	/*sets playing field color*/
	public virtual void ChangeTexture()
	{
		for(i=0;i<selectedChildren.Length;i++)
		selectedChildren[i].renderer.material=myTextures[GUISettingss.tableIndex];
	}
}
