/*
 * Captures an unparented ball that hits it while idle, scores 250, parents the ball here and
 * slides it kinematically toward a local centre point. On arrival the ball is released with an
 * impulse of 450 along the grandparent's forward axis. state runs 0 idle, 1 carrying, 2 a 0.5
 * second cooldown, and isBallIn blocks new captures while carrying. The two roller transforms turn
 * in opposite directions at 300 degrees per second during play.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/RollerControl")]
public class RollerControl : MonoBehaviour {

    public Transform roller1;
    public Transform roller2;
    
    private Transform myTransform;
    
    private float expulsionForce = 450;
    
    private Rigidbody theBall;
    
    private int state;
    
    private float rotSpeed = 300;
    
    private bool isBallIn;
    
    private Vector3 centerVect;
    
    private Vector3 vectDir;
    
    private float movSpeed = 0.5f;
    
    private float timer;
    
    private float offsetTime;
    
    private float timeLimit = 0.5f;
    
    private Transform myParent;
    
    private long myScore = 250;
    
    public void Start () {
       myTransform = transform;
       // Needs this transform to have a grandparent, whose forward axis sets the launch direction.
       myParent = myTransform.parent.parent;
       centerVect = new Vector3(0, 0.55f, 0);
    }
    
    public void Update () {
       
       if (GUISettingss.isPlayStarted == false){
          return;
       }
       
       roller1.Rotate(Vector3.right * Time.deltaTime * rotSpeed);
       roller2.Rotate(-Vector3.right * Time.deltaTime * rotSpeed);
       
       if (state == 1){
          // vectDir is fixed at capture, so the ball moves in a straight line at 0.5 units per
          // second; a ball starting 0.45 from the centre is released after about 0.6 seconds, when
          // it is 0.15 away.
          theBall.transform.localPosition = theBall.transform.localPosition + vectDir.normalized * Time.deltaTime * movSpeed;
          if (Vector3.Distance(theBall.transform.localPosition, centerVect) < 0.15f){
             theBall.transform.localPosition = centerVect;
             theBall.transform.parent = null;
             theBall.isKinematic = false;
             theBall.AddForce(myParent.forward * expulsionForce, ForceMode.Impulse);
             state = 2;
             offsetTime = Time.time;
             isBallIn = false;
          }
       }else if (state == 2){
          timer = Time.time - offsetTime;
          if (timer % 60 > timeLimit){
             state = 0;
          }
       }
    }
    
    public void OnCollisionEnter (Collision collisionInfo) {
       if (isBallIn == false){
          if (collisionInfo.gameObject.name.Contains("Ball") && state == 0){
             // A ball already parented to something else is not taken.
             if (collisionInfo.transform.parent == null){
                isBallIn = true;
                theBall = collisionInfo.rigidbody;
                theBall.isKinematic = true;
                GUIGame.currentScore += myScore;
                theBall.transform.parent = myTransform;
                vectDir = centerVect - theBall.transform.localPosition;
                state = 1;
             }
          }
       }
    }
}
