using UnityEngine;


[System.Serializable]
[AddComponentMenu("Elements/Specific/TeleportControl")]
public class TeleportControl : MonoBehaviour
{
	public AudioClip enterSound;		//the entering sound clip
	public AudioClip exitSound;			//the exit sound clip
	public AudioSource myAudio;			//the audio source
	
	private Transform otherControl;		//the other portal control script
	private Vector3 expulsionVector;	//the vector of the portal
	private Vector3 expulsionPoint;		//the punct of the portal in local coordinates
	private Vector3 expulsionPoint2;	//the punct at portal exit
	private Vector3 expulsionPoint3;	//the point of the portal in global coordinates
	private Transform myTransform;		//the portal gameobject transform
	private Rigidbody ball;				//the ball body
	private float ballSpeed=5;			//the moving speed of the ball
	private Vector3 dir;				//the vector to which the ball should go
	private float timeLimit=10;			//animation of vortex on / off time
	private bool isLaunching;			//is ready to animate/ expulse a ball
	private Transform vortex;			//the vortex gameobject
	private Vector3 vortexPos;			//the vortex initial position
	private int ballState;				//the ball state
	/// <summary>
	/// Slots become null as balls leave; the list is cleared only when every slot is null, so
	/// indices stay valid.
	/// </summary>
	private UnityScript.Lang.Array balls;					//the array of balls which this control script will control
	private int i=0;						//used for commands
	private string[] ballName;				//the string array with balls names
	private bool isToClear=true;			//if there is no active ball
	private float expulsionForce=25;		//the expulsion force value
	private long myScore=250L;			//the points rewarded
	
	// Use this for initialization
	public virtual void Start()
	{
		myTransform=transform;
		balls=new UnityScript.Lang.Array();
		otherControl=(myTransform.parent.GetComponent(typeof(FloorControl)) as FloorControl).GetOtherControl();	//find the other portal script
		expulsionPoint=new Vector3(0,0.5f,-0.9f);					//set up the actual expulsion point and the other point
		expulsionPoint2=new Vector3(0,1.55f,-0.9f);
		expulsionPoint3=new Vector3(0,1.55f,-2.4f);
		expulsionVector=new Vector3(0,1,0);
		vortex=myTransform.parent.Find("Vortex");
		vortexPos=vortex.localPosition;
	}
	
	public virtual void Update ()
	{
		if(!GUISettingss.isPlayStarted)
		{
			vortex.localPosition=vortexPos;
			isLaunching=false;
		}
		else{
		isToClear=true;
		for(i=0;i<balls.length;i++)
		if(balls[i] as Rigidbody)					//if a ball is available
		{
			isToClear=false;													//set to not be cleared
			// The ball's state is kept in its name as "name-state"; the ball's own name must
			// contain no '-'.
			ballName=((balls[i] as Rigidbody).name).Split(new char[]{"-"[0]});	//gets in a string array the name and full state of ball gameobject
			ballState=UnityScript.Lang.UnityBuiltins.parseInt(ballName[1]);		//gets his state

			if(ballState==0)	//if state is zero
			{
			// Each frame covers a fixed share of the remaining gap, easing in; at 60 fps this is
			// 1/60 of it here and 1/12 in the later states.
			dir=expulsionPoint-(balls[i] as Rigidbody).transform.localPosition;	//find vector between expulsion center and ball
			(balls[i] as Rigidbody).transform.localPosition+=dir*Time.deltaTime*ballSpeed*0.2f;	//move towards the center
			if(Vector3.Distance((balls[i] as Rigidbody).transform.localPosition,expulsionPoint)<0.3f)	//if the distance between ball and center is lower than a tolerance
			{
				ballState=1;
				(balls[i] as Rigidbody).name=ballName[0]+"-"+ballState;	//set ball to next state
			}	
			}
			else if(ballState==1)	//if the ball is near the quater of the expulsion
			{
			dir=expulsionPoint2-(balls[i] as Rigidbody).transform.localPosition;	//set his direction to vertical up
			(balls[i] as Rigidbody).transform.localPosition+=dir*Time.deltaTime*ballSpeed;	//move
			if(Vector3.Distance((balls[i] as Rigidbody).transform.localPosition,expulsionPoint2)<0.3f)
			{
				ballState=2;
				myAudio.pitch=Random.Range(0.85f,1.15f);
				myAudio.PlayOneShot(exitSound,GUISettingss.volumeFX);
				(balls[i] as Rigidbody).name=ballName[0]+"-"+ballState;	//set ball to next state
			}	
			}
			else{		//if the final state was reached
			dir=expulsionPoint3-(balls[i] as Rigidbody).transform.localPosition;	//set his direction to final expulsion point
			(balls[i] as Rigidbody).transform.localPosition+=dir*Time.deltaTime*ballSpeed;
			
			
			// Within 0.05 of the exit point the ball is snapped there, freed and its name
			// restored.
			if(Vector3.Distance((balls[i] as Rigidbody).transform.localPosition,expulsionPoint3)<0.05f)
			{

			(balls[i] as Rigidbody).transform.localPosition=expulsionPoint3;
			(balls[i] as Rigidbody).transform.parent=null;	//set ball outside the vortex object
			(balls[i] as Rigidbody).isKinematic=false;	//set it free
			(balls[i] as Rigidbody).name=ballName[0];	//reset his name
			// The slot is nulled rather than removed so other balls keep their indices.
			balls[i]=null;	//unlink the balls from controller
			}
			}

		}
		
		// The list is cleared only when no slot holds a ball.
		if(isToClear==true)	//if there is no stored ball
		balls.Clear();	//clear the array

		}
	}
	public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		if(collisionInfo.gameObject.name.Contains("Ball"))	//if there is a body collision wid a ball
		{
			// The ball is frozen here and then parented to the other portal, so the exit points
			// apply in that portal's local space.
			collisionInfo.rigidbody.isKinematic=true;	//ball become kinematic
			myAudio.pitch=Random.Range(0.85f,1.15f);
			GUIGame.currentScore+=myScore;
			myAudio.PlayOneShot(enterSound,GUISettingss.volumeFX);
			(otherControl.GetComponent(typeof(TeleportControl)) as TeleportControl).PrepareToLaunch(collisionInfo.rigidbody);	//call funtion on other portal
		}
	}
	
	/// <summary>
	/// Takes a ball from the linked portal, parents it here and tags its name with state 0.
	/// </summary>
	public virtual void PrepareToLaunch(Rigidbody theBall)	//function called from other portal
	{
		isLaunching=true;
		ball=theBall;
		ballState=0;
		ball.transform.parent=myTransform;
		ball.name=ball.name+"-"+ballState;
		balls.Add(ball);	//store it in array
	}
}
