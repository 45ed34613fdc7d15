/*
 * Converts loosely typed values, such as DataRow cells, to int.
 */
namespace EvreTix.Common
{
    public static class DataConverter
    {
        /// <summary>
        /// 转为整数，null 或不能转换时为 0
        /// </summary>
        public static int CLng(object input)
        {
            int result;
            // "12" gives 12. "1.5", "" and numbers outside the int range give 0.
            return input != null && int.TryParse(input.ToString(), out result) ? result : 0;
        }
    }
}
