/*
 * Plain data: main and child codes plus values keyed by integer.
 */
using System.Collections.Generic;

/// <summary>
/// 发往游戏服务器的请求
/// </summary>
public class OperationRequest
{
    public int MainCode;
    public int ChildCode;
    public Dictionary<int, object> ReturnData;
}
