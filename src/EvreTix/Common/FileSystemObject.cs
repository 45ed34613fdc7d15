/*
 * Thin wrappers over System.IO for creating folders and reading and deleting files.
 */
using System.IO;
using System.Web;

namespace EvreTix.Common
{
    public enum FsoMethod
    {
        File
    }

    public static class FileSystemObject
    {
        /// <summary>
        /// 创建文件夹，返回以分隔符结尾的路径
        /// </summary>
        public static string CreateFileFolder(string path, HttpContext context)
        {
            Directory.CreateDirectory(path);
            // The returned path can take a file name directly: "Up/2" becomes "Up/2\" and a path
            // already ending in either separator comes back as is. CreateDirectory does nothing if
            // the folder already exists.
            return path.EndsWith("\\") || path.EndsWith("/") ? path : path + "\\";
        }

        public static string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }

        public static void Delete(string path, FsoMethod method)
        {
            // File.Delete does not throw when the file is missing.
            File.Delete(path);
        }
    }
}
