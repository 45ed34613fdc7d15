/*
 * Tests sign-in and the back-office gates through ShowFlash.aspx. A signed-in admin sees the page,
 * a client without the cookie is redirected to login, and ManageIPs in Site.config restricts
 * access by address. Settings changed here are put back when each test ends.
 */
using System;
using System.Net;
using System.Net.Http;
using Xunit;

namespace EvreTix.Tests
{
    public class SignInTests : PageTests
    {
        public SignInTests(Site site) : base(site)
        {
        }

        [Fact]
        public void ShowFlashShowsTheEmbedOfTheEncodedPath()
        {
            HttpResponseMessage response = site.Visitor().GetAsync("/Manage/Common/ShowFlash.aspx?path=" + Uri.EscapeDataString("a.swf?x=\"&y")).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The quote and the ampersand from the path come back HTML-encoded inside the src
            // attribute.
            Assert.Contains("<embed src=\"a.swf?x=&quot;&amp;y\"", response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void OnlyTheAdminWithItsPasswordGetsIn()
        {
            HttpResponseMessage anonymous = site.Visitor(null).GetAsync("/Manage/Common/ShowFlash.aspx?path=a.swf").Result;
            Assert.Equal(HttpStatusCode.Found, anonymous.StatusCode);
            // The client does not follow redirects, so the 302 response and its Location header
            // are seen directly.
            Assert.StartsWith("/Manage/Login.aspx?ReturnUrl=", anonymous.Headers.Location.OriginalString);

            HttpClient wrong = site.Visitor(null);
            Assert.Contains("用户名或密码错误", Site.SignIn(wrong, "wrong").Content.ReadAsStringAsync().Result);
            // A failed sign-in sets no cookie, so the next request is still redirected.
            Assert.Equal(HttpStatusCode.Found, wrong.GetAsync("/Manage/Common/ShowFlash.aspx?path=a.swf").Result.StatusCode);
        }

        [Fact]
        public void TheAccessRuleAdmitsOnlyTheListedAddresses()
        {
            HttpClient admin = site.Visitor();
            site.Set("Site.config", "ManageIPs", "127.0.0.2");
            HttpResponseMessage refused = admin.GetAsync("/Manage/Common/ShowFlash.aspx?path=a.swf").Result;
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
            Assert.DoesNotContain("embed", refused.Content.ReadAsStringAsync().Result);

            // The space after the comma checks that AccessRule removes spaces. The test client
            // calls from 127.0.0.1.
            site.Set("Site.config", "ManageIPs", "127.0.0.2, 127.0.0.1");
            Assert.Equal(HttpStatusCode.OK, admin.GetAsync("/Manage/Common/ShowFlash.aspx?path=a.swf").Result.StatusCode);
        }
    }
}
