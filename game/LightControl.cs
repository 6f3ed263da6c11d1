/*
 * Timed rollover light: a ball passing above y 0.3 while the light is off lights it, scores 250
 * and plays a sound. It switches off 13 s later, or whenever play is not running.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/LightControl")]
public class LightControl : MonoBehaviour {
	
	
	public AudioClip mySound;
	
	public Texture2D textLightOn;
	public Texture2D textLightOff;
	
	private Transform myTransform;
	
	private float timer;
	private float offsetTime;
	
	private float timeLimit = 13;
	
	private int state = 0;
	
	private AudioSource myAudio;
	
	private long myScore = 250;
	
	private Renderer myRenderer;
	
	void Start () {
		
		myAudio = audio;
		
		myTransform = transform;
		
		myRenderer = renderer;
	}
	
	void Update () {
		
		if (!GUISettingss.isPlayStarted)
		{
			myRenderer.material.mainTexture = textLightOff;
			state = 0;
		}
		else if (state == 1)
		{
			timer = Time.time - offsetTime;
			
			// Example: a light lit at time 100 goes off once Time.time passes 113.
			if (timer%60 > timeLimit)
			{
				state = 0;	
				myRenderer.material.mainTexture = textLightOff;
			}
		}
	
	}
	
	void OnTriggerEnter(Collider collisionInfo) {
		
		if (state == 0 && collisionInfo.gameObject.name.Contains("Ball"))
		{
				
			// The y > 0.3 check ignores balls below that height.
			if (collisionInfo.transform.position.y > 0.3f) {
						
				state = 1;
				
				GUIGame.currentScore += myScore;
				
				offsetTime = Time.time;
				
				myRenderer.material.mainTexture = textLightOn;
				
				myAudio.PlayOneShot(mySound, GUISettingss.volumeFX);
				
			}
		}
	}
}
