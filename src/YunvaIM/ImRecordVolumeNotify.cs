namespace YunvaIM
{
    public class ImRecordVolumeNotify : YunvaMsgBase
    {
        public ImRecordVolumeNotify(object Parser)
        {
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECORD_VOLUME_NOTIFY, this));
            YunvaLogPrint.YvDebugLog("ImRecordVolumeNotify", "ImRecordVolumeNotify");
        }
    }
}
