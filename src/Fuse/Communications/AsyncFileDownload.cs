using System;
using System.Threading;
using System.Net;
using System.IO;
using UnityEngine;

namespace Fuse.Communications
{
    /// <summary>
    /// Downloads a URL to a local file on a worker thread. HTTP downloads resume from a partial
    /// file and retry when they fail.
    /// </summary>
    public class AsyncFileDownload : AsyncWebRequest
    {
        //------------- VARIABLES ------------

        //ON LINE
        private const int DATASTREAM_READ_BUFFER = 102400; //100KB as per MS Recommendation of Read Chunk sizes: https://msdn.microsoft.com/en-us/library/system.io.stream.read(v=vs.110).aspx
        private const int DATASTREAM_READ_BUFFER_LOW = 32768; //Lower Chunk Size: 32KB
        /// <summary>
        /// A partial file smaller than this is thrown away and downloaded again instead of resumed.
        /// </summary>
        private const int MIN_RESUME_SIZE = 10240; //10KB, files this size or higher will call retry whenever a pause/background/home event occurs, smaller than this restarts the query.
        private const int NUM_RETRY_ATTEMPTS = 5; //5 Attempts
        private const int RETRY_ATTEMPT_DELAY = 2000; //2000 Milliseconds = 2 Seconds

        protected string downloadSavePath; //Save path for local cache
        private FileWebResponse FileResponse; //FILE response type
        private FileStream targetFileStream; //Target FileStream
        private int streamBufferSize; //download stream buffer

        public AsyncFileDownload(string url, ThreadPriority priority, StatusUpdate statusUpdateCB, bool useSmallStreamBuffer, string savePath) : base(url, priority, statusUpdateCB)
        {
            downloadSavePath = savePath;
            streamBufferSize = (useSmallStreamBuffer ? DATASTREAM_READ_BUFFER_LOW : DATASTREAM_READ_BUFFER); //Smaller Read chunk size of 32K or Recommended size of 100KB
        }

        public override bool Start(bool checkNetwork = true)
        {
            if (base.Start(checkNetwork))
            {
                StartWebRequestThread(
                    delegate ()
                    {
                        DoAsyncFileDownload(targetURL, downloadSavePath);
                    }
                    );
                return true;
            }
            return false;
        }
        //End of function Start...

        public override void Clear(bool clearData)
        {
            base.Clear(clearData);
            targetFileStream = null;
            if (clearData)
            {
                downloadSavePath = null;
            }
        }
        //End of function Clear...

        private void DoAsyncFileDownload(string url, string savePath)
        {
            // Yields the rest of the time slice so the starting thread can go on before the
            // download begins.
            Thread.Sleep(0);

            //Generate Web Request
            var webRequest = CreateWebRequest(url);
            if (webRequest == null)
            {
                End("Could not complete HttpWebRequest for url: " + url, true);
                return;
            }

            //Switch By Request type and proceed...
            long bytesDownloaded = 0; //Number of bytes downloaded....
            if (webRequest is HttpWebRequest)
            {
                while (true)
                {
                    if (webRequest != null)
                    {
                        bytesDownloaded = HandleHTTPFileDownloadRequest(url, savePath, webRequest as HttpWebRequest);
                    }
                    // Zero bytes counts as failure. Each retry waits 2 seconds and builds a fresh
                    // request, because a used HttpWebRequest can't be sent twice.
                    if (bytesDownloaded == 0 && retryCount > 0)
                    {
                        retryCount--;
                        Debug.Log("Retrying HTTPRequest for url: " + url + " ATTEMPTS LEFT: " + retryCount);
                        Thread.Sleep(RETRY_ATTEMPT_DELAY);
                        webRequest = CreateWebRequest(url);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else if (webRequest is FileWebRequest)
            {
                bytesDownloaded = HandleFileRequest(url, savePath, webRequest as FileWebRequest);
            }
            else
            {
                End("Unsupport url format for AsyncWebRequest: " + url, true);
                return;
            }

            //Completed!!! (an empty file too; every failure has already ended the request)
            if (!IsDone)
            {
                End("HTTP Download Completed of url: " + url + " to file: " + savePath + " with bytecount of: " + bytesDownloaded, false);
            }
        }
        //End of function DoAsyncFileDownload...

        private long HandleHTTPFileDownloadRequest(string url, string savePath, HttpWebRequest request)
        {
            //Configure Request
            request.Timeout = WEB_REQUEST_TIMEOUT;

            //Get Response
            HTTPResponse = GetHTTPResponse(request); //Waits for Response...
            if (HTTPResponse == null)
            {
                return 0;
            }
            Debug.Log("HTTP Request Response Status code: " + HTTPResponse.StatusCode);
            if (HTTPResponse.StatusCode != HttpStatusCode.OK)
            {
                End(HTTPResponse.StatusDescription + " for URL: " + url, true);
                return 0;
            }

            //Get Content Length (-1 when the server sends none, as with chunked encoding)
            long contentLength = HTTPResponse.ContentLength;
            long startBytes = AttemptDownloadResume(url, savePath, request, contentLength);
            // -1 means End has already run: either the file is already complete or the resume
            // failed.
            if (startBytes == -1)
            {
                return 0;
            }

            //Get Response Data Stream
            long totalBytesDownloaded = 0;
            using (Stream stream = HTTPResponse.GetResponseStream())
            {
                if (stream.CanTimeout) stream.ReadTimeout = DATASTREAM_TIMEOUT; // a stream that cannot time out takes no read timeout
                totalBytesDownloaded = ReadDataStream(url, savePath, stream, contentLength, startBytes);
            }

            //Check if file was cancelled...
            if (_cancelled)
            {
                End("HTTP Request was cancelled for url: " + url, true);
                return 0;
            }

            return totalBytesDownloaded;
        }
        //End of function HandleHTTPFileRequest...

        private long HandleFileRequest(string url, string savePath, FileWebRequest request)
        {
            FileResponse = GetFileResponse(request); //Waits for Response...
            if (FileResponse == null)
            {
                return 0;
            }
            long totalBytesDownloaded = 0;
            using (Stream stream = FileResponse.GetResponseStream())
            {
                totalBytesDownloaded = ReadDataStream(url, savePath, stream, stream.Length, 0); //Read Data...
            }

            //Check if file was cancelled...
            if (_cancelled)
            {
                End("File Request was cancelled for url: " + url, true);
                return 0;
            }

            return totalBytesDownloaded;
        }
        //End of function HandleFileRequest...

        private long AttemptDownloadResume(string url, string savePath, HttpWebRequest request, long contentLength)
        {
            long bytesAlreadyDownloaded = 0;

            //Check if similar file exists...
            FileInfo info = new FileInfo(savePath);
            // A missing file or one under 10KB starts from byte 0. For example, a 4KB leftover is
            // overwritten.
            if (!info.Exists || info.Length < MIN_RESUME_SIZE)
            {
                return 0; //No resume, download everything...
            }
            else
            {
                bytesAlreadyDownloaded = info.Length; //File Exists and big enough for consideration...
            }
            //End Check if file exists...

            //Check if file is complete here
            if (bytesAlreadyDownloaded == contentLength)
            {
                _progress = 1.0f;
                End("Complete file detected on disk already for URL: " + url, false);
                return -1;
            }

            //Get Previous Request and attempt to download via resume...
            Debug.Log("Attempting to auto-resume data for url: " + url);
            HttpWebRequest newRequest = CreateWebRequest(url) as HttpWebRequest;
            if (newRequest == null)
            {
                Debug.LogError("Failed to obtain HttpWebRequest for data resume. Will download file fully instead."); //Not a Fatal ERROR, can go on...
                return 0;
            }
            // The first full response is closed before the ranged request is sent, so only one
            // connection is held.
            Stream stream = HTTPResponse.GetResponseStream();
            if (stream != null)
            {
                stream.Dispose();
            }
            HTTPResponse.Close();

            //Re-route... the request...
            request = newRequest;

            //Configure Request
            request.Timeout = WEB_REQUEST_TIMEOUT;

            //Get remaining Response
            request.AddRange(bytesAlreadyDownloaded); //Continue from before where we left off...
            HTTPResponse = GetHTTPResponse(request);
            if (HTTPResponse == null)
            {
                Debug.LogError("Failed to obtain HttpWebResponse for data resume. FATAL ERROR.");
                return -1;
            }

            //Do we support partial content???
            if (HTTPResponse.StatusCode == HttpStatusCode.OK) //Not 206 but 200...
            {
                Debug.Log("Server does not support resuming content... restarting download from 0 bytes :(");
                return 0; //Re-start download...
            }
            else if (HTTPResponse.StatusCode != HttpStatusCode.PartialContent) //Validate Partial content returned...
            {
                Debug.LogError("Response code from a resume is not as expected... THIS SHOULDN'T EVER HAPPEN!!!");
                End(HTTPResponse.StatusDescription + " for URL: " + url, true);
                return -1;
            }

            Debug.Log("Resuming previous download of URL: " + url + " at byte: " + bytesAlreadyDownloaded + " with remaining bytes of: " + HTTPResponse.ContentLength);
            return bytesAlreadyDownloaded;
        }
        //End of function AttemptDowloadResume...

        //Download Handler
        private long ReadDataStream(string url, string savePath, Stream stream, long contentSize, long startBytes)
        {
            // Once data flows, earlier retries no longer count, so End on a later failure will
            // report completion.
            retryCount = 0; //Reset Retry Count
            Debug.Log("Started to Read Data Stream from: " + url + " of Size: " + contentSize + " bytes");
            long resultBytes = startBytes;

            //Make Folder Directory if it doesn't already exist.
            FileInfo info = new FileInfo(savePath);
            if (!info.Directory.Exists)
            {
                info.Directory.Create();
            }

            // Append only when resuming. For example, a 500KB partial file with a resumed 2MB body
            // grows to 2.5MB.
            using (targetFileStream = File.Open(savePath, (startBytes == 0 ? FileMode.Create : FileMode.Append), FileAccess.Write)) // Open file for writing...
            {
                var buffer = new byte[streamBufferSize];
                float totalBytes = contentSize;
                // Stop clears _threadRunning, which ends the loop after the current chunk. The
                // cancelled check comes afterwards in the HTTP and file handlers.
                while (_threadRunning)
                {
                    //Stream is read here...
                    int numBytesRead = ReadFromStream(buffer, stream);
                    if (numBytesRead == 0) //EOF Reached...
                    {
                        break;
                    }
                    else if (numBytesRead == -1) //Error Reading from Connection...
                    {
                        // Setting a positive retry count stops End from reporting done or setting
                        // IsDone, and it is zeroed again before the outer retry test.
                        retryCount = NUM_RETRY_ATTEMPTS;
                        End("Connection Severed to url: " + url, true);
                        return 0;
                    }

                    //Add New Data...
                    targetFileStream.Write(buffer, 0, numBytesRead);
                    resultBytes += numBytesRead;
                    // Progress is measured against the first response's Content-Length. For
                    // example, 600KB read out of 1MB gives 0.6. With no Content-Length it stays 0.
                    if (totalBytes > 0) _progress = (float)resultBytes / totalBytes;
                    if (statusCB != null)
                    {
                        statusCB(this, false); // We are not done yet...
                    }
                    Thread.Sleep(0); //Keep watching for cancellation...
                }
            } //By disposing we're flushing...

            //Done
            targetFileStream = null;
            return resultBytes;
        }
        //End of function ReadDataStream...

        private FileWebResponse GetFileResponse(FileWebRequest request)
        {
            FileWebResponse output = null;
            try
            {
                output = request.GetResponse() as FileWebResponse;
            }
            catch (Exception e)
            {
                End("FileWebResponse " + e.Message + " for url: " + request.RequestUri, true);
            }
            return output;
        }
        //End of function GetFileResponse...

        private int ReadFromStream(byte[] buffer, Stream source)
        {
            // -1 marks a read error, as opposed to 0, which marks end of stream.
            int numBytesRead = -1; //-1 Error Code... in case try sequence fails
            try
            {
                numBytesRead = source.Read(buffer, 0, buffer.Length); //Returns 0 if EOF Received
            }
            catch (Exception e)
            {
                Debug.LogError("Error reading from buffer: " + e.Message);
            }
            return numBytesRead;
        }
        //End of function ReadFromStream...

        //Dispose...
        protected override void Dispose()
        {
            // Release the file and response handles before the base class closes the HTTP
            // response.
            if (targetFileStream != null)
            {
                targetFileStream.Dispose();
                targetFileStream = null;
            }

            if (FileResponse != null)
            {
                Stream cacheDataStream = FileResponse.GetResponseStream();
                if (cacheDataStream != null)
                {
                    cacheDataStream.Dispose();
                }
                FileResponse.Close();
                FileResponse = null;
            }
            base.Dispose();
        }
        //End of function Dispose...
    }
}
