/*
 * Flipper: while play runs, every physics step it applies full torque toward "up" when its input
 * axis is positive and toward "down" otherwise. Up and down sounds play only on a change, tracked
 * by isUp. A ball hitting hard enough plays a contact sound scaled by impact speed.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/FlipperControl")]
public class FlipperControl : MonoBehaviour {
	
	/// <summary>
	/// The left and right flippers use opposite torque signs, so they mirror each other.
	/// </summary>
	public bool isLeftFlipper;
	
	public AudioClip flipperUpSound;
	public AudioClip flipperDownSound;
	public AudioClip contactSound; 
	
	private Rigidbody myRigidbody;
	
	private float torqueForce = 10000;
	
	private AudioSource myAudio;
	
	private bool isUp;
	
	private float horValue;
	
	private float theVolume;
	
	void Start () {
		
		myAudio = audio;
		
		myRigidbody = rigidbody;
		
		isUp = false;
	}
	
	/// <summary>
	/// Flippers are kinematic, so they ignore forces, until play starts.
	/// </summary>
	void FixedUpdate () {
		
		if (!GUISettingss.isPlayStarted)
			myRigidbody.isKinematic = true;
		
		else
		{
		
			if (myRigidbody.isKinematic)
				myRigidbody.isKinematic = false;
			
			if (isLeftFlipper)
			{
				horValue = Input.GetAxis("Left Flipper");
				
				if (horValue > 0)
				{
					// Torque is applied every step whether or not the flipper is moving, so it
					// holds the flipper against whatever stops it.
					myRigidbody.AddTorque(Vector3.up * -torqueForce);
					if (!isUp)
					{
						isUp = true;
						myAudio.pitch = 1;
						myAudio.PlayOneShot(flipperUpSound, GUISettingss.volumeFX);
					}
				}
				else
				{
					myRigidbody.AddTorque(Vector3.up * torqueForce);
					
					if (isUp)
					{
						isUp = false;
						myAudio.pitch = 1;
						myAudio.PlayOneShot(flipperDownSound, GUISettingss.volumeFX);
						
						
					}
					
				}
			}
			else
			{
				horValue = Input.GetAxis("Right Flipper");
				
				if (horValue > 0)
				{
					myRigidbody.AddTorque(Vector3.up * torqueForce);
					if (!isUp)
					{
						isUp = true;
						myAudio.pitch = 1;
						myAudio.PlayOneShot(flipperUpSound, GUISettingss.volumeFX);
					}
				}
				else
				{
					myRigidbody.AddTorque(Vector3.up * -torqueForce);
					
					if (isUp)
					{
						isUp = false;
						myAudio.pitch = 1;
						myAudio.PlayOneShot(flipperDownSound, GUISettingss.volumeFX);
						
	
					}
				}
			}
		}
	}
	
	void OnCollisionEnter(Collision collisionInfo) {
		
		if (collisionInfo.gameObject.name.Contains("Ball"))
         {
				if (collisionInfo.contacts.Length > 0) {
					ContactPoint contact = collisionInfo.contacts[0];
					// Above 4, the volume is volumeFX × (impactvel − 4) × 0.5, with a random pitch
					// from 0.7 to 1.4.
					float impactvel = Vector3.Dot(collisionInfo.relativeVelocity, contact.normal.normalized);
					if (impactvel > 4)
					{
						myAudio.pitch = Random.Range(0.7f, 1.4f);
						theVolume =  GUISettingss.volumeFX * ((impactvel-4) * 0.5f);
						myAudio.PlayOneShot(contactSound, theVolume);
					}
				}
         }
	}
}
