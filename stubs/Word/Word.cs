// Stand-in for Microsoft Word's interop assembly (Word is a host program; no package serves it).
// It holds only what DocUpload calls: a document is opened as text and saved as a plain HTML page.
using System.IO;
using System.Net;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatHTML = 8 }

    public class ApplicationClass
    {
        private readonly Documents documents = new Documents();
        public Documents Documents { get { return documents; } }
        public void Quit() { }
    }

    public class Documents
    {
        public Document Open(object fileName, object visible, object unknown)
        {
            return new Document(File.ReadAllText(fileName.ToString()));
        }
    }

    public class Document
    {
        private readonly string text;
        public Document(string text) { this.text = text; }

        public void SaveAs(object fileName, object fileFormat)
        {
            File.WriteAllText(fileName.ToString(), "<html><body><pre>" + WebUtility.HtmlEncode(text) + "</pre></body></html>");
        }
    }
}
