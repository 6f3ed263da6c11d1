/*
 * Swinging door: it stays kinematic until play starts, then torques back and forth about Y, and
 * gives 150 points per ball contact.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/DoorControl")]
public class DoorControl : MonoBehaviour {
	
	private Rigidbody myRigidbody;
	private Transform myTransform;
	
	private float torqueForce = 1000;
	
	private int state = 0;
	
	private long myScore = 150;

	void Start () {
		
		myRigidbody = rigidbody;
		myTransform = transform;
		
	}
	
	void FixedUpdate () {
		
		if (!GUISettingss.isPlayStarted)
			myRigidbody.isKinematic = true;
		
		else
		{
			
			if (myRigidbody.isKinematic)
				myRigidbody.isKinematic = false;

			
			if (state == 0)
			{
				// Torque is scaled by deltaTime, so 1000 gives about 20 per 0.02 s step.
				myRigidbody.AddTorque(Vector3.up * torqueForce * Time.deltaTime);
				
				// eulerAngles.y lies in 0 to 360, so this means past +14°. The reverse test below
				// means past −14° (346), which is what makes the door oscillate between about
				// ±14°.
				if (myTransform.localRotation.eulerAngles.y > 14 && myTransform.localRotation.eulerAngles.y < 180)
					state = 1;
			}
			else
			{
				myRigidbody.AddTorque(Vector3.up * -torqueForce * Time.deltaTime);
				
				if (myTransform.localRotation.eulerAngles.y < 346 && myTransform.localRotation.eulerAngles.y >= 180)
					state = 0;
			}
		}
	}
	
	void OnCollisionEnter(Collision collisionInfo) {
		
		if (collisionInfo.gameObject.name.Contains("Ball"))
			GUIGame.currentScore += myScore;
	}
}
