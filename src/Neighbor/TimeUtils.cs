/*
 * Run through StartCoroutine, waits one frame, then calls the action.
 */
using System;
using System.Collections;

namespace Neighbor
{
	public static class TimeUtils
	{
		public static IEnumerator DelayOneFrame(Action action)
		{
			yield return null;
			action();
		}
	}
}
