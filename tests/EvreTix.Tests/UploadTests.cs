/*
 * Posts files to the upload pages as the signed-in admin and checks what each page hands to its
 * parent frame and what it writes under the web root. HandedPath takes the saved path out of the
 * response script. Changed measures where a saved 200×100 blue picture was altered, which the
 * watermark tests compare with the placement WaterImages computes. Settings set here are put back
 * after each test, and files the site wrote are removed when the site is disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace EvreTix.Tests
{
    public class UploadTests : PageTests
    {
        private const string Thumbnail = "/Manage/Common/ThumbnailUpload.aspx?CID=7&ftype=";
        /// <summary>
        /// Year and month are joined with no padding or separator, so January is the year followed
        /// by "1". The value is computed once, when the class loads.
        /// </summary>
        private static readonly string ThumbnailFolder = "UploadFiles/" + DateTime.Now.Year + DateTime.Now.Month + "/";
        /// <summary>
        /// A solid blue 200×100 PNG, so any watermark shows up as non-blue pixels.
        /// </summary>
        private static readonly byte[] Picture = BluePicture();

        public UploadTests(Site site) : base(site)
        {
        }

        private static byte[] BluePicture()
        {
            using (Bitmap picture = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(picture))
            using (MemoryStream stream = new MemoryStream())
            {
                g.Clear(Color.Blue);
                picture.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The path that the response hands to parent.DealwithUploadPic for field txt{id}.
        /// </summary>
        private static string HandedPath(string response, string folder, string id)
        {
            // The saved name must be lowercase hex ending in .png or .swf. The folder text goes
            // into the pattern as it is.
            Match m = Regex.Match(response, "parent\\.DealwithUploadPic\\(\"(" + folder + "[0-9a-f]+\\.(png|swf))\",\"txt" + id + "\"\\)");
            Assert.True(m.Success, response);
            return m.Groups[1].Value;
        }

        /// <summary>
        /// The bounds of the pixels of a saved picture that are no longer blue.
        /// </summary>
        private static Rectangle Changed(string path)
        {
            using (Bitmap picture = new Bitmap(new MemoryStream(File.ReadAllBytes(Path.Combine(Site.WebRoot, path)))))
            {
                var changed = (from x in Enumerable.Range(0, picture.Width) from y in Enumerable.Range(0, picture.Height) where picture.GetPixel(x, y).ToArgb() != Color.Blue.ToArgb() select new { x, y }).ToList();
                // Right and bottom are exclusive, hence the +1: pixels changed from x 168 to 199
                // and from y 84 to 99 give Rectangle(168, 84, 32, 16).
                return changed.Count == 0 ? Rectangle.Empty : Rectangle.FromLTRB(changed.Min(p => p.x), changed.Min(p => p.y), changed.Max(p => p.x) + 1, changed.Max(p => p.y) + 1);
            }
        }

        [Fact]
        public void ThumbnailUploadSavesThePictureUnderANewNameAndHandsOnItsPath()
        {
            string first = HandedPath(Upload(Thumbnail + "0", "a.png", Picture), ThumbnailFolder, "7");
            string second = HandedPath(Upload(Thumbnail + "0", "a.png", Picture), ThumbnailFolder, "7");
            // The same upload made twice gets two different names.
            Assert.NotEqual(first, second);
            // The stored bytes equal the upload, so with the default Water.config the picture is
            // not re-encoded.
            Assert.Equal(Picture, File.ReadAllBytes(Path.Combine(Site.WebRoot, first)));
        }

        [Fact]
        public void ThumbnailUploadTakesOnlyItsExtensionsAndSwfOnlyWithFtype1()
        {
            // With ftype 0 the page accepts only gif, jpg, png and ani, and it refuses swf even
            // though the bytes are a picture.
            Assert.Contains("parent.DealwithUploadErrMessage(\"上传的文件不是符合扩展名gif|jpg|png|ani的文件\")", Upload(Thumbnail + "0", "a.txt", Encoding.ASCII.GetBytes("text")));
            // The form has no file part.
            Assert.Contains("parent.DealwithUploadErrMessage(\"请指定一个上传文件\")", Upload(Thumbnail + "0", null, null));
            Assert.Contains("parent.DealwithUploadErrMessage(\"上传的文件不是符合扩展名gif|jpg|png|ani的文件\")", Upload(Thumbnail + "0", "a.swf", Picture));
            // ftype 1 accepts swf, and the saved name keeps the .swf extension.
            HandedPath(Upload(Thumbnail + "1", "a.swf", Picture), ThumbnailFolder, "7");
        }

        [Fact]
        public void WatermarksChangeThePictureWhereTheLogoOrTheTextGoes()
        {
            site.Set("Water.config", "IsUsed", "true");
            // A 32×16 change flush with the bottom-right corner: At's position 9 gives 200 − 32 =
            // 168 and 100 − 16 = 84.
            Assert.Equal(new Rectangle(168, 84, 32, 16), Changed(HandedPath(Upload(Thumbnail + "0", "a.png", Picture), ThumbnailFolder, "7")));

            // Any WaterClass other than "1" draws text instead of the logo.
            site.Set("Water.config", "WaterClass", "0");
            Rectangle text = Changed(HandedPath(Upload(Thumbnail + "0", "a.png", Picture), ThumbnailFolder, "7"));
            Assert.False(text.IsEmpty);
            // The text lands in the lower-right quarter, beyond x 100 and y 50.
            Assert.True(text.Left > 100 && text.Top > 50, text.ToString());
        }

        [Fact]
        public void ThreeDUploadSavesInto3DAndWithFtype1RefusesSwf()
        {
            // The same year-and-month folder rule applies, under UploadFiles/3D.
            string saved = HandedPath(Upload("/Manage/Common/ThreeDUpload.aspx?CID=3&ftype=0", "a.png", Picture), "UploadFiles/3D/" + DateTime.Now.Year + DateTime.Now.Month + "/", "3");
            Assert.Equal(Picture, File.ReadAllBytes(Path.Combine(Site.WebRoot, saved)));
            Assert.Contains("parent.DealwithUploadErrMessage(\"上传的文件不是符合扩展名gif|jpg|png的文件\")", Upload("/Manage/Common/ThreeDUpload.aspx?CID=3&ftype=1", "a.swf", Picture));
            // A quote in CID is backslash-escaped inside the script's string.
            Assert.Contains(",\"txt3\\\"\");", Upload("/Manage/Common/ThreeDUpload.aspx?CID=3\"&ftype=0", "a.png", Picture));
        }

        [Fact]
        public void DocUploadWatermarksAPictureIntoTheNodesFolderAndSendsOtherFilesThroughWord()
        {
            const string url = "/Manage/Common/DocUpload.aspx?NodeId=2&ModelID=1&FieldName=Content";
            site.Set("Water.config", "IsUsed", "true");
            // The path is the field name and six bars, then CompanyNews, the extension, and the
            // unpadded year and month as separate folders.
            Match m = Regex.Match(Upload(url, "a.png", Picture), "parent\\.insertAtCaret\\('Content\\|\\|\\|\\|\\|\\|(CompanyNews/png/" + DateTime.Now.Year + "/" + DateTime.Now.Month + "/[0-9a-f]+\\.png)','Content'\\)");
            Assert.True(m.Success);
            // The path is relative to UploadFiles, and the logo sits where the thumbnail test
            // finds it.
            Assert.Equal(new Rectangle(168, 84, 32, 16), Changed("UploadFiles/" + m.Groups[1].Value));
            Assert.Contains("','Content\\u0027s');", Upload(url + "'s", "a.png", Picture));

            // A fresh GUID tells this upload's converted file apart from any other .doc.htm file
            // in the folder.
            string token = Guid.NewGuid().ToString();
            Upload(url, "a.doc", Encoding.UTF8.GetBytes("<" + token + ">"));
            string folder = Path.Combine(Site.WebRoot, "UploadFiles", "CompanyNews", "doc", DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString());
            // Document.SaveAs writes the text HTML-encoded inside a pre block, in a file whose
            // name ends in .doc.htm.
            Assert.Contains(Directory.GetFiles(folder, "*.doc.htm"), f => File.ReadAllText(f).Contains("<pre>&lt;" + token + "&gt;</pre>"));

            // Script pages such as .aspx are not in the document page's list of extensions.
            Assert.Contains("parent.DealwithUploadErrMessage(\"上传的文件不是符合扩展名jpg|gif|png|jpeg|bmp|doc|docx|rtf|txt的文件\")", Upload(url, "a.aspx", Encoding.UTF8.GetBytes(token)));

            site.Set("Site.config", "EnableUploadFiles", "false");
            // With EnableUploadFiles false, the same picture is refused.
            Assert.Contains("parent.DealwithUploadErrMessage(\"本站不允许上传文件！\")", Upload(url, "a.png", Picture));
        }

        [Fact]
        public void DownFileSendsASiteFileAsAnAttachmentAndNothingElse()
        {
            string saved = HandedPath(Upload(Thumbnail + "0", "a.png", Picture), ThumbnailFolder, "7");
            // The download page takes the path relative to the web root.
            HttpResponseMessage response = admin.GetAsync("/Manage/Common/DownFile.aspx?fileadd=" + Uri.EscapeDataString(saved)).Result;
            // Content-Disposition carries the saved name unchanged, because a hex name needs no
            // URL encoding.
            Assert.Equal("attachment; filename=" + Path.GetFileName(saved), response.Content.Headers.ContentDisposition.ToString());
            Assert.Equal(Picture, response.Content.ReadAsByteArrayAsync().Result);

            // A folder is not sent as a file.
            Assert.Equal("无内容", admin.GetStringAsync("/Manage/Common/DownFile.aspx?fileadd=UploadFiles").Result);
            // A path that climbs out of the web root must not return the README's text.
            Assert.DoesNotContain("EvreTix", admin.GetStringAsync("/Manage/Common/DownFile.aspx?fileadd=" + Uri.EscapeDataString("../../../README.md")).Result);
        }
    }
}
