/*
 * Adds a prefixed idle, walk and run clip set to the Animation component as an overlay on the
 * CharacterPlatformMovement states. Each Update copies those base states' weights and normalized
 * times, scaled by this layer's weight. The weight eases toward a 0 or 1 target set by named
 * events or the Enable/Disable calls. While the weight moves between 0 and 1, the transitions
 * blend reference transforms or a material float so props fade with the animation.
 */
using UnityEngine;
using System;

namespace Neighbor
{
	public class CharacterPlatformLayer : MonoBehaviour
	{	
		/// <summary>
		/// Transform type: blends local position, scale and rotation between the disabled and
		/// enabled references. Rendering type: maps the weight into materialRange and sets
		/// materialProperty on every material of the listed renderers.
		/// </summary>
		[Serializable]
		public class Transition
		{
			public enum Type
			{
				Transform,
				Rendering
			};

			public Type 			type;

			[Header("")]
			public Transform		transform;
			public Transform		transformDisabled;
			public Transform		transformEnabled;

			[Header("")]
			public string			materialProperty;
			public Vector2			materialRange = new Vector2(0, 1);
			public Renderer[]		renderers;
		}

		public string 			prefix;

		/// <summary>
		/// Walk and run play on this layer and idle on the layer above it.
		/// </summary>
		public int				layer = 100;

		public AnimationClip	idleClip;
		public AnimationClip	walkClip;
		public AnimationClip	runClip;

		public float			blendSpeed = 1;

		public string			enableEvent = string.Empty;
		public string			disableEvent = string.Empty;

		public Transform[]		mixingTransforms;

		public Transition[]		transitions;

		[NonSerialized]
		public float			weight;

		[NonSerialized]
		public AnimationState	idleState;
		[NonSerialized]
		public AnimationState	walkState;
		[NonSerialized]
		public AnimationState 	runState;
		
		protected CharacterPlatformMovement	platform;

		protected bool			animationsInstalled;

		protected bool			applyTransitions;

		protected bool			markTransitionsForUpdate;

		protected float			weightTarget;
		protected float			weightVelocity;

		public void Awake()
		{
			platform = GetComponent<CharacterPlatformMovement>();

			// Makes the first Update apply the transitions once, even when the weight starts
			// settled at 0 or 1.
			markTransitionsForUpdate = true;
		}

		public void Start()
		{
			// Each listener is registered only when its event name is set.
			if (enableEvent.Length > 0) EventManager.AddEventListener(enableEvent, new Action(EnableLayer), false);
			if (disableEvent.Length > 0) EventManager.AddEventListener(disableEvent, new Action(DisableLayer), false);
		}

		public void OnEnable()
		{
			InstallAnimations();
		}
		
		public void OnDestroy()
		{
			UninstallAnimations();
		}

		public void EnableLayer()
		{
			weightTarget = 1;
		}
		
		public void EnableLayerImmediately()
		{
			weight = weightTarget = 1;
			weightVelocity = 0;
		}

		public void DisableLayer()
		{
			weightTarget = 0;
		}
		
		public void DisableLayerImmediately()
		{
			weight = weightTarget = 0;
			weightVelocity = 0;
		}

		public void EnableLayer(string p)
		{
			// These overloads act only when the string matches this layer's prefix, so one call
			// can target one of several layers.
			if (p == prefix) weightTarget = 1;
		}
		
		public void EnableLayerImmediately(string p)
		{
			if (p == prefix)
			{
				weight = weightTarget = 1;
				weightVelocity = 0;
			}
		}

		public void DisableLayer(string p)
		{
			if (p == prefix) weightTarget = 0;
		}
		
		public void DisableLayerImmediately(string p)
		{
			if (p == prefix)
			{
				weight = weightTarget = 0;
				weightVelocity = 0;
			}
		}

		public void Update()
		{
			weight = Maths.AccelerateTowards(weight, weightTarget, ref weightVelocity, blendSpeed);

			// set new animation weight taking into account base weight of layer
			idleState.weight = platform.idleState.weight * weight;
			walkState.weight = platform.walkState.weight * weight;
			runState.weight = platform.runState.weight * weight;

			// ensure normalized time is syncronized so when enabling and transitioning, the rhythm is consistent 
			idleState.normalizedTime = platform.idleState.normalizedTime;
			walkState.normalizedTime = platform.walkState.normalizedTime;
			runState.normalizedTime = platform.runState.normalizedTime;

			// The states are switched off while the weight is exactly 0 and back on once it rises.
			if (weight > 0 && !idleState.enabled)
				
				idleState.enabled = walkState.enabled = runState.enabled = true;

			if (weight == 0 && idleState.enabled)

				idleState.enabled = walkState.enabled = runState.enabled = false;

			// only transition when weights are changing, to allow for manual tweaking of transition offsets
			if (idleState.enabled && weight > 0 && weight < 1)

				applyTransitions = true;
						
			// Transitions run only while the weight is mid-blend, plus one forced pass. A settled
			// layer therefore leaves manual offsets alone.
			if (applyTransitions || markTransitionsForUpdate)
			{
				// update respective transitions
				foreach (Transition transition in transitions)
				{
					switch(transition.type)
					{
					case Transition.Type.Transform:
						transition.transform.localPosition = Vector3.Lerp(transition.transformDisabled.localPosition, transition.transformEnabled.localPosition, weight);
						transition.transform.localScale = Vector3.Lerp(transition.transformDisabled.localScale, transition.transformEnabled.localScale, weight);
						transition.transform.localRotation = Quaternion.Lerp(transition.transformDisabled.localRotation, transition.transformEnabled.localRotation, weight);
						break;
						
					case Transition.Type.Rendering:
						float	textureWeight = Mathf.Lerp(transition.materialRange.x, transition.materialRange.y, weight);

						foreach (Renderer r in transition.renderers)
						{
							foreach (Material m in r.materials)
							{
								m.SetFloat(transition.materialProperty, textureWeight); 
							}
						}
						break;
					}
				}
			}

			// stop synchronizing when settled
			if (weight == 0 && applyTransitions || weight == 1 && applyTransitions) applyTransitions = false;

			markTransitionsForUpdate = false;
		}

		protected void InstallAnimations()
		{
			// Runs on each enable, but clips and mixing transforms are added only on the first
			// install. Every enable refetches the states and resets their weight and speed to 0.
			if (!animationsInstalled)
			{		
				GetComponent<Animation>().AddClip(idleClip, prefix + "_Idle");
				GetComponent<Animation>().AddClip(walkClip, prefix + "_Walk");
				GetComponent<Animation>().AddClip(runClip, prefix + "_Run");
			}

			idleState = GetComponent<Animation>()[prefix + "_Idle"];
			walkState = GetComponent<Animation>()[prefix + "_Walk"];
			runState = GetComponent<Animation>()[prefix + "_Run"];

			// always enable animation states
			idleState.enabled = walkState.enabled = runState.enabled = true;

			// init to 0 weight; Platform component will increase weight and fade in
			idleState.weight = walkState.weight = runState.weight = 0;

			// start 0 speed; Platform component will increase speed and enable movement animation as required
			idleState.speed = walkState.speed = runState.speed = 0;

			// init at same layer
			walkState.layer = runState.layer = layer;

			// idle is its own layer, and will automatically blend toward in another state is active and has partial weight
			idleState.layer = layer+1;				
			
			// setup masks
			if (!animationsInstalled)
			foreach (Transform transform in mixingTransforms)
			{
				idleState.AddMixingTransform(transform);
				walkState.AddMixingTransform(transform);
				runState.AddMixingTransform(transform);
			}

			animationsInstalled = true;
		}

		protected void UninstallAnimations()
		{
			// remove clips
			if (animationsInstalled)
			{
				// Removes the clips by their prefixed names, only if they were installed.
				GetComponent<Animation>().RemoveClip(prefix + "_Idle");
				GetComponent<Animation>().RemoveClip(prefix + "_Walk");
				GetComponent<Animation>().RemoveClip(prefix + "_Run");
			}
		}
	}
}
