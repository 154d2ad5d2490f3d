/*
 * Runs the day-night cycle. A fractional time advances each frame by a planet speed that
 * accelerates toward an awake or asleep target, and everything else is derived from it. Each
 * Update turns the orbit and azimuth, moves and recolours the skylight between moon and sun, and
 * scales ambient light by twilight. It then picks the day or night shadow camera and publishes its
 * projection, direction, bias and map as shader globals. OnShadowsChanged rebuilds the shadow
 * texture at the quality GraphicsManager selects. Crossing a whole hour since initialTime notifies
 * the clock, the things and event listeners.
 */
using UnityEngine;
using System;

namespace Neighbor {
public class CraterEnvironment : MonoBehaviour {
	public static CraterEnvironment main;

	public bool pause;
	/// <summary>
	/// Speed is in thousandths of a day per second: speed 1 is a full day in 1000 seconds, and 25
	/// is a day in 40 seconds.
	/// </summary>
	public float awakePlanetSpeed = 1;
	public float asleepPlanetSpeed = 25;
	public bool debugFastForward;
	public float debugFastSpeed = 5;
	/// <summary>
	/// A negative value disables the override; any value of 0 or more pins time every frame.
	/// </summary>
	public float debugTime = -1;

	public float initialTime;
	[NonSerialized]
	public float planetSpeed, planetSpeedTarget;
	protected float planetSpeedVelocity;
	public float planetSpeedAcceleration = 1;
	[NonSerialized]
	public float planetDeltaTime;
	[NonSerialized]
	public float time;
	public Transform origin;
	public Transform orbit;
	public Transform azimuth;
	public Vector2 azimuthRange;
	
	[Header("Light")]
	public Light skylight;
	public Vector2 sunIntensity;
	public Vector2 moonIntensity;
	public Vector2 sunBiasScale;
	public Vector2 moonBiasScale;
	public float sunRange;
	public float moonRange;
	public Color sunLow;
	public Color sunHigh;
	public Color moonLow;
	public Color moonHigh;
	public Color ambientDay;
	public Color ambientNight;
	public Transform sunPosition;
	public Transform moonPosition;
	public float ambientIntensity;
	public float twilightRange;

	[Header("Shadow")]
	public Transform shadowRoll;
	public Transform cameraOrigin;
	public Texture shadowMap;
	public Texture shadowMapNone;
	public RenderTexture shadowMapRender;
	public Camera shadowCameraDay;
	public Camera shadowCameraNight;
	public float shadowFocus;
	public float shadowBias;
	public float shadowBias8;
	public float shadowBias16;
	public bool overrideShadowBias;
	public float customShadowBias;

	public enum TimeOfDay {
		Day,
		Night,
		Twilight
	}

	/// <summary>
	/// Day covers normalizedTime up to 0.2 and above 0.79, night covers 0.26 to 0.7, and the gaps
	/// between are twilight. A shared boundary such as 0.2 resolves to the earlier branch.
	/// </summary>
	public TimeOfDay timeOfDay {
		get {
			if (normalizedTime <= 0.2f) {
				return TimeOfDay.Day;
			} else if (normalizedTime >= 0.2f && normalizedTime <= 0.26f) {
				return TimeOfDay.Twilight;
			} else if (normalizedTime >= 0.26f && normalizedTime <= 0.7f) {
				return TimeOfDay.Night;
			} else if (normalizedTime >= 0.7f && normalizedTime <= 0.79f) {
				return TimeOfDay.Twilight;
			} else {
				return TimeOfDay.Day;
			}
		}
	}

	public Shader depthShader;
	public bool lockShadowUpVector;
	
	public float normalizedTime {
		get {
			return Mathf.Repeat(time, 1);
		}
	}

	public int hoursElapsed {
		get {
			// Whole hours since initialTime, e.g. time 0.3 with initialTime 0.25 gives floor(1.2)
			// = 1.
			return Mathf.FloorToInt((time - initialTime) * 24);
		}
	}
	/// <summary>
	/// Starts at 0, the value hoursElapsed has at initialTime.
	/// </summary>
	private int lastHoursElapsed;
	
	void Awake() {
		main = this;
		planetSpeed = planetSpeedTarget = awakePlanetSpeed;
		time = initialTime;
	}
	
	public void Start() {
		// An empty tag makes both shadow cameras render every object with depthShader.
		shadowCameraDay.SetReplacementShader(depthShader, string.Empty);
		shadowCameraNight.SetReplacementShader(depthShader, string.Empty);
		shadowCameraNight.depthTextureMode = shadowCameraDay.depthTextureMode = DepthTextureMode.Depth;
		EventManager.AddEventListener("shadows-changed", OnShadowsChanged);
		OnShadowsChanged();
	}

	public void Update() {
		// Update planet speed
		planetSpeed = Maths.AccelerateTowards(planetSpeed, planetSpeedTarget, 
			ref planetSpeedVelocity, planetSpeedAcceleration);

		// Pacing
		if (Input.GetKeyDown(KeyCode.Space) && DebugManager.main.Debug) {
			debugFastForward = !debugFastForward;
		}
		// Pause stops time completely; otherwise debug fast-forward overrides the accelerated
		// planet speed.
		planetDeltaTime = Time.deltaTime * (
			GameStateManager.main.Paused ? 0 :
			debugFastForward ? debugFastSpeed : planetSpeed) * 0.001f;
		time += planetDeltaTime;
		
		// For testing
		if (debugTime >= 0) {
			// Applied after the advance, so a pinned debug time always wins.
			time = debugTime;
		}

		// Derived quantities
		float day = Mathf.Cos(time * Mathf.PI * 2) * 0.5f + 0.5f;
		// Abs makes orientation 1 whenever the orbit's up axis is vertical, pointing either way,
		// and 0 when it is horizontal.
		float orientation = Mathf.Abs(Vector3.Dot(orbit.up, Vector3.up));
		// Clamp day-night curve length
		float dayNightCrossFader = Lerp.Linear(0, 1, day, 0.48f, 0.04f);
		// Cap twilight
		float twilight = Lerp.EaseInOut(0, 1, 
		                                1 - Mathf.Abs(Mathf.Repeat(time * 2, 1) - 0.5f) * 2, 
		                                1 - twilightRange, twilightRange);
		
		// Physical movement
		orbit.localEulerAngles = new Vector3(0, 0, time * 360);
		azimuth.localEulerAngles = new Vector3(Mathf.Lerp(azimuthRange.x, azimuthRange.y, orientation), 0, 0);
		
		// Update skylight
		if (dayNightCrossFader <= 0.5f) {
			skylight.transform.position = moonPosition.position;
		} else {
			skylight.transform.position = sunPosition.position;
		}
		skylight.range = Mathf.Lerp(moonRange, sunRange, dayNightCrossFader);
		// Moon colour moves toward moonHigh as day falls, and sun colour toward sunHigh as day
		// rises.
		skylight.color = Color.Lerp(Color.Lerp(moonLow, moonHigh, 1 - day), 
		                            Color.Lerp(sunLow, sunHigh, day), dayNightCrossFader);
		skylight.intensity = Mathf.Lerp(
			Lerp.EaseInOut(moonIntensity.x, moonIntensity.y, 1 - day, 
			               moonBiasScale.x, moonBiasScale.y), 
			Lerp.EaseInOut(sunIntensity.x, sunIntensity.y, day, 
			               sunBiasScale.x, sunBiasScale.y),
			dayNightCrossFader);
		// Skylight twilight steepener
		skylight.intensity *= Mathf.Lerp(0.01f, 1, 1 - twilight);
		
		// Update other lights
		RenderSettings.ambientIntensity = ambientIntensity * twilight;
		
		// Shadows
		origin.position = new Vector3(Mathf.Lerp(0, cameraOrigin.position.x, orientation), 
		                              cameraOrigin.position.y,
		                              Mathf.Max(0, cameraOrigin.position.z));
		shadowRoll.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(45, 0, orientation));

		// Churn render layers
		shadowCameraDay.enabled = shadowCameraNight.enabled = false;
		// Only the camera chosen by day above or below 0.5 stays enabled this frame.
		Camera cameraShadowCaster = day > 0.5f ? shadowCameraDay : shadowCameraNight;		
		cameraShadowCaster.enabled = true;

		// The render texture is attached only while shadowMap is the rendered map; with
		// shadowMapNone nothing is assigned.
		if (shadowMap == shadowMapRender) {
			cameraShadowCaster.targetTexture = shadowMapRender;
		}

		if (overrideShadowBias) {
			shadowBias = customShadowBias;
		}
		if (lockShadowUpVector) {
			cameraShadowCaster.transform.LookAt(origin.position);
		}
		
		// An identity scaleOffset leaves the published projection exactly projection times view.
		Matrix4x4 scaleOffset = Matrix4x4.identity;
		Matrix4x4 viewMat = cameraShadowCaster.worldToCameraMatrix;
		// Converts the camera projection to the GPU's convention before shaders receive it.
		Matrix4x4 projMat = GL.GetGPUProjectionMatrix(cameraShadowCaster.projectionMatrix, false);
		
		// Send shadow data to shader globals
		Shader.SetGlobalFloat("_Twilight", twilight);
		Shader.SetGlobalFloat("_DayNight", Lerp.EaseInOut(1, 0, 1 - day, moonBiasScale.x, moonBiasScale.y));
		Shader.SetGlobalColor("_Ambient", Color.Lerp(ambientNight, ambientDay, Lerp.EaseInOut(0, 1, day, 0.4f, 0.2f)));
		Shader.SetGlobalTexture("_ShadowMap", shadowMap);
		Shader.SetGlobalMatrix("_ShadowProjection", projMat * viewMat * scaleOffset);
		Shader.SetGlobalVector("_ShadowDirection", new Vector4(cameraShadowCaster.transform.forward.x, cameraShadowCaster.transform.forward.y, cameraShadowCaster.transform.forward.z, 1));
		Shader.SetGlobalFloat("_ShadowBias", shadowBias);
		Shader.SetGlobalFloat ("_ShadowFocus", shadowFocus);

		// Update clock
		if (hoursElapsed != lastHoursElapsed) {
			lastHoursElapsed = hoursElapsed;
			TheExperienceOfTime.main.UpdateTotalHours();
			AllTheThings.main.GlobalResponse("time-passes");
			AllTheThings.main.counters["days-elapsed"] = Mathf.FloorToInt(hoursElapsed / 24);
			EventManager.TriggerEvent("time-passes");
		}
	}
	
	public void AsleepSpeed() {
		// Only the target changes; planetSpeed reaches it gradually in Update.
		planetSpeedTarget = asleepPlanetSpeed;
	}
	
	public void AwakeSpeed() {
		planetSpeedTarget = awakePlanetSpeed;
	}
	
	public void OnShadowsChanged() {
		// Both cameras are detached before the old texture is released and destroyed.
		shadowCameraDay.targetTexture = null;
		shadowCameraNight.targetTexture = null;
		if (shadowMapRender != null) {
			shadowMapRender.Release();
			Destroy(shadowMapRender);
		}
		
		// 8 variants use ARGB32 and shadowBias8, 16 variants use RGHalf and shadowBias16. Coarse,
		// Medium and Fine give 1024, 2048 and 4096 square textures with a 16-bit depth buffer.
		// None deactivates both cameras and falls back to shadowMapNone.
		switch (GraphicsManager.main.shadows) {
		case GraphicsManager.Shadows.None:
			shadowCameraDay.gameObject.SetActive(false);
			shadowCameraNight.gameObject.SetActive(false);
			shadowMap = shadowMapNone;
			break;
		case GraphicsManager.Shadows.Coarse8:
			shadowMapRender = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
			shadowBias = shadowBias8;
			break;
		case GraphicsManager.Shadows.Medium8:
			shadowMapRender = new RenderTexture(2048, 2048, 16, RenderTextureFormat.ARGB32);
			shadowBias = shadowBias8;
			break;
		case GraphicsManager.Shadows.Fine8:
			shadowMapRender = new RenderTexture(4096, 4096, 16, RenderTextureFormat.ARGB32);
			shadowBias = shadowBias8;
			break;
		case GraphicsManager.Shadows.Coarse16:
			shadowMapRender = new RenderTexture(1024, 1024, 16, RenderTextureFormat.RGHalf);
			shadowBias = shadowBias16;
			break;
		case GraphicsManager.Shadows.Medium16:
			shadowMapRender = new RenderTexture(2048, 2048, 16, RenderTextureFormat.RGHalf);
			shadowBias = shadowBias16;
			break;
		case GraphicsManager.Shadows.Fine16:
			shadowMapRender = new RenderTexture(4096, 4096, 16, RenderTextureFormat.RGHalf);
			shadowBias = shadowBias16;
			break;
		}

		// Every level except None attaches the new texture to both cameras and activates them;
		// Update then enables only one of them.
		if (GraphicsManager.main.shadows != GraphicsManager.Shadows.None) {
			shadowCameraDay.targetTexture = shadowMapRender;
			shadowCameraNight.targetTexture = shadowMapRender;
			shadowCameraDay.gameObject.SetActive(true);
			shadowCameraNight.gameObject.SetActive(true);
			shadowMap = shadowMapRender;
		}
	}

	public void SkipAFewHours() {
		// Figure out a random skip time
		float hours = UnityEngine.Random.Range(2f, 6f);
		time += hours / 24;
	}
}

}
