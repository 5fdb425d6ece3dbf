namespace YunvaIM
{
    public class ImNetStateNotify : YunvaMsgBase
    {
        public ImNetStateNotify(object Parser)
        {
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_NET_STATE_NOTIFY, this));
            YunvaLogPrint.YvDebugLog("ImNetStateNotify", "ImNetStateNotify");
        }
    }
}
