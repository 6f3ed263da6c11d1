/*
 * Pop bumper: a ball touching it while idle gets a horizontal impulse away from the bumper, 200
 * points, a sound and a light. The bumper then sinks to -0.8 and rises back to 0 before it can
 * fire again. Whenever play has not started, it snaps back to rest and idle.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/BumperControl")]
public class BumperControl : MonoBehaviour {
	
	public AudioClip mySound;
	public Light myLight;
	
	private float expulsionForce = 90;
	private float movingSpeed = 4;
	private Transform myTransform;
	private Vector3 contactVect;
	/// <summary>
	/// 0 idle, 1 sinking, 2 rising. Hits count only in state 0.
	/// </summary>
	private int state = 0;
	
	private AudioSource myAudio;
	
	private long myScore = 200;
	
	void Start () {
		
		myAudio = audio;
	
		myTransform = transform;
	}
	
	void Update () {
		
		if (!GUISettingss.isPlayStarted)
		{
			myTransform.localPosition = new Vector3(myTransform.localPosition.x, 0, myTransform.localPosition.z);
			state = 0;
		}
		else if (state == 1)
		{
			// At 4 units/s the sink takes about 0.2 s, and so does the rise.
			myTransform.localPosition -= Vector3.up * (Time.deltaTime * movingSpeed);
			
			if (myTransform.localPosition.y < -0.8f) {
				myTransform.localPosition = new Vector3(myTransform.localPosition.x, -0.8f, myTransform.localPosition.z);
			
				state = 2;
			}
		}
		else if (state == 2)
		{
			myTransform.localPosition += Vector3.up * (Time.deltaTime * movingSpeed);
			
			if (myTransform.localPosition.y > 0)
			{
				myTransform.localPosition = new Vector3(myTransform.localPosition.x, 0, myTransform.localPosition.z);
				
				state = 0;
				
				// The light lit by the hit goes out only once the bumper is fully back up.
				myLight.enabled = false;
			}
			
		}
	}
	
	void OnCollisionEnter(Collision collisionInfo) {
		
		if (collisionInfo.gameObject.name.Contains("Ball") && state == 0)
		{
				state = 1;
				
				contactVect = collisionInfo.transform.position - myTransform.position;
				// Flattened so the push is purely horizontal, from the bumper's centre through the
				// ball.
				contactVect.y = 0;
				
				// The ball is set to y 0.55 before the impulse is applied.
				collisionInfo.transform.position = new Vector3(collisionInfo.transform.position.x, 0.55f, collisionInfo.transform.position.z);
				collisionInfo.rigidbody.AddForce(contactVect.normalized * expulsionForce, ForceMode.Impulse);
				
				GUIGame.currentScore += myScore;
				
				myAudio.pitch = Random.Range(0.85f, 1.15f);
				myAudio.PlayOneShot(mySound, GUISettingss.volumeFX);
				
				myLight.enabled = true;
		}
	}
}
