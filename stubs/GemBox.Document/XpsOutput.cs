// Part of the stand-in for GemBox.Document (see GemBox.Document.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace GemBox.Document
{
    /// <summary>
    /// Writes the paragraphs' text as an XPS package: one FixedDocument of A4 FixedPages, one Glyphs element a paragraph.
    /// </summary>
    internal static class XpsOutput
    {
        private const string FontPart = "/Resources/DejaVuSans.ttf";
        private const int LinesPerPage = 50;
        private static readonly XNamespace Xps = "http://schemas.microsoft.com/xps/2005/06";
        private static readonly XNamespace Rels = "http://schemas.openxmlformats.org/package/2006/relationships";
        private static readonly XNamespace Types = "http://schemas.openxmlformats.org/package/2006/content-types";

        /// <summary>
        /// Every paragraph becomes one plain line in a single font and size, with no formatting or
        /// wrapping, fifty lines to a page, and the font is always read from one fixed DejaVu Sans
        /// file path; GemBox.Document lays out the document's own formatting, line wrapping and
        /// page breaks itself.
        /// </summary>
        public static void Write(IList<string> paragraphs, Stream stream)
        {
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                void Part(string name, XElement root)
                {
                    using (var s = zip.CreateEntry(name.TrimStart('/')).Open())
                        root.Save(s);
                }
                XElement Relationship(string type, string target) =>
                    new XElement(Rels + "Relationships", new XElement(Rels + "Relationship", new XAttribute("Id", "R1"), new XAttribute("Type", type), new XAttribute("Target", target)));

                Part("[Content_Types].xml", new XElement(Types + "Types",
                    new Dictionary<string, string>
                    {
                        ["rels"] = "application/vnd.openxmlformats-package.relationships+xml",
                        ["fdseq"] = "application/vnd.ms-package.xps-fixeddocumentsequence+xml",
                        ["fdoc"] = "application/vnd.ms-package.xps-fixeddocument+xml",
                        ["fpage"] = "application/vnd.ms-package.xps-fixedpage+xml",
                        ["ttf"] = "application/vnd.ms-opentype",
                    }.Select(t => new XElement(Types + "Default", new XAttribute("Extension", t.Key), new XAttribute("ContentType", t.Value)))));
                Part("/_rels/.rels", Relationship("http://schemas.microsoft.com/xps/2005/06/fixedrepresentation", "/FixedDocumentSequence.fdseq"));
                Part("/FixedDocumentSequence.fdseq", new XElement(Xps + "FixedDocumentSequence", new XElement(Xps + "DocumentReference", new XAttribute("Source", "/Documents/1/FixedDocument.fdoc"))));

                var pageCount = Math.Max(1, (paragraphs.Count + LinesPerPage - 1) / LinesPerPage);
                Part("/Documents/1/FixedDocument.fdoc", new XElement(Xps + "FixedDocument",
                    Enumerable.Range(1, pageCount).Select(n => new XElement(Xps + "PageContent", new XAttribute("Source", $"/Documents/1/Pages/{n}.fpage")))));
                for (var n = 1; n <= pageCount; n++)
                {
                    var lines = paragraphs.Skip((n - 1) * LinesPerPage).Take(LinesPerPage).ToList();
                    Part($"/Documents/1/Pages/{n}.fpage", new XElement(Xps + "FixedPage", new XAttribute("Width", 794), new XAttribute("Height", 1123), new XAttribute(XNamespace.Xml + "lang", "und"),
                        lines.Select((text, i) => new { text, y = 96 + 18.7 * (i + 1) }).Where(l => l.text.Length > 0).Select(l => new XElement(Xps + "Glyphs",
                            new XAttribute("Fill", "#FF000000"), new XAttribute("FontUri", FontPart), new XAttribute("FontRenderingEmSize", 14.67),
                            new XAttribute("OriginX", 96), new XAttribute("OriginY", l.y), new XAttribute("UnicodeString", (l.text.StartsWith("{") ? "{}" : "") + l.text)))));
                    Part($"/Documents/1/Pages/_rels/{n}.fpage.rels", Relationship("http://schemas.microsoft.com/xps/2005/06/required-resource", FontPart));
                }
                using (var font = File.OpenRead("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"))
                using (var s = zip.CreateEntry(FontPart.TrimStart('/')).Open())
                    font.CopyTo(s);
            }
        }
    }
}
