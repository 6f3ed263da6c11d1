/*
 * One-shot indicator: it shows the "on" texture until play starts. The first ball passing above y
 * 0.3 turns it off, scores 250 and plays a sound. It also records its instance ID in
 * GUIGame.obstaclesIDs.
 */
using UnityEngine;


[System.Serializable]
[AddComponentMenu("Elements/Specific/LightIndicator")]
public class LightIndicator : MonoBehaviour {
	
	public AudioClip mySound;
	
	public Texture2D textLightOn;
	public Texture2D textLightOff;
	
	private Transform myTransform;
	
	/// <summary>
	/// Once set to 1, it resets only when play stops, so each indicator scores once per game.
	/// </summary>
	private int state = 0;
	
	private AudioSource myAudio;
	
	private long myScore = 250;
	
	int i;
	bool isIn;
	
	private Renderer myRenderer;
	
	void Start () {
		
		myAudio = audio;
		
		myTransform = transform;
		
		myRenderer = renderer;
	
	}
	
	void Update () {
		
		if (!GUISettingss.isPlayStarted)
		{
			state = 0;
			myRenderer.material.mainTexture = textLightOn;
		}
	}
	
	void OnTriggerEnter(Collider collisionInfo) {
		
		if (state == 0 && collisionInfo.gameObject.name.Contains("Ball"))
		{
				
			if (collisionInfo.transform.position.y > 0.3f) {
						
				state = 1;
				
				GUIGame.currentScore += myScore;
				
				myRenderer.material.mainTexture = textLightOff;
				
				isIn = false;
				
				// Linear search keeps the ID list free of duplicates. IDs are compared as strings.
				for ( i = 0; i < GUIGame.obstaclesIDs.length; i++)
				{
					if (GUIGame.obstaclesIDs[i] as string == gameObject.GetInstanceID().ToString())
					{
						isIn = true;
						break;
					}
				}
				if (!isIn)
					GUIGame.obstaclesIDs.Add(gameObject.GetInstanceID().ToString());
				
				myAudio.PlayOneShot(mySound, GUISettingss.volumeFX);
				
			}
		}
	}
}
