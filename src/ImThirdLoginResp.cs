/*
 * Builds a third-party login reply from a parser handle. Fields 1 to 4 are read as result,
 * message, user id and nickname. The object is then queued as an IM_THIRD_LOGIN_RESP event and
 * logged.
 */
using YunvaIM;

public class ImThirdLoginResp : YunvaMsgBase
{
    public uint result;
    public string msg;
    public uint userId;
    public string nickName;

    public ImThirdLoginResp(object Parser)
    {
        // Parser must be a boxed uint; any other type throws InvalidCastException at this unboxing
        // cast.
        var YvParser = (uint)Parser;

        result = YunVaImInterface.parser_get_uint32(YvParser, 1, 0);
        msg = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(YvParser, 2, 0));
        userId = YunVaImInterface.parser_get_uint32(YvParser, 3, 0);
        nickName = YunVaImInterface.IntPtrToString(YunVaImInterface.parser_get_string(YvParser, 4, 0));

        YunVaImInterface.eventQueue.Enqueue(new InvokeEventClass(ProtocolEnum.IM_THIRD_LOGIN_RESP, this));
        YunvaLogPrint.YvDebugLog("ImThirdLoginResp", string.Format("result:{0},msg:{1},userId:{2},nickName:{3}",
        result, msg, userId, nickName));
    }
}
