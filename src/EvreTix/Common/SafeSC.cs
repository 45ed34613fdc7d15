/*
 * Sends a file from under the site folder to the browser as a download.
 */
using System.IO;
using System.Web;

namespace EvreTix.Common
{
    public static class SafeSC
    {
        /// <summary>
        /// 以附件发送网站目录下的文件，name 为空时用文件本身的名字
        /// </summary>
        public static void DownFile(string path, string name)
        {
            HttpResponse response = HttpContext.Current.Response;
            string root = Path.GetFullPath(HttpRuntime.AppDomainAppPath);
            // Backslashes become slashes and leading slashes are dropped, so Path.Combine treats
            // the path as relative. GetFullPath then resolves "..", and the StartsWith check
            // refuses any result outside the root, such as "../../../README.md".
            string file = Path.GetFullPath(Path.Combine(root, path.Replace('\\', '/').TrimStart('/')));
            if (!file.StartsWith(root) || !File.Exists(file))
            {
                response.Write("文件不存在");
                return;
            }
            response.Clear();
            response.ContentType = "application/octet-stream";
            // The name is URL-encoded so that non-ASCII names survive in the header.
            response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(string.IsNullOrEmpty(name) ? Path.GetFileName(file) : name));
            response.TransmitFile(file);
            response.End();
        }
    }
}
