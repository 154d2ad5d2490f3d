/*
 * A sub-scene state in an object state machine. Entering or exiting first calls
 * ISubSceneEnterHandler or ISubSceneExitHandler on this object's components, then the base state
 * logic. An ending, chosen by index, by name or passed directly, switches the parent ObjectFSM to
 * its target state after a delay. It then fires the target's matching start event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace FenvaLix {
	public class SubSceneState : ObjectFSMState {
		[System.Serializable]
		public class SceneStart {
			public SubSceneState fromState;
			public UnityEvent onEnterState;	
			public string name = "default";
		}
		[System.Serializable]	
		public class SceneEnd {
			public SubSceneState toState;
			public float delay;
			public int maxCount;
			internal int currentCount;
			public string name = "default";
			public bool enabled = true;
		}

		public List<SceneStart> starts = new List<SceneStart>();
		public List<SceneEnd> endings = new List<SceneEnd>(new SceneEnd[1]);

		static ExecuteEvents.EventFunction<ISubSceneEnterHandler> onEnterState = delegate (ISubSceneEnterHandler obj, BaseEventData data)
		{
			obj.OnEnterState();
		};
		
		static ExecuteEvents.EventFunction<ISubSceneExitHandler> onExitState = delegate (ISubSceneExitHandler obj, BaseEventData data)
		{
			obj.OnExitState();
		};
		
		public override void OnEnterState () {
			ExecuteEvents.Execute<ISubSceneEnterHandler>(this.gameObject, null, onEnterState);
			
			base.OnEnterState();
		}
		
		public override void OnExitState () {
			ExecuteEvents.Execute<ISubSceneExitHandler>(this.gameObject, null, onExitState);
			
			base.OnExitState();
		}

		public SceneStart GetStartEvent (SubSceneState fromState, string eventName) {
			for (int i = 0; i < starts.Count; i++) {
				// A start matches when its name equals the ending's name or is empty, and its
				// fromState is the state being left; the first match in list order wins.
				if (starts[i].name == eventName || starts[i].name == string.Empty) {
					if (starts[i].fromState == fromState) {
						return starts[i];
					}
				}
			}
			return null;
		}

		public void End () {
			if (endings.Count == 0) {
				throw new UnityException($"No Ending found");
			}
			
			End(endings[0]);
		}
		public void End (string endName) {
			SceneEnd ending = null;
			for (int i = 0; i < endings.Count; i++) {
				// Only the first ending with the given name is used.
				if (endName == endings[i].name) {
					ending = endings[i];
					break;
				}
			}

			if (ending == null) {
				throw new UnityException($"Ending '{endName}' not found");
			}
			
			End(ending);
		}

		public void End (SceneEnd endDef) {
			if (!endDef.enabled) {
				return;
			}

			// A maxCount of 0 or less means no limit; with maxCount 2, the third call returns
			// without effect and without counting.
			if (endDef.maxCount > 0 && endDef.currentCount + 1 > endDef.maxCount) {
				return;
			}
			
			endDef.currentCount++;
			
			// The start event is looked up before the state switch and invoked after SetState
			// returns.
			this.DelayedAction(endDef.delay, () => { 
				SceneStart start = null;
				
				if (endDef.toState) {
					start = endDef.toState.GetStartEvent(this, endDef.name);
				}

				if (endDef.toState) {
					GetComponentInParent<ObjectFSM>().SetState<SubSceneState>(endDef.toState, null);
				}

				if (start != null) {
					start.onEnterState.Invoke();
				}
			});
		}
	}
}
