/*
 * Drives one pinball ball: it detects when the ball drains, picks and modulates a rolling sound
 * from the ball's height and speed, caps its speed, and plays wall impact sounds. Each Update
 * first checks for a drain. It then changes the clip when the height band changes, sets pitch and
 * volume from velMag, and clamps velocity. velMag is recomputed only at the end of Update, so the
 * sound code always uses the previous frame's value. A drain lowers the shared
 * GUISettingss.numActiveBalls and, in the "Game" scene, starts the manager's next-game coroutine
 * once no balls remain.
 */
using UnityEngine;

[System.Serializable]
public class BallControl : MonoBehaviour {
	
	//Tilt Physics Attributes
	public LayerMask layerMask;
	public float skinWidth = 0.95f;
	public bool imActive;
	
	//Sound Attributes
	public AudioClip normalRollSound;
	public AudioClip highRollSound;
	public AudioClip lowRollSound;
	
	//Sound Elements
	private AudioSource myAudio;
	private float velMag;
	private float maxVol;
	/// <summary>
	/// Volume gain per unit of velMag, chosen so that velMag 25 gives maxVol. For example, volumeFX
	/// 1 gives maxVol 0.5 and m 0.02.
	/// </summary>
	private float m;
	private bool wasPlaying = false;
	/// <summary>
	/// Current clip band: 0 normal (0 &lt; y &lt; 5), 1 high (y &gt; 5), 2 low (y &lt; -0.5).
	/// </summary>
	private int state = 0;
	
	
	public bool isOnRamp = false;
	
	[System.NonSerialized]
	public static bool allowthru;
	
	[System.NonSerialized]
	public static float maxVelocity = 25;
	
	private Rigidbody myRigidbody;
	private GameObject[] objArray;
	
	private bool isInGame;
	private LevelControl manager;
	
	private float theVolume;
	private ContactPoint contact;
	private float impactvel;

    void Awake() {
		myAudio = audio;
		myAudio.volume = GUISettingss.volumeFX * 0.5f;
		maxVol = myAudio.volume;
		// Uses the volume just set, so it must stay after the line that sets myAudio.volume.
		m = maxVol / 25;
		imActive = true;
		// Layers 1, 2, 8 and 10.
		layerMask = (1 << 1) + (1 << 2) + (1 << 8) + (1 << 10);
		allowthru = false;
		myRigidbody = rigidbody;
		// The manager is looked up only in the "Game" scene; elsewhere it stays null and is never
		// used.
		isInGame = Application.loadedLevelName.Equals("Game");
		if (isInGame)
			manager = GameObject.Find("Manager").GetComponent(typeof(LevelControl)) as LevelControl;
		
    }
	
	void Update () {
		
		// Drain test: past z -20 with x below 10, while not tilted. imActive makes this run once
		// per ball.
		if (!GUIGame.isTilt && imActive && myRigidbody.position.z < -20 && myRigidbody.position.x < 10)
		{
			imActive = false;
			myAudio.Stop();
			
			// When the main "Ball" drains, the first "SupBall" found, if any, becomes the active
			// ball.
			if (gameObject.tag == "Ball")
			{
				objArray = GameObject.FindGameObjectsWithTag("SupBall");
				if (objArray.Length > 0)
				{
					GUISettingss.activeBall = objArray[0];
					
				}
			}
			GUISettingss.numActiveBalls--;
			if (isInGame && GUISettingss.numActiveBalls <= 0)
				StartCoroutine(manager.PrepareforNextGame());
				
		}
		else if (!imActive)
			myRigidbody.AddForce(-Vector3.right * 50);
	
		// Between y -0.5 and 0 no branch matches, so the current clip is kept.
		if (state != 0 && myRigidbody.position.y < 5 && myRigidbody.position.y > 0)
		{
			ChangeSound(0);
		}
		else if (state != 1 && myRigidbody.position.y > 5)
		{
			ChangeSound(1);
		}
		else if (state != 2 && myRigidbody.position.y < -0.5f)
		{
			ChangeSound(2);
		}

		// Silences the ball when it is still, resting in the 0.7 to 5 band, or held kinematic
		// above 0.4, unless it is on a ramp.
		if (!isOnRamp && (velMag == 0 || (myRigidbody.position.y > 0.7f && myRigidbody.position.y < 5) || (myRigidbody.isKinematic && myRigidbody.position.y > 0.4f)))
		{
			myAudio.Stop();
		}
		else
		{
			if ((isOnRamp && !myAudio.isPlaying) || (imActive && myAudio.isPlaying == false && ((!myRigidbody.isKinematic && (myRigidbody.position.y > 0.4f && myRigidbody.position.y < 0.7f || myRigidbody.position.y > 5)) || (myRigidbody.isKinematic && myRigidbody.position.y < -0.5f))))
			{
				myAudio.Play();
			}

			// Clamped to 25, so pitch tops out at 1.1 (1.3 in the low band) and volume at maxVol.
			if (velMag > 25)
				velMag = 25;

			if (state != 2)
				myAudio.pitch = 0.008f * velMag + 0.9f;
			else
				myAudio.pitch = 0.008f * velMag + 0.9f + 0.2f;
					
			// This overrides the full volumeFX that ChangeSound sets, whenever this branch runs.
			myAudio.volume = m * velMag;
		}
		
		if (myRigidbody.isKinematic)
			return;
		
		// Speed cap of 25 at y up to 1, and 17.5 above y 5. Between 1 and 5 there is no cap.
		if (myRigidbody.velocity.magnitude > maxVelocity && myRigidbody.position.y <= 1)
			myRigidbody.velocity = myRigidbody.velocity.normalized * maxVelocity;

		if (myRigidbody.velocity.magnitude > maxVelocity*0.7f && myRigidbody.position.y > 5)
			myRigidbody.velocity = myRigidbody.velocity.normalized * maxVelocity*0.7f;
		
		velMag = myRigidbody.angularVelocity.magnitude + myRigidbody.velocity.magnitude;
		
		// Keeps spin at least 0.2 in its current direction. A zero angular velocity normalizes to
		// zero and stays zero.
		if (velMag < 0.2f)
			myRigidbody.angularVelocity = myRigidbody.angularVelocity.normalized * 0.2f;
	}
	

    /// <summary>
    /// Swapping the clip stops playback, so it restarts only if it was playing.
    /// </summary>
    public void ChangeSound(int loc){
		if (myAudio.isPlaying) 
		{
			myAudio.Stop();
			wasPlaying = true;
			
		}
		else
			wasPlaying = false;
		
		state = loc;
		
		myAudio.volume = GUISettingss.volumeFX;

		if (loc == 0)
			myAudio.clip = normalRollSound;
		else if (loc == 1)
			myAudio.clip = highRollSound;
		else
			myAudio.clip = lowRollSound;
		
		if (wasPlaying)
			myAudio.Play();
		
	}
	

	/// <summary>
	/// Outside ramps, a ball hitting something in the 0.7 to 5 height band is pinned to y 0.7 and
	/// loses its vertical speed.
	/// </summary>
	void OnCollisionEnter(Collision collInfo)
	{
		if (!collInfo.gameObject.name.Contains("Ramp") && !myRigidbody.isKinematic)
		{	
			if (myRigidbody.position.y < 5 && myRigidbody.position.y > 0.7f) 
			{
				Vector3 position = myRigidbody.position;
				position.y = 0.7f;
				myRigidbody.position = position;
				Vector3 velocity = myRigidbody.velocity;
				velocity.y = 0;
				myRigidbody.velocity = velocity;
			}
		
			// The first branch sends the sound to the great-grandparent named "Wall" and all its
			// children. The second sends it only to the object hit, under an "S_Wall" parent.
			if (collInfo.transform.parent && collInfo.transform.parent.parent && collInfo.transform.parent.parent.parent && collInfo.transform.parent.parent.parent.name.Contains("Wall"))
			{
				if (collInfo.contacts.Length > 0) {
					contact = collInfo.contacts[0];
					// Impact speed along the contact normal. Above 4, the volume is volumeFX ×
					// (impactvel − 4) × 0.5, so impactvel 6 with volumeFX 1 gives 1.0. The second
					// array element is a random pitch.
					impactvel = Vector3.Dot(collInfo.relativeVelocity, contact.normal.normalized);
					if (impactvel > 4)
					{
						theVolume =  GUISettingss.volumeFX * ((impactvel-4) * 0.5f);
						collInfo.transform.parent.parent.parent.BroadcastMessage("PlayAudio", new float[] {theVolume, Random.Range(0.75f, 1.35f)});
					}
				}
			}
			else if (collInfo.transform.parent && collInfo.transform.parent.name.Contains("S_Wall"))
			{
				if (collInfo.contacts.Length > 0) {
					contact = collInfo.contacts[0];
					impactvel = Vector3.Dot(collInfo.relativeVelocity, contact.normal.normalized);
					if (impactvel > 4)
					{
						theVolume =  GUISettingss.volumeFX * ((impactvel-4) * 0.5f);
						collInfo.gameObject.SendMessage("PlayAudio", new float[] {theVolume, Random.Range(0.75f, 1.35f)});
					}
				}
			}
		}
	}
}
