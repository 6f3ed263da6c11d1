using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/TableSound")]
public class TableSound : MonoBehaviour
{
	public AudioClip hitSound;				//the clip which will be played
	
	private AudioSource myAudio;			//the audio source component
	private float theVolume;				//actual volume of the clip
	
	// Use this for initialization
	public virtual void Start ()
	{
		myAudio=audio;
	
	}
	
	/// <summary>
	/// Plays a hit sound whose volume grows with how hard a ball strikes.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collisionInfo)	//function which checks if the other body collides with this one
	{
		if(collisionInfo.gameObject.name.Contains("Ball")&&collisionInfo.contacts.Length>0)		//if the other body is a Ball
		{
			var contact= collisionInfo.contacts[0];
			// Only the speed along the contact normal counts, so glancing hits stay quiet.
			var hitVelocity=Vector3.Dot(collisionInfo.relativeVelocity, contact.normal.normalized);	//the velocity with which they were hitten
			var minHitVelocity=(float)4;											//min hit velocity which triggers the sound
			if(hitVelocity>minHitVelocity)
			{
				myAudio.pitch=Random.Range(0.7f,1.4f);						//random sound pitch
	
				// For example, a hit of 6 gives (6-4)*0.5 = 1, so full volumeFX; faster hits go
				// above volumeFX.
				theVolume=GUISettingss.volumeFX*((hitVelocity-minHitVelocity)*0.5f);	//volume depends on hit speed
				myAudio.PlayOneShot(hitSound,theVolume);					//play the clip
			}
		}
	
	}
}
