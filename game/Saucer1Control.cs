/*
 * Turns at 100 degrees per second during play and catches an unparented ball that touches it while
 * idle. The ball scores 250 and is parented to the saucer so it turns with it, then drawn inward
 * until it is near the local origin. There it is placed 2 units up and thrown upward. A ball
 * already parented elsewhere is instead knocked away in a random horizontal direction. state 2 is
 * a short cooldown before new catches.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/Saucer1Control")]
public class Saucer1Control : MonoBehaviour {
	
    private Transform myTransform;
    
    private float rotSpeed = 100;
    
    private int state;
    
    private Rigidbody theBall;
    
    private float shortenSpeed = 1;
    
    private float expellingForce = 35;
    
    private float timer;
    
    private float offsetTime;
    
    private float timeLimit = 0.125f;
    
    private Vector2 randomVect;
    
    private long myScore = 250;
    
    public void Start () {
       myTransform = transform;
    }
    
    public void Update () {
       
       if (GUISettingss.isPlayStarted == false){
          return;
       }
       
       float rot = myTransform.rotation.eulerAngles.y + Time.deltaTime * rotSpeed;
       Quaternion thisRot = myTransform.rotation;
       Vector3 thisEuler = thisRot.eulerAngles;
       thisEuler.y = rot;
       thisRot.eulerAngles = thisEuler;
       myTransform.rotation = thisRot;
       
       if (state == 1){
          // Local x and z each shrink at 1 unit per second, independently; a ball caught at local
          // x 0.3 and z 0.5 meets both 0.1 thresholds after 0.4 seconds.
          float newX = theBall.transform.localPosition.x - Time.deltaTime * shortenSpeed;
          Vector3 posX = theBall.transform.localPosition;
          posX.x = newX;
          theBall.transform.localPosition = posX;
          float newZ = theBall.transform.localPosition.z - Time.deltaTime * shortenSpeed;
          Vector3 posZ = theBall.transform.localPosition;
          posZ.z = newZ;
          theBall.transform.localPosition = posZ;
          if (theBall.transform.localPosition.z < 0.1f){
          	if (theBall.transform.localPosition.x < 0.1f && theBall.isKinematic == true){
                Vector3 resetX = theBall.transform.localPosition;
                resetX.x = 0;
                theBall.transform.localPosition = resetX;
                Vector3 resetZ = theBall.transform.localPosition;
                resetZ.z = 0;
                theBall.transform.localPosition = resetZ;
                Vector3 resetY = theBall.transform.localPosition;
                resetY.y = 2;
                theBall.transform.localPosition = resetY;
                state = 2;
                theBall.transform.parent = null;
                theBall.isKinematic = false;
                // The upward impulse is 35*10 = 350; the cooldown afterwards lasts timeLimit*0.5,
                // which is 0.0625 seconds.
                theBall.AddForce(Vector3.up * expellingForce*10, ForceMode.Impulse);
                offsetTime = Time.time;
             }
          }
       }else if (state == 2){
          timer = Time.time - offsetTime;
          if (timer % 60 > timeLimit*0.5f){
             state = 0;
          }
       }
    }
    
    public void OnCollisionEnter (Collision collisionInfo) {
       if(collisionInfo.gameObject.name.Contains("Ball") && state == 0){
          if (collisionInfo.transform.parent == null){
             theBall = collisionInfo.rigidbody;
             theBall.isKinematic = true;
             theBall.transform.parent = myTransform;
             Vector3 ballPos = theBall.transform.position;
             // The catch lifts the ball to world height 1 before the inward pull starts.
             ballPos.y = 1;
             theBall.transform.position = ballPos;
             state = 1;
             GUIGame.currentScore += myScore;
          }else
          {
             randomVect = Random.insideUnitCircle;
             state = 2;
             offsetTime = Time.time;
             // Knocks the ball with an impulse of up to 35 in a random horizontal direction, since
             // insideUnitCircle returns a vector of length at most 1.
             collisionInfo.rigidbody.AddForce(new Vector3(randomVect.x, 0, randomVect.y)* expellingForce, ForceMode.Impulse);
             collisionInfo.transform.parent = null;
          }
       }
    }
}
