/*
 * Once Start runs, rotates the object each frame about its local axes, using axeSpeed scaled by
 * frame time and inputSpeed.
 */
using UnityEngine;

[System.Serializable]
public class turn_LC : MonoBehaviour {

	private bool turning = false;
	private Transform myT;
	public Vector3 axeSpeed;
	private float inputSpeed = 0.1f;

	public virtual void Start(){
		myT = this.transform;
		StartTurning();
	}

	public virtual void Update(){
		if(turning) Turn();
	}

	public virtual void StartTurning(){
		turning = true;
	}

	public virtual void Turn(){
		Vector3 angles = myT.localEulerAngles;
		// Each axis is written back on its own, and the euler angles are reread between steps.
		angles.x = myT.localEulerAngles.x + axeSpeed.x * Time.deltaTime * inputSpeed;
		myT.localEulerAngles = angles;
		angles = myT.localEulerAngles;
		angles.y = myT.localEulerAngles.y + axeSpeed.y * Time.deltaTime * inputSpeed;
		myT.localEulerAngles = angles;
		angles = myT.localEulerAngles;
		angles.z = myT.localEulerAngles.z + axeSpeed.z * Time.deltaTime * inputSpeed;
		myT.localEulerAngles = angles;
	}

	public virtual void SetInputSpeed(float thisSpeed){
		// A speed smaller than 5*deltaTime falls back to 0.1, keeping the sign of the current
		// speed. At deltaTime 0.02, any |thisSpeed| below 0.1 is replaced.
		if(Mathf.Abs(thisSpeed) < 5 * Time.deltaTime){
			inputSpeed = Mathf.Sign(inputSpeed) * 0.1f;
		}else{
			inputSpeed = thisSpeed;
		}
	}

}
