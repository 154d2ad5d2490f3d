/*
 * Keeps the circle's rotation matched to trackRotation and shows it at full tint alpha only on
 * frames when SetAlpha was called. Update consumes the visible flag each frame, and wasVisible
 * makes the alpha-0 write happen once after calls stop.
 */
using UnityEngine;

namespace talveria {
	public class dotcircle : MonoBehaviour {
	
		public Transform trackRotation;
		Material mat;
		Color baseCol;
		bool visible;
		bool wasVisible = true;
	
		void Start () {
			mat = GetComponent<MeshRenderer>().material;
			// Only the tint's alpha changes later; its RGB stays as read here.
			baseCol = mat.GetColor("_TintColor");
		}
	
		void Update () {
			transform.rotation = trackRotation.rotation;
		
			if(visible){
				mat.SetColor("_TintColor", new Color(baseCol.r,baseCol.g,baseCol.b,1));
				wasVisible = true;
				visible = false;
			}else if(wasVisible){
				wasVisible = false;
				mat.SetColor("_TintColor", new Color(baseCol.r,baseCol.g,baseCol.b,0));
			}
		}
	
		public void SetAlpha(){
			visible = true;
		}
	}
}
