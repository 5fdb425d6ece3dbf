/*
 * Downloads a queue of relative file names from a base URL into a folder under
 * Application.persistentDataPath, one name per pass, as a coroutine. Overall and per-file
 * progress, and any interruption, are published through the shared "BDFrameLife" data service. On
 * an interruption the unfinished name goes back to the end of the queue and the loop stops. The
 * same queue object is handed over in a DownAssestClass so the download can be started again. The
 * completion callback runs when the last name is saved or skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace BDFramework
{
   public class DownAssestBundleClass
    {
         public  IEnumerator DownAssestBundle(string url,string path,string jsonName, Queue<string> Queuename,Action action)
         {
            DataListenerService dataService = DataListenerServer.Create("BDFrameLife");
            // The total is taken before any dequeue so progress reads done/total: with 5 names,
            // after the first Dequeue 4 remain and the text shows 1/5.
            var count = Queuename.Count;
            while (Queuename.Count>0)
            {
                // This is checked before dequeuing, so losing the connection leaves the remaining
                // names in the queue in their order.
                if(Application.internetReachability == NetworkReachability.NotReachable)
                {
                    dataService.SetData(LocalMessage.LoadAssetBundleDuanWang, new DownAssestClass() { jsonname = jsonName, path = path, url = url, Queuename = Queuename }, true);
                    break;
                }

                var name = Queuename.Dequeue();
                // Names that resolve outside the target folder, such as "../x", are dropped rather
                // than requeued.
                if (!IsInsideFolder(path, name))
                {
                    Debug.Log("skip asset outside download folder: " + name);
                    // Without this call, a skipped last name would end the loop and the callback
                    // would never run.
                    if (Queuename.Count == 0)
                    {
                        action();
                    }
                    continue;
                }
                UnityWebRequest uwr = UnityWebRequest.Get(url+ name);
         
                uwr.SendWebRequest();

                if (uwr.isNetworkError || uwr.isHttpError)
                {
                    Debug.Log(uwr.error);
                    // The name is requeued at the back, so a restarted download fetches it after
                    // the names still waiting.
                    Queuename.Enqueue(name);
                    dataService.SetData(LocalMessage.LoadAssetBundleDuanWang, new DownAssestClass() { jsonname = jsonName,path = path, url = url, Queuename = Queuename },true);
                    break;
                }
                else
                {

                    string spath = Application.persistentDataPath + "/" + path + name;

                    dataService.SetData(LocalMessage.LoadAssetBundleProcess, $"正在加载请稍后...{count-Queuename.Count}/{count}", true);
                    string folder = GetFolder(spath);
                    bool isSucceeded = true;
                    // Polls once per frame, publishing downloadProgress. Going offline requeues
                    // the name and clears isSucceeded, so the save below is skipped.
                    while (!uwr.isDone)
                    {

                        if (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            Queuename.Enqueue(name);
                            isSucceeded = false;
                            dataService.SetData(LocalMessage.LoadAssetBundleDuanWang, new DownAssestClass() { jsonname = jsonName, path = path, url = url, Queuename = Queuename }, true);
                            break;
                        }

                        dataService.SetData(LocalMessage.SingleLoadAssetBundleProcess, uwr.downloadProgress, true);
                        yield return 0;
                    }
                    if (uwr.isDone && isSucceeded)
                    {

                        try
                        {
                            // A failed request (e.g. a 404) is re-queued by the catch below.
                            if (uwr.isNetworkError || uwr.isHttpError)
                                throw new Exception(uwr.error);
                            byte[] b = uwr.downloadHandler.data;

                            // Creates any subfolders contained in name as well as path.
                            Directory.CreateDirectory(folder);
                            FileStream fs = File.Create(spath);
                            fs.Write(b, 0, b.Length);
                            fs.Flush();
                            fs.Close();
                            fs.Dispose();


                            dataService.SetData(LocalMessage.SingleLoadAssetBundleProcess, uwr.downloadProgress, true);
                            // The callback runs only after the final file is written, not after
                            // each file.
                            if (Queuename.Count == 0)
                            {
                                action();
                            }

                        }
                        catch (Exception e)
                        {
                            Debug.Log(e.ToString());
                            // A failed write or failed request is handled like a lost connection:
                            // the name is requeued, the interruption is published and the loop
                            // stops.
                            Queuename.Enqueue(name);
                            dataService.SetData(LocalMessage.LoadAssetBundleDuanWang, new DownAssestClass() {jsonname = jsonName, path = path, url = url, Queuename = Queuename }, true);
                            break;
                        }
                    }
                    else
                    {
                        // Reached only after the offline case in the polling loop, which has
                        // already requeued the name and published the interruption.
                        break;
                    }


                }

            }
        }
        /// <summary>
        /// Resolves both paths to absolute form. The target must lie under persistentDataPath,
        /// start with the path folder and be longer than it, so an empty name is rejected. Any
        /// exception from path resolution also counts as outside.
        /// </summary>
        private bool IsInsideFolder(string path, string name)
        {
            try
            {
                string root = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string baseDir = Path.GetFullPath(Application.persistentDataPath + "/" + path);
                string target = Path.GetFullPath(Application.persistentDataPath + "/" + path + name);
                return target.StartsWith(root, StringComparison.Ordinal)
                    && target.StartsWith(baseDir, StringComparison.Ordinal)
                    && target.Length > baseDir.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Cuts at the last '/': ".../ab/c/d.bundle" gives ".../ab/c". Paths built above always
        /// contain '/', so the index is never -1.
        /// </summary>
        string GetFolder(string filePath)
        {
            int fileNameIndex = filePath.LastIndexOf('/');
            return filePath.Substring(0, fileNameIndex);
        }

     

        
        
    }
}
