/*
 * Moves and turns a camera object toward a goal point set by BeginTravelToward, keeping it
 * floatHeight above the ground height returned by Room.pathPerlin. Each frame Update picks one of
 * two movement models from the frame time, then eases the heading and pitch stored in cameraData
 * toward goalHeading and goalPitch and writes them to the transform. BeginLook must run before
 * UpdateLook, because UpdateLook adds its deltas to the goals saved by BeginLook. Angles are kept
 * in radians and converted to degrees only when the rotation is built.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public GameObject cameraObject;
    public CameraData cameraData;
    public float acceleration = 5f;

    public float friction = 3f;
    public float maxVelocity = 3f;

    public Vector3 goalPosition;
    public float goalHeading;
    public float headingVelocity = 5f;
    public float goalPitch;
    public float pitchVelocity = 5f;
    public float minPitch = -.3f;
    public float maxPitch = .3f;

    public float followDistance = 3f;

    public float walkModeSwitchThreshold = .1f;
    public float stepSize = .5f;
    bool accelerationOn;
    public float floatHeight = 2.5f;

    private float lookStartHeading;
    private float lookStartPitch;

    public GameObject inputMarker;

    public TerrainHandler terrainHandler;

    public static float playerLine;

    // Use this for initialization
    void Start () {


        goalPosition = cameraObject.transform.position;
        
        Vector3 lookForward = cameraObject.transform.forward;
       
        Quaternion forwardQuaternion = Quaternion.LookRotation(lookForward);
        Vector3 forwardEuler = forwardQuaternion.eulerAngles;
        float forwardY = forwardEuler.y;
        // Yaw in degrees times pi/180 gives radians, so 90 becomes about 1.571; pitch starts level
        // and the transform is reset to yaw only so it matches the stored angles.
        cameraData.heading = goalHeading = .0174532925f * forwardY;
        cameraData.pitch = goalPitch = 0;
        cameraObject.transform.rotation = Quaternion.AngleAxis(forwardY, Vector3.up);
    }

	// Update is called once per frame
	void Update ()
    {
    	if ( accelerationOn == false )
        {
            //switch from LEAP mode to WALK
            accelerationOn = Time.deltaTime < walkModeSwitchThreshold;
            if(accelerationOn)
            {
                cameraData.velocity = new Vector3(0, 0, 0);
            }
        }

        if ( accelerationOn )
        {
            //switch from WALK mode to LEAP
            accelerationOn = Time.deltaTime < walkModeSwitchThreshold;
            if(accelerationOn == false)
            {

            }
        }

        //walk mode
        if ( accelerationOn )
        {
            
            Vector3 walkToGoal = goalPosition - cameraObject.transform.position;

            
            // Only horizontal distance counts, since height is taken from the terrain afterwards.
            walkToGoal.y = 0;
            float distanceToGoal = walkToGoal.magnitude;

            if(distanceToGoal>followDistance)
            {
                cameraData.velocity += acceleration*walkToGoal.normalized*Time.deltaTime;
            }

            // Friction is proportional to velocity: with friction 3 and a 0.02 s frame each step
            // removes 6% of the speed, so the camera coasts to a stop once inside followDistance.
            Vector3 frictionForce = -friction * cameraData.velocity;
            cameraData.velocity += frictionForce*Time.deltaTime;
            cameraObject.transform.position += cameraData.velocity*Time.deltaTime;

            float terrainHeight = 0;
            terrainHeight = Room.pathPerlin(cameraObject.transform.position.x,cameraObject.transform.position.z);

            cameraObject.transform.position = new Vector3(cameraObject.transform.position.x, terrainHeight+floatHeight, cameraObject.transform.position.z );


        }
        //airplane mode
        else
        {
            Vector3 airplaneToGoal = goalPosition - cameraObject.transform.position;
            float airplaneDistanceToGoal = airplaneToGoal.magnitude;
            // On slow frames the camera steps stepSize*deltaTime straight toward the goal, and
            // when that step would come within followDistance it snaps to exactly followDistance
            // from the goal; with the defaults and a 0.2 s frame the snap applies inside 3.1
            // units.
            float followGoalDistance = followDistance + Time.deltaTime * stepSize;
            Vector3 newPosition = new Vector3();
            if(airplaneDistanceToGoal < followGoalDistance)
            {
                newPosition = goalPosition -followDistance * airplaneToGoal.normalized;
            }
            else
                {
                newPosition = cameraObject.transform.position + Time.deltaTime * stepSize * airplaneToGoal.normalized;
            }
            float terrainHeight = 0;
            terrainHeight = Room.pathPerlin(cameraObject.transform.position.x, cameraObject.transform.position.z);
            
            newPosition.y = terrainHeight+floatHeight;

            cameraObject.transform.position = newPosition;
            playerLine = cameraObject.transform.position.x;
        }

        // Folds the heading difference into [-PI, PI] so the camera turns the short way: an offset
        // of 5 becomes about -1.28, and -5 becomes about 1.28.
        float offset = goalHeading - cameraData.heading;
        if( offset < Mathf.PI )
        {
            offset += Mathf.PI * 2f;
        }
        if( offset > Mathf.PI)
        {
            offset -= Mathf.PI * 2f;
        }
        
        float huh = headingVelocity*offset*Time.deltaTime;
        // Each frame turns headingVelocity*deltaTime of the remaining offset (10% with the
        // defaults at 0.02 s), but never more than the whole offset, so long frames cannot
        // overshoot.
        if(Mathf.Abs(huh) > Mathf.Abs(offset))
            huh = offset;
        cameraData.heading += huh;
        offset = goalPitch - cameraData.pitch;
        cameraData.pitch += pitchVelocity*offset*Time.deltaTime;
        cameraData.pitch = Mathf.Max(minPitch, Mathf.Min(maxPitch, cameraData.pitch));
        cameraObject.transform.rotation = Quaternion.Euler(57.2957795f*cameraData.pitch, 57.2957795f*cameraData.heading, 0);
    }

    public void BeginTravelToward( Vector3 point)
    {
        float height = Room.pathPerlin(point.x, point.z);
        point.y = height;
        inputMarker.transform.position = point;
        goalPosition = point;
        Vector3 awayFromMe = (point - cameraObject.transform.position);
        // Atan2(x, z) measures yaw from +z toward +x, as Unity's y rotation does; a target due +x
        // gives PI/2, or 90 degrees.
        goalHeading = Mathf.Atan2(awayFromMe.x, awayFromMe.z);
    }

    public void BeginLook( float x, float y)
    {
        // Saves the goals at the start of a drag so each UpdateLook applies its total delta from
        // here rather than adding to the previous call's result.
        lookStartHeading = goalHeading;
        lookStartPitch = goalPitch;
    }

    public void UpdateLook(float deltaX, float deltaY)
    {
        goalHeading = lookStartHeading + deltaX;
        // The pitch goal is clamped to the same range Update clamps the current pitch to; the
        // heading goal is not clamped.
        goalPitch = Mathf.Max(minPitch, Mathf.Min(maxPitch, lookStartPitch + deltaY));

    }

    public void EndLook(float deltaX, float deltaY)
    {
    }

    public void switchMode()
    {
        // Toggles the Camera on cameraObject between orthographic and perspective projection.
        Camera thisCamera = cameraObject.GetComponent<Camera>();
        thisCamera.orthographic = !thisCamera.orthographic;
    }
}
