/*
 * Keeps the object parked at height 1000 while play has not started and puts it back at its
 * original local position once play begins, checked every frame. Start records that original
 * position, so it must run before Update. During play, a ball entering the trigger above height
 * 0.4 loses its velocity and is pushed sideways toward the vortex.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Elements/Specific/VortexControl")]
public class VortexControl : MonoBehaviour
{
    private float suctionForce = 25;

    private Vector3 centerVect;

    private Transform myTransform;

    private Vector3 orig;

    public virtual void Start()
    {
        myTransform = transform;
        // Captured before the move below, so Update can restore the real position.
        orig = myTransform.localPosition;
        myTransform.localPosition = new Vector3(myTransform.localPosition.x, 1000, myTransform.localPosition.z);
    }

    public virtual void Update()
    {
        if (!GUISettingss.isPlayStarted)
        {
            myTransform.localPosition = new Vector3(myTransform.localPosition.x, 1000, myTransform.localPosition.z);
        }
        else
        {
            myTransform.localPosition = orig;
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (GUISettingss.isPlayStarted)
        {
            if (other.gameObject.name.Contains("Ball"))
            {
                if (other.transform.position.y > 0.4f)
                {
                    centerVect = myTransform.position - other.transform.position;
                    // Zeroing y keeps the pull horizontal: with the vortex at (0,0,0) and the ball
                    // at (3,1,4), this gives (-3,0,-4), normalized to (-0.6,0,-0.8), times an
                    // impulse of 25.
                    centerVect.y = 0;
                    // Velocity and forces only apply to non-kinematic bodies.
                    if (!other.rigidbody.isKinematic)
                    {
                        other.rigidbody.velocity = Vector3.zero;
                        other.rigidbody.AddForce(centerVect.normalized * suctionForce, ForceMode.Impulse);
                    }
                }
            }
        }
    }
}
