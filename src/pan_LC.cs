/*
 * Scrolls its renderer's main texture offset every frame by panSpeedV times inputSpeed;
 * SetInputSpeed can replace inputSpeed unless noInputEffect is set.
 */
using UnityEngine;

[System.Serializable]
public class pan_LC : MonoBehaviour {

	private bool panning;
	private Renderer myR;
	public Vector2 panSpeedV;
	public bool noInputEffect;
	private float inputSpeed;

	public pan_LC (){
		inputSpeed = .1f;
	}

	public virtual void Start () {
		myR = GetComponent<Renderer> ();
		StartPanning ();

	}

	public virtual void Update () {
		if ( panning) Pan ();
	}

	public virtual void StartPanning (){
		panning = true;
	}

	public virtual void Pan () {
		myR.material.mainTextureOffset += panSpeedV * Time.deltaTime * inputSpeed;
	}

	public virtual void SetInputSpeed ( float thisSpeed )
	{
		if (noInputEffect) return;

		// Speeds under 5*deltaTime snap back to 0.1 with the previous sign, so small inputs leave
		// a slow drift in the last direction.
		if (Mathf.Abs(thisSpeed) < 5f * Time.deltaTime)  inputSpeed = Mathf.Sign(inputSpeed) * .1f;
		else inputSpeed = thisSpeed;
	}
}
