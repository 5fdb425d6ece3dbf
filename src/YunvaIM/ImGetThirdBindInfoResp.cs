namespace YunvaIM
{
    public class ImGetThirdBindInfoResp : YunvaMsgBase
    {
        public ImGetThirdBindInfoResp(object Parser)
        {
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_GET_THIRD_BIND_INFO_RESP, this));
            YunvaLogPrint.YvDebugLog("ImGetThirdBindInfoResp", "ImGetThirdBindInfoResp");
        }
    }
}
