/*
 * Moves between scenes: the load tasks queued for the next transition are performed, updated
 * each frame until every one is complete and cleaned up, then the scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RenmeVia.Helpers.Loading
{
    public class TransitionManager : PersistentSingleton<TransitionManager>
    {
        private readonly List<ILoadTask> queuedTasks = new List<ILoadTask>();

        public void QueueTask(ILoadTask task)
        {
            queuedTasks.Add(task);
        }

        /// <summary>
        /// Runs the queued tasks when runTasks is set, then loads the scene. onTasksComplete is
        /// called once the tasks are done, onSceneLoaded once the load has been requested.
        /// </summary>
        public void LoadScene(string sceneName, bool runTasks, Action onTasksComplete, Action onSceneLoaded)
        {
            StartCoroutine(Transition(sceneName, runTasks, onTasksComplete, onSceneLoaded));
        }

        private IEnumerator Transition(string sceneName, bool runTasks, Action onTasksComplete, Action onSceneLoaded)
        {
            if (runTasks)
            {
                ILoadTask[] tasks = queuedTasks.ToArray();
                queuedTasks.Clear();
                foreach (ILoadTask task in tasks)
                {
                    task.Perform();
                }
                while (tasks.Any(t => !t.TaskComplete))
                {
                    foreach (ILoadTask task in tasks)
                    {
                        task.Update();
                    }
                    yield return null;
                }
                foreach (ILoadTask task in tasks)
                {
                    task.Cleanup();
                }
            }
            if (onTasksComplete != null)
            {
                onTasksComplete();
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            if (onSceneLoaded != null)
            {
                onSceneLoaded();
            }
        }
    }
}
