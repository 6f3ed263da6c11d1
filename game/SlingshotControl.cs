/*
 * Kicks a ball that hits it while idle, scores 150 and plays a sound, then animates the band child
 * through a stretch and return before accepting another hit.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/SlingshotControl")]
public class SlingshotControl : MonoBehaviour {
	
   private float expulsionForce = 60;
   private Vector3 expulsionVector;
   
   private float maxAngle = 50;
   
   private Transform myBand;
   
   private float movingSpeed = 0.5f;
   
   private int state;
   
   public AudioClip mySound;
   public AudioClip secondSound;
   
   private AudioSource myAudio;
   
   private long myScore = 150;
	
	public void Start () {
		myAudio = audio;
		myBand = transform.Find("SubObstacle");
	}
	
	public void Update () {
	   if (state == 1){
	      // The band grows at 0.5 per second, so from scale 1 it reaches 1.1 in about 0.2 seconds,
	      // then shrinks back to 1 in the same time.
	      myBand.localScale = myBand.localScale + Vector3.one * Time.deltaTime * movingSpeed;
	      if (myBand.localScale.x > 1.1f){
	         myBand.localScale = Vector3.one * 1.1f;
	         state = 2;
	         myAudio.PlayOneShot(secondSound, GUISettingss.volumeFX);
	      }
	   }else if (state == 2){
	      myBand.localScale = myBand.localScale - Vector3.one * Time.deltaTime * movingSpeed;
	      if (myBand.localScale.x < 1){
	         myBand.localScale = Vector3.one;
	         state = 0;
	      }
	   }
	   
	}
	
	public void OnCollisionEnter (Collision collisionInfo) {
	   if (collisionInfo.gameObject.name.Contains("Ball") && state == 0){
	      // The kick direction is the negated first contact normal flattened to horizontal, turned
	      // by a random angle of up to 50 degrees either way, with an impulse of 60.
	      expulsionVector = -collisionInfo.contacts[0].normal;
	      expulsionVector.y = 0;
	      expulsionVector = RotateVector(expulsionVector, Random.Range(-maxAngle, maxAngle));
	      collisionInfo.rigidbody.AddForce(expulsionVector.normalized * expulsionForce, ForceMode.Impulse);
	      state = 1;
	      GUIGame.currentScore += myScore;
	      myAudio.pitch = Random.Range(0.85f, 1.15f);
	      myAudio.PlayOneShot(mySound, GUISettingss.volumeFX);
	   }
	}
	
	public Vector3 RotateVector (Vector3 vect, float angle) {
	   // Rotates about the y axis by angle degrees and drops y: an angle of 90 turns (1,0,0) into
	   // (0,0,-1).
	   Vector3 newVect = new Vector3(vect.x*Mathf.Cos(Mathf.Deg2Rad*angle) + vect.z*Mathf.Sin(Mathf.Deg2Rad*angle), 
	   0.0f, 
	   -vect.x*Mathf.Sin(Mathf.Deg2Rad*angle) + vect.z*Mathf.Cos(Mathf.Deg2Rad*angle));
	   return newVect;
	}
}
