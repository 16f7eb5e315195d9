using System;
using UnityEngine;
using System.Threading;
using System.Net;
using System.IO;

namespace Fuse.Communications
{
    /// <summary>
    /// Base for requests that run on their own thread. Status fields are volatile so the main
    /// thread can poll them.
    /// </summary>
    public abstract class AsyncWebRequest
    {
        /// <summary>
        /// Called from the worker thread, not the Unity main thread.
        /// </summary>
        public delegate void StatusUpdate(AsyncWebRequest request, bool isDone);

        //---------------------- VARIABLES --------------
        //START OF INTERNAL VARIABLES

        //Read-Only
        protected const int WEB_REQUEST_TIMEOUT = 5000; //5 Second timeout for webrequest connection
        protected const int DATASTREAM_TIMEOUT = 3000; //3 Second Timeout for datastream download.

        //Mutable Variables
        protected int retryCount;

        //Mutable Complex-Class objects
        protected HttpWebResponse HTTPResponse;
        protected StatusUpdate statusCB; //Callback for status updates.
        protected string targetURL;

        //Read-Only 
        protected ThreadPriority threadPriority;

        //END OF INTERNAL VARIABLES

        //START OF PUBLIC VARIABLES

        //Mutable
        protected volatile float _progress;
        protected volatile string _serverResponseText;
        protected volatile bool _threadRunning;
        protected volatile bool _cancelled;
        private volatile Thread _webRequestThread;
        private volatile bool _isDone;
        private volatile string _error;
        private volatile HttpStatusCode _statusCode;
        //END OF HIDDEN VARIABLES (Done for Thread Safety...)

        //METHODS
        public AsyncWebRequest(string url, ThreadPriority priority, StatusUpdate statusUpdateCB)
        {
            // Resets all state before the fields are set, so a new object starts out not done and
            // not cancelled.
            Clear(true);
            targetURL = url;
            threadPriority = priority;
            statusCB = statusUpdateCB;
        }

        public bool IsDone
        {
            get
            {
                return (_isDone);
            }
        }

        public bool WasCancelled
        {
            get
            {
                return (_cancelled);
            }
        }

        public bool IsThreadRunning
        {
            get
            {
                return (_threadRunning);
            }
        }

        public float Progress
        {
            get
            {
                return (_progress);
            }
        }

        public string Error
        {
            get
            {
                return (_error);
            }
        }

        public HttpStatusCode StatusCode
        {
            get
            {
                return (_statusCode);
            }
        }

        public string ResponseText
        {
            get
            {
                return (_serverResponseText);
            }
        }

        public virtual bool Start(bool checkNetwork = true)
        {
            if (checkNetwork && Application.internetReachability == NetworkReachability.NotReachable)
            {
                End("Error: Not connected to any network", true);
                return false;
            }

            return true;
        }
        //End of function Start...

        public virtual void Stop()
        {
            // Stop only sets flags. The worker sees them between reads, so it won't stop in the
            // middle of a blocking call.
            _threadRunning = false;
            _cancelled = true;
        }
        //End of function Stop...

        public virtual void Clear(bool clearData)
        {
            retryCount = 0;
            _threadRunning = false;
            _cancelled = false;
            _isDone = false;
            _progress = 0f;
            _error = null;
            _statusCode = HttpStatusCode.OK;
        }
        //End of function Clear...

        public virtual void AddHeaderInfo(string name, string value)
        {
            //Do Nothing...
        }
        //End of function AddHeaderInfo...

        protected void StartWebRequestThread(ThreadStart start)
        {
            _webRequestThread = new Thread(start);
            _webRequestThread.Priority = threadPriority;
            _threadRunning = true;
            _webRequestThread.Start();
        }
        //End of function StartWebRequestThread...

        protected WebRequest CreateWebRequest(string url)
        {
            WebRequest webRequest = null;
            try
            {
                webRequest = WebRequest.Create(url);
            }
            catch (Exception e)
            {
                Debug.LogError("Error creating WebRequest: " + e);
            }
            return webRequest;
        }
        //End of function CreateWebRequest...

        protected HttpWebResponse GetHTTPResponse(HttpWebRequest request)
        {
            HttpWebResponse httpResponse = null;
            try
            {
                httpResponse = request.GetResponse() as HttpWebResponse;
            }
            catch (Exception e)
            {
                // An error status (404, 500 ...) comes as a WebException holding the response;
                // other exceptions give no status code, so Ambiguous stands in to mean a
                // connection failure.
                HttpWebResponse errorResponse = (e is WebException) ? ((WebException)e).Response as HttpWebResponse : null;
                _statusCode = (errorResponse != null) ? errorResponse.StatusCode : HttpStatusCode.Ambiguous; //EX code for internet connection issue...
                End("HttpWebResponse " + e.Message + " for url: " + request.Address, true);
            }
            if (httpResponse != null)
            {
                _statusCode = httpResponse.StatusCode;
            }
            return httpResponse;
        }
        //End of function GetHTTPResponse...

        //NOTE: Override in order to add behaviour
        protected virtual void End(string msg, bool isError)
        {
            _error = isError ? msg : null;
            Debug.Log(msg);

            // While retries remain, End logs the message but doesn't report completion.
            if (retryCount <= 0 && statusCB != null)
            {
                statusCB(this, true); // We are done...
            }

            Dispose();
        }
        //End of function End...

        //NOTE: Override in order to add behaviour
        //Clear Data and attempt to dispose of properly.
        protected virtual void Dispose()
        {
            if (HTTPResponse != null)
            {
                Stream cacheDataStream = HTTPResponse.GetResponseStream();
                if (cacheDataStream != null)
                {
                    cacheDataStream.Dispose();
                }
                HTTPResponse.Close();
                HTTPResponse = null;
            }

            // IsDone is set only when no retries remain, so a retrying request stays not done.
            if (retryCount <= 0)
            {
                _webRequestThread = null;
                _isDone = true;
            }
        }
        //End of function Dispose...
    }
}
