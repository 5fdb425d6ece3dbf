/*
 * Same three fields as OperationRequest: two codes plus integer-keyed values.
 */
using System.Collections.Generic;

/// <summary>
/// 游戏服务器的回复
/// </summary>
public class OperationResponse
{
    public int MainCode;
    public int ChildCode;
    public Dictionary<int, object> ReturnData;
}
