/*
 * Spins the whirlwind about its vertical axis during play and briefly traps balls that hit it.
 * OnCollisionEnter makes a new ball kinematic, parents it so it rides the rotation, adds myScore
 * and renames it "1-time-name" before listing it. Update reads that name as a state: after
 * timeLimit seconds it throws the ball outward and renames it "2-time-name", then half a second
 * later restores the name and nulls its slot. The sound loops while any slot is filled.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[AddComponentMenu("Elements/Specific/WhirlwindControl")]
public class WhirlwindControl : MonoBehaviour
{
   private Transform myTransform;
   private float rotSpeed = 15.0f;
   private float expellingForce = 90.0f;
   private Rigidbody theBall;
   private UnityScript.Lang.Array balls;
   private int i;
   private string[] ballName;
   private int state;
   private Rigidbody myRigidBody;
   private float timer;		
   private float offsetTime;
   private float timeLimit = 8.0f;
   private Vector3 normalPoint;
   private bool isToClear;
   private bool hasBall;
   private AudioSource myAudio;
   private long myScore = 250;   
   private int j;
   
   public virtual void Start ()
   {
		myAudio = audio;
		myTransform = transform;
		balls = new UnityScript.Lang.Array();
   }
   
   public virtual void Update()
   {
		if (!GUISettingss.isPlayStarted)
		{
			balls.Clear();
		} else {
			Quaternion rotation = myTransform.rotation;
			Vector3 angles = rotation.eulerAngles;
			angles.y += Time.deltaTime*rotSpeed;
			rotation.eulerAngles = angles;
			myTransform.rotation = rotation;
			
			//controlo de correcao do numero da bola no ringue
			for (i = 0; i < balls.length; i++)
			{
				if ((balls[i] as Rigidbody) != null)
				{
					// The name is laid out as state-time-original, so index 0 is the state and
					// index 1 the capture or release time.
					ballName = (balls[i] as Rigidbody).name.Split("-"[0]);
					state = UnityBuiltins.parseInt(ballName[0]);
					
					//muda o estado da bola
					if (state == 1)
					{
						timer = Time.time - UnityBuiltins.parseFloat(ballName[1]);
	
						// For a ball captured at 10 s, at 18.5 s timer is 8.5, which is past the 8
						// s limit, so the ball is expelled.
						if (timer%60 > timeLimit)
						{
							//tira a bola do ringue
							if ((balls[i] as Rigidbody).isKinematic == true)
							{
								normalPoint = (balls[i] as Rigidbody).transform.position - myTransform.position;
								normalPoint.y = 0.0f;
								
								(balls[i] as Rigidbody).transform.parent = null;
								Vector3 position = (balls[i] as Rigidbody).transform.position;
								position.y = 0.52f;
								(balls[i] as Rigidbody).transform.position = position;
								(balls[i] as Rigidbody).isKinematic = false;
								
								(balls[i] as Rigidbody).AddForce(normalPoint.normalized*expellingForce, ForceMode.Impulse);
								
								offsetTime = Time.time;
								(balls[i] as Rigidbody).name = "2-"+offsetTime+"-"+ballName[2];
							}
						}
					} else if (state == 2) {
						timer = Time.time - UnityBuiltins.parseFloat(ballName[1]);

						if (timer%60 > 0.5f)
						{
							(balls[i] as Rigidbody).name = ballName[2];
							// Slots are nulled rather than removed so the loop's indices stay
							// valid; the list is emptied below once every slot is null.
							balls[i] = null;
						}
					}
				}
			}
			
			//limpar a lista
			isToClear = true;
			for (i = 0; i < balls.length; i++)
				if (balls[i] != null)
					isToClear = false;

			if (isToClear)
			{
				balls.Clear();
				myAudio.Stop();
			} else {
				if (!myAudio.isPlaying)
				{
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.Play();
				}
			}
		}
   }
   
   public virtual void OnCollisionEnter(Collision collisionInfo) 
   {
		if (collisionInfo.gameObject.name.Contains("Ball"))
		{
			//pega a referencia da bola
			theBall = collisionInfo.rigidbody;
			
			hasBall = false;
			for (i = 0; i < balls.length; i++)
			{
				// Matching by instance ID means a ball that is held, or that was expelled under
				// half a second ago, is not captured or scored again.
				if ((balls[i] as Rigidbody) != null && theBall.GetInstanceID() == (balls[i] as Rigidbody).GetInstanceID())
				{
					hasBall = true;
					break;
				}
			}
			
			if (!hasBall)
			{
				theBall.isKinematic = true;
				theBall.transform.parent = myTransform;
			
				//salva o momento em que foi retirada
				offsetTime = Time.time;
			
				GUIGame.currentScore += myScore;
				
				theBall.name = "1-"+offsetTime+"-"+theBall.name;
				balls.Add(theBall);
			}
		}		
   }
}
