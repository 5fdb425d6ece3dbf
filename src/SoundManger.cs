/*
 * Plays background music, voice-over and effects through five AudioSources found by component
 * order on this GameObject. Volumes come from the PlayerPrefs strings yinliangyinliang for the
 * background and yinxiaoyinliang for the rest. The per-channel on/off switches are persisted as
 * 0/1 ints. StopAllAudio silences everything and sets a global mute flag that makes the play calls
 * return early. RefuseAllSound lifts that flag and restarts only the background clip.
 * PlayChatVoice bypasses the fixed sources and plays on a temporary object of its own.
 */
using System;
using BDFramework.ResourceMgr;
using UnityEngine;

/// <summary>
/// 声音管理类
/// </summary>
public  class SoundManger : MonoSingleton<SoundManger>
{
    /// <summary>
    /// Bound in Awake by component index: 0 background, 1 voice-over, 2 to 4 effects.
    /// </summary>
    private  AudioSource audioSource_bg;//背景音乐
    private  AudioSource audioSource_shengyin;//配音
    private  AudioSource audioSource_yinxiao;//音效
    private  AudioSource audioSource_yinxiao1;
    private  AudioSource audioSource_yinxiao2;
    private  bool bg_on;
    private  bool shengying_on;
    private  bool yinxiao_on;
    private  bool yinxiao1_on;
    private  bool yinxiao2_on;


    //控制声音播放的总开关
    private  bool AllSoundCanNotPlay = false;

    /// <summary>
    /// Requires at least five AudioSource components on this GameObject, in that fixed order; fewer
    /// throws IndexOutOfRangeException.
    /// </summary>
    void Awake()
    {
        //播放背景音乐的音效
        audioSource_bg = transform.GetComponents<AudioSource>()[0];
        audioSource_shengyin = transform.GetComponents<AudioSource>()[1];
        audioSource_yinxiao = transform.GetComponents<AudioSource>()[2];
        audioSource_yinxiao1 = transform.GetComponents<AudioSource>()[3];
        audioSource_yinxiao2 = transform.GetComponents<AudioSource>()[4];

        // A missing or empty preference gives full volume; otherwise the stored string is
        // converted using the current culture.
        audioSource_bg.volume = string.IsNullOrEmpty(PlayerPrefs.GetString("yinliangyinliang")) ? 1 : Convert.ToSingle(PlayerPrefs.GetString("yinliangyinliang"));
        ChangeVulumeValue();
        

        // Only the background key is tested. If it exists, the other four keys are read as well,
        // and any of them that is missing reads as 0, meaning off.
        if (PlayerPrefs.HasKey("localSoundSwitch_audioSource_bg"))
        {
            bg_on = PlayerPrefs.GetInt("localSoundSwitch_audioSource_bg") == 1;
            shengying_on = PlayerPrefs.GetInt("localSoundSwitch_audioSource_shengyin") == 1;
            yinxiao_on = PlayerPrefs.GetInt("localSoundSwitch_audioSource_yinxiao") == 1;
            yinxiao1_on = PlayerPrefs.GetInt("localSoundSwitch_audioSource_yinxiao1") == 1;
            yinxiao2_on = PlayerPrefs.GetInt("localSoundSwitch_audioSource_yinxiao2") == 1;

        }
        else
        {
            // First run: every channel is switched on and persisted, so the next launch takes the
            // branch above.
            bg_on = shengying_on = yinxiao_on = yinxiao1_on = yinxiao2_on = true;
            PlayerPrefs.SetInt("localSoundSwitch_audioSource_bg", 1);
            PlayerPrefs.SetInt("localSoundSwitch_audioSource_shengyin", 1);
            PlayerPrefs.SetInt("localSoundSwitch_audioSource_yinxiao", 1);
            PlayerPrefs.SetInt("localSoundSwitch_audioSource_yinxiao1", 1);
            PlayerPrefs.SetInt("localSoundSwitch_audioSource_yinxiao2", 1);
        }
    }

    private  void ChangeVulumeValue()
    {
        var audioSourceList = transform.GetComponents<AudioSource>();
        // Starts at index 1, so every source except the background gets the effect volume, which
        // defaults to 0.5 when nothing is stored.
        for (int i = 1; i < audioSourceList.Length; i++)
        {
            audioSourceList[i].volume = string.IsNullOrEmpty(PlayerPrefs.GetString("yinxiaoyinliang")) ? 0.5f : Convert.ToSingle(PlayerPrefs.GetString("yinxiaoyinliang"));
        }
    }
    /// <summary>
    /// Only records and persists the flag. Current playback is unchanged until the next
    /// PlaySound_BG or RefuseAllSound.
    /// </summary>
    public void SetBGswitch(bool value)
    {
        bg_on = value;
        PlayerPrefs.SetInt("localSoundSwitch_audioSource_bg", bg_on ? 1 : 0);
    }
    public void SetYinXiaoSwitch(bool value)
    {
        yinxiao_on = value;
        PlayerPrefs.SetInt("localSoundSwitch_audioSource_yinxiao", yinxiao_on ? 1 : 0);
    }
    public void SetYinXiao1Switch(bool value)
    {
        yinxiao1_on = value;
        PlayerPrefs.SetInt("localSoundSwitch_audioSource_yinxiao1", yinxiao1_on ? 1 : 0);
    }
    public void SetYinXiao2Switch(bool value)
    {
        yinxiao2_on = value;
        PlayerPrefs.SetInt("localSoundSwitch_audioSource_yinxiao2", yinxiao2_on ? 1 : 0);
    }
    public void SetShengYingSwitch(bool value)
    {
        shengying_on = value;
        PlayerPrefs.SetInt("localSoundSwitch_audioSource_shengyin", shengying_on ? 1 : 0);
    }
    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="FileName"></param>
    public  void PlaySound_BG(string FolderName, string FileName)
    {

        audioSource_bg.clip = BResources.Load<AudioClip>(FolderName, FileName);
        // Muted or switched off, the clip waits for RefuseAllSound.
        if (!AllSoundCanNotPlay && bg_on)
        {
            audioSource_bg.Play();
        }
        // Volume is reapplied from the stored preference after every play, defaulting to 1 when
        // the key is absent.
        SetbgVolume(float.Parse(PlayerPrefs.GetString("yinliangyinliang", "1")));
    }
    /// <summary>
    ///   播放配音音效
    /// </summary>
    /// <param name="FileName"></param>
    public  void PlaySound_shengyin(string FolderName, string FileName)
    {
        // Unlike the background, a muted voice-over returns before assigning its clip, so nothing
        // is kept for later.
        if (AllSoundCanNotPlay)
        {
            return;
        }
        audioSource_shengyin.clip = BResources.Load<AudioClip>(FolderName, FileName);
        audioSource_shengyin.Play();
        // The voice-over follows the effect volume key, not the background one.
        SetShengYinVolume(float.Parse(PlayerPrefs.GetString("yinxiaoyinliang", "1")));
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="FileName"></param>
    public  void PlaySound_yinxiao(AudioClip ac)
    {
        if (AllSoundCanNotPlay)
        {
            return;
        }
        audioSource_yinxiao.clip = ac;
        audioSource_yinxiao.Play();
        // With no effect volume stored, Awake sets 0.5, but the first play here raises the effect
        // sources to 1.
        SetYinXiaoVolume(float.Parse(PlayerPrefs.GetString("yinxiaoyinliang", "1")));
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="FileName"></param>
    public  void PlaySound_yinxiao(string FolderName, string FileName)
    {
        if (AllSoundCanNotPlay)
        {
            return;
        }
        var ac = BResources.Load<AudioClip>(FolderName,FileName);
        audioSource_yinxiao.clip = ac;
        audioSource_yinxiao.Play();
        SetYinXiaoVolume(float.Parse(PlayerPrefs.GetString("yinxiaoyinliang", "1")));
    }
    /// <summary>
    /// 播放音效1
    /// </summary>
    /// <param name="FileName"></param>
    public  void PlaySound_yinxiao1(string FolderName, string FileName)
    {
        if (AllSoundCanNotPlay)
        {
            return;
        }
        audioSource_yinxiao1.clip = BResources.Load<AudioClip>(FolderName, FileName);
        audioSource_yinxiao1.Play();
        // SetYinXiaoVolume updates all three effect sources, not just this one.
        SetYinXiaoVolume(float.Parse(PlayerPrefs.GetString("yinxiaoyinliang", "1")));
    }
    /// <summary>
    /// 播放音效2
    /// </summary>
    /// <param name="FileName"></param>
    public  void PlaySound_yinxiao2(string FolderName, string FileName)
    {
        if (AllSoundCanNotPlay)
        {
            return;
        }
        audioSource_yinxiao2.clip = BResources.Load<AudioClip>(FolderName, FileName);
        audioSource_yinxiao2.Play();
        SetYinXiaoVolume(float.Parse(PlayerPrefs.GetString("yinxiaoyinliang", "1")));
    }

    /// <summary>
    /// 播放语音
    /// </summary>
    /// <param name="FileName"></param>
    public  void PlayChatVoice(string FolderName, string FileName)
    {
        if (AllSoundCanNotPlay)
        {
            return;
        }
        var ac = BResources.Load<AudioClip>(FolderName, FileName);
        // A throwaway GameObject with its own AudioSource lets several voices overlap without
        // interrupting the fixed channels.
        GameObject musicObj = new GameObject("sound");
        musicObj.transform.position = Vector3.zero;
        AudioSource auSource = musicObj.AddComponent<AudioSource>();
        auSource.volume = float.Parse(PlayerPrefs.GetString("yinxiaoyinliang", "1"));
        auSource.loop = false;
        auSource.clip = ac;
        auSource.Play();
        // Destroyed one second after the clip's length, e.g. a 2.5 s clip keeps its object for 3.5
        // s.
        GameObject.Destroy(musicObj, ac.length + 1);
    }
    /// <summary>
    /// 重新设置拖杆声音
    /// </summary>
    public  void SetbgVolume(float value)
    {
        audioSource_bg.volume = value;
    }


    /// <summary>
    /// 重新设置配音拖杆声音
    /// </summary>
    public  void SetShengYinVolume(float value)
    {
        audioSource_shengyin.volume = value;
    }
    /// <summary>
    /// 重新设置拖杆音效
    /// </summary>
    public  void SetYinXiaoVolume(float value)
    {
        audioSource_yinxiao.volume = value;
        audioSource_yinxiao1.volume = value;
        audioSource_yinxiao2.volume = value;
    }

    /// <summary>
    /// 停止背景音乐声音
    /// </summary>
    public  void StopSound_bg()
    {
        audioSource_bg.Stop();
    }

    public  void StopSound_ShengYin()
    {
        audioSource_shengyin.Stop();
    }

    /// <summary>
    /// 停止音效声音
    /// </summary>
    public  void StopSound_YinXiao()
    {
        audioSource_yinxiao.Stop();
        audioSource_yinxiao1.Stop();
        audioSource_yinxiao2.Stop();
    }
    /// <summary>
    /// 停止所有音乐
    /// </summary>
    public  void StopAllAudio()
    {
        StopSound_bg();
        StopSound_ShengYin();
        StopSound_YinXiao();
        // Set after stopping, so later play calls return early until RefuseAllSound clears it;
        // PlaySound_BG still swaps its clip meanwhile.
        AllSoundCanNotPlay = true;

    }

    /// <summary>
    /// Restarts only the background clip, from its beginning, and only if its switch is on and a
    /// clip is loaded. Voice-over and effects stay silent until they are played again.
    /// </summary>
    public  void RefuseAllSound()
    {
        if (bg_on)
        {
            if (audioSource_bg.clip != null)
            {
                audioSource_bg.Play();
            }
        }
        AllSoundCanNotPlay = false;
    }
}
