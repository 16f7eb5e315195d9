/*
 * Contract with a write-only MonoBehaviour GameObj, a StartCoroutine that takes a game-data
 * dictionary, and FlushQueue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cytera.DMOAnalytics.Framework
{
    public interface IDMONetworkRequest
    {
        MonoBehaviour GameObj { set; }

        void StartCoroutine(Dictionary<string, object> GameData);

        void FlushQueue();
    }
}
