/*
 * When an object whose name contains "Ball" enters the trigger from below this object, it is
 * briefly made kinematic and parented here so its local x and z can be zeroed, centring it under
 * this object, then released and given an upward impulse of 8.
 */
using UnityEngine;

[System.Serializable]
public class PipeVortex : MonoBehaviour {
	private Transform myTransform;

    private Rigidbody theBall;
    private float expulsionForce = 8;
    
    public void Start () {
       myTransform = transform;
    }
    
    public void OnTriggerEnter (Collider other) {
       if (other.gameObject.name.Contains("Ball")){
          // Only entries from below count; a ball that enters higher than this object passes
          // through untouched.
          if (other.transform.position.y < myTransform.position.y){
             theBall = other.rigidbody;
             theBall.isKinematic = true;
             theBall.transform.parent = myTransform;
             Vector3 posX = theBall.transform.localPosition;
             posX.x = 0;
             theBall.transform.localPosition = posX;
             Vector3 posZ = theBall.transform.localPosition;
             posZ.z = 0;
             theBall.transform.localPosition = posZ;
             theBall.transform.parent = null;
             theBall.isKinematic = false;
             theBall.AddForce(Vector3.up * expulsionForce, ForceMode.Impulse);
             print("ahi va!");
          }
       }
    }
}
