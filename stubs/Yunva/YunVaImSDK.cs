// Stand-in for the Yunva voice SDK (not the real SDK): no microphone or voice cloud; recordings are
// silent AMR files timed by Time.time, uploads give their file:// address, recognition gives empty text.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace YunvaIM
{
    public class YunVaImSDK
    {
        static YunVaImSDK self;
        static YunVaImPump pump;

        /// <summary>
        /// The SDK. Its pump lives on a GameObject made on first use; when that is gone (EngineHost.Reset)
        /// a fresh SDK with an empty queue is made.
        /// </summary>
        public static YunVaImSDK instance
        {
            get
            {
                if (pump == null)
                {
                    YunVaImInterface.eventQueue.Clear();
                    self = new YunVaImSDK();
                    pump = new GameObject("YunVaImSDK", typeof(YunVaImPump)).GetComponent<YunVaImPump>();
                }
                return self;
            }
        }

        Dictionary<ProtocolEnum, Action<object>> callbacks = new Dictionary<ProtocolEnum, Action<object>>();
        string recordPath;
        float recordStart;

        void On<T>(ProtocolEnum id, Action<T> callback)
        {
            callbacks[id] = data => { if (callback != null) callback((T)data); };
        }

        /// <summary>Hands each queued answer to the callback registered for its id.</summary>
        internal static void Pump()
        {
            while (YunVaImInterface.eventQueue.Count > 0)
            {
                var e = YunVaImInterface.eventQueue.Dequeue();
                Action<object> callback;
                if (self.callbacks.TryGetValue(e.eventType, out callback))
                    callback(e.dataObj);
            }
        }

        /// <summary>0 when the data folder can be made, else -1.</summary>
        public int YunVa_Init(uint context, uint appId, string path, bool isTest)
        {
            try
            {
                Directory.CreateDirectory(path);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>Logs in as the nickname and uid of tt ({"nickname":..,"uid":..}); result 1 with the reason otherwise.</summary>
        public void YunVaOnLogin(string tt, string uid, string[] wildcard, int readstatus, Action<ImThirdLoginResp> callback)
        {
            On(ProtocolEnum.IM_THIRD_LOGIN_RESP, callback);
            try
            {
                var json = JObject.Parse(tt);
                YunVaImInterface.Answer(ProtocolEnum.IM_THIRD_LOGIN_RESP, 0u, "", (uint)json["uid"], (string)json["nickname"]);
            }
            catch (Exception e)
            {
                YunVaImInterface.Answer(ProtocolEnum.IM_THIRD_LOGIN_RESP, 1u, e.Message);
            }
        }

        /// <summary>Starts a recording: an AMR file (header only) at filePath, timed from now.</summary>
        public void RecordStartRequest(string filePath, int speech, string ext)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllBytes(filePath, new byte[] { 0x23, 0x21, 0x41, 0x4D, 0x52, 0x0A }); // "#!AMR\n"
            recordPath = filePath;
            recordStart = Time.time;
        }

        /// <summary>
        /// Stops the recording: it gets one silent (NO_DATA) frame per 20 ms; answers stop (length in ms),
        /// upload (its file:// address; null without a recording) and recognition (empty text).
        /// </summary>
        public void RecordStopRequest(Action<ImRecordStopResp> stop, Action<ImUploadFileResp> upload, Action<ImSpeechStopResp> speech)
        {
            On(ProtocolEnum.IM_RECORD_STOP_RESP, stop);
            On(ProtocolEnum.IM_UPLOAD_FILE_RESP, upload);
            On(ProtocolEnum.IM_SPEECH_STOP_RESP, speech);
            string path = recordPath, url = null;
            uint ms = 0;
            recordPath = null;
            if (path != null)
            {
                ms = (uint)Math.Round((Time.time - recordStart) * 1000);
                var frames = new byte[ms / 20];
                for (int i = 0; i < frames.Length; i++)
                    frames[i] = 0x7C;
                using (var file = new FileStream(path, FileMode.Append))
                    file.Write(frames, 0, frames.Length);
                url = new Uri(Path.GetFullPath(path)).AbsoluteUri;
            }
            YunVaImInterface.Answer(ProtocolEnum.IM_RECORD_STOP_RESP, ms, path);
            YunVaImInterface.Answer(ProtocolEnum.IM_UPLOAD_FILE_RESP, url);
            YunVaImInterface.Answer(ProtocolEnum.IM_SPEECH_STOP_RESP, "");
        }

        /// <summary>Plays filePath (or url when empty), a path or file:// address: result 0 when it exists.</summary>
        public void RecordStartPlayRequest(string url, string filePath, string ext, Action<ImRecordFinishPlayResp> callback)
        {
            On(ProtocolEnum.IM_RECORD_FINISHPLAY_RESP, callback);
            string source = string.IsNullOrEmpty(filePath) ? url : filePath;
            Uri uri;
            if (source != null && Uri.TryCreate(source, UriKind.Absolute, out uri) && uri.IsFile)
                source = uri.LocalPath;
            if (!string.IsNullOrEmpty(source) && File.Exists(source))
                YunVaImInterface.Answer(ProtocolEnum.IM_RECORD_FINISHPLAY_RESP, 0u, "", ext);
            else
                YunVaImInterface.Answer(ProtocolEnum.IM_RECORD_FINISHPLAY_RESP, 1u, "no such file: " + source, ext);
        }
    }

    class YunVaImPump : MonoBehaviour
    {
        void Update()
        {
            YunVaImSDK.Pump();
        }
    }
}
