/*
 * Keeps every registered Timer in a dictionary keyed by its name and advances them all once per
 * frame with Time.deltaTime. Timers add themselves from their constructor through AddTimer(Timer,
 * bool) and leave through RemoveTimer when disposed. The name-based methods look a timer up and
 * forward to its Start, Restart, Pause, Stop or Dispose. When the name is unknown they log a
 * warning and do nothing. Because names are the keys, two timers with the same name can't both be
 * registered.
 */
using System.Collections.Generic;
using UnityEngine;
using RenmeVia.Helpers;

/// <summary>
/// Timer manager.
/// </summary>
namespace RenmeVia.Helpers.Utilities
{
    /// <summary>
    /// Timer manager.
    /// </summary>
    public class TimerManager : PersistentSingleton<TimerManager>
    {
        private readonly Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

        /// <summary>
        /// A ValueCollection is a live view of the dictionary. Caching it once still reflects later
        /// adds and removes, without creating a new view every frame.
        /// </summary>
        private readonly Dictionary<string, Timer>.ValueCollection timerValues;

        /// <summary>
        /// A reused snapshot buffer for Update, kept as a field so no list is allocated each frame.
        /// </summary>
        private readonly List<Timer> tempTimerList = new List<Timer>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public TimerManager()
        {
            timerValues = timers.Values;
        }

        /// <summary>
        /// Gets the timer count.
        /// </summary>
        /// <value>The timer count.</value>
        public int TimerCount
        {
            get { return timers.Count; }
        }

        /// <summary>
        /// Updates the timers.
        /// </summary>
        void Update()
        {
            // Timers are copied first because a callback can add or dispose timers, and changing
            // the dictionary while enumerating its values would throw InvalidOperationException. A
            // timer removed by an earlier callback in the same frame is still in the snapshot and
            // still gets its AssessTime call.
            tempTimerList.AddRange(timerValues);

            try
            {
                for (var i = tempTimerList.Count - 1; i >= 0; i--)
                {
                    tempTimerList[i].AssessTime(Time.deltaTime);
                }
            }
            finally
            {
                // Clearing in finally leaves the buffer empty for the next frame even when a
                // callback throws.
                tempTimerList.Clear();
            }
        }
        
        /// <summary>
        /// Adds a timer.
        /// </summary>
        /// <returns>The timer.</returns>
        /// <param name="timerName">Timer name.</param>
        /// <param name="time">Time.</param>
        /// <param name="elapsedEvent">Elapsed event.</param>
        /// <param name="isRunning">If set to <c>true</c> is running.</param>
        /// <param name="timerType">Timer type.</param>
        /// <param name="overwriteIfExisting">If set to <c>true</c> overwrite if existing.</param>
        public Timer AddTimer(string timerName, float time, System.Action elapsedEvent = null, bool isRunning = false, TimerType timerType = TimerType.OnceOff, bool overwriteIfExisting = false)
        {
            // The Timer constructor registers the new timer by calling the other AddTimer
            // overload, so this overload only builds the timer and returns it.
            return new Timer(timerName, time, elapsedEvent, isRunning, timerType, overwriteIfExisting);
        }

        public void AddTimer(Timer timer, bool overwriteIfExisting)
        {
            // With overwriteIfExisting, the new timer replaces the old one under the same key and
            // the old one stops being ticked. Without it, the new timer is refused with a warning
            // and is never advanced.
            if (timers.ContainsKey(timer.TimerName))
            {
                if (overwriteIfExisting)
                    timers[timer.TimerName] = timer;
                else
                    Debug.LogWarningFormat("Cannot add existing timer = {0}", timer.TimerName);

                return;
            }

            timers.Add(timer.TimerName, timer);
        }

        /// <summary>
        /// Removes the timer.
        /// </summary>
        /// <param name="timerName">Timer name.</param>
        public void RemoveTimer(string timerName)
        {
            if (!CheckKey(timerName, "RemoveTimer"))
                return;

            timers.Remove(timerName);
        }

        /// <summary>
        /// Removes the timer if it is the one registered under its name.
        /// </summary>
        public void RemoveTimer(Timer timer)
        {
            Timer registered;
            if (timers.TryGetValue(timer.TimerName, out registered) && registered == timer)
                timers.Remove(timer.TimerName);
        }

        /// <summary>
        /// Gets the normalized progress for the chosen timer.
        /// </summary>
        /// <returns>The normalized progress.</returns>
        /// <param name="timerName">Timer name.</param>
        public float GetNormalizedProgress(string timerName)
        {
            if (!CheckKey(timerName, "GetProgress"))
                return 0f;

            return timers[timerName].NormalizedProgress;
        }

        /// <summary>
        /// Starts the chosen timer.
        /// </summary>
        /// <param name="timerName">Timer name.</param>
        public void StartTimer(string timerName)
        {
            if (!CheckKey(timerName, "StartTimer"))
                return;

            timers[timerName].Start();
        }

        /// <summary>
        /// Restart the chosen timer.
        /// </summary>
        /// <param name="timerName">Timer name.</param>
        public void RestartTimer(string timerName)
        {
            if (!CheckKey(timerName, "RestartTimer"))
                return;

            timers[timerName].Restart();
        }


        /// <summary>
        /// Pause the chosen timer.
        /// </summary>
        /// <param name="timerName">Timer name.</param>
        public void PauseTimer(string timerName)
        {
            if (!CheckKey(timerName, "PauseTimer"))
                return;

            timers[timerName].Pause();
        }

        /// <summary>
        /// Stop the chosen timer.
        /// </summary>
        /// <param name="timerName">Timer name.</param>
        public void StopTimer(string timerName)
        {
            if (!CheckKey(timerName, "StopTimer"))
                return;

            timers[timerName].Stop();
        }

        /// <summary>
        /// Dispose a timer.
        /// </summary>
        /// <param name="timerName">Timer name.</param>
        public void DisposeTimer(string timerName)
        {
            if (!CheckKey(timerName, "DisposeTimer"))
                return;

            timers[timerName].Dispose();
        }

        /// <summary>
        /// Checks the key.
        /// </summary>
        /// <returns><c>true</c>, if key was checked, <c>false</c> otherwise.</returns>
        /// <param name="timerName">Timer name.</param>
        /// <param name="action">Action.</param>
        private bool CheckKey(string timerName, string action = "")
        {
            // Shared guard for all the name-based calls. An unknown name logs both the action and
            // the name, and the caller then returns early, or returns 0 for progress.
            if (!timers.ContainsKey(timerName))
            {
                Debug.LogWarningFormat("Action = {0}. Cannot find timer = {1}", action, timerName);
                return false;
            }

            return true;
        }
    }
}
