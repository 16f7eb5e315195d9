/*
 * J24: Fuse.Communications against a small HTTP server on 127.0.0.1 that each test starts and
 * stops (LocalServer below), and against a file URL. A download reports from its own thread; the
 * tests wait for IsDone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Fuse.Communications;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Serves one body on 127.0.0.1 (a port of its own): answers "Range: bytes=N-" with 206 unless
    /// Ranges is off, cuts its first CutFirst answers after CutAt bytes, holds answers to paths
    /// starting with "held" until Release, answers paths starting with "missing" with 404, and
    /// sends chunks with no Content-Length when Chunked is on. Each answer closes its connection.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, so each test's server gets its own. Url reads
        /// the port actually bound from LocalEndpoint.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// This is the gate for answers to "held" paths. Release or Dispose sets it and nothing
        /// resets it, so once it is open every later held answer goes straight through.
        /// </summary>
        private readonly ManualResetEventSlim released = new ManualResetEventSlim(false);
        public readonly byte[] Body;
        /// <summary>
        /// Holds one entry per request, in arrival order: the path, plus " from N" when a "Range:
        /// bytes=N-" header came, even if Ranges is off. Access is guarded by locking the list
        /// itself, and Seen hands out a copy.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        /// <summary>
        /// With Ranges off, a ranged request is still logged but is answered with 200 and the whole
        /// body. Chunked replaces Content-Length with chunked framing.
        /// </summary>
        public bool Ranges = true, Chunked;
        /// <summary>
        /// CutFirst is decremented under the lock on every request, so the first CutFirst requests
        /// are cut. A cut answer still announces the full remaining length, sends only CutAt bytes
        /// and closes, which leaves the client short.
        /// </summary>
        public int CutFirst, CutAt;

        public LocalServer(int size)
        {
            Body = new byte[size];
            // Seeding with the size gives the same body for the same size on every run. A size of
            // 0 gives an empty body.
            new Random(size).NextBytes(Body);
            listener.Start();
            // Serve is started without awaiting and keeps accepting until Dispose stops the
            // listener.
            Task.Run(Serve);
        }

        public string Url(string path) { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/" + path; }

        public string[] Seen { get { lock (Requests) return Requests.ToArray(); } }

        public void Release() { released.Set(); }

        /// <summary>
        /// When the listener is stopped, the pending accept throws and the loop returns. Each
        /// connection is answered on its own task, so a held answer does not block later requests.
        /// </summary>
        private async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() =>
                {
                    // Only IOException is caught here. Any other exception faults the discarded
                    // task.
                    try { Answer(client); }
                    catch (IOException) { } // the client went away (a cancelled download)
                });
            }
        }

        private void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                // The request is read one byte at a time, each byte taken as a character, until
                // the blank line that ends the headers. A connection closed before that gets no
                // answer.
                var head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n"))
                {
                    int b = stream.ReadByte();
                    if (b < 0) return;
                    head.Append((char)b);
                }
                // For a request line "GET /pet.bin HTTP/1.1", this gives "pet.bin".
                string path = head.ToString().Split(' ')[1].TrimStart('/');
                // This captures the start offset N of a Range header. The header name is matched
                // case-insensitively.
                Match range = Regex.Match(head.ToString(), @"Range: bytes=(\d+)-", RegexOptions.IgnoreCase);
                bool cut;
                lock (Requests)
                {
                    Requests.Add(path + (range.Success ? " from " + range.Groups[1].Value : ""));
                    // The post-decrement tests the old value, so with CutFirst = 1 only the first
                    // request is cut, and the counter then goes negative.
                    cut = CutFirst-- > 0;
                }
                // A held answer waits for Release for at most 10 seconds, then answers anyway.
                if (path.StartsWith("held")) released.Wait(10000);
                // With a 200000-byte body and "Range: bytes=20000-", from is 20000. With Ranges
                // off, no header, or "bytes=0-", from is 0 and the answer is a plain 200.
                int from = range.Success && Ranges ? int.Parse(range.Groups[1].Value) : 0;
                string status = path.StartsWith("missing") ? "404 Not Found" : from > 0 ? "206 Partial Content" : "200 OK";
                // Content-Length counts the bytes from the offset on, and Content-Range runs from
                // the offset to the last byte. For the example above these are 180000 and "bytes
                // 20000-199999/200000".
                string headers = "HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\n" + (Chunked ? "Transfer-Encoding: chunked" : "Content-Length: " + (Body.Length - from)) +
                    (from > 0 ? "\r\nContent-Range: bytes " + from + "-" + (Body.Length - 1) + "/" + Body.Length : "") + "\r\nConnection: close\r\n\r\n";
                byte[] h = Encoding.ASCII.GetBytes(headers);
                stream.Write(h, 0, h.Length);
                // A cut answer sends CutAt bytes counted from the offset, whatever length it
                // announced.
                int count = cut ? CutAt : Body.Length - from;
                // A 404 answer is headers only, because the body loop below never runs.
                if (status.StartsWith("404")) count = 0;
                // The body goes out in slices of at most 8192 bytes. In chunked mode each slice is
                // framed as its hex length, CRLF, the bytes, CRLF. For 100000 bytes that is twelve
                // "2000" chunks (98304 bytes) and one of 1696.
                for (int at = from; at < from + count; at += 8192)
                {
                    int length = Math.Min(8192, from + count - at);
                    if (Chunked) stream.Write(Encoding.ASCII.GetBytes(length.ToString("x") + "\r\n"));
                    stream.Write(Body, at, length);
                    if (Chunked) stream.Write(Encoding.ASCII.GetBytes("\r\n"));
                }
                // The zero-length chunk marks the end of a chunked body.
                if (Chunked) stream.Write(Encoding.ASCII.GetBytes("0\r\n\r\n"));
                stream.Flush();
            }
        }

        public void Dispose()
        {
            // Opening the gate first lets any held answer finish instead of waiting out its
            // timeout. Stopping the listener then ends the accept loop.
            released.Set();
            listener.Stop();
        }
    }

    public class DownloadsLibraryTests
    {
        /// <summary>What the status callback reported: progress of each unfinished step, and how
        /// often it reported done.</summary>
        private sealed class Report
        {
            public readonly List<float> Progress = new List<float>();
            public int Done;

            /// <summary>
            /// This matches the StatusUpdate callback. The lock is there because the download calls
            /// this from its own thread.
            /// </summary>
            public void Status(AsyncWebRequest request, bool isDone)
            {
                lock (this)
                {
                    if (isDone) Done++;
                    else Progress.Add(request.Progress);
                }
            }
        }

        private static AsyncFileDownload Download(string url, string file, Report report)
        {
            return Download(url, file, report.Status);
        }

        /// <summary>
        /// Both overloads build the download with normal thread priority and the same fixed
        /// boolean. Tests that must act inside the callback pass a lambda here directly.
        /// </summary>
        private static AsyncFileDownload Download(string url, string file, AsyncWebRequest.StatusUpdate status)
        {
            return new AsyncFileDownload(url, ThreadPriority.Normal, status, false, file);
        }

        private static void WaitDone(AsyncWebRequest request)
        {
            // IsDone is polled every 10 ms for up to 30 seconds before the assert, so a download
            // that never finishes fails the test instead of hanging it.
            var clock = Stopwatch.StartNew();
            while (!request.IsDone && clock.Elapsed < TimeSpan.FromSeconds(30)) Thread.Sleep(10);
            Assert.True(request.IsDone, "the request never finished");
        }

        [Fact]
        public void DownloadsAFileWithProgressAndCompletion()
        {
            using (var s = new Session())
            using (var server = new LocalServer(300000))
            {
                // The test never creates the "downloads" folder, so the file appearing there shows
                // that the download creates it.
                string file = Path.Combine(s.Data, "downloads", "pet.bin");
                var report = new Report();
                var download = Download(server.Url("pet.bin"), file, report);
                Assert.True(download.Start());
                WaitDone(download);

                Assert.Null(download.Error);
                Assert.Equal(HttpStatusCode.OK, download.StatusCode);
                Assert.Equal(server.Body, File.ReadAllBytes(file));
                Assert.Equal(1, report.Done);
                Assert.True(report.Progress.Count >= 1);
                // Comparing the list with a sorted copy checks that progress never went down. The
                // last report must be exactly 1.
                Assert.Equal(report.Progress.OrderBy(p => p), report.Progress);
                Assert.Equal(1f, report.Progress.Last());
                // A fresh download with nothing on disk makes exactly one plain request and no
                // ranged one.
                Assert.Equal(new[] { "pet.bin" }, server.Seen);
            }
        }

        [Fact]
        public void PartialFileIsResumedOnlyWhenBigEnoughAndACompleteOneIsKept()
        {
            using (var s = new Session())
            using (var server = new LocalServer(200000))
            {
                // 20000 bytes on disk: a ranged request fetches the rest.
                string big = Path.Combine(s.Data, "big.bin");
                // These are the body's first 20000 bytes, so the leftover is a true prefix of the
                // file.
                File.WriteAllBytes(big, server.Body.Take(20000).ToArray());
                var report = new Report();
                var download = Download(server.Url("big.bin"), big, report);
                download.Start();
                WaitDone(download);
                Assert.Equal(server.Body, File.ReadAllBytes(big));
                // The download first makes a plain request, then a second one ranged from the
                // 20000 bytes already on disk.
                Assert.Equal(new[] { "big.bin", "big.bin from 20000" }, server.Seen);
                // 20000 of 200000 bytes is 0.1, so the first report must already count the bytes
                // on disk and some more.
                Assert.True(report.Progress.First() > 0.1f);

                // A 4000-byte leftover is below the minimum: downloaded again from the start.
                string small = Path.Combine(s.Data, "small.bin");
                // The file holds bytes of 7 rather than a body prefix, so the content check passes
                // only if they were replaced, not extended.
                File.WriteAllBytes(small, Enumerable.Repeat((byte)7, 4000).ToArray());
                download = Download(server.Url("small.bin"), small, new Report());
                download.Start();
                WaitDone(download);
                Assert.Equal(server.Body, File.ReadAllBytes(small));
                Assert.DoesNotContain("small.bin from 4000", server.Seen);

                // The whole file already there: done at once, nothing written.
                report = new Report();
                download = Download(server.Url("big.bin"), big, report);
                download.Start();
                WaitDone(download);
                Assert.Null(download.Error);
                Assert.Equal(1f, download.Progress);
                Assert.Equal(1, report.Done);
                // The complete-file case adds just one more plain request for big.bin (the first
                // case made the other one), and the file stays as it was.
                Assert.Equal(2, server.Seen.Count(r => r == "big.bin"));
                Assert.Equal(server.Body, File.ReadAllBytes(big));
            }
        }

        [Fact]
        public void ServerWithoutRangesGetsTheWholeFileAgain()
        {
            using (var s = new Session())
            using (var server = new LocalServer(200000) { Ranges = false })
            {
                string file = Path.Combine(s.Data, "pet.bin");
                // A 30000-byte prefix is already on disk.
                File.WriteAllBytes(file, server.Body.Take(30000).ToArray());
                var download = Download(server.Url("pet.bin"), file, new Report());
                download.Start();
                WaitDone(download);
                Assert.Null(download.Error);
                // The range is asked for but ignored. Since the file must equal the body, the full
                // 200 answer has to replace the prefix rather than follow it.
                Assert.Equal(new[] { "pet.bin", "pet.bin from 30000" }, server.Seen);
                Assert.Equal(server.Body, File.ReadAllBytes(file));
            }
        }

        [Fact]
        public void ChunkedAnswerWithoutLengthIsDownloaded()
        {
            using (var s = new Session())
            using (var server = new LocalServer(100000) { Chunked = true })
            {
                // This answer carries no Content-Length, so the download must read on until the
                // terminating chunk.
                string file = Path.Combine(s.Data, "pet.bin");
                var report = new Report();
                var download = Download(server.Url("pet.bin"), file, report);
                download.Start();
                WaitDone(download);

                Assert.Null(download.Error);
                Assert.Equal(1, report.Done);
                Assert.Equal(server.Body, File.ReadAllBytes(file));
            }
        }

        [Fact]
        public void EmptyFilesCompleteOverHttpAndFromAFile()
        {
            using (var s = new Session())
            using (var server = new LocalServer(0))
            {
                string source = Path.Combine(s.Data, "empty.bin");
                File.WriteAllBytes(source, new byte[0]);
                // Empty content is fetched twice: over HTTP from a zero-size body, then through a
                // file URL. Each pass writes copy.bin and deletes it, so the next pass starts with
                // no file in place.
                foreach (string url in new[] { server.Url("empty.bin"), new Uri(source).AbsoluteUri })
                {
                    string file = Path.Combine(s.Data, "copy.bin");
                    var report = new Report();
                    var download = Download(url, file, report);
                    download.Start();
                    WaitDone(download);

                    Assert.Null(download.Error);
                    Assert.Equal(1, report.Done);
                    Assert.Empty(File.ReadAllBytes(file));
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void ErrorStatusIsReportedAsTheServerSentIt()
        {
            using (var s = new Session())
            using (var server = new LocalServer(1000))
            {
                var report = new Report();
                // The "missing" prefix makes the server answer 404 with no body bytes.
                var download = Download(server.Url("missing.bin"), Path.Combine(s.Data, "missing.bin"), report);
                download.Start();
                WaitDone(download);

                // The download must still finish and report done once, with the server's status
                // code and an error set.
                Assert.Equal(HttpStatusCode.NotFound, download.StatusCode);
                Assert.NotNull(download.Error);
                Assert.Equal(1, report.Done);
            }
        }

        [Fact]
        public void SeveredConnectionIsRetriedAndResumed()
        {
            using (var s = new Session())
            using (var server = new LocalServer(200000) { CutFirst = 1, CutAt = 50000 })
            {
                // The first answer announces 200000 bytes but closes after 50000. The expected log
                // is that cut request, a plain retry, then a request ranged from 50000, and the
                // file ends up whole.
                string file = Path.Combine(s.Data, "pet.bin");
                var report = new Report();
                var download = Download(server.Url("pet.bin"), file, report);
                download.Start();
                WaitDone(download);

                Assert.Null(download.Error);
                Assert.Equal(1, report.Done);
                Assert.Equal(new[] { "pet.bin", "pet.bin", "pet.bin from 50000" }, server.Seen);
                Assert.Equal(server.Body, File.ReadAllBytes(file));
            }
        }

        [Fact]
        public void StopCancelsAndKeepsThePartialFile()
        {
            using (var s = new Session())
            using (var server = new LocalServer(400000))
            {
                string file = Path.Combine(s.Data, "pet.bin");
                var report = new Report();
                // The callback stops the download at its first progress report. That records
                // exactly one progress value, and the done report then comes from the
                // cancellation.
                var download = Download(server.Url("pet.bin"), file, (r, done) => { report.Status(r, done); if (!done) r.Stop(); });
                download.Start();
                WaitDone(download);

                Assert.True(download.WasCancelled);
                Assert.Contains("cancelled", download.Error);
                Assert.Equal(1, report.Done);
                Assert.Single(report.Progress);
                // The file is left in place, holding some bytes but not all of them.
                Assert.InRange(new FileInfo(file).Length, 1, server.Body.Length - 1);
            }
        }

        [Fact]
        public void FileUrlIsCopied()
        {
            using (var s = new Session())
            {
                string source = Path.Combine(s.Data, "source.bin");
                // The bytes 0 to 255 repeat, so any misplaced byte shows in the comparison.
                byte[] body = Enumerable.Range(0, 50000).Select(i => (byte)i).ToArray();
                File.WriteAllBytes(source, body);
                // The "copy" folder does not exist beforehand.
                string target = Path.Combine(s.Data, "copy", "target.bin");
                var report = new Report();
                var download = Download(new Uri(source).AbsoluteUri, target, report);
                download.Start();
                WaitDone(download);

                Assert.Null(download.Error);
                Assert.Equal(body, File.ReadAllBytes(target));
                Assert.Equal(1f, download.Progress);
                Assert.Equal(1, report.Done);

                // A quick copy's worker must not start reading before it is marked running
                // (it used to, now and then, and then never finished).
                for (int i = 0; i < 100; i++)
                {
                    // Each pass copies over the same target, and WaitDone fails the test if any
                    // single pass never finishes.
                    download = Download(new Uri(source).AbsoluteUri, target, new Report());
                    download.Start();
                    WaitDone(download);
                }
            }
        }

        [Fact]
        public void StoppingAFileCopyReportsItCancelled()
        {
            using (var s = new Session())
            {
                string source = Path.Combine(s.Data, "source.bin");
                File.WriteAllBytes(source, new byte[400000]);
                // The callback stops the copy at its first progress report. The test expects that
                // to count as a cancellation with a matching error text.
                var download = Download(new Uri(source).AbsoluteUri, Path.Combine(s.Data, "target.bin"), (r, done) => { if (!done) r.Stop(); });
                download.Start();
                WaitDone(download);

                Assert.True(download.WasCancelled);
                Assert.Contains("cancelled", download.Error);
            }
        }

        [Fact]
        public void QueueStartsOneRequestAtATimeAndNothingOffline()
        {
            using (var s = new Session())
            using (var server = new LocalServer(50000))
            {
                var queue = new WebRequestQueue();
                // The first download asks for a held path, so its answer waits until Release while
                // its request is in flight.
                var first = Download(server.Url("held.bin"), Path.Combine(s.Data, "a.bin"), new Report());
                var second = Download(server.Url("b.bin"), Path.Combine(s.Data, "b.bin"), new Report());
                // The second download is queued at the end and the first is put in front of it, so
                // the first starts first even though it was added later.
                queue.AddEnd(second);
                queue.AddFront(first);
                queue.Update();
                var clock = Stopwatch.StartNew();
                while (server.Seen.Length == 0 && clock.ElapsedMilliseconds < 5000) Thread.Sleep(10);
                queue.Update();
                queue.Update();
                Assert.Equal(new[] { "held.bin" }, server.Seen);
                Assert.False(second.IsThreadRunning);

                // Releasing lets the first download finish, and one more Update must then start
                // the second.
                server.Release();
                WaitDone(first);
                queue.Update();
                WaitDone(second);
                Assert.Equal(new[] { "held.bin", "b.bin" }, server.Seen);
                Assert.Equal(server.Body, File.ReadAllBytes(Path.Combine(s.Data, "b.bin")));
            }
            using (var s = new Session("--offline"))
            {
                var report = new Report();
                // No server listens at this URL. In an offline session Start must refuse at once,
                // mark the request done, report done once and give a "Not connected" error.
                var download = Download("http://127.0.0.1/none.bin", Path.Combine(s.Data, "none.bin"), report);
                Assert.False(download.Start());
                Assert.True(download.IsDone);
                Assert.Equal(1, report.Done);
                Assert.Contains("Not connected", download.Error);
            }
        }
    }
}
