// Part of the stand-in for Word's object model: the main story of a .docx as Word counts it (one character per
// text character, tab, break, picture and content control tag, one per paragraph mark), and the edits Word makes on it.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>A character: run content, a paragraph's mark, or a content control's start or end tag (Element is the sdt).</summary>
    internal sealed class Atom
    {
        public OpenXmlElement Element;
        public int Start, Length;
        public bool IsEnd;
        public int End => Start + Length;
        public bool IsBlockTag => Element is W.SdtElement && !(Element is W.SdtRun);
        /// <summary>The paragraph that holds the character (a block control's first or last one for its tags).</summary>
        public W.Paragraph Paragraph => Element as W.Paragraph ?? Element.Ancestors<W.Paragraph>().FirstOrDefault()
            ?? (IsEnd ? Element.Descendants<W.Paragraph>().LastOrDefault() : Element.Descendants<W.Paragraph>().FirstOrDefault());
    }

    /// <summary>The span of a content control's content, between its tags.</summary>
    internal sealed class Span
    {
        public W.SdtElement Element;
        public int Start, End;
        public int Length => End - Start;
    }

    internal sealed class StoryLayout
    {
        public readonly List<Atom> Atoms = new List<Atom>();
        public readonly List<Span> Sdts = new List<Span>();
        public int Length;

        public Atom At(int pos) => Atoms.First(a => a.End > Math.Min(pos, Length - 1));
    }

    internal static class Story
    {
        private static readonly Random Ids = new Random();

        public static StoryLayout Layout(Document doc)
        {
            var layout = new StoryLayout();
            Walk(doc.Body, layout);
            return layout;
        }

        private static void Add(StoryLayout layout, OpenXmlElement el, int length, bool isEnd = false)
        {
            if (length > 0)
            {
                layout.Atoms.Add(new Atom { Element = el, Start = layout.Length, Length = length, IsEnd = isEnd });
                layout.Length += length;
            }
        }

        private static void Walk(OpenXmlElement el, StoryLayout layout)
        {
            switch (el)
            {
                case W.Run run:
                    foreach (var c in run.ChildElements)
                    {
                        // Only text, tabs, breaks, carriage returns and pictures take a position
                        // here, so field characters, field code text, symbols and footnote or
                        // endnote reference marks count as zero characters, while Word gives each
                        // of them a position of its own.
                        Add(layout, c, c is W.Text t ? t.Text.Length
                            : c is W.TabChar || c is W.Break || c is W.CarriageReturn || c is W.Drawing || c is W.Picture || c is AlternateContent ? 1 : 0);
                    }
                    break;
                case W.Paragraph p:
                    foreach (var c in p.ChildElements)
                    {
                        Walk(c, layout);
                    }
                    Add(layout, p, 1);
                    break;
                case W.SdtElement sdt:
                    Add(layout, sdt, 1);
                    var span = new Span { Element = sdt, Start = layout.Length };
                    layout.Sdts.Add(span);
                    foreach (var c in sdt.ChildElements.Where(c => !(c is W.SdtProperties)))
                    {
                        Walk(c, layout);
                    }
                    span.End = layout.Length;
                    Add(layout, sdt, 1, true);
                    break;
                // A table's rows and cells are walked only for their paragraphs, so a row gets no
                // end-of-row mark here, while in Word each table row ends with a mark that takes
                // one character.
                default:
                    foreach (var c in el.ChildElements)
                    {
                        Walk(c, layout);
                    }
                    break;
            }
        }

        public static string Text(Document doc, int start, int end)
        {
            var text = new StringBuilder();
            foreach (var a in Layout(doc).Atoms.Where(a => a.End > start && a.Start < end))
            {
                // Every break gives a vertical tab here, page breaks included, while Word's
                // Range.Text gives a form feed for a page break.
                string s = a.Element is W.Text t ? t.Text : a.Element is W.Paragraph ? "\r" : a.Element is W.SdtElement ? (a.IsEnd ? "]" : "[")
                    : a.Element is W.TabChar ? "\t"
                    : a.Element is W.Break || a.Element is W.CarriageReturn ? "\v" : "\u0001";
                int from = Math.Max(start - a.Start, 0);
                text.Append(s, from, Math.Min(end, a.End) - a.Start - from);
            }
            return text.ToString();
        }

        /// <summary>
        /// Splits runs so that the content from pos on starts a run of its own, and gives where new run content goes:
        /// before that run or control in its parent, or at the end of the paragraph or control whose mark or end tag is at pos.
        /// A block control's tags are stepped over, to the next character that can take run content.
        /// </summary>
        private static (OpenXmlElement Parent, OpenXmlElement Before) At(Document doc, int pos)
        {
            var layout = Layout(doc);
            var atoms = layout.Atoms;
            int i = atoms.IndexOf(layout.At(pos)), j = i;
            while (j < atoms.Count && atoms[j].IsBlockTag)
            {
                j++;
            }
            while (j == atoms.Count && atoms[i].IsBlockTag)
            {
                i--;
            }
            var a = atoms[j < atoms.Count ? j : i];
            if (a.Element is W.SdtElement sdt)
            {
                return a.IsEnd ? (sdt.LastChild, null) : (sdt.Parent, sdt);
            }
            if (a.Element is W.Paragraph p)
            {
                return (p, null);
            }
            var el = a.Element;
            if (pos > a.Start)
            {
                var t = (W.Text)el;
                el = new W.Text(t.Text.Substring(pos - a.Start)) { Space = SpaceProcessingModeValues.Preserve };
                t.Text = t.Text.Substring(0, pos - a.Start);
                t.Space = SpaceProcessingModeValues.Preserve;
                t.InsertAfterSelf(el);
            }
            var run = (W.Run)el.Parent;
            if (!el.ElementsBefore().Any(c => !(c is W.RunProperties)))
            {
                return (run.Parent, run);
            }
            var tail = new W.Run();
            if (run.RunProperties != null)
            {
                tail.Append(run.RunProperties.CloneNode(true));
            }
            Move(new[] { el }.Concat(el.ElementsAfter()).ToList(), tail);
            run.InsertAfterSelf(tail);
            return (tail.Parent, tail);
        }

        private static void Move(IEnumerable<OpenXmlElement> nodes, OpenXmlElement target)
        {
            foreach (var n in nodes.ToList())
            {
                n.Remove();
                target.Append(n);
            }
        }

        private static IEnumerable<OpenXmlElement> From(OpenXmlElement first, OpenXmlElement last) =>
            new[] { first }.Concat(first.ElementsAfter().TakeWhile(n => n != last));

        /// <summary>
        /// Adds a content control at the document's selection: inline at a caret, around the selected runs inside a
        /// paragraph, around the whole paragraphs when it takes in a paragraph mark; then selects its content.
        /// </summary>
        public static ContentControl Add(Document doc, bool picture)
        {
            var sel = doc.ActiveWindow.Selection;
            int s = sel.Start, e = sel.End;
            var layout = Layout(doc);
            // A control that shows its placeholder text is emptied first, and the new control goes in its place.
            var showing = layout.Sdts.LastOrDefault(x => x.Start <= s && e <= x.End && x.Element.SdtProperties.GetFirstChild<W.ShowingPlaceholder>() != null);
            if (showing != null)
            {
                showing.Element.SdtProperties.RemoveAllChildren<W.ShowingPlaceholder>();
                SetContent(new ContentControl(doc, showing.Element), new W.Run());
                s = e = showing.Start;
                layout = Layout(doc);
            }
            int id;
            do
            {
                id = Ids.Next(int.MinValue, int.MaxValue);
            }
            while (id == 0 || layout.Sdts.Any(x => x.Element.SdtProperties.GetFirstChild<W.SdtId>()?.Val?.Value == id));
            var props = new W.SdtProperties(new W.SdtId { Val = id });
            if (picture)
            {
                props.Append(new W.SdtContentPicture());
            }

            W.SdtElement sdt;
            if (s >= e)
            {
                var (parent, before) = At(doc, s);
                sdt = new W.SdtRun(props, new W.SdtContentRun());
                if (before != null)
                {
                    before.InsertBeforeSelf(sdt);
                }
                else
                {
                    parent.Append(sdt);
                }
                if (!picture)
                {
                    props.Append(new W.ShowingPlaceholder());
                    sdt.LastChild.Append(new W.Run(new W.Text("Click or tap here to enter text.")));
                }
            }
            else if (layout.At(s).Paragraph != layout.At(e - 1).Paragraph || layout.At(e - 1).Element is W.Paragraph || layout.At(e - 1).IsBlockTag)
            {
                Atom a = layout.At(s), b = layout.At(e - 1);
                OpenXmlElement first = a.IsBlockTag ? a.Element : a.Paragraph, last = b.IsBlockTag ? b.Element : b.Paragraph;
                while (first.Parent != last.Parent)
                {
                    int depth = first.Ancestors().Count() - last.Ancestors().Count();
                    first = depth >= 0 ? first.Parent : first;
                    last = depth <= 0 ? last.Parent : last;
                }
                sdt = new W.SdtBlock(props, new W.SdtContentBlock());
                first.InsertBeforeSelf(sdt);
                Move(From(first, last.NextSibling()), sdt.LastChild);
            }
            else
            {
                var (endParent, end) = At(doc, e);
                var (parent, start) = At(doc, s);
                if (parent != endParent)
                {
                    throw new COMException("The selection crosses the bounds of a content control.");
                }
                sdt = new W.SdtRun(props, new W.SdtContentRun());
                start.InsertBeforeSelf(sdt);
                Move(From(start, end), sdt.LastChild);
            }
            doc.Changes++;
            var cc = new ContentControl(doc, sdt);
            sel.Start = sel.End = cc.Range.End + 1;
            return cc;
        }

        /// <summary>Deletes start..end: content controls with both tags in it, its characters, and its paragraph marks by joining paragraphs.</summary>
        public static void Delete(Document doc, int start, int end)
        {
            foreach (var span in Layout(doc).Sdts.Where(x => start < x.Start && x.End < end))
            {
                span.Element.Remove();
            }
            var atoms = Layout(doc).Atoms;
            var paragraphs = atoms.Select(a => a.Paragraph).ToList();
            for (int i = atoms.Count - 1; i >= 0; i--)
            {
                var a = atoms[i];
                if (a.End <= start || a.Start >= end || a.Element is W.SdtElement)
                {
                    continue;
                }
                if (a.Element is W.Text t)
                {
                    int from = Math.Max(start - a.Start, 0);
                    t.Text = t.Text.Remove(from, Math.Min(end, a.End) - a.Start - from);
                    t.Space = SpaceProcessingModeValues.Preserve;
                }
                else if (a.Element is W.Paragraph p)
                {
                    if (i + 1 < atoms.Count && !atoms[i + 1].IsBlockTag)
                    {
                        Move(paragraphs[i + 1].ChildElements.Where(c => !(c is W.ParagraphProperties)), p);
                        paragraphs[i + 1].Remove();
                    }
                }
                else
                {
                    a.Element.Remove();
                }
            }
            doc.Changes++;
        }

        /// <summary>Replaces the control's content by one run (in a paragraph for a block control); a selection after it moves along.</summary>
        public static void SetContent(ContentControl cc, W.Run run)
        {
            var sel = cc.Document.ActiveWindow.Selection;
            int oldEnd = cc.Range.End;
            var content = cc.Element.ChildElements.First(c => c.LocalName == "sdtContent");
            content.RemoveAllChildren();
            content.Append(cc.Element is W.SdtBlock ? new W.Paragraph(run) : (OpenXmlElement)run);
            cc.Document.Changes++;
            int delta = cc.Range.End - oldEnd;
            sel.Start += sel.Start > oldEnd ? delta : 0;
            sel.End += sel.End > oldEnd ? delta : 0;
        }

        /// <summary>Makes the image the control's content: an inline picture of its size at 96 dpi.</summary>
        public static void SetImage(ContentControl cc, System.Drawing.Image image)
        {
            var main = cc.Document.Package.MainDocumentPart;
            var part = main.AddImagePart(ImagePartType.Png);
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                part.FeedData(stream);
            }
            long cx = image.Width * 9525L, cy = image.Height * 9525L;
            int docPrId = main.Document.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties>().Select(d => (int)d.Id.Value).DefaultIfEmpty().Max() + 1;
            var drawing = new W.Drawing(
                "<w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" " +
                "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\" " +
                "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">" +
                $"<wp:inline distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\"><wp:extent cx=\"{cx}\" cy=\"{cy}\"/><wp:docPr id=\"{docPrId}\" name=\"Picture {docPrId}\"/>" +
                "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic>" +
                $"<pic:nvPicPr><pic:cNvPr id=\"0\" name=\"image{docPrId}.png\"/><pic:cNvPicPr/></pic:nvPicPr>" +
                $"<pic:blipFill><a:blip r:embed=\"{main.GetIdOfPart(part)}\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>" +
                $"<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{cx}\" cy=\"{cy}\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></pic:spPr>" +
                "</pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>");
            cc.Element.SdtProperties.RemoveAllChildren<W.ShowingPlaceholder>();
            SetContent(cc, new W.Run(drawing));
        }
    }
}
