using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace EvreTix.Tests
{
    /// <summary>
    /// The site started the README's way (./start) on port 8091. Settings changed by a test are
    /// put back after it, and files the site wrote under the web root are removed at the end.
    /// </summary>
    public sealed class Site : IDisposable
    {
        public const string Url = "http://127.0.0.1:8091";
        public const string Password = "EvreTix-2026";
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        public static readonly string WebRoot = Path.Combine(Root, "src", "EvreTix", "WebSite");
        private readonly Process server;
        private readonly HashSet<string> entriesBefore;
        private readonly Dictionary<string, string> savedSettings = new Dictionary<string, string>();

        public Site()
        {
            ProcessStartInfo start = new ProcessStartInfo("bash", "start") { WorkingDirectory = Root, UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = "8091";
            server = Process.Start(start);
            for (int i = 0; i < 300 && !IsUp(); i++)
            {
                Thread.Sleep(1000);
            }
            entriesBefore = new HashSet<string>(Entries());
        }

        private static string FindRoot(string dir)
        {
            return File.Exists(Path.Combine(dir, "start")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
        }

        private static IEnumerable<string> Entries()
        {
            return Directory.GetFileSystemEntries(WebRoot, "*", SearchOption.AllDirectories);
        }

        private static bool IsUp()
        {
            try
            {
                return new HttpClient().GetAsync(Url + "/Manage/Login.aspx").Result.StatusCode == HttpStatusCode.OK;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        /// <summary>
        /// A visitor of its own; signed in as the admin with the given password, unless it is null.
        /// </summary>
        public HttpClient Visitor(string password = Password)
        {
            HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(Url) };
            if (password != null)
            {
                SignIn(client, password);
            }
            return client;
        }

        public static HttpResponseMessage SignIn(HttpClient client, string password)
        {
            return Submit(client, "/Manage/Login.aspx", new Dictionary<string, string> { { "TxtUserName", "admin" }, { "TxtPassword", password }, { "BtnLogin", "登录" } });
        }

        /// <summary>
        /// Posts the page's form back as a browser does, with its hidden fields, the given fields and a file for FupFile.
        /// </summary>
        public static HttpResponseMessage Submit(HttpClient client, string url, Dictionary<string, string> fields, string fileName = null, byte[] file = null)
        {
            string page = client.GetStringAsync(url).Result;
            MultipartFormDataContent form = new MultipartFormDataContent();
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]*)\"[^>]*value=\"([^\"]*)\""))
            {
                form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            }
            foreach (KeyValuePair<string, string> field in fields)
            {
                form.Add(new StringContent(field.Value), field.Key);
            }
            if (fileName != null)
            {
                form.Add(new ByteArrayContent(file), "FupFile", fileName);
            }
            return client.PostAsync(url, form).Result;
        }

        /// <summary>
        /// Sets an element of a settings file under Config/ until the test ends.
        /// </summary>
        public void Set(string file, string element, string value)
        {
            string path = Path.Combine(WebRoot, "Config", file);
            if (!savedSettings.ContainsKey(path))
            {
                savedSettings[path] = File.ReadAllText(path);
            }
            XDocument doc = XDocument.Load(path);
            doc.Descendants(element).Single().Value = value;
            doc.Save(path);
        }

        public void ResetSettings()
        {
            foreach (KeyValuePair<string, string> saved in savedSettings)
            {
                File.WriteAllText(saved.Key, saved.Value);
            }
            savedSettings.Clear();
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + server.Id).WaitForExit();
            server.WaitForExit();
            foreach (string entry in Entries().Where(e => !entriesBefore.Contains(e)).OrderByDescending(e => e.Length))
            {
                if (File.Exists(entry))
                {
                    File.Delete(entry);
                }
                else
                {
                    Directory.Delete(entry);
                }
            }
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }

    /// <summary>
    /// Base of the page tests: one site for all, settings put back after each test.
    /// </summary>
    [Collection("site")]
    public abstract class PageTests : IDisposable
    {
        protected readonly Site site;
        protected readonly HttpClient admin;

        protected PageTests(Site site)
        {
            this.site = site;
            admin = site.Visitor();
        }

        /// <summary>
        /// Sends a file (or none, when fileName is null) with the page's upload button; the response's body.
        /// </summary>
        protected string Upload(string url, string fileName, byte[] file)
        {
            return Site.Submit(admin, url, new Dictionary<string, string> { { "BtnUpload", "上传" } }, fileName, file).Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            site.ResetSettings();
        }
    }
}
