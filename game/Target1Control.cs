using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/Target1Control")]
public class Target1Control : MonoBehaviour
{
	
	public AudioClip exitSound;			//the clip of the target
	
	private Transform myTransform;		//the target transform
	private float pushForce=100;		//the force which ejects the ball from the cup
	private float compSpeed=8;			//the movement speed of the target
	private Rigidbody theBall;			//the other body
	private float timer;				//in-game timer
	private float offsetTime;			//last trigger time
	private float timeLimit=2;			//the interval, in which the event cannot be triggered	
	private int state=0;				//current state
	private Vector3 vect;				//used for calculate the vector between ball and target
	private AudioSource myAudio;		//target audio source
	private long myScore=170L;			//the score created by target tokens
	
	// Use this for initialization
	public virtual void Start ()
	{
		myAudio=audio;
		myTransform=transform;
		state=0;
	}
	
	public virtual void Update ()
	{
		if(!GUISettingss.isPlayStarted)
		{
		var restPos= myTransform.localPosition;
		restPos.z= 0;
		myTransform.localPosition= restPos;
		}
		else if(state==1)
		{
			var newZ= myTransform.localPosition.z+Time.deltaTime*compSpeed;
			var pos= myTransform.localPosition;
			pos.z= newZ;
			myTransform.localPosition= pos;
			if(myTransform.localPosition.z>0.15f)
			{
				var limitPos= myTransform.localPosition;
				limitPos.z= 0.15f;
				myTransform.localPosition= limitPos;
			}
			// The held ball is pulled toward local (0,-0.06,0); within 1.5 of it, it snaps to the
			// cup position.
			vect=theBall.transform.localPosition-new Vector3(0,-0.06f,0);
			theBall.transform.localPosition=theBall.transform.localPosition-vect.normalized*Time.deltaTime*compSpeed;
			if(vect.magnitude<1.5f)
			theBall.transform.localPosition=new Vector3(0,0.5f,-0.56f);
			
			timer=Time.time-offsetTime;
			
			// Ejects about 2 s after capture; the isKinematic check keeps the launch to a single
			// time.
			if(timer%60>timeLimit&&theBall.isKinematic==true)
			{
				state=2;
				offsetTime=Time.time;
				// The ball is unparented and made dynamic before the impulse, so the force acts on
				// a free body.
				theBall.transform.parent=null;
				theBall.isKinematic=false;
				theBall.AddForce(myTransform.forward*- pushForce,ForceMode.Impulse);
				myAudio.pitch=Random.Range(0.8f,1.2f);
				myAudio.PlayOneShot(exitSound,GUISettingss.volumeFX);
			}		
		}
		else if(state==2)
		{
			
			var newZ= myTransform.localPosition.z-Time.deltaTime*compSpeed;
			var pos= myTransform.localPosition;
			pos.z= newZ;
			myTransform.localPosition= pos;
			if(myTransform.localPosition.z<0)
			{
				var restPos= myTransform.localPosition;
				restPos.z= 0;
				myTransform.localPosition= restPos;
			}
		
			timer=Time.time-offsetTime;
			if(timer%60>timeLimit)
			state=0;		
		}
	}
	
	public virtual void OnCollisionEnter(Collision collisionInfo)	//the collision trigger function, which check if the other is ball
	{
		// Only an idle target catches a ball, so the score is added once per capture.
		if(collisionInfo.gameObject.name.Contains("Ball") && state==0)
		{
			state=1;
			theBall=collisionInfo.rigidbody;
			theBall.isKinematic=true;
			// Parenting makes the held ball follow the target while it moves.
			theBall.transform.parent=myTransform;
			offsetTime=Time.time;
			GUIGame.currentScore+=myScore;
		}
	}
}
