/*
 * Maps keyboard keys to debug actions that fire on the frame a key goes down, either in Update or
 * in LateUpdate. Awake creates both lists and preloads the Update list from the serialized
 * blocking shortcuts, each of which queues its named script on BlockingManager. AddKey and
 * AddKeyLateUpdate depend on Awake having run, and they throw if the key is already bound in
 * either list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Neighbor {
    public class DebugKey {
        public KeyCode key;
        public Action action;

        public DebugKey(KeyCode key, Action action) {
            this.key = key;
            this.action = action;
        }
    }

    [Serializable]
    public class DebugBlockingShortcut {
        public KeyCode key;
        public string blocking;
    }

    public class DebugManager : MonoBehaviour {
        public static DebugManager main;

        private List<DebugKey> keys;
        private List<DebugKey> lateKeys;
        public List<DebugBlockingShortcut> debugBlockingShortcuts;

        /// <summary>
        /// True only when running inside the Unity editor.
        /// </summary>
        public bool Debug {
            get {
                return Application.isEditor;
            }
        }

        public void AddKey(KeyCode key, Action action) {
            CheckForKey(key);
            keys.Add(new DebugKey(key, action));
        }

        public void AddKeyLateUpdate(KeyCode key, Action action) {
            CheckForKey(key);
            lateKeys.Add(new DebugKey(key, action));
        }

        void Awake() {
            // The first instance keeps main; later instances still build their own key lists.
            if(!main) {
                main = this;
            }

            keys = new List<DebugKey>();
            lateKeys = new List<DebugKey>();

            foreach(var shortcut in debugBlockingShortcuts) {
                // Copied to a local so each lambda captures its own script name.
                var blocking = shortcut.blocking;
                // Added directly to keys without CheckForKey, so a later AddKey for the same key
                // throws.
                keys.Add(new DebugKey(shortcut.key, () => BlockingManager.main.QueueScript(blocking)));
            }
        }

        void Update() {
            foreach(var key in keys) {
                if(Input.GetKeyDown(key.key)) {
                    key.action();
                }
            }
        }

        void LateUpdate() {
            foreach(var key in lateKeys) {
                if(Input.GetKeyDown(key.key)) {
                    key.action();
                }
            }
        }

        private void CheckForKey(KeyCode key) {
            // A key can hold only one action across both lists; binding it for both Update and
            // LateUpdate also throws.
            if(keys.Find(k => k.key == key) != null || lateKeys.Find(k => k.key == key) != null) {
                throw new Exception("Duplicate key code registration for: " + key);
            }
        }
    }
}
