/*
 * Drives the main camera as an orbit camera around a target transform, with all behaviour in
 * LateUpdate and the branch chosen by the state field. In state 0 the camera either edits or
 * plays. In editing, the keyboard, the mouse and the Zoom, Angle and Orbit axes move the target
 * within a fixed box and orbit or zoom a perspective or top-down orthographic view. In play, the
 * camera first glides to a start pose that depends on the aspect ratio, then follows the active
 * ball or the midpoint of two balls. ChangeTarget saves the current pose and enters state 1, a
 * full turn that swings out toward another point and back; state 2 can then pull back before state
 * 0 resumes. The static x and y hold yaw and pitch in degrees and are shared by every instance.
 */
using UnityEngine;

[System.Serializable]
public class EditorCamera : MonoBehaviour
{
    public Transform target;

    public float distance;

    public float constDegrees;
    public float camSpeed;

    /// <summary>
    /// Yaw (x) and pitch (y) in degrees; being static they are shared across instances and
    /// reachable through the class name.
    /// </summary>
    [System.NonSerialized]
    public static float x = 0f;
    [System.NonSerialized]
    public static float y = 0f;
    float deltaDegrees;
    bool turnRight;

    /// <summary>
    /// Values from the previous frame, compared so the perspective editor view is only rebuilt when
    /// something changed.
    /// </summary>
    float prevx, prevy, prevd;

    Transform myTransform;
    /// <summary>
    /// 0 is editor or play mode, 1 is the turn toward another target, 2 is the pull-back after that
    /// turn; set by ChangeTarget and by the transitions at the ends of states 1 and 2.
    /// </summary>
    int state = 0;
    Vector3 newPos;
    Vector3 dir;

    Quaternion rotation;
    Vector3 position;

    /// <summary>
    /// Pose and target position saved by ChangeTarget and restored when the turn finishes.
    /// </summary>
    Vector3 origPos;
    Quaternion origRot;
    Vector3 startPos;

    float timer;
    float offsetTime;

    float sign;

    float startX;

    float xVal;

    float maxDist;

    GameObject[] objArray;

    /// <summary>
    /// Starts false, so the first perspective editor frame recentres the target; it is cleared
    /// again once play following starts.
    /// </summary>
    bool hasFixed = false;

    bool isTargetMoving = false;

    float zLim;

    Vector3 refVect;

    /// <summary>
    /// maxDistance caps play zoom; minDistance is the play minimum and minDistance2 the perspective
    /// editor minimum, both derived from the aspect ratio in Start.
    /// </summary>
    float maxDistance;
    float minDistance;
    float minDistance2;

    float prevMaxDistance;

    float xFactor;

    /// <summary>
    /// Camera position at the end of the play-start glide.
    /// </summary>
    Vector3 destVect;

    /// <summary>
    /// Second ball, looked up by name only when two balls are active, and cached once found.
    /// </summary>
    GameObject otherBall;

    float middle1;
    float middle2;

    float zoomVal;
    float angleVal;
    float orbitVal;

	void Start ()
    {
        myTransform = transform;
        Vector3 angles = transform.eulerAngles;
        EditorCamera.x = angles.y;
        turnRight = true;
        EditorCamera.y = angles.x;
        // Starts fully zoomed out at the editor maximum of 55; prevd matches it so the first
        // comparison sees no zoom change.
        distance = 55;
        prevd = distance;

        // Lower zoom limits shrink as the screen widens: aspect 4/3 gives 22 and 15, aspect 16/9
        // gives 17 and 10.
        minDistance = (-11.25f * Camera.main.aspect + 37);
        minDistance2 = (-11.25f * Camera.main.aspect + 30);

        //two ouput vectors that are depended on screen resolution
        float aspect1 = 1024f / 768f;
        float aspect2 = 1920f / 1080f;
        float yFall = 3.213940f;
        float zRise = -2.83039f;
        // destVect lies on a straight line through two aspect ratios: 4/3 gives y 14.14133 and z
        // -31.45371, and 16/9 gives y 10.92739 and z -28.62332; other aspects extrapolate along
        // the same line, and x stays 0.
        float mY = yFall / (aspect1 - aspect2);
        float mZ = zRise / (aspect1 - aspect2);
        destVect = Vector3.zero;
        destVect.y = (mY * (Camera.main.aspect - aspect1) + 14.14133f);
        destVect.z = (mZ * (Camera.main.aspect - aspect1) - 31.45371f);
    }

    void LateUpdate()
    {
        //If a decal window is active, character cannot be edited.
        if (GUISettingss.isLoadingDecal || GUISettingss.isLoading || GUISettingss.isSaving)
            return;

        // Axes are read once per frame and reused by every branch below.
        zoomVal = Input.GetAxis("Zoom");
        angleVal = Input.GetAxis("Angle");
        orbitVal = Input.GetAxis("Orbit");

        //objArray measures the number of balls in the scene at any time.
        objArray = GameObject.FindGameObjectsWithTag("SupBall");

        //If state is 0, then camera is in editor mode.
        if( state == 0)
        {
            //If game is in edit mode, then play game button is active
            if( GUISettingss.isPlayStarted == false)
            {
                //if camera is in perspective
                if( !Camera.main.orthographic)
                {
                    //right mouse button is used to rotate around target.
                    if( Input.GetMouseButton(1) || Input.GetKey("space"))
                    {
                        // Mouse drag changes yaw and pitch directly; pitch is kept between 40 and
                        // 90 degrees, where 90 looks straight down.
                        EditorCamera.x -= Input.GetAxis("Mouse X");
                        EditorCamera.y += Input.GetAxis("Mouse Y");
                        EditorCamera.y = ClampAngle(EditorCamera.y, 40, 90);
                    }

                    //fix camera when "Fix" button is pressed
                    if( !hasFixed || Input.GetKeyDown(KeyCode.Escape))
                    {
                        // Runs on the first perspective frame after hasFixed was cleared, or on
                        // Escape; isTargetMoving forces the camera rebuild below even when angles
                        // and distance are unchanged.
                        target.position = Vector3.zero;
                        hasFixed = true;
                        isTargetMoving = true;
                    }

                    //target moving with keyboard
                    if( !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKey("up") )
                    {
                        // Arrow keys without Shift move the target along its own forward and right
                        // axes at constDegrees * camSpeed * 0.25 units per second; the target's
                        // yaw is kept equal to the camera's, so movement is relative to the view.
                        target.position += target.forward * constDegrees * Time.deltaTime * camSpeed * 0.25f;
                        isTargetMoving = true;
                    }
                    if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKey("down"))
                    {
                        target.position -= target.forward * constDegrees * Time.deltaTime * camSpeed * 0.25f;
                        isTargetMoving = true;
                    }
                    if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKey("left"))
                    {
                        target.position -= target.right * constDegrees * Time.deltaTime * camSpeed * 0.25f;
                        isTargetMoving = true;
                    }
                    if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKey("right"))
                    {
                        target.position += target.right * constDegrees * Time.deltaTime * camSpeed * 0.25f;
                        isTargetMoving = true;
                    }

                    //target is limited by beginning of and end of ruler.
                    if (target.position.x > 7)
                        target.position = new Vector3(7, target.position.y, target.position.z);
                    // Together with the check above, these keep the target within x -7..7 and z
                    // -16..16, leaving y unchanged.
                    if (target.position.x < -7)
                        target.position = new Vector3(-7, target.position.y, target.position.z);
                    if (target.position.z < -16)
                        target.position = new Vector3(target.position.x, target.position.y, -16);
                    if (target.position.z > 16)
                        target.position = new Vector3(target.position.x, target.position.y, 16);
                    
                    // Orbit and Angle axes add to yaw and pitch at 0.6 times constDegrees *
                    // camSpeed per second.
                    EditorCamera.x += constDegrees * Time.deltaTime * camSpeed * orbitVal * 0.6f;
                    EditorCamera.y += constDegrees * Time.deltaTime * camSpeed * angleVal * 0.6f;
                    EditorCamera.y = ClampAngle(EditorCamera.y, 40, 90);
                    distance += constDegrees * Time.deltaTime * camSpeed * 0.25f * zoomVal;
                    // Scroll zoom is proportional to the current distance, so a wheel step changes
                    // it by the same fraction whether near or far.
                    distance += -(Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * 5) * Mathf.Abs(distance);

                    //if there is a change, update camera
                    if (distance != prevd || EditorCamera.x != prevx || EditorCamera.y != prevy || isTargetMoving)
                    {
                        // Perspective editor zoom is limited to minDistance2..55.
                        if (distance > 55)
                            distance = 55;
                        if (distance < minDistance2)
                            distance = minDistance2;

                        rotation = Quaternion.Euler(EditorCamera.y, EditorCamera.x, 0);
                        // The camera sits distance units behind the target along the rotated
                        // forward axis, so it always faces the target; at pitch 90 it is straight
                        // above at height distance.
                        position = rotation * new Vector3(0, 0, -distance) + target.position;

                        myTransform.rotation = rotation;
                        // Only yaw is copied to the target, so the arrow keys move it across the
                        // ground plane rather than up or down.
                        target.rotation = Quaternion.Euler(0, EditorCamera.x, 0);
                        myTransform.position = position;

                        isTargetMoving = false;
                    }

                    prevx = EditorCamera.x;
                    prevy = EditorCamera.y;
                    prevd = distance;

                    // W switches to the top-down orthographic view handled in the else branch.
                    if (Input.GetKeyDown("w"))
                        Camera.main.orthographic = true;
                }
                else //if the camera view is orthographic
                {
                    //target moving only by keyboard
                    if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKey("up"))
                    {
                        target.position += target.forward * constDegrees * Time.deltaTime * camSpeed * 0.25f;
                        isTargetMoving = true;
                    }
                    if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKey("down"))
                    {
                        target.position -= target.forward * constDegrees * Time.deltaTime * camSpeed * 0.25f;                        
                        isTargetMoving = true;
                    }
                    if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKey("left"))
                    {
                        target.position -= target.right * constDegrees * Time.deltaTime * camSpeed * 0.25f;
                        isTargetMoving = true;
                    }
                    if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && Input.GetKey("right"))
                    {
                        target.position += target.right * constDegrees * Time.deltaTime * camSpeed * 0.25f;
                        isTargetMoving = true;
                    }

                    //target is limited from the beginning of and end of ruler
                    if (target.position.x > 7)
                        target.position = new Vector3(7, target.position.y, target.position.z);
                    if (target.position.x < -7)
                        target.position = new Vector3(-7, target.position.y, target.position.z);
                    if (target.position.z < -16)
                        target.position = new Vector3(target.position.x, target.position.y, -16);
                    if (target.position.z > 16)
                        target.position = new Vector3(target.position.x, target.position.y, 16);

                    // The orthographic view is always straight down; only yaw and zoom can change.
                    EditorCamera.y = 90;                    

                    EditorCamera.x += constDegrees * Time.deltaTime * camSpeed * orbitVal * 0.6f;
                    distance += constDegrees * Time.deltaTime * camSpeed * 0.25f * zoomVal;

                    if (distance > 55)
                        distance = 55;
                    if (distance < 15)
                        distance = 15;

                    // Maps the 15..55 distance range to orthographic size, so 55 gives size 30 and
                    // 15 gives about 8.2.
                    Camera.main.orthographicSize = distance * 30f / 55f;

                    rotation = Quaternion.Euler(EditorCamera.y, EditorCamera.x, 0);
                    position = rotation * new Vector3(0, 0, -distance) + target.position;

                    myTransform.rotation = rotation;
                    target.rotation = Quaternion.Euler(0, EditorCamera.x, 0);
                    myTransform.position = position;

                    // W or any Angle input returns to perspective, since pitch cannot change in
                    // this view.
                    if (Input.GetKeyDown("w") || angleVal != 0)
                        Camera.main.orthographic = false;
                }
            }
            else //if the game is in play mode
            {
                if( GUISettingss.isCameraReady == false) //if camera is in the beginning (free kick period)
                {
                    // Play start: the view is forced back to perspective before gliding.
                    if (Camera.main.orthographic == true)
                        Camera.main.orthographic = false;

                    //camera is locked above ball
                    myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(40, 0, 0), Time.deltaTime * 3);
                    // Lerp with Time.deltaTime * 3 closes a fixed fraction of the gap each frame,
                    // so rotation, position and target ease toward pitch 40, destVect and the
                    // active ball without reaching them exactly.
                    myTransform.position = Vector3.Lerp(myTransform.position, destVect, Time.deltaTime * 3);

                    target.position = Vector3.Lerp(target.position, GUISettingss.activeBall.transform.position, Time.deltaTime * 3);

                    //the amount of rotation around the target is brought back to 0.
                    if (x % 360 > 3)
                    {
                        // Yaw is stepped by constDegrees * camSpeed per second and set to 0 when
                        // its remainder comes within 3 degrees; C# % keeps the sign of x, so
                        // negative yaw gives negative remainders here.
                        x -= constDegrees * Time.deltaTime * camSpeed;
                        if (x % 360 < 3)
                            x = 0;
                    }
                    if (x < -3 || x % 360 < 357)
                    {
                        x += constDegrees * Time.deltaTime * camSpeed;
                        if (x > -3 || x % 360 > 357)
                            x = 0;
                    }

                    //target is in the set area
                    if (target.position.x > 0)
                        target.position = new Vector3(0, target.position.y, target.position.z);
                    // With the check above, target x is capped at 0 and z is kept at least -16.
                    if (target.position.z < -16)
                        target.position = new Vector3(target.position.x, target.position.y, -16);

                    //distance interpolates to minimum distance.
                    distance = Mathf.Lerp(distance, minDistance, Time.deltaTime);

                    //the camera stops at location and minimum distance is set. isCameraReady becomes true.
                    if (distance < (minDistance + 0.1f))
                        if (myTransform.rotation.eulerAngles.x < 41)
                            if (myTransform.rotation.eulerAngles.x > 39)
                                if (target.position.z == -16)
                                {
                                    // Readiness needs distance within 0.1 of minDistance, pitch
                                    // between 39 and 41, and target z exactly -16, which the clamp
                                    // above produces once z would go lower. The pose is then
                                    // snapped to its end values, and maxDistance starts at 28,
                                    // which is what 0.34 * 40 + 14.4 gives at pitch 40.
                                    distance = minDistance;
                                    myTransform.position = destVect;
                                    target.rotation = Quaternion.identity;
                                    GUISettingss.isCameraReady = true;
                                    maxDistance = 28;
                                    prevMaxDistance = 28;
                                }
                }
                else //iscameraready is true
                {
                    
                    // Clearing hasFixed makes the editor recentre the target the next time
                    // perspective edit mode runs.
                    if (hasFixed)
                        hasFixed = false;

                    //camera zoom in or out
                    distance += constDegrees * Time.deltaTime * camSpeed * 0.25f * zoomVal;
                    // Play zoom stays within minDistance..maxDistance; the maxDistance used here
                    // is last frame's value, recomputed below.
                    if (distance > maxDistance)
                        distance = maxDistance;
                    if (distance < minDistance)
                        distance = minDistance;
                    
                    //camera rotates around or up down
                    y += constDegrees * Time.deltaTime * camSpeed * angleVal;
                    y = ClampAngle(y, 40, 90);

                    //maxDistance is a function of y
                    maxDistance = 0.34f * y  + 14.4f;

                    // Higher pitch allows more zoom: maxDistance is 28 at pitch 40 and 45 at pitch
                    // 90. zLim lets the target travel further along z when zoomed in: distance 17
                    // gives about 14.9, distance 45 about 0, and the result is kept within 0..16.
                    zLim = -0.5333f * distance + 24;
                    if (zLim < 0)
                        zLim = 0;
                    else if (zLim > 16)
                        zLim = 16;

                    // Following stops while the active ball is below y -2, leaving the camera
                    // where it was.
                    if( GUISettingss.activeBall.transform.position.y >= -2) //if ball is not too far away (jumped out)
                    {
                        refVect = this.target.position;
                        // With one ball the target eases toward the ball's z on the centre line at
                        // ground height.
                        if( GUISettingss.numActiveBalls == 1) //if there is only one ball
                        {
                            refVect.z = Mathf.Lerp(refVect.z, GUISettingss.activeBall.transform.position.z, Time.deltaTime);
                            refVect.x = 0;
                            refVect.y = 0;
                        }
                        else //if there are two balls
                        {
                            // Looked up only while no ball is cached; if none is found, the target
                            // keeps its current z and y this frame.
                            if (!otherBall)
                                otherBall = GameObject.Find("Ball");

                            if( otherBall) //take the midpoint of the balls
                            {
                                // The target eases toward the midpoint of the two balls in z and
                                // y, keeping x at 0.
                                middle1 = 0.5f * (GUISettingss.activeBall.transform.position.z + otherBall.transform.position.z);
                                middle2 = 0.5f * (GUISettingss.activeBall.transform.position.y + otherBall.transform.position.y);

                                refVect.z = Mathf.Lerp(refVect.z, middle1, Time.deltaTime);
                                refVect.x = 0;
                                refVect.y = Mathf.Lerp(refVect.y, middle2, Time.deltaTime);
                            }
                        }
                        //camera z axis has limits
                        if (refVect.z > zLim)
                            refVect.z = zLim;
                        else if (refVect.z < -zLim)
                            refVect.z = -zLim;

                        target.position = refVect;

                        rotation = Quaternion.Euler(y, x, 0);
                        position = rotation * new Vector3(0, 0, -distance) + refVect;

                        // xFactor shifts the camera along z depending on pitch and zoom: it is 0
                        // at pitch 90 or distance 15, and at pitch 40 and distance 28 it is -10 *
                        // 0.433, about -4.3.
                        xFactor = (0.2f * y - 18) * (distance / 30 - 0.5f);
                        position.z += xFactor;

                        myTransform.rotation = rotation;
                        myTransform.position = position;

                    }

                    prevMaxDistance = maxDistance;
                }
            }
        }
        else if( state == 1) //camera is in change mode. target changes in game.
        {
            // State 1: yaw advances at constDegrees * camSpeed per second, and xVal is how far the
            // turn has gone since ChangeTarget.
            x += constDegrees * Time.deltaTime * camSpeed;
            y = ClampAngle(y, 40, 90);

            xVal = x - startX;
            // For the first 180 degrees the target slides from startPos to the new point and
            // distance shrinks from maxDist to 10; the second half reverses this, so at xVal 90
            // both are halfway.
            if( xVal <= 180)
            {
                sign = 1;
                target.position = Vector3.Lerp(startPos, dir, xVal / 180);
                distance = Mathf.Lerp(maxDist, 10, xVal / 180);
            }
            else
            {
                sign = -1;
                target.position = Vector3.Lerp(startPos, dir, 1 - (xVal - 180) / 180);
                distance = Mathf.Lerp(maxDist, 10, 1 - (xVal - 180)/180);
            }

            if(distance != prevd || x != prevx || y != prevy)
            {
                rotation = Quaternion.Euler(y, x, 0);
                position = rotation * new Vector3(0, 0, -distance) + target.position;
                myTransform.rotation = rotation;
                myTransform.position = position;
            }

            prevx = x;
            prevy = y;
            prevd = distance;

            timer = Time.time - offsetTime;

            if( xVal >= 355) //camera has turned around and switched to a new target.
            {
                // Near a full turn (355 degrees) the pose saved by ChangeTarget is restored
                // exactly instead of finishing the last few degrees.
                myTransform.position = origPos;
                myTransform.rotation = origRot;

                //if there are two active balls camera turns zooms in to both balls. Then locks on to the one ball.
                if (GUISettingss.numActiveBalls == 2)
                    state = 2;
                else //if there is one ball camera becomes two default to editor mode.
                {
                    // Restoring startX undoes the yaw gained during the turn, so the editor view
                    // resumes where it was.
                    state = 0;
                    x = startX;
                }
                target.position = startPos;
            }
        }
        else if (state == 2) //camera is zooming in to both balls.
        {
            // State 2: distance grows while the target moves toward -z, stopping at z 9.0676,
            // until distance passes maxDistance.
            distance += Time.deltaTime * camSpeed * 0.25f;

            target.position = new Vector3(target.position.x, target.position.y, target.position.z - Time.deltaTime * camSpeed);
            
            if ( target.position.z < 9.0676f)
                target.position = new Vector3(target.position.x, target.position.y, 9.0676f);
            
            x = startX;

            // rotation still holds the last value computed in state 1, which sets the offset
            // direction here.
            position = rotation * new Vector3(0, 0, -distance) + target.position;
            myTransform.position = position;
            myTransform.rotation = origRot;

            prevd = distance;

            //camera zoomed in to a distance. State becomes 0 and camera becomes default editor mode.
            if (distance > maxDistance)
            {
                // Leaving state 2 restores the saved target position and camera rotation; the cap
                // is whatever maxDistance play mode last computed.
                distance = maxDistance;
                state = 0;
                target.position = startPos;
                myTransform.rotation = origRot;
            }
        }
	}

    /// <summary>
    /// Wraps the angle once by 360 if it lies outside -360..360, then clamps it; for example 400
    /// becomes 40 and stays 40 in 40..90, while -370 becomes -10 and is raised to 40.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Saves the current camera pose, yaw, distance and target position so that state 1 can animate
    /// from them and restore them afterwards; dir is the point the turn swings toward.
    /// </summary>
    public void ChangeTarget(Transform nextTarget) //set to lockon position and start the transition.
    {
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
