/*
 * A label and the action to run when that option is chosen.
 */
using System;
using UnityEngine;

namespace Neighbor
{
	public class OptionEntry
	{
		public string text;
		public Action action;
	}
}
