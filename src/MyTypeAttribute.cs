/*
 * Fixed element count for an array field; DataParse prefers it over MarshalAs SizeConst.
 */
using System;

/// <summary>
/// 定长数组的长度（元素个数），DataParse 按它读写结构体里的数组字段
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class MyTypeAttribute : Attribute
{
    public int Length;

    public MyTypeAttribute(int length)
    {
        Length = length;
    }
}
