/*
 * Shows the frame rate and either gyroscope attitude or accelerometer values in UI text. Start
 * decides once which sensor to show. Frames and time are summed until m_refreshTime passes, and
 * the rate is then frames divided by time; for example, 30 frames over 0.5 s gives 60.
 */
using UnityEngine;
using UnityEngine.UI;

namespace talveria {
	public class debugTracker : MonoBehaviour {
		
		public Text gyroTest;
		public Text gyroAngle;

		public Text fps;
		public float m_refreshTime = 0.5f;
		private int    m_frameCounter = 0;
		private float  m_timeCounter = 0.0f;
		private float  m_lastFramerate = 0.0f;
		
		bool gyro = true;

		void Start () {
		
			Input.gyro.enabled = SystemInfo.supportsGyroscope;
			if (Input.gyro.enabled) {
				gyroTest.text = "gyroscope detected";	
			}else{
				gyroTest.text = "no gyroscope detected, using acceleration";
				gyroAngle.text = "???";
				gyro = false;
			}
		}
		
		void Update() {
				if( m_timeCounter < m_refreshTime ){
					m_timeCounter += Time.deltaTime;
					m_frameCounter++;
				}else{
					//This code will break if you set your m_refreshTime to 0, which makes no sense.
					m_lastFramerate = (float)m_frameCounter/m_timeCounter;
					m_frameCounter = 0;
					m_timeCounter = 0.0f;
					fps.text = "fps: "+m_lastFramerate;
				}
			if (gyro) {
				// The Euler angles are rebuilt from the attitude quaternion every frame.
				gyroAngle.text = "euler rotation: " + Input.gyro.attitude.eulerAngles.x + " - " + Input.gyro.attitude.eulerAngles.y + " - " + Input.gyro.attitude.eulerAngles.z;
			}else{
				gyroAngle.text = "acceleration: " + Input.acceleration.x + " - " + Input.acceleration.y + " - " + Input.acceleration.z;
			}
		}
		
	}
}
