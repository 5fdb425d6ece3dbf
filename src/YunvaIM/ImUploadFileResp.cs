namespace YunvaIM
{
    public class ImUploadFileResp : YunvaMsgBase
    {
        public string fileurl;

        public ImUploadFileResp(object Parser)
        {
            var YvParser = (uint)Parser;

            fileurl = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(YvParser, 1, 0));

            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_UPLOAD_FILE_RESP, this));
            YunvaLogPrint.YvDebugLog("ImUploadFileResp", string.Format("fileurl:{0}", fileurl));
        }
    }
}
