namespace YunvaIM
{
    public class ImRecordStopResp : YunvaMsgBase
    {
        public uint time;
        public string strfilepath;

        public ImRecordStopResp(object Parser)
        {
            var YvParser = (uint)Parser;

            time = YunVaImInterface.parser_get_uint32(YvParser, 1, 0);
            strfilepath = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(YvParser, 2, 0));

            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECORD_STOP_RESP, this));
            YunvaLogPrint.YvDebugLog("ImRecordStopResp", string.Format("time:{0},strfilepath:{1}", time, strfilepath));
        }
    }
}
