/*
 * Runs a subscene as one coroutine in which each step waits for the Schalter's switch count to
 * change. Entering the state hides the title, credits and switch objects, then reveals the cord
 * handle after a sound. Later switches toggle the title, alternate switch objects with credits,
 * play three break sounds and finally drop the cord and handle before ending the SubSceneState.
 * InputManager.ReleaseAll is called after every counted switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using VerletPhysics;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace FenvaLix
{
    public class SceneSwitch : MonoBehaviour, IEventSystemHandler, ISubSceneEnterHandler, ISubSceneExitHandler
    {
        public List<GameObject> switchObjects;
        public GameObject title;
        public List<GameObject> titleCredits;
        public Schalter schalter;
        public SoundDefinition breakSoundFall;
        public SoundDefinition breakSound;
        public CordHandle handle;

        public void OnEnterState()
        {
            StartCoroutine(Progress());
        }

        public void OnExitState()
        {
            
        }
        
        IEnumerator Progress()
        {
            for(int i=0;i< titleCredits.Count; i++)
                titleCredits[i].SetActive(false);
            for(int i=0;i< switchObjects.Count; i++)
                switchObjects[i].SetActive(false);
            title.SetActive(false);
            
            handle.SetHidden(true);

            yield return new WaitForSeconds(2);
            // StartRoundSound must sit on this same GameObject.
            GetComponent<StartRoundSound>().Play();
            yield return new WaitForSeconds(1);
            handle.SetHidden(false);


            // The first switch shows the title, the second hides it, and the third starts the
            // object and credit loop.
            yield return new WaitForSwitch(schalter);
            InputManager.instance.ReleaseAll();
            title.SetActive(true);

            yield return new WaitForSwitch(schalter);
            InputManager.instance.ReleaseAll();
            title.SetActive(false);

            yield return new WaitForSwitch(schalter);
            InputManager.instance.ReleaseAll();
            
            // objectProgress starts at -1 so the first pass shows only a credit. For example, with
            // two objects and two credits: pass one shows credit 0; pass two shows object 0 and
            // credit 1; pass three shows object 1, then breaks because all credits are used.
            int objectProgress = -1;
            int titleProgress = 0;

            // If there are fewer objects than credits, the loop ends when objectProgress reaches
            // the object count, and the remaining credits are never shown.
            while (objectProgress < switchObjects.Count)
            {
                if(objectProgress >= 0)
                    switchObjects[objectProgress].SetActive(true);
                Table.instance.alpha = 1;
                yield return new WaitForSwitch(schalter);
                InputManager.instance.ReleaseAll();
                Table.instance.alpha = 0;
                
                if (titleProgress == titleCredits.Count)
                    break;
                titleCredits[titleProgress].SetActive(true);
                yield return new WaitForSwitch(schalter);
                InputManager.instance.ReleaseAll();
                titleCredits[titleProgress].SetActive(false);
                
                titleProgress++;
                objectProgress++;
            }

            // Three more switches each play only the break sound.
            var brokenProgress = 0;
            while (brokenProgress < 3)
            {
                yield return new WaitForSwitch(schalter);
                breakSound.Play(gameObject, 1, 1);
                brokenProgress++;
                InputManager.instance.ReleaseAll();
            }
            
            yield return new WaitForSwitch(schalter);
            // The final switch unfixes both cord starts so they fall. The handle's cord gets a
            // push of (2,-5), and the handle body and every VerletBody in that cord share the 0.4
            // gravity scale.
            schalter.cord.cordStart.GetComponent<VerletBody>().isPositionFixed = false;
            breakSoundFall.Play(gameObject, 1, 1);
            handle.cord.cordStart.GetComponent<VerletBody>().velocity = new Vector2(2, -5);
            handle.body.gravityScale = 0.4f;
            var vb = handle.cord.GetComponentsInChildren<VerletBody>();
            for (var i = 0; i < vb.Length; i++)
                vb[i].gravityScale = handle.body.gravityScale;
            
            // The subscene waits for input to be released, then waits two more seconds before
            // ending.
            yield return new WaitWhile(()=>InputManager.IsPressed);
            
            yield return new WaitForSeconds(2);
            GetComponentInParent<SubSceneState>().End();
        }
    }

    /// <summary>
    /// Keeps the coroutine suspended until the Schalter's switchCount differs from its value when
    /// this instruction was created. Any change counts, not only an increase.
    /// </summary>
    public class WaitForSwitch : CustomYieldInstruction
    {
        int startSwitchCount;
        Schalter schalter;
		public WaitForSwitch(Schalter schalter)
		{
		    this.schalter = schalter;
			startSwitchCount = schalter.switchCount;
		}
		public override bool keepWaiting
		{
			get
			{
				return schalter.switchCount == startSwitchCount;
			}
		}
	}

}
