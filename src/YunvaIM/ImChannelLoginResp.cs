namespace YunvaIM
{
    public class ImChannelLoginResp : YunvaMsgBase
    {
        public ImChannelLoginResp(object Parser)
        {
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_channel_login_RESP, this));
            YunvaLogPrint.YvDebugLog("ImChannelLoginResp", "ImChannelLoginResp");
        }
    }
}
