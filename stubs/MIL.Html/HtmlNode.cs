// Stand-in for the MIL.Html parser: only the members that the search script crawler and its
// generator call. The parsing itself is handed on to HtmlAgilityPack.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace MIL.Html
{
    /// <summary>
    /// An element or a text; Next and Previous are its neighbours in the Nodes that hold it.
    /// </summary>
    public abstract class HtmlNode
    {
        internal HtmlElement parent;
        internal HtmlNodeCollection owner;

        public HtmlElement Parent
        {
            get { return parent; }
        }

        public HtmlNode Next
        {
            get { return owner.Neighbour(this, 1); }
        }

        public HtmlNode Previous
        {
            get { return owner.Neighbour(this, -1); }
        }

        public virtual HtmlNode FirstChild
        {
            get { return null; }
        }

        /// <summary>
        /// The node's own markup, start tag to end tag.
        /// </summary>
        public string HTML
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                Render(builder, false);
                return builder.ToString();
            }
        }

        internal abstract void Render(StringBuilder builder, bool xhtml);
    }

    public class HtmlElement : HtmlNode
    {
        private string name;
        private readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();
        internal HtmlNodeCollection nodes;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public HtmlNodeCollection Nodes
        {
            get { return nodes; }
        }

        public override HtmlNode FirstChild
        {
            get { return nodes.Count > 0 ? nodes[0] : null; }
        }

        internal HtmlElement(HtmlAgilityPack.HtmlNode source, bool wantSpaces)
        {
            name = source.Name;
            foreach (HtmlAgilityPack.HtmlAttribute attribute in source.Attributes)
            {
                attributes.Add(new KeyValuePair<string, string>(attribute.Name, attribute.Value));
            }
            nodes = HtmlNodeCollection.Convert(source, this, wantSpaces);
        }

        /// <summary>
        /// The start tag, e.g. &lt;div class="news"&gt;.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder("<" + name);
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                builder.Append(" " + attribute.Key + "=\"" + attribute.Value + "\"");
            }
            return builder.Append(">").ToString();
        }

        internal override void Render(StringBuilder builder, bool xhtml)
        {
            string startTag = ToString();
            if (HtmlAgilityPack.HtmlNode.IsEmptyElement(name) && nodes.Count == 0)
            {
                builder.Append(xhtml ? startTag.Insert(startTag.Length - 1, " /") : startTag);
                return;
            }
            builder.Append(startTag);
            nodes.Render(builder, xhtml);
            builder.Append("</" + name + ">");
        }
    }

    public class HtmlText : HtmlNode
    {
        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        internal HtmlText(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }

        internal override void Render(StringBuilder builder, bool xhtml)
        {
            builder.Append(text);
        }
    }

    public class HtmlNodeCollection : IEnumerable<HtmlNode>
    {
        private readonly List<HtmlNode> list = new List<HtmlNode>();

        public HtmlNode this[int index]
        {
            get { return list[index]; }
        }

        internal int Count
        {
            get { return list.Count; }
        }

        internal void Render(StringBuilder builder, bool xhtml)
        {
            foreach (HtmlNode node in list)
            {
                node.Render(builder, xhtml);
            }
        }

        internal HtmlNode Neighbour(HtmlNode node, int offset)
        {
            int index = list.IndexOf(node) + offset;
            return index >= 0 && index < list.Count ? list[index] : null;
        }

        /// <summary>
        /// Elements and texts under source; comments and the doctype are left out, and so is
        /// blank text unless wantSpaces.
        /// </summary>
        internal static HtmlNodeCollection Convert(HtmlAgilityPack.HtmlNode source, HtmlElement parent, bool wantSpaces)
        {
            HtmlNodeCollection collection = new HtmlNodeCollection();
            foreach (HtmlAgilityPack.HtmlNode child in source.ChildNodes)
            {
                HtmlNode node;
                if (child.NodeType == HtmlAgilityPack.HtmlNodeType.Element)
                {
                    node = new HtmlElement(child, wantSpaces);
                }
                else if (child.NodeType == HtmlAgilityPack.HtmlNodeType.Text && (wantSpaces || child.InnerHtml.Trim().Length > 0))
                {
                    node = new HtmlText(child.InnerHtml);
                }
                else
                {
                    continue;
                }
                node.parent = parent;
                node.owner = collection;
                collection.list.Add(node);
            }
            return collection;
        }

        public IEnumerator<HtmlNode> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
