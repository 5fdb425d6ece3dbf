namespace YunvaIM
{
    public class ImReconnectionNotify : YunvaMsgBase
    {
        public ImReconnectionNotify(object Parser)
        {
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECONNECTION_NOTIFY, this));
            YunvaLogPrint.YvDebugLog("ImReconnectionNotify", "ImReconnectionNotify");
        }
    }
}
