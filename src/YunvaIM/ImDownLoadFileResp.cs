namespace YunvaIM
{
    public class ImDownLoadFileResp : YunvaMsgBase
    {
        public ImDownLoadFileResp(object Parser)
        {
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_DOWNLOAD_FILE_RESP, this));
            YunvaLogPrint.YvDebugLog("ImDownLoadFileResp", "ImDownLoadFileResp");
        }
    }
}
