/*
 * Snapshots the scene's RenderSettings in Start, then applies flat ambient lighting in ambientCol
 * at ambiantInt, with no reflections and no fog. resetLightingSettings writes the snapshot back,
 * so it must run after Start; otherwise it restores default field values, such as a null skybox.
 */
using UnityEngine;

namespace talveria {
	public class lightingSettings_gr :MonoBehaviour {
			
		public Material skybox;
		
		public Color ambientCol;
		public float ambiantInt;
		
		private Material skyboxBase;
		
		private Color ambientColBase_eq;
		private Color ambientColBase_sk;
		private Color ambientColBase_gr;
		private float ambiantIntBase;
		private float refIntBase;
		private bool basefog;
		
		private UnityEngine.Rendering.AmbientMode ambientmod;
		
		void Start () {
			skyboxBase = RenderSettings.skybox;
			
			ambientmod = RenderSettings.ambientMode; 	
			ambientColBase_eq = RenderSettings.ambientEquatorColor;
			ambientColBase_sk = RenderSettings.ambientSkyColor;
			ambientColBase_gr = RenderSettings.ambientGroundColor;
			ambiantIntBase = RenderSettings.ambientIntensity;
			refIntBase = RenderSettings.reflectionIntensity;
			basefog = RenderSettings.fog;
			
			applySettings();
		}
		
		void applySettings(){
			// Flat mode uses a single ambient colour, and all three are set so that switching
			// modes later still shows ambientCol.
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			RenderSettings.ambientEquatorColor = ambientCol;
			RenderSettings.ambientSkyColor = ambientCol;
			RenderSettings.ambientGroundColor = ambientCol;
			RenderSettings.reflectionIntensity = 0;
			RenderSettings.ambientIntensity = ambiantInt;
			RenderSettings.fog = false;
		}
		
		public void resetLightingSettings(){
			// Restores the skybox captured in Start.
			RenderSettings.skybox = skyboxBase;
			
			RenderSettings.ambientMode = ambientmod;
			RenderSettings.ambientEquatorColor = ambientColBase_eq;
			RenderSettings.ambientSkyColor = ambientColBase_sk;
			RenderSettings.ambientGroundColor = ambientColBase_gr;
			RenderSettings.ambientIntensity = ambiantIntBase;
			RenderSettings.reflectionIntensity = refIntBase;
			RenderSettings.fog = basefog;
		}
	
	}

}
