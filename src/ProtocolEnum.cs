/// <summary>
/// Ids of the voice SDK's answers, as YunvaMsgBase.GetMsg switches on them.
/// </summary>
public enum ProtocolEnum : uint
{
    IM_THIRD_LOGIN_RESP = 1,
    IM_GET_THIRD_BIND_INFO_RESP = 2,
    IM_channel_login_RESP = 3,
    IM_NET_STATE_NOTIFY = 4,
    IM_RECONNECTION_NOTIFY = 5,
    IM_RECORD_VOLUME_NOTIFY = 6,
    IM_RECORD_STOP_RESP = 7,
    IM_UPLOAD_FILE_RESP = 8,
    IM_SPEECH_STOP_RESP = 9,
    IM_DOWNLOAD_FILE_RESP = 10,
    IM_RECORD_FINISHPLAY_RESP = 11,
    IM_PLAY_PERCENT_NOTIFY = 12,
}
