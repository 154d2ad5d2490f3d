/*
 * Shows a debug overlay that lists the raw text of each thread's current task in a GUIText, hidden
 * at first and toggled with backslash; it runs only when DebugManager reports debug mode.
 */
using UnityEngine;

namespace Neighbor
{
public class BlockingDebug : MonoBehaviour
{

   void Start() {
      //disable

      var n = GetComponent<GUIText>();
      n.enabled = false;

      if (DebugManager.main != null && DebugManager.main.Debug) {
         enabled = true;
      } else {
         enabled = false;
      }
   }
   
   void Update() {
      if (Input.GetKeyDown(KeyCode.Backslash)) {
         var n = GetComponent<GUIText>();
         n.enabled = !n.enabled;
      }

      var g = GetComponent<GUIText>();
      if (g.enabled) {
         // The text is rebuilt each frame, and idle threads add no line.
         g.text = string.Empty;

         foreach(var t in BlockingManager.main.orderedThreads) {
            if (t.task != null)
               g.text += t.task.raw + "\n";
         }
      }
   }
}
}
