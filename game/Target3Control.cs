using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu("Elements/Specific/Target3Control")]
public class Target3Control : MonoBehaviour
{
	public BoxCollider myCollider;		//the target col
	public Vector3[] colPos;		//col positions for each target type
	public Vector3[] colSca;		//col sca
	
	private Rigidbody myRigidbody;	//the target rigidbody
	private Transform myTransform;	//the target transform
	private Quaternion origRot;		//the target original rotation
	private Vector3 origPos;		//the original position
	private int targetType=0;		//the target type
	private float minAngle;			//in last interval, it verifies max rotate left
	private float maxAngle;			//in last interval, it verifies max rotate right
	private MeshFilter myFilter;	//the target mesh filter
	private bool canAct=true;		//the type two switch, to check others col
	private long myScore=200L;		//the points rewarded
	private Vector3 pushVect;		//the other body push vector
	
	public virtual void Awake()
	{
		myFilter=GetComponent(typeof(MeshFilter)) as MeshFilter;
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		myRigidbody=rigidbody;
		myRigidbody.isKinematic=true;
		myTransform=transform;
		origRot=myTransform.localRotation;
		origPos=myTransform.localPosition;
		minAngle=180;
		maxAngle=180;
	}
	
	public virtual void Update ()
	{
		if(!GUISettingss.isPlayStarted)
		{
		myRigidbody.isKinematic=true;
		myTransform.localRotation=origRot;
		myTransform.localPosition=origPos;
		minAngle=180;
		maxAngle=180;
		}
		else{
		// The body becomes dynamic only once play starts; before that it is held at its original
		// pose.
		if(myRigidbody.isKinematic==true)
		myRigidbody.isKinematic=false;
		
		if(targetType==0)
		{
			if(canAct==false)
			return;
		// minAngle keeps the highest x above 180 and maxAngle the lowest x up to 180 seen since
		// the last reset.
		if(minAngle<myTransform.localRotation.eulerAngles.x)
		if(myTransform.localRotation.eulerAngles.x>180)
		minAngle=myTransform.localRotation.eulerAngles.x;
		if(maxAngle>myTransform.localRotation.eulerAngles.x)
		if(myTransform.localRotation.eulerAngles.x<=180)
		maxAngle=myTransform.localRotation.eulerAngles.x;
		// Once the swing has come within 20 degrees of rest on both sides, spin is cut and the
		// rotation eases back.
		if(myRigidbody.angularVelocity.magnitude>0&&maxAngle<20&&minAngle>340)
		{
			myRigidbody.angularVelocity=Vector3.zero;
			myTransform.localRotation=Quaternion.Lerp(myTransform.localRotation,origRot,Time.deltaTime);
		}
		}
		else{
		// For other types any spin below 0.5 is stopped and eased back to origRot.
		if(myRigidbody.angularVelocity.magnitude>0)
		if(myRigidbody.angularVelocity.magnitude<0.5f)
		{
			myRigidbody.angularVelocity=Vector3.zero;
			myTransform.localRotation=Quaternion.Lerp(myTransform.localRotation,origRot,Time.deltaTime);
		}
		}
		}
	}
	
	public virtual void ChangeTargetType(int tType)	//set target type and col
	{
		targetType=tType;
		// Sets the collider center, not the transform; colPos and colSca need an entry for each
		// type.
		myCollider.center=colPos[targetType];
		myCollider.size=colSca[targetType];
	}
	
	public virtual void OnCollisionStay(Collision collisionInfo) //if the ball is stuck
	{
		// A ball slower than 0.5 touching a type 0 target gets an impulse of 6 along the contact
		// normal.
		if(targetType==0&&canAct&&collisionInfo.gameObject.name.Contains("Ball"))
		if(collisionInfo.rigidbody.velocity.magnitude<0.5f&&collisionInfo.contacts.Length>0)
		{
			pushVect=collisionInfo.contacts[0].normal;
			collisionInfo.rigidbody.AddForce(pushVect*6,ForceMode.Impulse);		//push it with force
			minAngle=180;
			maxAngle=180;
			// Pushes are blocked for 1 s by DelayWork so one stuck contact gives one push.
			canAct=false;
			StartCoroutine_Auto(DelayWork());
		}
	}
	public virtual void OnCollisionEnter(Collision collisionInfo)
	{ //if collision, it adds score
		if(collisionInfo.gameObject.name.Contains("Ball"))
		GUIGame.currentScore+=myScore;
	}
	
	public virtual IEnumerator  DelayWork() //function which disables actions for type two, in interval, so it wont push twice
	{
		yield return new WaitForSeconds(1);
		canAct=true;
	}
}
