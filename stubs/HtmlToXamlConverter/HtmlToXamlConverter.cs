// Stand-in for HTMLConverter.HtmlToXamlConverter of the HtmlToXamlConverter package: turns HTML
// into the XAML of a FlowDocument (or a Section). HtmlAgilityPack parses the HTML; the common
// block tags (p, div, h1-h6, ul, ol, li, table, blockquote, pre) and inline tags (b, strong, i,
// em, u, a, br, span, font) are mapped to their flow content elements, other tags keep their text.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using HtmlAgilityPack;

namespace HTMLConverter
{
    public static class HtmlToXamlConverter
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly string[] BlockTags =
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "ul", "ol", "li", "table", "blockquote", "pre", "hr"
        };

        /// <summary>
        /// Converts the HTML to XAML on a single line: a FlowDocument when asFlowDocument is true,
        /// else a Section.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            // This stub parses with HtmlAgilityPack; the public converter uses its own HTML parser
            // instead.
            var htmlDocument = new HtmlDocument();
            htmlDocument.LoadHtml(htmlString ?? string.Empty);
            HtmlNode htmlRoot = htmlDocument.DocumentNode.SelectSingleNode("//body") ?? htmlDocument.DocumentNode;

            var root = new XElement(Xaml + (asFlowDocument ? "FlowDocument" : "Section"));
            AddBlocks(htmlRoot, root, false);
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Adds the children of an HTML node to a container of blocks.</summary>
        private static void AddBlocks(HtmlNode htmlNode, XElement blockContainer, bool preserveSpace)
        {
            XElement paragraph = null;
            foreach (HtmlNode child in htmlNode.ChildNodes)
            {
                if (!BlockTags.Contains(child.Name))
                {
                    if (paragraph == null && child.NodeType == HtmlNodeType.Text && string.IsNullOrWhiteSpace(child.InnerText))
                    {
                        continue;
                    }

                    if (paragraph == null)
                    {
                        paragraph = new XElement(Xaml + "Paragraph");
                        blockContainer.Add(paragraph);
                    }

                    AddInline(child, paragraph, preserveSpace);
                    continue;
                }

                paragraph = null;
                blockContainer.Add(CreateBlock(child, preserveSpace));
            }

            // A paragraph opened only by a comment stays empty and is dropped.
            blockContainer.Elements(Xaml + "Paragraph").Where(element => !element.HasElements).Remove();
        }

        private static XElement CreateBlock(HtmlNode htmlNode, bool preserveSpace)
        {
            switch (htmlNode.Name)
            {
                case "p":
                case "h1":
                case "h2":
                case "h3":
                case "h4":
                case "h5":
                case "h6":
                case "pre":
                    if (htmlNode.ChildNodes.Any(child => BlockTags.Contains(child.Name)))
                    {
                        return CreateSection(htmlNode, preserveSpace);
                    }

                    var paragraph = new XElement(Xaml + "Paragraph");
                    if (htmlNode.Name.StartsWith("h"))
                    {
                        paragraph.Add(new XAttribute("FontWeight", "Bold"), new XAttribute("FontSize", 26 - 3 * (htmlNode.Name[1] - '0')));
                    }

                    if (htmlNode.Name == "pre")
                    {
                        paragraph.Add(new XAttribute("FontFamily", "Courier New"));
                    }

                    AddInlines(htmlNode, paragraph, preserveSpace || htmlNode.Name == "pre");
                    return paragraph;
                case "ul":
                case "ol":
                    var list = new XElement(Xaml + "List", new XAttribute("MarkerStyle", htmlNode.Name == "ol" ? "Decimal" : "Disc"));
                    foreach (HtmlNode item in htmlNode.ChildNodes.Where(child => child.Name == "li"))
                    {
                        list.Add(CreateListItem(item, preserveSpace));
                    }

                    return list;
                case "li":
                    return new XElement(Xaml + "List", CreateListItem(htmlNode, preserveSpace));
                case "table":
                    return CreateTable(htmlNode, preserveSpace);
                case "blockquote":
                    XElement quote = CreateSection(htmlNode, preserveSpace);
                    quote.Add(new XAttribute("Margin", "16,0,0,0"));
                    return quote;
                case "hr":
                    return new XElement(Xaml + "Paragraph", new XAttribute("BorderBrush", "Gray"), new XAttribute("BorderThickness", "0,0,0,1"));
                default:
                    return CreateSection(htmlNode, preserveSpace);
            }
        }

        private static XElement CreateSection(HtmlNode htmlNode, bool preserveSpace)
        {
            var section = new XElement(Xaml + "Section");
            AddBlocks(htmlNode, section, preserveSpace);
            return section;
        }

        private static XElement CreateListItem(HtmlNode htmlNode, bool preserveSpace)
        {
            var listItem = new XElement(Xaml + "ListItem");
            AddBlocks(htmlNode, listItem, preserveSpace);
            return listItem;
        }

        private static XElement CreateTable(HtmlNode htmlNode, bool preserveSpace)
        {
            var rowGroup = new XElement(Xaml + "TableRowGroup");
            foreach (HtmlNode row in htmlNode.Descendants("tr").Where(row => row.Ancestors("table").First() == htmlNode))
            {
                var tableRow = new XElement(Xaml + "TableRow");
                foreach (HtmlNode cell in row.ChildNodes.Where(child => child.Name == "td" || child.Name == "th"))
                {
                    var tableCell = new XElement(Xaml + "TableCell");
                    if (cell.Name == "th")
                    {
                        tableCell.Add(new XAttribute("FontWeight", "Bold"));
                    }

                    AddBlocks(cell, tableCell, preserveSpace);
                    tableRow.Add(tableCell);
                }

                rowGroup.Add(tableRow);
            }

            return new XElement(Xaml + "Table", rowGroup);
        }

        private static void AddInlines(HtmlNode htmlNode, XElement inlineContainer, bool preserveSpace)
        {
            foreach (HtmlNode child in htmlNode.ChildNodes)
            {
                AddInline(child, inlineContainer, preserveSpace);
            }
        }

        /// <summary>Adds an HTML node to a container of inlines (Paragraph, Span and the like).</summary>
        private static void AddInline(HtmlNode htmlNode, XElement inlineContainer, bool preserveSpace)
        {
            switch (htmlNode.NodeType)
            {
                case HtmlNodeType.Comment:
                    return;
                case HtmlNodeType.Text:
                    string text = HtmlEntity.DeEntitize(htmlNode.InnerText);
                    text = preserveSpace ? text.Replace("\r", string.Empty) : Regex.Replace(text, @"\s+", " ");
                    AddText(text, inlineContainer);
                    return;
            }

            XElement inline;
            switch (htmlNode.Name)
            {
                case "br":
                    inlineContainer.Add(new XElement(Xaml + "LineBreak"));
                    return;
                case "script":
                case "style":
                case "head":
                case "title":
                    return;
                case "b":
                case "strong":
                    inline = new XElement(Xaml + "Bold");
                    break;
                case "i":
                case "em":
                    inline = new XElement(Xaml + "Italic");
                    break;
                case "u":
                    inline = new XElement(Xaml + "Underline");
                    break;
                case "a":
                    inline = new XElement(Xaml + "Hyperlink");
                    string href = HtmlEntity.DeEntitize(htmlNode.GetAttributeValue("href", null))?.Trim();
                    if (href != null && !href.StartsWith("{") && Uri.TryCreate(href, UriKind.RelativeOrAbsolute, out Uri uri))
                    {
                        inline.Add(new XAttribute("NavigateUri", uri.OriginalString));
                    }

                    break;
                default:
                    // Any other tag, font included, becomes a plain Span, and this stub reads no
                    // attribute but href: the public converter turns the face, size and color of
                    // font and the CSS in style attributes into XAML properties.
                    inline = new XElement(Xaml + "Span");
                    break;
            }

            AddInlines(htmlNode, inline, preserveSpace);
            if (BlockTags.Contains(htmlNode.Name))
            {
                inline.Add(new XElement(Xaml + "LineBreak"));
            }

            inlineContainer.Add(inline);
        }

        /// <summary>Adds text as Runs; in preserved text each line break becomes a LineBreak.</summary>
        private static void AddText(string text, XElement inlineContainer)
        {
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    inlineContainer.Add(new XElement(Xaml + "LineBreak"));
                }

                if (lines[i].Length > 0)
                {
                    // A leading "{" would start a markup extension; "{}" escapes it.
                    string value = lines[i].StartsWith("{") ? "{}" + lines[i] : lines[i];
                    inlineContainer.Add(new XElement(Xaml + "Run", new XAttribute("Text", value)));
                }
            }
        }
    }
}
