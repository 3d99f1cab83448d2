// Stands in for Mono.Xml.SecurityParser (Mono's small XML parser): reads XML text into a
// System.Security.SecurityElement tree (tag, attributes, text, children).
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        SecurityElement root;

        public SecurityParser() { }

        public void LoadXml(string xml)
        {
            root = null;
            var stack = new Stack<SecurityElement>();
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, IgnoreComments = true, IgnoreProcessingInstructions = true };
            using (XmlReader r = XmlReader.Create(new StringReader(xml), settings))
            {
                while (r.Read())
                {
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            var e = new SecurityElement(r.Name);
                            bool empty = r.IsEmptyElement;
                            if (r.MoveToFirstAttribute())
                                do e.AddAttribute(r.Name, SecurityElement.Escape(r.Value)); while (r.MoveToNextAttribute());
                            if (stack.Count > 0) stack.Peek().AddChild(e); else root = e;
                            if (!empty) stack.Push(e);
                            break;
                        case XmlNodeType.EndElement:
                            stack.Pop();
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            stack.Peek().Text = SecurityElement.Escape(r.Value);
                            break;
                    }
                }
            }
        }

        public SecurityElement ToXml() => root;
    }
}
