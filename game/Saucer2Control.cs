/*
 * A rigidbody that catches a ball and throws it back up, optionally chained to a child of the same
 * type. During play, state 0 presses the body down, state 1 holds a ball for 12 seconds, and state
 * 2 fires it with an impulse of 100 and pushes the body up for one second. One built with a "Ball"
 * child keeps that ball parked until a parent catches a ball and calls LaunchBall, which adds the
 * parked ball to the active ball count.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/Saucer2Control")]
public class Saucer2Control : MonoBehaviour {
	
    public Saucer2Control child; 
	
	public AudioClip enterSound;
	public AudioClip exitSound;
	
	private Rigidbody myRigidbody;
	
	private float springForce = 20;
	
	private float timer;
	
	private float offsetTime;
	
	private float timeLimit = 4;
	
	private Rigidbody theBall;
	
	private int state;
	
	private Rigidbody myBall;
	
	private Vector3 origPos;
	
	private bool hasLaunched;
	
	private bool isInGame;
	
	private AudioSource myAudio;
	
	private long myScore = 230;
	
	public void Start () {
	
      	myAudio = audio;
      
    	myRigidbody = rigidbody;
    
    	hasLaunched = true;
    
    	isInGame = (Application.loadedLevelName == "Game");
    
    	if (transform.Find("Ball")){
       
       		GameObject[] theBalls = GameObject.FindGameObjectsWithTag("SupBall");
       		// A parked ball is kept only while the count of SupBall-tagged objects does not exceed
       		// maxNumOfBalls; otherwise it is destroyed and hasLaunched stays true, so LaunchBall
       		// does nothing.
       		if (theBalls.Length > GUISettingss.maxNumOfBalls){
          		Destroy(transform.Find("Ball").gameObject);
       		}else{
          		myBall = transform.Find("Ball").rigidbody;
          
          		myBall.isKinematic = true;
          		(myBall.gameObject.GetComponent(typeof(BallControl)) as BallControl).enabled = false;
          		origPos = myBall.transform.localPosition;
          
          		hasLaunched = false;
       		}
    	}
    
    
   
	}
	
	public void Update () {
		
	   // Outside play, the parked ball is returned to its start position and made kinematic with
	   // BallControl disabled, and hasLaunched is cleared so LaunchBall can release it again.
	   if (GUISettingss.isPlayStarted == false){
	       myRigidbody.isKinematic = true;
	       state = 0;
	       if (myBall){
	          myBall.transform.parent = myRigidbody.transform;
	          myBall.isKinematic = true;
	          myBall.transform.localPosition = origPos;
	          (myBall.gameObject.GetComponent(typeof(BallControl)) as BallControl).imActive = true;
	          (myBall.gameObject.GetComponent(typeof(BallControl)) as BallControl).enabled = false;
	          hasLaunched = false;
	       }
	    }else{
	       if (myRigidbody.isKinematic){
	          myRigidbody.isKinematic = false;
	       }
	       if (state == 0){
	          myRigidbody.AddForce(Vector3.up *(-springForce));
	       }else if (state == 1){
	          timer = Time.time - offsetTime;
	          // timeLimit*3 gives a 12 second hold; the ball is only thrown and unparented if it
	          // is still within 0.5 of the body.
	          if (timer % 60 > timeLimit*3){
	             state = 2;
	             myAudio.PlayOneShot(exitSound, GUISettingss.volumeFX);
	             offsetTime = Time.time;
	             if (theBall){
	                if (Vector3.Distance(myRigidbody.position, theBall.position) < 0.5f){
	                   theBall.AddForce(Vector3.up * springForce*5, ForceMode.Impulse);
	                   theBall.transform.parent = null;
	                   if ((theBall.gameObject.GetComponent(typeof(BallControl)) as BallControl).enabled == false){
	                      (theBall.gameObject.GetComponent(typeof(BallControl)) as BallControl).enabled = true;
	                   }
	                }
	             }
	          }
	       }else if (state == 2){
	          timer = Time.time - offsetTime;
	          myRigidbody.AddForce(Vector3.up * springForce);
	          if (timer > 1){
	             state = 0;
	          }
	       }
	    }
	}
	
	public void OnCollisionStay (Collision collisionInfo) {
	   if(collisionInfo.gameObject.name.Contains("Ball")){
	      // While its parked ball has not been launched, contacts are ignored; a ball must also be
	      // above world y 0, and state must be idle, for it to be caught.
	      if (hasLaunched == true){
	         	if (collisionInfo.transform.position.y > 0){
	            	if (state == 0){
	               		state = 1;
	               
	               		myAudio.PlayOneShot(enterSound, GUISettingss.volumeFX);
	               
	               		offsetTime = Time.time;
	               
	               		theBall = collisionInfo.rigidbody;
	               
	               		// The camera follows this object only when a single ball is in play; the
	               		// scene name picks the editor or game camera.
	               		if (GUISettingss.numActiveBalls == 1){
	                  		if (isInGame == false){
	                     		(Camera.main.GetComponent(typeof(EditorCamera)) as EditorCamera).ChangeTarget(transform);
	                  		}else
	                  		{
	                     		(Camera.main.GetComponent(typeof(GameCamera)) as GameCamera).ChangeTarget(transform);
	                  		}
	               		}
	               		GUIGame.currentScore += myScore;
	               
	               		if (child){
	                  		child.LaunchBall();
	               		}
	            	}
	         	}
	      }
       }
	}
	
	public void LaunchBall () {
	   if (hasLaunched == false){
	      hasLaunched = true;
	      GUISettingss.numActiveBalls ++;
	      state = 1;
	      offsetTime = Time.time;
	      myBall.isKinematic = false;
	      theBall = myBall;
	   }
	}
}
