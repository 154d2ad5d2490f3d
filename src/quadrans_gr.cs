/*
 * Reveals the quadrans renderers one at a time, one for each distinct id passed to display, and
 * saves progress in PlayerPrefs as a count ("nbunlocks_gr") and an '*'-joined id list
 * ("unlocks_gr"). Start hides every renderer, turns back on as many as the saved count and reloads
 * the saved ids.
 */
using UnityEngine;
using System.Collections;

public class quadrans_gr : MonoBehaviour {

	public Renderer[] quadrans;
	
	public  int unlockedNB = 0;
	private int[] alreadyUnlocked;

	void Start () 
	{
		alreadyUnlocked = new int[quadrans.Length];

		foreach (Renderer r in quadrans)
		{
			r.enabled = false;
		}

		if (PlayerPrefs.HasKey("nbunlocks_gr"))
		{
			for (int i = 0; i < PlayerPrefs.GetInt("nbunlocks_gr"); i++)
			{
				quadrans[i].enabled = true;
			}

			unlockedNB = PlayerPrefs.GetInt("nbunlocks_gr");
		}
		
		if (PlayerPrefs.HasKey("unlocks_gr"))
		{



			string[] split = PlayerPrefs.GetString("unlocks_gr").Split('*');

			// A saved "4*7*0*" splits into four parts with an empty last one; stopping at
			// alreadyUnlocked.Length (3 here) leaves that part unparsed.
			for (int i = 0; i < split.Length && i < alreadyUnlocked.Length; i++)
			{
				alreadyUnlocked[i] = int.Parse(split[i].ToString());
			}
		}
	}

	public void display (int id)
	{

		if (unlockedNB < quadrans.Length)
		{

			bool isInArray = true;
			for (int i = 0; i < unlockedNB; i++)
			{
				// Only the first unlockedNB slots are scanned, so the zeros in unfilled slots
				// never match an id of 0.
				if (alreadyUnlocked[i] == id)
				{
					isInArray = false;
					
				}
			}
			
			
			if (isInArray)
			{

				StartCoroutine(makeVisible(quadrans[unlockedNB]));
				
				
				alreadyUnlocked[unlockedNB] = id;
				
				unlockedNB++;
				
				PlayerPrefs.SetInt("nbunlocks_gr",unlockedNB);
				
				string temp = string.Empty;
				for (int i = 0; i < alreadyUnlocked.Length; i++)
				{
					temp = temp + alreadyUnlocked[i].ToString() + "*";
				}
				
				PlayerPrefs.SetString("unlocks_gr", temp);
				
			}
		}


	}


	IEnumerator makeVisible(Renderer rend)
	{
		
		
		// The parent grows by 0.02 per axis through three blinks over six 0.1 s waits, then
		// shrinks back with the renderer left on.
		rend.transform.parent.localScale += 0.02f * Vector3.one;
		
		
		yield return new WaitForSeconds(0.1f);
		
		rend.enabled = true;
		
		yield return new WaitForSeconds(0.1f);
		rend.enabled = false;
		yield return new WaitForSeconds(0.1f);
		rend.enabled = true;
		yield return new WaitForSeconds(0.1f);
		rend.enabled = false;
		yield return new WaitForSeconds(0.1f);
		rend.enabled = true;
		yield return new WaitForSeconds(0.1f);
		
		rend.transform.parent.localScale -= 0.02f * Vector3.one;
		
	}





	
}
