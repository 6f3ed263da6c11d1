/*
 * Pushes away balls that hit this object. A collision with a rigidbody named with Ball adds 50 to
 * the score and tracks the ball once; while play runs, each physics step gives tracked balls
 * slower than minSpeed an impulse along their motion.
 */
using UnityEngine;
using UnityScript.Lang;

[AddComponentMenu("Elements/General/BallPusher")]
[System.Serializable]
public class BallPusher : MonoBehaviour
{
	public float expulsionForce;
	
	private Rigidbody theBall = null;	

	
	public UnityScript.Lang.Array balls;
	
	private int i;
	private Transform myTransform;
	private GameObject ballInGame;
	private MeshCollider myCollider;
	private bool hasBall;
	private bool isToClear;
	private float minSpeed;
	
	private long myScore=50;
		
	public void Start () 
	{
		theBall = null;
		myTransform = transform;
		myCollider = GetComponent(typeof(MeshCollider)) as MeshCollider;
		balls =  new UnityScript.Lang.Array();
		
		// An object named Ext pushes balls until they reach 20 units per second; any other pusher
		// stops at 6.
		if(this.gameObject.name == "Ext")
			minSpeed = 20;
		else
			minSpeed = 6;
	}		
		
	public void FixedUpdate () 
	{
		if(!GUISettingss.isPlayStarted) return;
		
		isToClear = true;
		for(i=0; i<balls.length; i++)
		{			
			if(balls[i] as Rigidbody)
			{
				theBall = balls[i] as Rigidbody;
								
				if(theBall.velocity.magnitude<minSpeed){
				theBall.AddForce(theBall.velocity.normalized * expulsionForce, ForceMode.Impulse);
				isToClear = false;
				}
				
				// A ball between heights 0 and 3 stops being tracked, and its slot is set to null.
				if(theBall.position.y>0 && theBall.position.y<3)
					balls[i] = null;
			}						
		}
	
		// The list is cleared only in a step where no tracked ball needed a push.
		if(isToClear)
			balls.Clear();		
	}		
		
	public void OnCollisionEnter (Collision collisionInfo) 
	{
		if(collisionInfo.gameObject.name.Contains("Ball") && collisionInfo.rigidbody)
		{
			theBall = collisionInfo.rigidbody;
			hasBall = false;
			GUIGame.currentScore+=myScore;
			for(i=0; i<balls.length; i++)
			{
				if(balls[i] as Rigidbody && theBall.GetInstanceID() == (balls[i] as Rigidbody).GetInstanceID())
				{
					hasBall = true;
					break;
				}
			}
		
			if(!hasBall)
			{
				theBall.transform.parent = myTransform.parent;
				balls.Add(theBall);
			}
		}		
	}
}
