using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu("Elements/Specific/Target2Control")]
public class Target2Control : MonoBehaviour
{
	public float[] yLimits;		//the down position
	public AudioClip downSound;	//when target goes down
	public AudioClip upSound;	//when target goes back
	public Vector3[] colPos;	//col positions for each target type
	public Vector3[] colRot;	//col rotations
	public Vector3[] colSca;	//col sca
	public Transform myCollider;//the target col
	
	private Transform myTransform;
	private float movSpeed=1.25f;	//target moving speed
	private float timer;			//in-game timer
	private float offsetTime;		//last trigger time
	private float timeLimit=12;		//the interval, in which the event cannot be triggered
	private int state=0;			//the current state
	private int targetType=0;		//the target type
	private Vector3 origPos;		//the original position
	private Rigidbody theBall;
	private AudioSource myAudio;	//the audiosource
	private long myScore=180L;		//the points rewarded
	
	// Use this for initialization
	public virtual void Start ()
	{
		myAudio=audio;
		myTransform=transform;
		origPos=myTransform.localPosition;
	}
	
	public virtual void Update ()
	{
		if(!GUISettingss.isPlayStarted)
		myTransform.localPosition=origPos;
		else{
		if(state==1)	//if is in move down state
		{
			var newY= myTransform.localPosition.y-Time.deltaTime*movSpeed;
			var pos= myTransform.localPosition;
			pos.y= newY;
			myTransform.localPosition= pos;
			// The drop depth is yLimits[targetType]; yLimits needs an entry for every type in use.
			if(myTransform.localPosition.y<= -yLimits[targetType])	//if it reaches the bottom
			{
				var bottomPos= myTransform.localPosition;
				bottomPos.y= -yLimits[targetType];
				myTransform.localPosition= bottomPos;
				state=2;	//go in waiting state
				offsetTime=Time.time;
				
				// A free ball at rest on the dropped target is given a small push toward -Z so it
				// does not stay there.
				if(theBall.isKinematic==false)	//if the ball is released, has a movement vector pointing to camera
				if(theBall.velocity.magnitude==0)
				theBall.velocity=-Vector3.forward;
				
			}
		}
		else if(state==2)	//if is in wait state
		{
			timer=Time.time-offsetTime;
			// The target stays down for 12 s before rising.
			if(timer%60>timeLimit)	//if exceeds how much it stays down
			{
				state=3;	//get up
				myAudio.pitch=Random.Range(0.9f,1.1f);
				myAudio.PlayOneShot(upSound,GUISettingss.volumeFX);	//play sound
				theBall=null;
			}		
		}
		else if(state==3){		//if is in move up state
		var newY= myTransform.localPosition.y+Time.deltaTime*movSpeed*0.5f;
		var pos= myTransform.localPosition;
		pos.y= newY;
		myTransform.localPosition= pos;
		if(myTransform.localPosition.y>=0)	//if reached the up position
		{
			var upPos= myTransform.localPosition;
			upPos.y= 0;
			myTransform.localPosition= upPos;
			state=0;	//reset operation
		}		
		}
		}
	}
	public virtual void OnCollisionEnter(Collision collisionInfo)	//function which check if the there is an incoming collision from other kinematic body
	{
		// state%3==0 accepts hits while up (0) and while rising (3); a hit while rising drops it
		// again.
		if(state%3==0&&collisionInfo.gameObject.name.Contains("Ball"))
		{	
			state=1;	//state go down
			myAudio.pitch=Random.Range(0.9f,1.1f);
			myAudio.PlayOneShot(downSound,GUISettingss.volumeFX);	//play sound
			theBall=collisionInfo.rigidbody;	//get the ball body
			GUIGame.currentScore+=myScore;
		}
	}
	
	/// <summary>
	/// Arrays colPos, colRot and colSca must have an entry at index tType.
	/// </summary>
	public virtual System.Collections.IEnumerator ChangeTargetType(int tType)	//function for changing type
	{
		// Waits one frame before applying the type.
		yield return null;
		targetType=tType;
		myCollider.localPosition=colPos[targetType];
		myCollider.localRotation=Quaternion.Euler(colRot[targetType]);
		(myCollider.GetComponent(typeof(BoxCollider)) as BoxCollider).size=colSca[targetType];	//sets col position, rotation and scale
		(myTransform.parent.parent.GetComponent(typeof(ObstacleControl)) as ObstacleControl).sideLimit=11+tType;		//gets his parent the max distance from his position, so it can turn back
	}
}
