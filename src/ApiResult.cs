/// <summary>
/// 接口返回, ReturnCode 998 means the login is lost
/// </summary>
public class ApiResult
{
    public int ReturnCode;
    public object ReturnData;
}
