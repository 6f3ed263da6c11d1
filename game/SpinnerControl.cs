/*
 * Keeps the body kinematic and pinned to its starting local pose until play starts, then leaves it
 * to the physics engine; every collision with a ball adds 250 to the shared score.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/SpinnerControl")]
public class SpinnerControl : MonoBehaviour {
   
   private long myScore = 250;
	private Rigidbody myRigidbody;
	
	private Transform myTransform;
	
	private Quaternion origRot;
	
	private Vector3 origPos;
	
	public void Start () {
		
	   myRigidbody = rigidbody;
	   myRigidbody.isKinematic = true;
	   
	   myTransform = transform;
	   
	   origRot = myTransform.localRotation;
	   origPos = myTransform.localPosition;
	}
	
	public void Update () {
	   
	   // Re-applied every frame while play is stopped, so the body returns to its start pose
	   // whenever play ends.
	   if (GUISettingss.isPlayStarted == false){
	      myRigidbody.isKinematic = true;
	      myTransform.localRotation = origRot;
	      myTransform.localPosition = origPos;
	   }else{
	      if (myRigidbody.isKinematic){
	         myRigidbody.isKinematic = false;
	      }
	    }
	}
	
	public void OnCollisionEnter (Collision collisionInfo) {
	   if(collisionInfo.gameObject.name.Contains("Ball")){
	      GUIGame.currentScore += myScore;
	   }
	}
}
