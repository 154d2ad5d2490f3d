/*
 * Defines the data types for scripted blocking and a thread that runs queued tasks one at a time.
 * Update advances the current task and clears it once completed, then dispatches tasks from the
 * front of the queue until one stays running. Interrupt stops the current task and drops the
 * queue. Logging goes through BlockingManager.main.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Neighbor
{
public class BlockingPlacement {
   public Vector3 position;
   public Quaternion rotation;
   public BlockingPlacement(Vector3 p, Quaternion r) {
      position = p;
      rotation = r;
   }
}

public class BlockingFunction {
   public string name;
   public List<string> args;
   public List<string> body;
}

public class BlockingThread {
   public string name;
   public bool paused;
   public List<BlockingTask> queue;
   public BlockingTask task;

   public BlockingThread(string name) {
      this.name = name;
      queue = new List<BlockingTask>();
   }

   public void Update() {
      // While paused, the thread neither advances its current task nor dispatches new ones.
      if (!paused) {
         if (task != null) {
            task.Update();

            if (task.completed) {
               BlockingManager.main.Log("completed: " + task.raw, true);

               task = null;
            }
         }

         // A task that completes inside Start is cleared at once, so several instant tasks can run
         // in one frame.
         while (task == null && queue.Count > 0) {
            task = queue[0];
            queue.RemoveAt(0);

            task.Start();

            BlockingManager.main.Log("dispatched: " + task.raw, true);

            if (task.completed) {
               BlockingManager.main.Log("completed: " + task.raw, true);

               task = null;
            }
         }
      }
   }

   public void Interrupt() {
      if (task != null) {
         task.Interrupt();
         BlockingManager.main.Log("interrupted: " + task.raw, true);

         task = null;
      } else {
         BlockingManager.main.Log("interrupted: " + name, true);
      }

      // Queued tasks are discarded, not resumed, after an interrupt.
      queue.Clear();
   }

   public bool isEmpty {
      get {
         return task == null && queue.Count == 0;
      }
   }
}
}
