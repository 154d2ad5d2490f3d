/*
 * Shows a sphere name as a ring of letters. firstLetter holds the first character, and each later
 * character is a clone under the same parent, turned letterAngle degrees per position. SetName
 * picks the name, shifted by one when landing inward, and passes the landing direction to turnS.
 * An index below -1 yields an empty name, which destroys the listed clones and blanks the first
 * letter.
 */
using UnityEngine;
using System.Collections;

using UnityScript.Lang;

[System.Serializable]
public class sphereName_LC : MonoBehaviour {

	public string[]  sphereNames;
	public turn_LC turnS;
	public GameObject firstLetter;
	private Array otherLetters;
	private float letterAngle;

	public sphereName_LC (){
		otherLetters = new Array();
		letterAngle = 10f;
	}
	public virtual void  SetName (  int sphereIndex,   int landingDirection  ){
		string sName = string.Empty;
		
		if (sphereIndex >= -1) {
			// Landing inward shows the next name, which matches the increment in
			// sphereDisplay_LC.SetSky.
			if (landingDirection < 0) sphereIndex++;
			sName = sphereNames[sphereIndex];
		}
		
		turnS.SetInputSpeed(landingDirection);
		
		SetNameRound(sName);
	}

	public virtual void  SetNameRound (  string sName  ){
		if (sName == string.Empty) { // taking off: no present instance of name
			GameObject letter;
			// Each stored entry is coerced back to a GameObject before it is destroyed.
			IEnumerator iterator = UnityRuntimeServices.GetEnumerator(otherLetters);
			while (iterator.MoveNext()) {
				object item = iterator.Current;
				letter = ( item is GameObject ) ? (GameObject)item : (GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(GameObject));
				Destroy(letter);
				UnityRuntimeServices.Update(iterator, letter);
			}
			firstLetter.GetComponentInChildren<TextMesh>().text = string.Empty;
		} else { // building a new name
				 //clear old
			firstLetter.GetComponentInChildren<TextMesh>().text = sName[0].ToString();
			otherLetters.Clear();
			GameObject newLetter = null;
			for (int i = 1; i < sName.Length; i++) {
				newLetter = Object.Instantiate(firstLetter);
				newLetter.transform.parent = firstLetter.transform.parent;
				newLetter.transform.localPosition = Vector3.zero;
				newLetter.transform.localScale = Vector3.one;
				// Letter i sits i*10 degrees round from the first, so a six-letter name spans 0 to
				// 50 degrees.
				newLetter.transform.localEulerAngles = new Vector3(0, 0, i * letterAngle);
				newLetter.GetComponentInChildren<TextMesh>().text = sName[i].ToString();
				otherLetters.Add(newLetter);
			}
		}
	}
}
