/*
 * Holds a named set of texts from an XML node and hands them out in shuffled order without repeats
 * until all have been used, then reshuffles.
 */
using System.Linq;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

namespace Neighbor
{
	public class RandomTextSet
	{
		public string name;
		public List<string> texts = new List<string>();
		private int index = 0;

		public static RandomTextSet FromXmlNode(XmlNode node)
		{
			RandomTextSet rt = new RandomTextSet();
			rt.name = node.Attributes["name"].Value;
			foreach (XmlNode textNode in node.SelectNodes("text"))
			{
				rt.texts.Add(textNode.InnerText);
			}
			rt.texts = ListUtils.Shuffle(rt.texts);
			return rt;
		}

		/// <summary>
		/// Example with 3 texts: index goes 0, 1, 2. After returning the third text, it resets to 0
		/// and the list is reshuffled.
		/// </summary>
		public string Next()
		{
			string text = texts[index];
			index++;
			if (index > texts.Count - 1)
			{
				index = 0;
				texts = ListUtils.Shuffle(texts);
			}
			return text;
		}
	}
}
