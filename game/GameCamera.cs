/*
 * A Unity camera that orbits a target transform over the table, driven each LateUpdate by an
 * integer state. State 0 first eases the camera and target into a start pose worked out from the
 * screen aspect. It then lets the "Zoom" and "Angle" axes change the distance and pitch while the
 * target follows the active ball, or the midpoint of two balls, within a z limit. ChangeTarget
 * saves the current pose and switches to state 1, which spins the yaw while sliding the target
 * toward the new transform and back. Near a full turn it restores the pose and goes to state 0, or
 * to state 2 when two balls are active, which pulls the camera back to maxDistance.
 */
using UnityEngine;

[System.Serializable]
public class GameCamera : MonoBehaviour {

	public Transform target;
	public float distance;
	public float constDegrees;
	public float camSpeed;

	[System.NonSerialized]
	public static float x,y;
	float deltaDegrees;
	bool turnRight;
	float prevx;
	float prevy;
	float prevd;
	
	private Transform myTransform;
	/// <summary>
	/// 0 follows and zooms, 1 runs the turn started by ChangeTarget, and 2 pulls back; as an int
	/// field it starts at 0.
	/// </summary>
	private int state;
	private Vector3 newPos, dir;
	private Quaternion rotation;
	private Vector3 position;
	private Vector3 origPos;
	private Quaternion origRot;
	private Vector3 startPos;
	private float timer;
	private float offsetTime;
	private float sign;
	private float startX;
	private float xVal;
	private float maxDist;
	private GameObject[] objArray;
	private bool hasFixed;
	private bool isTargetMoving;
	private float zLim;
	private Vector3 refVect;
	private float maxDistance;
	private float minDistance;
	private float prevMaxDistance;
	private float xFactor;
	private Vector3 destVect;
	private GameObject otherBall;
	private float middle1;
	private float middle2;
	private float zoomVal;
	private float angleVal;

	public void Start() {
		myTransform = transform;
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		turnRight=true;
		y = angles.x;
		distance = 55;
		prevd = distance;
		// Closest zoom falls linearly with aspect: 4:3 gives 37 - 15 = 22, and 16:9 gives 37 - 20
		// = 17.
		minDistance = -11.25f * Camera.main.aspect + 37;
		
		/* A BIT TRICKY */
		
		float as1 = 4.0f/3.0f;
		float as2 = 16.0f/9.0f;
		float camy1 = 14.14133f;
		float camy2 = 10.92739f;
		float camz1 = -31.45371f;
		float camz2 = -28.62332f;
		// Slopes of the straight line through the two reference (aspect, camera height/depth)
		// pairs: about -7.23 for y and 6.37 for z.
		float c_coeff_y = (camy1- camy2)/(as1-as2);
		float c_coeff_z = (camz1- camz2)/(as1-as2);
		
		destVect = Vector3.zero;
		// The line passes through camy1/camz1 at 4:3 and camy2/camz2 at 16:9, and is extrapolated
		// for other aspects.
		destVect.y = c_coeff_y*(Camera.main.aspect - as1) + camy1;
		destVect.z = c_coeff_z*(Camera.main.aspect - as1) + camz1;
		
		/* A BIT TRICKY */
	}


	public void LateUpdate() {
		// Nothing moves while a decal loads or before play starts.
		if(GUISettingss.isLoadingDecal || !GUISettingss.isPlayStarted)
			return;
		zoomVal = Input.GetAxis("Zoom");
		angleVal = Input.GetAxis("Angle");
		objArray = GameObject.FindGameObjectsWithTag("SupBall");
		if(state == 0) {
			if(!GUISettingss.isCameraReady) {
				myTransform.position = Vector3.Lerp(myTransform.position,destVect,Time.deltaTime*1.0f);
				target.position = Vector3.Lerp(target.position,GUISettingss.activeBall.transform.position,Time.deltaTime*1.0f);
				
				// Calculate XY
				
				if(x % 360 > 3)
				{
					x -= constDegrees*Time.deltaTime*camSpeed;
					if(x % 360 < 3)
						x=0;
				}
				// Together with the block above, this sets x to 0 once it is above -3: x = 10 is
				// lowered slightly, raised back here, then zeroed because it is above -3. Values
				// below -3 creep up by the step until they pass -3.
				if(x < -3 || x % 360 < 357)
				{
					x += constDegrees*Time.deltaTime*camSpeed;
					if(x > -3 || x % 360 > 357)
						x=0;
				}
				
				// Calculate target XY 
				
				if(target.position.x > 0)
				{
					int val = 0;
					Vector3 v3 = target.position;
					v3.x = val;
					target.position = v3;
				}
				// Readiness below needs target z to equal exactly -16, which this clamp produces
				// when the target is below -16.
				if(target.position.z < -16)
				{
					int val = -16;
					Vector3 v3 = target.position;
					v3.z = val;
					target.position = v3;
				}
			
				distance = Mathf.Lerp(distance,minDistance,Time.deltaTime);
				if(distance < minDistance + 0.1f) 
					if(target.position.z == -16) {
						distance = minDistance;
						myTransform.position = destVect;
	            		GUISettingss.isCameraReady = true;
						// Starting zoom ceiling; it is replaced by the pitch-based value on the
						// next frame.
						maxDistance = 28;
						prevMaxDistance = 28;
					}
			} else {
				if(hasFixed)
					hasFixed = false;
					
	         	// Zoom moves at a quarter of the pitch rate, scaled by the axis value.
	         	distance += constDegrees*Time.deltaTime*camSpeed*0.25f * zoomVal;
	         	if(distance > maxDistance)
	          		distance = maxDistance;
	         	if(distance < minDistance)
	          		distance = minDistance;
	          		
	            y += constDegrees*Time.deltaTime*camSpeed*angleVal;     
	         	y = ClampAngle(y,40,90);
	         	
	         	// The ceiling follows pitch: y = 40 gives 28 and y = 90 gives 45. It takes effect
	         	// on the next frame, because the clamp above has already used the old value.
	         	maxDistance = 0.34f*y + 14.4f;
	         	
	         	// The target's z travel shrinks as the camera pulls back: distance 22 gives about
	         	// 12.27, and distance 45 or more gives 0.
	         	zLim = -0.5333f*distance + 24;
	         	if(zLim < 0)
	         		zLim = 0;
	         	else if(zLim > 16)
	         		zLim = 16;
	         	
	         	if(GUISettingss.activeBall.transform.position.y >= -2) {
         		// Update refVect - move the camera target
				    refVect = target.position;
				    // With one ball, only z is followed. With two, the target eases toward the z
				    // and y midpoint of both balls, but only while the second ball's rigidbody is
				    // not kinematic.
				    if(GUISettingss.numActiveBalls == 1) {
		            	refVect.z = Mathf.Lerp(refVect.z,GUISettingss.activeBall.transform.position.z,Time.deltaTime);
		            	refVect.x = 0;
		            	refVect.y = 0;
		            } else {
		            	if(!otherBall)
		            		otherBall = GameObject.Find("Ball");
		            	if(otherBall && !otherBall.rigidbody.isKinematic) {
		            		
		            		/* A BIT TRICKY */
		            		middle1 = 0.5f*(GUISettingss.activeBall.transform.position.z +
		            				otherBall.transform.position.z);
		            		middle2 = 0.5f*(GUISettingss.activeBall.transform.position.y +
		            				otherBall.transform.position.y);
		            		/* A BIT TRICKY */
		            				
		            		refVect.z = Mathf.Lerp(refVect.z,middle1,Time.deltaTime);
			            	refVect.x = 0;
			            	refVect.y = Mathf.Lerp(refVect.y,middle2,Time.deltaTime);
		            	}
		            }
		            
		            if(refVect.z > zLim) 
		            	refVect.z = zLim;
		            else if(refVect.z < -zLim)
		            	refVect.z = -zLim;
		            
		            target.position = refVect;
            
            	// From Here to Distance is Camera related
	            	
					rotation = Quaternion.Euler(y,x,0);
				    position = rotation * (new Vector3(0.0f,0.0f,-distance)) + refVect;
				    
				    // This z shift depends on pitch and distance: y = 40 and distance 45 give (8 -
				    // 18) * (1.5 - 0.5) = -10, while y = 90 gives 0.
				    xFactor = (0.2f*y-18)*(distance/30 - 0.5f);
				    position.z += xFactor;
				    
				    myTransform.rotation = rotation;
				    myTransform.position = position;
			    }
	         
				prevMaxDistance = maxDistance;
			}
	    } else if(state == 1) {
	          // Yaw turns at twice the orbit rate; xVal below counts the degrees turned since
	          // ChangeTarget.
	          x += constDegrees*Time.deltaTime*camSpeed*2.0f;
	          y = ClampAngle(y,40,90);
	          
	          xVal = x - startX;
	          
	          // In the first half turn, the target goes from startPos to the new target and
	          // distance shrinks from maxDist to 10; the second half mirrors it, so xVal 90 and
	          // 270 give the same pose.
	          if(xVal <= 180) {
		          sign = 1;
		          target.position = Vector3.Lerp(startPos,dir,xVal/180);
		          distance = Mathf.Lerp(maxDist,10,xVal/180);
          	  } else {
          	  	  sign = -1;
          	  	  target.position = Vector3.Lerp(startPos,dir,1-((xVal-180)/180));
		          distance = Mathf.Lerp(maxDist,10,1-((xVal-180)/180));
	          }
	          	
	          // The transform is rewritten only if yaw, pitch or distance changed since the last
	          // frame.
	          if(distance != prevd || x != prevx || y != prevy) {
				  rotation = Quaternion.Euler(y,x,0);
			      position = rotation * (new Vector3(0.0f,0.0f,-distance)) + target.position;
			      
			      myTransform.rotation = rotation;
			      myTransform.position = position;
			      
		      }
		      
  		      prevx = x;
		      prevy = y;
		      prevd = distance;
		      
		      timer = Time.time - offsetTime;
		      
		      // At 355 degrees the saved pose and target come back; state 2 keeps the current x,
		      // while state 0 resets it to startX.
		      if(xVal >= 355) {
		      	myTransform.position = origPos;
		      	myTransform.rotation = origRot;
		      	if(GUISettingss.numActiveBalls == 2)
		      		state = 2;
		      	else {
			      	state = 0;
			      	x = startX;
			    }
		      	target.position = startPos;
	       	  }  
        } else if(state == 2) {
        	// Pull-back: distance grows and target z drops to 9.0676, reusing the last rotation,
        	// until distance passes maxDistance.
        	distance += Time.deltaTime*camSpeed*0.25f;

		    Vector3 targetPos = target.position;
		    targetPos.z = target.position.z - Time.deltaTime*camSpeed;
		    target.position = targetPos;
		    if(target.position.z < 9.0676f) {
		    	targetPos = target.position;
		    	targetPos.z = 9.0676f;
		    	target.position = targetPos;
		    }
		    	
		    x = startX;
	    	position = rotation * (new Vector3(0.0f,0.0f,-distance)) + target.position;
		    myTransform.position = position;
		    myTransform.rotation = origRot;
		    
		    prevd = distance;

		    if(distance > maxDistance) {
		    	distance = maxDistance;
		    	state=0;
		    	target.position = startPos;
				myTransform.rotation = origRot;
		    }
       }
	}
	    
	/// <summary>
	/// Wraps only once by 360 before clamping: 400 becomes 40, and -370 becomes -10 and is then
	/// clamped to min.
	/// </summary>
	public static float ClampAngle(float angle,float min,float max) {
	        if(angle < -360) angle += 360;
	        if(angle > 360) angle -= 360;
	        return Mathf.Clamp(angle,min,max);
	}
    
    /// <summary>
    /// Saves the pose that state 1 restores at the end; calling it mid-turn restarts the turn from
    /// the current pose.
    /// </summary>
    public void ChangeTarget(Transform nextTarget) {
    	origPos = myTransform.position;
    	origRot = myTransform.rotation;
		state = 1;
		startX = x;
		maxDist = distance;
		dir = nextTarget.position;
		newPos = myTransform.position + dir;
		startPos = target.position;
   	}
                   
}
