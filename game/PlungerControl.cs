/*
 * Drives a plunger body held by a ConfigurableJoint from the "Plunger" input axis, with
 * plungeState tracking the press (0 idle, 1 held). A full press stiffens the joint and pushes the
 * body back while the spring limit drains. Release sends the ball it last touched forward with an
 * impulse scaled by how far the spring drained. Each physics step also rescales the spring mesh
 * from the plunger's depth, and before play starts the body stays kinematic.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Elements/Specific/PlungerControl")]
public class PlungerControl : MonoBehaviour {
   
   public Transform theSpring;
   public AudioClip releaseSound;
   public AudioClip compressSound;
   public AudioClip hitSound;
   private float compressionSpeed = 50;
   public AudioSource myAudio;
   
   private Transform myTransform;
   
   private Rigidbody myRigidbody;
   
   private int state;

   private float origZ;
   
   private Rigidbody theBall;
   
   private float timer;
   
   private float offsetTime;
   
   private ConfigurableJoint myJoint;
   
   private float redSpeed = 15;
   
   private float deltaSp;
   
   private bool started;
   
   private bool isButtonPressed;
   
   private float plungeValue;
   
   private int plungeState;
   
   public void Start () {
      	myTransform = transform;
      	origZ = myTransform.localPosition.z;
      	myRigidbody = rigidbody;
      	state = 1;
      	myJoint = GetComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
   }
   
   public void FixedUpdate () {
      
      if (GUISettingss.isPlayStarted == false){
         myRigidbody.isKinematic = true;
         SoftJointLimit theLimit = myJoint.linearLimit;
         theLimit.spring = 200;
         myJoint.linearLimit = theLimit;
         started = false;
      }else{
         // Reset every step and set again by whichever branch runs, so a step where none runs
         // (including an axis value between 0.1 and 1 while held) snaps the plunger back to its
         // rest depth at the end.
         isButtonPressed = false;
         if (myRigidbody.isKinematic == true && started == false){
            myRigidbody.isKinematic = false;
            started = true;
         }
         
         plungeValue = Input.GetAxis("Plunger");
         if (plungeValue == 1 && plungeState == 0){
            myAudio.pitch = Random.Range(0.9f,1.1f);
            myAudio.PlayOneShot(compressSound, GUISettingss.volumeFX);
            SoftJointLimit theLimit1 = myJoint.linearLimit;
            theLimit1.spring = 160;
            myJoint.linearLimit = theLimit1;
            SoftJointLimit theLimit2 = myJoint.linearLimit;
            theLimit2.damper = 10;
            myJoint.linearLimit = theLimit2;
            isButtonPressed = true;
            plungeState = 1;
         }
         if (plungeValue == 1 && plungeState == 1){
            myJoint.xMotion = ConfigurableJointMotion.Limited;
            state = 0;
            myRigidbody.AddForce(-Vector3.forward * compressionSpeed*8);
            
            // The spring limit drains by 15 per second while held and is floored at 20, so deltaSp
            // grows from 0 up to 140; after 5 seconds of holding, the spring is 85 and deltaSp is
            // 75.
            float red = myJoint.linearLimit.spring - Time.deltaTime * redSpeed;
            SoftJointLimit theLimit3 = myJoint.linearLimit;
            theLimit3.spring = red;
            myJoint.linearLimit = theLimit3;
            
            deltaSp = 160-myJoint.linearLimit.spring;
            
            if (myJoint.linearLimit.spring > 20 && myAudio.isPlaying == false)
               myAudio.Play();
            if (myJoint.linearLimit.spring < 20){
               
               SoftJointLimit theLimit4 = myJoint.linearLimit;
               theLimit4.spring = 20;
               
               myJoint.linearLimit = theLimit4;
            }
            isButtonPressed = true;
            // Stops the plunger from being pulled back past local z -19.09 and silences the loop
            // once it bottoms out.
            if (myRigidbody.transform.localPosition.z < -19.09f){
               Vector3 deepestPos = myRigidbody.transform.localPosition;
               deepestPos.z = -19.09f;
               myRigidbody.transform.localPosition = deepestPos;
               myAudio.Stop();
            }
         }
         
         if (plungeValue < 0.1f && plungeState == 1){
            myAudio.Stop();
            SoftJointLimit theLimit5 = myJoint.linearLimit;
            theLimit5.spring = 160;
            myJoint.linearLimit = theLimit5;
            
            myAudio.pitch = Random.Range(0.9f,1.1f);
            myAudio.PlayOneShot(releaseSound, GUISettingss.volumeFX);
            
            if (state == 0 && theBall){
               theBall.isKinematic = false;
               // The impulse is 50*0.7*deltaSp*0.04, which is 1.4 per drained unit: deltaSp 75
               // gives 105 and the maximum of 140 gives 196. The ball comes from OnCollisionEnter
               // and is cleared after one launch.
               theBall.AddForce(Vector3.forward * compressionSpeed * 0.7f * (deltaSp*0.04f), ForceMode.Impulse);
               theBall = null;
            }
            
            
            
            SoftJointLimit theLimit6 = myJoint.linearLimit;
            theLimit6.spring = 0;
            myJoint.linearLimit = theLimit6;
            
            SoftJointLimit theLimit7 = myJoint.linearLimit;
            theLimit7.damper = 0;
            myJoint.linearLimit = theLimit7;
            
            myJoint.xMotion = ConfigurableJointMotion.Locked;
            isButtonPressed = true;
            plungeState = 0;
         }
         
         Vector3 springScale = theSpring.localScale;
         // Maps depth to spring length: the rest depth z -18.3 gives scale 1.0, and the deepest z
         // -19.09 gives about 0.76.
         springScale.z = 0.3f*myTransform.localPosition.z + 6.49f;
         theSpring.localScale = springScale;
         
         
         if (isButtonPressed == false){
            Vector3 restPos = myRigidbody.transform.localPosition;
            restPos.z = -18.3f;
            myRigidbody.transform.localPosition = restPos;
         }
      }
   }
   
   public void OnCollisionEnter (Collision collisionInfo) {
      if(collisionInfo.gameObject.name.Contains("Ball")){
         theBall = collisionInfo.rigidbody;
         if (collisionInfo.contacts.Length > 0){
            ContactPoint contact = collisionInfo.contacts[0];
            // Strength is the closing speed along the first contact normal; above 4, the hit
            // volume grows by half the excess, so strength 6 plays at volumeFX times 1.
            float strength = Vector3.Dot(collisionInfo.relativeVelocity, contact.normal.normalized);
            if (strength > 4){
               myAudio.pitch = Random.Range(0.7f,1.4f);
               float vol = GUISettingss.volumeFX * ((strength-4) * 0.5f);
               myAudio.PlayOneShot(hitSound, vol);
            }
         }
      }
   }
}
