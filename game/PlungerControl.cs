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
   
   /// <summary>
   /// state starts at 1 so the ball is not launched until the plunger has been compressed at least
   /// once.
   /// </summary>
   public void Start () {
      	myTransform = transform;
      	origZ = myTransform.localPosition.z;
      	myRigidbody = rigidbody;
      	state = 1;
      	myJoint = GetComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
   }
   
   public void FixedUpdate () {
      
      // Before play starts the plunger is frozen and its joint spring set stiff, so it rests at
      // its origin.
      if (GUISettingss.isPlayStarted == false){
         myRigidbody.isKinematic = true;
         int sp;
         sp = 200;
         SoftJointLimit theLimit;
         theLimit = myJoint.linearLimit;
         theLimit.spring = sp;
         myJoint.linearLimit = theLimit;
         started = false;
      }else{
         isButtonPressed = false;
         // Physics is re-enabled only on the first frame of play; started stops this from
         // repeating.
         if (myRigidbody.isKinematic == true && started == false){
            myRigidbody.isKinematic = false;
            started = true;
         }
         
         plungeValue = Input.GetAxis("Plunger");
         // First frame of a full press: play the compress sound once and soften the spring to 160
         // with some damping, then move to plungeState 1.
         if (plungeValue == 1 && plungeState == 0){
            myAudio.pitch = Random.Range(0.9f,1.1f);
            myAudio.PlayOneShot(compressSound, GUISettingss.volumeFX);
            int sp1;
            sp1 = 160;
            SoftJointLimit theLimit1;
            theLimit1 = myJoint.linearLimit;
            theLimit1.spring = sp1;
            myJoint.linearLimit = theLimit1;
            int dp;
            dp = 10;
            SoftJointLimit theLimit2;
            theLimit2 = myJoint.linearLimit;
            theLimit2.damper = dp;
            myJoint.linearLimit = theLimit2;
            isButtonPressed = true;
            plungeState = 1;
         }
         // While held, the plunger is pushed back and the spring weakens by redSpeed per second;
         // deltaSp records how far it has dropped from 160.
         if (plungeValue == 1 && plungeState == 1){
            myJoint.xMotion = ConfigurableJointMotion.Limited;
            state = 0;
            myRigidbody.AddForce(-Vector3.forward * compressionSpeed*8);
            
            float red = myJoint.linearLimit.spring - Time.deltaTime * redSpeed;
            SoftJointLimit theLimit3;
            theLimit3 = myJoint.linearLimit;
            theLimit3.spring = red;
            myJoint.linearLimit = theLimit3;
            
            deltaSp = 160-myJoint.linearLimit.spring;
            
            if (myJoint.linearLimit.spring > 20 && myAudio.isPlaying == false)
               myAudio.Play();
            // The spring never goes below 20, so deltaSp caps at 140.
            if (myJoint.linearLimit.spring < 20){
               
               int sp2;
               sp2 = 20;
               SoftJointLimit theLimit4;
               theLimit4 = myJoint.linearLimit;
               theLimit4.spring = sp2;
               
               myJoint.linearLimit = theLimit4;
            }
            isButtonPressed = true;
            // Local z is clamped at -19.09, the deepest travel, and the compress sound stops
            // there.
            if (myRigidbody.transform.localPosition.z < -19.09f){
               Vector3 vectx;
               float zx;
               zx = -19.09f;
               vectx = myRigidbody.transform.localPosition;
               vectx.z = zx;
               myRigidbody.transform.localPosition = vectx;
               myAudio.Stop();
            }
         }
         
         // Release is any axis value under 0.1 after a press, so a half-released axis still counts
         // as held.
         if (plungeValue < 0.1f && plungeState == 1){
            myAudio.Stop();
            int sp3;
            sp3 = 160;
            SoftJointLimit theLimit5;
            theLimit5 = myJoint.linearLimit;
            theLimit5.spring = sp3;
            myJoint.linearLimit = theLimit5;
            
            myAudio.pitch = Random.Range(0.9f,1.1f);
            myAudio.PlayOneShot(releaseSound, GUISettingss.volumeFX);
            
            // Launch impulse grows with how long the plunger was held: at the full 140 drop it is
            // 50 * 0.7 * 5.6 = 196.
            if (state == 0 && theBall){
               theBall.isKinematic = false;
               theBall.AddForce(Vector3.forward * compressionSpeed * 0.7f * (deltaSp*0.04f), ForceMode.Impulse);
               theBall = null;
            }
            
            
            
            // Spring and damper go to 0 and the axis is locked, leaving the plunger where the next
            // block sets it.
            int sp4;
            sp4 = 0;
            SoftJointLimit theLimit6;
            theLimit6 = myJoint.linearLimit;
            theLimit6.spring = sp4;
            myJoint.linearLimit = theLimit6;
            
            int dp1;
            dp1 = 0;
            SoftJointLimit theLimit7;
            theLimit7 = myJoint.linearLimit;
            theLimit7.damper = dp1;
            myJoint.linearLimit = theLimit7;
            
            myJoint.xMotion = ConfigurableJointMotion.Locked;
            isButtonPressed = true;
            plungeState = 0;
         }
         
         Vector3 springScale = theSpring.localScale;
         // Spring scale tracks plunger depth: z = -18.3 gives about 1.0, z = -19.09 gives about
         // 0.76.
         springScale.z = 0.3f*myTransform.localPosition.z + 6.49f;
         theSpring.localScale = springScale;
         
         
         // With no input this frame, the plunger snaps back to its rest depth of -18.3.
         if (isButtonPressed == false){
            float z;
            z = -18.3f;
            Vector3 vectxx;
            vectxx = myRigidbody.transform.localPosition;
            vectxx.z = z;
            myRigidbody.transform.localPosition = vectxx;
         }
      }
   }
   
   public void OnCollisionEnter (Collision collisionInfo) {
      if(collisionInfo.gameObject.name.Contains("Ball")){
         theBall = collisionInfo.rigidbody;
         if (collisionInfo.contacts.Length > 0){
            ContactPoint contact = collisionInfo.contacts[0];
            // Impact speed along the contact normal; only hits above 4 sound, with volume rising
            // 0.5 per unit above that.
            float strength = Vector3.Dot(collisionInfo.relativeVelocity, contact.normal.normalized);
            if (strength > 4){
               myAudio.pitch = Random.Range(0.7f,1.4f);
               float vol;
               vol = GUISettingss.volumeFX * ((strength-4) * 0.5f);
               myAudio.PlayOneShot(hitSound, vol);
            }
         }
      }
   }
}
