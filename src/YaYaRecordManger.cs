/*
 * Wraps the YunvaIM SDK for voice messages: it initialises and logs in once, records audio to a
 * file, stops and uploads the recording, and plays recordings back by path. SetUserInfo has to run
 * before StartInitAndLogin, since the login JSON is built from mynickname and Uid. FinishRecord
 * keeps the upload URL in RecordPath and the clip length in the static RecordTime, then calls
 * SendRecordFunciton so other code can send the result. StopRecord asks the SDK for the same steps
 * but only logs the responses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YunvaIM;

/// <summary>
/// 执行录音、发送
/// </summary>
public class YaYaRecordManger : MonoSingleton<YaYaRecordManger>
{
    protected Dictionary<byte, object> MesSendParameter = new Dictionary<byte, object>();

    /// <summary>
    /// 确保初始化一次
    /// </summary>
    private bool InitOnce;

    public string mynickname;
    public int Uid;

    public string RecordPath;

    public Action SendRecordFunciton;

    public void SetUserInfo(int uid, string nickName)
    {
        mynickname = nickName;
        Uid = uid;
    }

    /// <summary>
    /// 初始化并且登录
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartInitAndLogin()
    {
        // InitOnce is set before the SDK call, so even a failed init blocks any later retry on
        // this instance.
        if (InitOnce)
        {
            Debug.LogError("已经初始化过防止再次初始化");
            yield break;
        }

        InitOnce = true;

        uint appId = 0;
        //呀呀云应用ID（占位）
        uint yunvaAppId = 0;
        int result = YunvaIM.YunVaImSDK.instance.YunVa_Init(appId, yunvaAppId, Application.persistentDataPath, false);
        if (result == 0)
        {
            Debug.Log("初始化成功...");
        }
        else
        {
            Debug.Log("初始化失败...");
        }

        //昵称  uid
        string loginInfoFormat = "{{\"nickname\":{0},\"uid\":\"{1}\"}}";
        Debug.Log(loginInfoFormat);
        // Doubled braces in the format become literal braces. With nickname "Tom" and Uid 7 the
        // result is {"nickname":"Tom","uid":"7"}: JsonConvert.ToString quotes and escapes the
        // nickname, while the format string itself quotes the uid.
        string loginInfo = string.Format(loginInfoFormat, Newtonsoft.Json.JsonConvert.ToString(mynickname), Uid);

        Debug.Log(loginInfo);
        Debug.Log(loginInfo.Length);

        string uid = "1";
        string[] wildcard = new string[] { "0x001", "0x002" };//房间id

        Debug.Log("请求登录呀呀云");

        try
        {
            // The catch only covers exceptions thrown while the call is made; a failed login comes
            // back later through data.result in the callback.
            YunVaImSDK.instance.YunVaOnLogin(loginInfo, uid, wildcard, 0, data =>
            {
                if (data.result == 0)
                {
                    string tip = string.Format("登录成功，昵称:{0},用户id:{1}", data.nickName, data.userId);
                    Debug.Log(tip);
                }
                else
                {
                    string tip = data.result + string.Format("登录失败，错误消息：{0}", data.msg);
                    Debug.Log(tip);
                }
            });
        }



        catch
        {
            Debug.LogError("尝试登陆呀呀失败");
        }
        // The coroutine ends after one yield and does not wait for the login callback.
        yield return 0;
    }

    /// <summary>
    /// 开始录音
    /// </summary>
    public void StartReocrd()
    {
        Debug.Log("kaishi !!!  录音");

        // ToFileTime returns the current time as ticks, so each recording gets a new file name of
        // the form persistentDataPath/ticks.amr.
        string filepath = string.Format("{0}/{1}.amr", Application.persistentDataPath, DateTime.Now.ToFileTime());
        Debug.Log("FilePath:" + filepath);
        //开始录音
        YunvaIM.YunVaImSDK.instance.RecordStartRequest(filepath, 1, string.Empty);
    }

    /// <summary>
    /// 停止录音
    /// </summary>
    public void StopRecord()
    {
        Debug.Log("停止录音");
        //停止录音
        YunvaIM.YunVaImSDK.instance.RecordStopRequest(stopResp =>
        {
            Debug.Log("停止录音返回:" + stopResp.strfilepath);
        }, uploadResp =>
        {
            Debug.Log("上传返回:" + uploadResp.fileurl);
        }, speechResp =>
        {
            Debug.Log("识别返回:" + speechResp.text);
        });
    }

    /// <summary>
    ///结束录音并上传服务器
    /// </summary>
    public void FinishRecord()
    {
        Debug.Log("结束录制，并上传至服务器");
        //停止录音
        YunvaIM.YunVaImSDK.instance.RecordStopRequest(stopResp =>
        {
            Debug.Log("此条录音时长为" + stopResp.time);
            // RecordTime is static, so every finished recording overwrites the same value for all
            // readers.
            RecordTime = stopResp.time;

            Debug.Log("停止录音返回:" + stopResp.strfilepath);

        }, uploadResp =>
        {
            Debug.Log("上传返回:" + uploadResp.fileurl);

            //上传至服务器
            if(uploadResp.fileurl!=null)
            {
                RecordPath = uploadResp.fileurl;
                Debug.Log("上传上传返回至服务器");
                SendRecordFunciton();
                    
            }
        }, speechResp =>
        {
            Debug.Log("识别返回:" + speechResp.text);
        });
    }

    /// <summary>
    /// 播放录音
    /// </summary>
    public void PlayRecord(string path)
    {
        Debug.Log("播放录音");
        Debug.Log("播放路径为" + path);
        //开始播放
        YunvaIM.YunVaImSDK.instance.RecordStartPlayRequest(string.Empty,
            path, DateTime.Now.ToFileTime().ToString(),
            playResp =>
            {
                if (playResp.result == 0)
                {
                    Debug.Log("播放成功");

                }
                else {
                    Debug.Log("播放失败");
                }
            });
    }

    /// <summary>
    /// 防止重新录显示混乱
    /// </summary>
    public void SetTotalRoomNumber(string str)
    {
        totalRoomNumber = str;
    }

    /// <summary>
    /// 房间号
    /// </summary>
    private string totalRoomNumber;

    #region 录音，播放回调\ 停止录音回调

    /// <summary>
    /// 停止录音回调
    /// </summary>
    static Action<ImRecordStopResp> stopRecordCallBack;
    /// <summary>
    /// 上传文件回调
    /// </summary>
    static Action<ImUploadFileResp> uploadFileCallBack;
    /// <summary>
    /// 语音识别回调
    /// </summary>
    static Action<ImSpeechStopResp> speechCallBack;

    /// <summary>
    /// 语音识别开始回调
    /// </summary>
    static Action<ImSpeechStopResp> speechStartCallBack;
    /// <summary>
    /// 录音文件播放完成的回调
    /// </summary>
    static Action<ImRecordFinishPlayResp> finishPlayCallBack;
    #endregion

    public static uint RecordTime = 0;
}
