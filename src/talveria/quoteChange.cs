/*
 * Shows and hides a quote texture with a vertical squash. appear lifts transpObj 10 units and
 * shrinks this object's Y scale from 10 to its base over timeTrans; disappear reverses both and
 * then turns the renderer off.
 */
using UnityEngine;
using System.Collections;
using talveria;

namespace talveria
{
	public class quoteChange : MonoBehaviour {

		Material mat;
		Vector3 baseScale;
		MeshRenderer mr;
		public Transform transpObj;
		Vector3 iniObjPos;
		public float timeTrans = 0.3f;
		void Start () 
		{
			baseScale = transform.localScale;
			// This is the sharedMaterial, so the texture set in display changes every renderer
			// that uses this material.
			mat = GetComponent<MeshRenderer>().sharedMaterial;
			mr = GetComponent<MeshRenderer>();
			iniObjPos = transpObj.position;
			mr.enabled = false;
		}

		public void display (Texture2D tex)
		{
			StopAllCoroutines();
			mat.SetTexture("_MainTex", tex);
			StartCoroutine("appear");
		}

		public void hide()
		{
			// Stopping first lets hide interrupt appear, and disappear starts from whatever Y
			// scale is current.
			StopAllCoroutines();
			StartCoroutine("disappear");
		}

		IEnumerator appear()
		{
			transpObj.position = iniObjPos + Vector3.up * 10f;
			mr.enabled = true;
			
			float currentScaleY = 10f;

			float temp = Time.time;
			while (Time.time - temp < timeTrans)
			{
				transform.localScale = new Vector3(baseScale.x, Mathf.Lerp(currentScaleY, baseScale.y, (Time.time - temp)/timeTrans), baseScale.z);
				yield return null;
			}
			transform.localScale = baseScale;

		}

		IEnumerator disappear()
		{
			transpObj.position = iniObjPos;
			float currentScaleY = transform.localScale.y;

			float temp = Time.time;
			while (Time.time - temp < timeTrans)
			{
				transform.localScale = new Vector3(baseScale.x, Mathf.Lerp(currentScaleY, 10f, (Time.time - temp)/timeTrans), baseScale.z);
				yield return null;
			}
			transform.localScale = new Vector3(baseScale.x, 10f, baseScale.z);
			mr.enabled = false;
			
		}

		
	}
}
