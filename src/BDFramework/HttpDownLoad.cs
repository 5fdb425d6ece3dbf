/*
 * Streams one URL into a file on a background thread. The thread writes progress and reads isStop,
 * the two fields shared with the caller. Close only sets isStop, which the copy loop checks before
 * each read. The callback runs on the download thread, not the caller's, and only after a full
 * copy.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;

namespace BDFramework
{
    /// <summary>
    /// 线程下载: downloads a file on its own thread; progress reaches exactly 1 when done, then the callback runs.
    /// </summary>
    public class HttpDownLoad
    {
        public float progress { get; private set; }
        private bool isStop;

        public void DownLoad(string url, string savePath, string fileName, Action callBack, System.Threading.ThreadPriority threadPriority)
        {
            // Cleared on each call, so a Close that came before this call does not cancel this
            // download.
            isStop = false;
            Thread thread = new Thread(() =>
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    using (HttpResponseMessage response = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).Result)
                    {
                        response.EnsureSuccessStatusCode();
                        // Without a Content-Length, total is 0 and progress stays put until the
                        // end. With 20000 bytes read in full 8192-byte chunks, it goes 0.4096,
                        // 0.8192, then 1.
                        long total = response.Content.Headers.ContentLength ?? 0;
                        long done = 0;
                        using (Stream input = response.Content.ReadAsStream())
                        using (FileStream output = File.Create(Path.Combine(savePath, fileName)))
                        {
                            byte[] buffer = new byte[8192];
                            int count;
                            while (!isStop && (count = input.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                output.Write(buffer, 0, count);
                                done += count;
                                if (total > 0)
                                {
                                    progress = Math.Min(1f, (float)done / total);
                                }
                            }
                        }
                    }
                    // A stopped copy leaves the partial file in place, runs no callback and keeps
                    // progress at its last value.
                    if (!isStop)
                    {
                        progress = 1;
                        callBack();
                    }
                }
                catch (Exception e)
                {
                    // Any failure is only logged, whether a non-success status, an IO error or an
                    // exception thrown by the callback itself.
                    Debug.LogError("下载失败:" + e.Message);
                }
            });
            // A background thread does not keep the process alive once the main thread ends.
            thread.IsBackground = true;
            thread.Priority = threadPriority;
            thread.Start();
        }

        public void Close()
        {
            isStop = true;
        }
    }
}
