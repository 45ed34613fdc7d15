/*
 * Builds random names for uploaded files.
 */
using System;

namespace EvreTix.Common
{
    public static class DataSecurity
    {
        /// <summary>
        /// 生成不带扩展名的随机文件名，每次调用都不同
        /// </summary>
        public static string MakeFileRndName()
        {
            // 14 digits of local time down to the second, plus the first 12 of the GUID's 32 hex
            // digits. That makes 26 characters, sorted by time, and the GUID part tells apart
            // names made in the same second.
            return DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N").Substring(0, 12);
        }
    }
}
