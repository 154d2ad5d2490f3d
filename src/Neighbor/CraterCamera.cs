/*
 * Eases the camera toward a resting point taken from the midpoint between the marker's follower
 * and the dweller. That point stays put until the midpoint drifts beyond idleRadius. Tracking then
 * follows the midpoint each frame until the dweller's platform has idled for idleTimeout seconds.
 * Motion is smoothed through Maths.AccelerateTowards with the persistent finalVelocity.
 */
using UnityEngine;

namespace Neighbor {
// Camera that follows the midpoint between the dweller and the marker's follower.
public class CraterCamera : MonoBehaviour
{
	public static CraterCamera main;

	public CharacterManager dweller;
	public float acceleration;
	public float maxSpeed;
	public float orbitFactor;
	public float idleRadius;
	public float idleTimeout;
	public float maxRadius;

	[System.NonSerialized]
	public bool followDweller=true;
	[System.NonSerialized]
	public bool tracking = false;
	[System.NonSerialized]
	public Vector3 lastStand;
	[System.NonSerialized]
	public Vector3 target;
	[System.NonSerialized]
	public Vector3 final;

	protected Vector3 finalVelocity;
	protected float idleTime;

	public void Awake(){
		if(!CraterCamera.main){
			CraterCamera.main=this;
		}
	}
	
	public void Start(){
		// Snaps every position to the midpoint so the first frame starts at rest instead of
		// gliding in.
		transform.position=lastStand=target=final=GetSymbioticPosition();
	}

	public void LateUpdate(){
		if(followDweller){
			if(!tracking){
				if(Vector3.Distance(lastStand, GetSymbioticPosition())>idleRadius){
					tracking=true;
					idleTime=0;
				}
			}else{
				if(dweller.platform.idling){
					idleTime=Mathf.MoveTowards(idleTime, idleTimeout, Time.deltaTime);
				}else{
					idleTime=0;
					lastStand=GetSymbioticPosition();
				}
				
				// Exact equality works because MoveTowards stops idleTime at idleTimeout.
				if(idleTime==idleTimeout){
					lastStand=GetSymbioticPosition();
					tracking=false;
				}
			}
			target=lastStand;
		}
		final=Maths.AccelerateTowards(final, Vector3.ClampMagnitude(target,maxRadius), ref finalVelocity, acceleration, maxSpeed);
		transform.position=final;
		// Yaw follows x: x=2 with orbitFactor 10 gives 20 degrees.
		transform.localEulerAngles = new Vector3(0f, final.x*orbitFactor, 0f);
	}

	public Vector3 GetSymbioticPosition(){
		return Vector3.Lerp(Marker.main.follower.transform.position, dweller.transform.position, 0.5f);
	}
}

}
