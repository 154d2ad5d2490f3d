/*
 * Logs a message prefixed with Time.time, printing "null" for a null message.
 */
using UnityEngine;


namespace Neighbor
{
	public class LogUtils {
		static public void WithTime(object message) {
			Debug.Log(Time.time + " -- " + (message == null? "null" : message.ToString()));
		}
	}
}
