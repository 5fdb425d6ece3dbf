/*
 * Exception type that only passes its message unchanged to the base Exception constructor.
 */
using System;

/// <summary>
/// 不支持此日期的异常
/// </summary>
public class ChineseCalendarException : Exception
{
    public ChineseCalendarException(string msg) : base(msg)
    {
    }
}
