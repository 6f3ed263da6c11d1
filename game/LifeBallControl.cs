/*
 * Extra ball body: same speed caps and minimum spin as the main ball, plus a constant +x push
 * every frame.
 */
using UnityEngine;

[System.Serializable]
public class LifeBallControl : MonoBehaviour {
	


	private float maxVelocity = 25;
	
	//Physics Elements

	private Rigidbody myRigidbody;
	private float velMag;
	
	void Awake() {
		
		myRigidbody = rigidbody;
		
    }
	
	void Update () {
		
		//Check Max Velocity for ball
	if (myRigidbody.velocity.magnitude > maxVelocity && myRigidbody.position.y <= 1)
			myRigidbody.velocity = myRigidbody.velocity.normalized * maxVelocity;

	if (myRigidbody.velocity.magnitude > maxVelocity*0.7f && myRigidbody.position.y > 5)
			myRigidbody.velocity = myRigidbody.velocity.normalized * maxVelocity*0.7f;
				
		velMag = myRigidbody.angularVelocity.magnitude + myRigidbody.velocity.magnitude;
		
		if (velMag < 0.2f)
			myRigidbody.angularVelocity = myRigidbody.angularVelocity.normalized * 0.2f;
		
		// Applied per frame rather than per physics step.
		myRigidbody.AddForce(Vector3.right * 20);
		
	}
}
