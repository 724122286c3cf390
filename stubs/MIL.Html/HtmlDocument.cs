// Stand-in for the MIL.Html parser: only the members that the search script crawler and its
// generator call. The parsing itself is handed on to HtmlAgilityPack.
using System.Text;

namespace MIL.Html
{
    /// <summary>
    /// A parsed page: its top-level elements and text, with comments and the doctype left out.
    /// </summary>
    public class HtmlDocument
    {
        private HtmlNodeCollection nodes;

        public HtmlNodeCollection Nodes
        {
            get { return nodes; }
        }

        public string HTML
        {
            get { return Render(false); }
        }

        public string XHTML
        {
            get { return Render(true); }
        }

        /// <param name="wantSpaces">false leaves out text that is only white space.</param>
        public static HtmlDocument Create(string html, bool wantSpaces)
        {
            HtmlAgilityPack.HtmlDocument source = new HtmlAgilityPack.HtmlDocument();
            source.LoadHtml(html ?? "");
            HtmlDocument document = new HtmlDocument();
            document.nodes = HtmlNodeCollection.Convert(source.DocumentNode, null, wantSpaces);
            return document;
        }

        private string Render(bool xhtml)
        {
            StringBuilder builder = new StringBuilder();
            nodes.Render(builder, xhtml);
            return builder.ToString();
        }
    }

    public static class HtmlEncoder
    {
        /// <summary>
        /// Decodes the character entities in value.
        /// </summary>
        public static string DecodeValue(string value)
        {
            return HtmlAgilityPack.HtmlEntity.DeEntitize(value);
        }
    }
}
