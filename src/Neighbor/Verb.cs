/*
 * Represents a choice read from XML: display text, effects to run and requirements that gate it,
 * and turns lists of them into menu option entries. FromXmlNode sorts each child node into an
 * effect or, failing that, a requirement. CanHappen needs every requirement to pass, and Happen
 * runs the effects in list order against an optional thing.
 */
using System.Collections.Generic;
using System.Xml;
using System.Linq;

using UnityEngine;

namespace Neighbor
{
    public class Verb
    {
        public string text;

        public List<Effect> effects = new List<Effect>();

        public List<Requirement> requirements = new List<Requirement>();

        public static Verb FromXmlNode(XmlNode node)
        {
            var verb = new Verb();
            // A node without a text attribute makes this line throw.
            verb.text = node.Attributes["text"].Value;

            foreach (XmlNode child in node.ChildNodes)
            {
                // Effects are tried first, so a child both parsers accept becomes an effect; a
                // child neither accepts is dropped.
                var effect = Effect.FromXmlNode(child);
                if (effect != null)
                {
                    verb.effects.Add(effect);
                    continue;
                }

                var require = Requirement.FromXmlNode(child);
                if (require != null)
                {
                    verb.requirements.Add(require);
                    continue;
                }
            }

            return verb;
        }

        public bool CanHappen(ThingInTheWorld tw = null)
        {
            // An empty requirement list passes.
            return requirements.All(r => r.Pass(tw));
        }

        public void Happen(ThingInTheWorld tw = null)
        {
            foreach (Effect effect in effects)
            {
                effect.Do(tw);
            }
        }
    
        public static List<OptionEntry> VerbsToOptions(List<Verb> verbs, ThingInTheWorld tw = null, bool shuffle = true)
        {
            List<OptionEntry> options = new List<OptionEntry>();

            for (int verbIndex = 0; verbIndex < verbs.Count; verbIndex++)
            {
                Verb v = verbs[verbIndex];

                // Skips verbs that cannot happen and those whose text matches an option already
                // added, so the first passing verb for each text wins.
                if (!v.CanHappen(tw) || options.Any(oe => oe.text == v.text))
                {
                    continue;
                }

                options.Add(new OptionEntry()
                {
                    text = v.text,

                    action = delegate()
                    {
                        // v is declared inside the loop, so each option's action calls its own
                        // verb with the tw given here.
                        v.Happen(tw);
                    }
                });
            }

            if (shuffle)
            {
                options = ListUtils.Shuffle(options);
            }

            return options;
        }
    }
}
