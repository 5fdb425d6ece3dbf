/*
 * Builds the record-finish-play response from a parser handle by reading fields 1 to 3. It queues
 * the response for event dispatch and logs it.
 */
namespace YunvaIM
{
    public class ImRecordFinishPlayResp : YunvaMsgBase
    {
        public uint result;
        public string describe;
        public string ext;

        public ImRecordFinishPlayResp(object Parser)
        {
            // The cast throws InvalidCastException unless Parser is a boxed uint.
            var YvParser = (uint)Parser;

            result = YunVaImInterface.parser_get_uint32(YvParser, 1, 0);
            describe = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(YvParser, 2, 0));
            ext = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(YvParser, 3, 0));

            // Constructing the object is what publishes the event, under
            // IM_RECORD_FINISHPLAY_RESP.
            YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_RECORD_FINISHPLAY_RESP, this));
            YunvaLogPrint.YvDebugLog("ImRecordFinishPlayResp", string.Format("result:{0},describe:{1},ext:{2}",
            result, describe, ext));
        }
    }
}
