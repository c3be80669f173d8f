/*
 * Moves files and strings to and from a server over HTTP with WebClient, signing every request
 * with the server's user name and password and joining server.Url with a relative path. Each
 * transfer creates a client, hooks its progress and completion handlers, passes a new
 * CompleteChecker as the user token and awaits that checker's TaskCompletionSource. The completion
 * handlers set the task to true or false, and each progress event restarts the checker's 60-second
 * timer, which cancels the transfer if no progress arrives in time. A download given a FileInfo is
 * first checked to stay inside downloadDir.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.IO;
using System.ComponentModel;
using EvveVia.Log4net;
using System.Timers;
using System.Text;

namespace EvveVia.UpdateCore
{
    /// <summary>
    /// Holds only the server and the download root and keeps no per-transfer state; the
    /// CompleteChecker that travels as each event's UserState ties the event back to its call.
    /// </summary>
    public class WebDownloader
    {
        private ServerInfo server;
        /// <summary>
        /// Root that FileInfo downloads resolve against; IsInsideDownloadDir treats an empty value
        /// as the current directory.
        /// </summary>
        private string downloadDir = string.Empty;

        public WebDownloader(ServerInfo server, string downloadDir)
        {
            this.server = server;
            this.downloadDir = downloadDir;
        }

        /// <summary>
        /// Turns one WebClient's event-based transfer into an awaitable task and adds an inactivity
        /// timeout. Each transfer creates its own instance.
        /// </summary>
        private class CompleteChecker
        {
            /// <summary>
            /// The transfer methods await this task. It becomes true on success and false on
            /// cancellation, timeout or error.
            /// </summary>
            public TaskCompletionSource<bool> Tcs = new TaskCompletionSource<bool>();
            public Timer Timer = new Timer();
            /// <summary>
            /// The upload completion handlers fill these fields before Completed sets the task, so
            /// the awaiting method can read them once it resumes.
            /// </summary>
            public byte[] UploadResult;
            public string UploadStringResult = string.Empty;
            private bool isCompleted = false;

            public CompleteChecker(WebClient client)
            {
                // The timer fires once, 60 seconds after its last start, unless ResetTimer
                // restarts it before then.
                Timer.AutoReset = false;
                Timer.Interval = 60 * 1000;
                Timer.Elapsed += (s, e) =>
                {
                    try
                    {
                        // Cancelling makes WebClient raise its completion event with Cancelled
                        // set, and Completed turns that into a false result. The Complete call
                        // here only stops the timer.
                        client.CancelAsync();
                        Complete();
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                };

                // The countdown starts when the checker is built, just before the transfer call is
                // made.
                Timer.Start();
            }


            /// <summary>
            /// Stops and disposes the timer. Because Timer is then null, later calls from the
            /// Elapsed handler or from Completed do nothing, and the flag makes ResetTimer skip.
            /// </summary>
            public void Complete()
            {
                try
                {
                    if (Timer != null)
                    {
                        lock (Timer)
                        {
                            isCompleted = true;
                            Timer.Stop();
                            Timer.Dispose();
                        }
                        Timer = null;
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            }

            /// <summary>
            /// Each progress event calls this. Stopping and starting the timer gives the transfer
            /// another full 60 seconds without progress before it is cancelled.
            /// </summary>
            public void ResetTimer()
            {
                try
                {
                    if (!isCompleted && Timer != null)
                    {
                        lock (Timer)
                        {
                            Timer.Stop();
                            Timer.Start();

                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            }
        }

        /// <summary>
        /// Uploads the local file to server.Url + url. It returns the response body decoded as
        /// UTF-8, or the literal "ERROR" when the upload fails, is cancelled or times out.
        /// </summary>
        public async Task<string> UploadAsync(string url, string localPath)
        {
            using (var webClient = new WebClientEx())
            {
                //사용자 계정 추가
                webClient.Credentials = new NetworkCredential(server.UserName, server.UserPassword);

                webClient.UploadFileCompleted += new UploadFileCompletedEventHandler(UploadCompleted);
                webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(webClient_UploadProgressChanged);

                var checker = new CompleteChecker(webClient);

                // A null method lets WebClient use its default upload method. The checker passed
                // here comes back as UserState in every event.
                webClient.UploadFileAsync(new Uri(server.Url + url), null, localPath, checker);
                await checker.Tcs.Task;

                // Removing a newly created delegate still works, because delegates compare equal
                // by target and method.
                webClient.UploadProgressChanged -= new UploadProgressChangedEventHandler(webClient_UploadProgressChanged);
                webClient.UploadFileCompleted -= new UploadFileCompletedEventHandler(UploadCompleted);
                webClient.Dispose();

                if (checker.Tcs.Task.Result)
                {
                    return Encoding.UTF8.GetString(checker.UploadResult);
                }
                else
                {
                    return "ERROR";
                }
            }
        }

        /// <summary>
        /// Follows the same flow as UploadAsync but sends a string body. The UTF-8 client encoding
        /// is used both to send data and to decode the response.
        /// </summary>
        public async Task<string> UploadStringAsync(string url, string data)
        {
            using (var webClient = new WebClientEx())
            {
                webClient.Encoding = Encoding.UTF8;
                //사용자 계정 추가
                webClient.Credentials = new NetworkCredential(server.UserName, server.UserPassword);

                webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(webClient_UploadProgressChanged);
                webClient.UploadStringCompleted += new UploadStringCompletedEventHandler(webClient_UploadStringCompleted);
                var checker = new CompleteChecker(webClient);

                webClient.UploadStringAsync(new Uri(server.Url + url), null, data, checker);
                await checker.Tcs.Task;

                webClient.UploadProgressChanged -= new UploadProgressChangedEventHandler(webClient_UploadProgressChanged);
                webClient.UploadStringCompleted -= new UploadStringCompletedEventHandler(webClient_UploadStringCompleted);
                webClient.Dispose();

                if (checker.Tcs.Task.Result)
                {
                    return checker.UploadStringResult;
                }
                else
                {
                    return "ERROR";
                }
            }

        }

        /// <summary>
        /// Saves file.ServerPath under downloadDir. It returns false without downloading if the
        /// combined path resolves outside that directory.
        /// </summary>
        public bool DownLoad(FileInfo file, DownloadProgressChangedEventHandler progressevent = null)
        {
            string localPath = Path.Combine(downloadDir, file.ServerPath);
            if (!IsInsideDownloadDir(localPath))
            {
                return false;
            }

            return DownLoad(file.ServerPath, localPath, progressevent);
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks the prefix. For example, downloadDir
        /// "C:\dl" with ServerPath "..\x.exe" resolves to "C:\x.exe", which does not start with
        /// "C:\dl\", so the result is false.
        /// </summary>
        private bool IsInsideDownloadDir(string localPath)
        {
            try
            {
                string baseDir = Path.GetFullPath(string.IsNullOrEmpty(downloadDir) ? "." : downloadDir);
                // The trailing separator stops a sibling folder such as "C:\dl2" from passing as a
                // match for the prefix "C:\dl".
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(localPath);
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                // Any path that cannot be resolved, such as one with invalid characters, counts as
                // outside.
                ex.Log();
                return false;
            }
        }

        /// <summary>
        /// Blocks the calling thread until the download finishes. The download runs on a pool
        /// thread, so its events and continuation need no synchronization context of the blocked
        /// caller (a UI thread). Exceptions from the task surface wrapped in an AggregateException.
        /// </summary>
        public bool DownLoad(string serverPath, string localPath, DownloadProgressChangedEventHandler progressevent = null)
        {
            var task = Task.Run(() => DownLoadAsync(serverPath, localPath, progressevent));
            task.Wait();

            // This is false when the download was cancelled, timed out or reported an error.
            return task.Result;
        }

        public async Task<bool> DownLoadAsync(FileInfo file, DownloadProgressChangedEventHandler progressevent = null)
        {
            string localPath = Path.Combine(downloadDir, file.ServerPath);
            if (!IsInsideDownloadDir(localPath))
            {
                return false;
            }

            return await DownLoadAsync(file.ServerPath, localPath, progressevent);
        }

        /// <summary>
        /// Downloads server.Url + serverPath to localPath. It returns true only when WebClient
        /// reports neither cancellation nor an error. The caller's progress handler runs alongside
        /// the internal timeout handler and is detached afterwards.
        /// </summary>
        public async Task<bool> DownLoadAsync(string serverPath, string localPath, DownloadProgressChangedEventHandler progressevent = null)
        {
            using (WebClient webClient = new WebClient())
            {
                //사용자 계정 추가
                webClient.Credentials = new NetworkCredential(server.UserName, server.UserPassword);

                webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Completed);
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);

                if (progressevent != null)
                {
                    webClient.DownloadProgressChanged += progressevent;
                }

                var checker = new CompleteChecker(webClient);

                webClient.DownloadFileAsync(new Uri(server.Url + serverPath), localPath, checker);
                bool result = await checker.Tcs.Task;

                webClient.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
                webClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(Completed);
                if (progressevent != null)
                {
                    webClient.DownloadProgressChanged -= progressevent;
                }
                webClient.Dispose();

                return result;
            }
        }

        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                // UserState is the CompleteChecker passed to the async call. Each progress report
                // restarts its inactivity timeout.
                var checker = (CompleteChecker)e.UserState;
                checker.ResetTimer();

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void webClient_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            try
            {
                var checker = (CompleteChecker)e.UserState;
                checker.ResetTimer();

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// WebClient's Result property throws when the upload failed or was cancelled. Otherwise
        /// the response bytes are stored here before Completed decides the task's outcome.
        /// </summary>
        private void UploadCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            var checker = (CompleteChecker)e.UserState;
            try
            {

                checker.UploadResult = e.Result;
            }
            catch (Exception ex)
            {
                ex.Log();
                checker.Tcs.SetResult(false);
            }

            Completed(sender, e);
        }


        /// <summary>
        /// Stores the response string the same way UploadCompleted stores bytes, and then hands
        /// over to Completed.
        /// </summary>
        private void webClient_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            var checker = (CompleteChecker)e.UserState;
            try
            {
                checker.UploadStringResult = e.Result;
            }
            catch (Exception ex)
            {
                ex.Log();
                checker.Tcs.SetResult(false);
            }

            Completed(sender, e);
        }

        /// <summary>
        /// This completion handler is shared by every transfer. It stops the timer first so a late
        /// timeout cannot cancel a finished transfer. It then maps Cancelled, which the timeout
        /// also produces, and Error to false, and success to true.
        /// </summary>
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                var checker = (CompleteChecker)e.UserState;
                checker.Complete();

                try
                {
                    if (e.Cancelled == true)
                    {
                        "File Download Cancelled!!!".Log();
                        checker.Tcs.SetResult(false);
                    }
                    else if (e.Error != null)
                    {
                        e.Error.Log();

                        checker.Tcs.SetResult(false);
                    }
                    else
                    {
                        "File Download Completed!!!".Log();

                        checker.Tcs.SetResult(true);
                    }

                }
                catch (Exception ex)
                {
                    checker.Tcs.SetResult(false);
                    ex.Log();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
