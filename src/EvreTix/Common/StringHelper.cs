using System;

namespace EvreTix.Common
{
    public static class StringHelper
    {
        /// <summary>
        /// item 是否为以 separator 分隔的 list 中的一项
        /// </summary>
        public static bool FoundCharInArr(string list, string item, string separator)
        {
            return Array.IndexOf(list.Split(new string[] { separator }, StringSplitOptions.None), item) > -1;
        }
    }
}
