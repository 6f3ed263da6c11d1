/*
 * Adds 150 to the shared score each time an object whose name contains "Ball" enters the trigger.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/RampCol")]
public class RampCol : MonoBehaviour {
	private long myScore = 150;
    
    public void OnTriggerEnter (Collider collisionInfo) {
       if (collisionInfo.gameObject.name.Contains("Ball")){
          GUIGame.currentScore += myScore;
       }
    }
}
