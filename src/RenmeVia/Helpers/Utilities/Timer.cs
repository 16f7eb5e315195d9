/*
 * A named countdown that does not tick on its own. The constructor registers it with the
 * TimerManager singleton, whose Update calls AssessTime with the frame delta. Once the accumulated
 * time reaches the duration, the elapsed callback fires. Depending on TimerType, the timer then
 * stops and unregisters, stops and rewinds, or rewinds and keeps going. Start, Restart, Stop and
 * Pause only change the running flag and the accumulated time, while Dispose removes the timer
 * from the manager by its name.
 */
using System;
using UnityEngine;

/// <summary>
/// Timer.
/// </summary>
namespace RenmeVia.Helpers.Utilities
{
    /// <summary>
    /// Timer.
    /// </summary>
    public class Timer
    {
        private string timerName;

        /// <summary>
        /// Duration in seconds, compared against summed frame deltas. The constructor keeps it
        /// above zero, so NormalizedProgress never divides by zero.
        /// </summary>
        private float time;
        private float currentTime;
        private bool isRunning;
        private Action elapsedEvent;
        private TimerType timerType;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenmeVia.Helpers.Utilities.Timer"/> class.
        /// </summary>
        /// <param name="timerName">Timer name.</param>
        /// <param name="time">Time.</param>
        /// <param name="elapsedEvent">Elapsed event.</param>
        /// <param name="isRunning">If set to <c>true</c> is running.</param>
        /// <param name="timerType">Timer type.</param>
        /// <param name="overwriteIfExisting">If set to <c>true</c> overwrite if existing.</param>
        public Timer(string timerName, float time, Action elapsedEvent = null, bool isRunning = false, TimerType timerType = TimerType.OnceOff, bool overwriteIfExisting = false)
        {
            this.timerName = timerName;
            this.time = time;

            // Zero or negative durations become 0.1 s.
            if (time <= 0f)
                this.time = 0.1f;

            this.isRunning = isRunning;
            this.timerType = timerType;

            currentTime = 0f;
            // Combining with a null callback leaves the field null, and FireEvent checks for that.
            this.elapsedEvent += elapsedEvent;

            // Without a manager the timer is still built but never registered, so nothing ever
            // calls AssessTime on it.
            if (!TimerManager.InstanceExists)
            {
                Debug.LogError("NO TIMER MANAGER FOUND!!!");
                return;
            }

            TimerManager.Instance.AddTimer(this, overwriteIfExisting);
        }

        /// <summary>
        /// Gets the name of the timer.
        /// </summary>
        /// <value>The name of the timer.</value>
        public string TimerName
        {
            get { return timerName; }
        }

        /// <summary>
        /// Gets the normalized progress.
        /// </summary>
        /// <value>The normalized progress.</value>
        public float NormalizedProgress
        {
            // For example, time 0.5 with currentTime 0.2 gives 0.4. The clamp holds the value at 1
            // when a frame overshoots the duration.
            get { return Mathf.Clamp(currentTime / time, 0f, 1f); }
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            if (!TimerManager.InstanceExists)
            {
                Debug.LogError("NO TIMER MANAGER FOUND!!!");
                return;
            }

            // Removes this timer only, not a newer one registered under the same name.
            TimerManager.Instance.RemoveTimer(this);
        }

        /// <summary>
        /// Assesses the time.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        public void AssessTime(float deltaTime)
        {
            if (!isRunning)
                return;

            currentTime += deltaTime;

            // On reaching the duration the overshoot is dropped, not carried over. With time 1 and
            // 1.03 accumulated, a repeating timer restarts at 0, not at 0.03.
            if (currentTime >= time)
            {
                switch (timerType)
                {
                    // Fires while still registered, then removes itself from the manager. The
                    // manager's snapshot in Update is what lets this removal happen in the middle
                    // of its loop.
                    case TimerType.OnceOff:
                        isRunning = false;
                        FireEvent();
                        Dispose();
                        break;
                    // Stops and rewinds but stays registered, so Start can run it again.
                    // CameraFlash reuses its two timers this way.
                    case TimerType.OneShot:
                        isRunning = false;
                        currentTime = 0f;
                        FireEvent();
                        break;
                    // Any other type stays running and fires each time the duration elapses.
                    default:
                        currentTime = 0f;
                        FireEvent();
                        break;
                }
            }
        }

        /// <summary>
        /// Start the current timer event or stop current running timer and start again.
        /// </summary>
        public void Start()
        {
            // A running timer is left as it is; only a stopped or paused one is rewound to zero
            // and run. Restart is the way to rewind a running timer.
            if (isRunning)
            {
                Debug.LogFormat("Running timer already = {0}", timerName);
                return;
            }

            currentTime = 0f;
            isRunning = true;
        }

        /// <summary>
        /// Restart the current timer event.
        /// </summary>
        public void Restart()
        {
            // Rewinds without touching the running flag, so a paused timer stays paused.
            currentTime = 0f;
        }

        /// <summary>
        /// Stop current timer event.
        /// </summary>
        public void Stop()
        {
            currentTime = 0f;
            isRunning = false;
        }

        /// <summary>
        /// Pause current timer event.
        /// </summary>
        public void Pause()
        {
            // Keeps currentTime, so NormalizedProgress still reports the paused point. A later
            // Start begins again from zero.
            isRunning = false;
        }

        /// <summary>
        /// Fires the event.
        /// </summary>
        private void FireEvent()
        {
            if (elapsedEvent != null)
                elapsedEvent();
        }
    }
}
