/*
 * A click toggles uiT's local y. Exactly 0 becomes -66.6; any other value becomes 0.
 */
using UnityEngine;

[System.Serializable]
public class uiToggle_LC : MonoBehaviour {

	public Transform uiT;

	public virtual void OnMouseDown(){
		Vector3 position = uiT.localPosition;
		if(uiT.localPosition.y == 0) {
			position.y = -66.6f;
		}else{
			position.y = 0;
		}
		uiT.localPosition = position;
	}

}
