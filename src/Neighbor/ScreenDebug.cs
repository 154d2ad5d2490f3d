/*
 * Shows a debug readout of ScreenManager's element and trigger counts on a GUIText, toggled with
 * backslash. The text starts hidden, and the component only stays enabled when DebugManager
 * reports debug mode.
 */
using UnityEngine;

namespace Neighbor
{
    public class ScreenDebug : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<GUIText>().enabled = false;

            if (DebugManager.main != null && DebugManager.main.Debug)
            {
                // A disabled component gets no Update, so the backslash toggle only works in debug
                // mode.
                enabled = true;
            }
            else
            {
                enabled = false;
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Backslash))
            {
                GetComponent<GUIText>().enabled = !GetComponent<GUIText>().enabled;
            }

            if (GetComponent<GUIText>().enabled)
            {
                // Each group reads active/registered:rebuilds, E for elements and T for triggers;
                // these calls can themselves rebuild a dirty cache and bump the rebuild count.
                GetComponent<GUIText>().text = string.Format("E: {0}/{1}:{2} T: {3}/{4}:{5}",
                                                             ScreenManager.main.GetActiveElements().Length,
                                                             ScreenManager.main.elements.Count,
                                                             ScreenManager.main.debugElementUpdates,
                                                             ScreenManager.main.GetActiveTriggers().Length,
                                                             ScreenManager.main.triggers.Count,
                                                             ScreenManager.main.debugTriggerUpdates);
            }
        }
    }
}
