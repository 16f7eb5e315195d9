/*
 * Runs queued AsyncWebRequest objects one at a time. Update is polled by the owner and starts the
 * head of the list only when there is no current request or the current one reports IsDone. The
 * list holds only waiting requests: the running one is taken out and kept in currentRequest, so
 * Remove and the Move methods never touch it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fuse.Communications
{
    public class WebRequestQueue
    {
        //Private Variables
        private AsyncWebRequest currentRequest;
        private List<AsyncWebRequest> queue = new List<AsyncWebRequest>();

        public void AddEnd(AsyncWebRequest request)
        {
            queue.Add(request);
        }
        //End of function AddEnd...

        public void AddFront(AsyncWebRequest request)
        {
            if (queue.Count == 0)
            {
                queue.Add(request);
            }
            else
            {
                queue.Insert(0, request);
            }
        }
        //End of function AddFront...

        public void MoveToEnd(AsyncWebRequest request)
        {
            // Reordering needs at least two waiting entries, and a request that is not in the list
            // is left out rather than added.
            if (queue.Count > 1 && Remove(request))
            {
                AddEnd(request);
            }
        }
        //End of function MoveToEnd...

        public void MoveToFront(AsyncWebRequest request)
        {
            if (queue.Count > 1 && Remove(request))
            {
                AddFront(request);
            }
        }
        //End of function MoveToFront...

        public bool Remove(AsyncWebRequest request)
        {
            // The Contains check lets the caller know whether anything was removed; List.Remove
            // drops only the first match, so a request queued twice keeps its second copy.
            if (queue.Contains(request))
            {
                queue.Remove(request);
                return true;
            }
            return false;
        }
        //End of function Remove...

        public void Update()
        {
            //Check if current request is done...
            if (currentRequest == null || currentRequest.IsDone)
            {
                if (queue.Count > 0)
                {
                    currentRequest = queue[0];
                    queue.Remove(currentRequest);
                    // Start(true) checks network reachability. When that fails, End marks the
                    // request done, because retryCount is still 0, so the next Update moves on to
                    // the following entry.
                    currentRequest.Start(true);
                    Debug.Log("---Starting New Queued Web Request... remaining: " + queue.Count);
                }
                else
                {
                    currentRequest = null; //Relax and wait for more work...
                }
            }
        }
    }
}
