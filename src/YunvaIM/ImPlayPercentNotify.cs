namespace YunvaIM
{
    public class ImPlayPercentNotify : YunvaMsgBase
    {
        public ImPlayPercentNotify(object Parser)
        {
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_PLAY_PERCENT_NOTIFY, this));
            YunvaLogPrint.YvDebugLog("ImPlayPercentNotify", "ImPlayPercentNotify");
        }
    }
}
