/*
 * A rigidbody that is kinematic and held at its starting pose until play begins, then given a
 * torque impulse every frame. While a ball touches it, the torque stops and the ball is kept
 * moving; after the ball leaves, the torque resumes six seconds later. Each ball contact scores
 * 400.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/SesawControl")]
public class SesawControl : MonoBehaviour {

	private Rigidbody myRigidbody;
	
	private Rigidbody theBall;
	
	private Transform myTransform;
	
	private Quaternion origRot;
	
	private Vector3 origPos;
	
	private int stage;
	
	private float retSpeed = 2;
	
	private Quaternion rigidRot;
	
	private float offsetTime;
	
	private float ballSP;
	
	private long myScore = 400;
	
	public void Start () {
		
	   myRigidbody = rigidbody;
	   myRigidbody.isKinematic = true;
	   
	   myTransform = transform;
	   
	   origRot = myTransform.localRotation;
	   origPos = myTransform.localPosition;
	}
	
	public void Update () {
	   
	   if (GUISettingss.isPlayStarted == false){
	      myRigidbody.isKinematic = true;
	      myTransform.localRotation = origRot;
	      myTransform.localPosition = origPos;
	      stage = 0;
	   }else{
	      if (myRigidbody.isKinematic){
	         rigidRot = myRigidbody.rotation;
	         myRigidbody.isKinematic = false;
	      }
	      if (stage == 0){
	         myRigidbody.AddTorque(-myTransform.right, ForceMode.Impulse);
	      }else if (stage == 1){
	         // If linear plus angular speed is below 2, the linear velocity is set to speed 2 in
	         // its current direction; a ball with no linear velocity has no direction and stays
	         // still.
	         ballSP = theBall.velocity.magnitude + theBall.angularVelocity.magnitude;
	       
	         if (ballSP < 2){
	            theBall.velocity = theBall.velocity.normalized * 2;
	         }
	      }else if (stage == 2){
	         if ((Time.time - offsetTime) % 60 > 6){
	            stage = 0;
	         }
	      }
	    }
	}
	
	public void OnCollisionEnter (Collision collisionInfo) {
	   if(collisionInfo.gameObject.name.Contains("Ball")){
          stage = 1;
          theBall = collisionInfo.rigidbody;
          GUIGame.currentScore += myScore;
       }
	}
	
	public void OnCollisionExit (Collision collisionInfo) {
	   if(collisionInfo.gameObject.name.Contains("Ball")){
          stage = 2;
          offsetTime = Time.time;
       }
	}
}
