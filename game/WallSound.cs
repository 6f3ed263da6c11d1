/*
 * Plays mySound once on this object's AudioSource, cached in Start; PlayAudio takes volume at
 * index 0 and pitch at index 1.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/WallSound")]
public class WallSound : MonoBehaviour
{
   public AudioClip mySound;
   private AudioSource myAudio;
   private float theVolume;
   
   public virtual void Start ()
   {
		myAudio = audio;
   }
      
   public virtual void PlayAudio(float[] volAndPt)
   {
		myAudio.pitch = volAndPt[1];
		myAudio.PlayOneShot(mySound, volAndPt[0]);
   }
}
