/// <summary>
/// Turns a command id into its response object by casting it to ProtocolEnum and constructing the
/// matching type from Parser. The constructors parse their own fields; as ImRecordFinishPlayResp
/// shows, a constructor can also queue the event. Ids with no case return null, so callers must
/// handle a null result.
/// </summary>
public class YunvaMsgBase
{
    public YunvaMsgBase()
    {
    }

    public static YunvaMsgBase GetMsg(uint CmdId, object Parser)
    {
		switch ((ProtocolEnum)CmdId)
		{
			case ProtocolEnum.IM_UPLOAD_FILE_RESP:
                return new YunvaIM.ImUploadFileResp(Parser);
			case ProtocolEnum.IM_NET_STATE_NOTIFY:
				return new YunvaIM.ImNetStateNotify(Parser);
			case ProtocolEnum.IM_RECORD_VOLUME_NOTIFY:
				return new YunvaIM.ImRecordVolumeNotify(Parser);
			case ProtocolEnum.IM_RECORD_STOP_RESP:
				return new YunvaIM.ImRecordStopResp(Parser);
			case ProtocolEnum.IM_GET_THIRD_BIND_INFO_RESP:
				return new YunvaIM.ImGetThirdBindInfoResp(Parser);
			case ProtocolEnum.IM_THIRD_LOGIN_RESP:
				return new ImThirdLoginResp(Parser);
			case ProtocolEnum.IM_RECONNECTION_NOTIFY:
				return new YunvaIM.ImReconnectionNotify(Parser);
			case ProtocolEnum.IM_SPEECH_STOP_RESP:
				return new YunvaIM.ImSpeechStopResp(Parser);
			case ProtocolEnum.IM_DOWNLOAD_FILE_RESP:
				return new YunvaIM.ImDownLoadFileResp(Parser);
			case ProtocolEnum.IM_RECORD_FINISHPLAY_RESP:
				return new YunvaIM.ImRecordFinishPlayResp(Parser);
			case ProtocolEnum.IM_PLAY_PERCENT_NOTIFY:
				return new YunvaIM.ImPlayPercentNotify(Parser);
			case ProtocolEnum.IM_channel_login_RESP:
				return new YunvaIM.ImChannelLoginResp(Parser);
			
		}
		return null;
    }
}
