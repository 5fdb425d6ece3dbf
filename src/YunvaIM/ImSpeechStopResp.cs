namespace YunvaIM
{
    public class ImSpeechStopResp : YunvaMsgBase
    {
        public string text;

        public ImSpeechStopResp(object Parser)
        {
            var YvParser = (uint)Parser;

            text = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(YvParser, 1, 0));

            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_SPEECH_STOP_RESP, this));
            YunvaLogPrint.YvDebugLog("ImSpeechStopResp", string.Format("text:{0}", text));
        }
    }
}
