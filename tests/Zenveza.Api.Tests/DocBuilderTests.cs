/*
 * Tests DocBuilder end to end: each test writes a .docx template into a fresh temporary folder,
 * with content controls in its XML and their control infos stored as a custom XML part, builds it
 * against order data through a ResourceProvider on that folder, then reopens the output with the
 * Open XML SDK to check text, pictures, styles, bookmarks, logs and faults. Template, Ci and the
 * P, R and Sdt helpers compose the templates, and BuildMain joins writing, building and reopening
 * for the simple cases. Most tests share the Xml order, whose items Pen 2, Cup 10 and Ink 7 drive
 * the sorting and counting checks.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using Zenveza.Api;
using Zenveza.Api.ControlInfo;
using A = DocumentFormat.OpenXml.Drawing;
using T = Zenveza.Api.lanraVikControlType;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Zenveza.Api.Tests
{
    public class DocBuilderTests : IDisposable
    {
        /// <summary>
        /// Namespace declarations pasted into every hand-written root element, so fragments built
        /// with P, R, Sdt and Pic parse with their prefixes.
        /// </summary>
        const string Ns = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"";
        /// <summary>
        /// An inline picture run whose blip points at rIdImg, the relationship id Template gives
        /// its image part.
        /// </summary>
        const string Pic = "<w:r><w:drawing><wp:inline><wp:extent cx=\"952500\" cy=\"952500\"/><wp:docPr id=\"1\" name=\"p\"/><a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic><pic:nvPicPr><pic:cNvPr id=\"0\" name=\"p\"/><pic:cNvPicPr/></pic:nvPicPr><pic:blipFill><a:blip r:embed=\"rIdImg\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill><pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"952500\" cy=\"952500\"/></a:xfrm><a:prstGeom prst=\"rect\"/></pic:spPr></pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing></w:r>";
        /// <summary>
        /// Order data: Total 1234.5, a Note with a line break, Paid true and three items Pen 2, Cup
        /// 10 and Ink 7 in that order.
        /// </summary>
        const string Xml = "<Order><No>42</No><Total>1234.5</Total><Date>2024-03-01</Date><Note>a\nb</Note><Paid>true</Paid><Items><Item><Name>Pen</Name><Qty>2</Qty></Item><Item><Name>Cup</Name><Qty>10</Qty></Item><Item><Name>Ink</Name><Qty>7</Qty></Item></Items></Order>";

        /// <summary>
        /// A fresh folder per test, since xUnit makes a new instance for each test; Dispose deletes
        /// it with everything written there.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "zt" + Guid.NewGuid().ToString("N"));
        static readonly byte[] Png = MakePng();

        public DocBuilderTests()
        {
            // The paragraph limit checked in Build_WithFreeLicence_RefusesMoreThan15Paragraphs
            // depends on this licence being applied.
            License.ApplyLicense("FREE");
            Directory.CreateDirectory(_dir);
        }

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// A 4 x 2 pixel PNG; its 2:1 ratio is what the ImageOf test checks the unlocked extents
        /// against.
        /// </summary>
        static byte[] MakePng()
        {
            using (var bmp = new Bitmap(4, 2))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        static string P(string inner) => "<w:p>" + inner + "</w:p>";
        static string R(string text, string rPr = "") => $"<w:r>{rPr}<w:t>{text}</w:t></w:r>";
        /// <summary>
        /// An sdt carrying only its w:id, with no tag or alias, so that id alone ties it to a
        /// control info.
        /// </summary>
        static string Sdt(long id, string content) => $"<w:sdt><w:sdtPr><w:id w:val=\"{id}\"/></w:sdtPr><w:sdtContent>{content}</w:sdtContent></w:sdt>";

        /// <summary>A control info labelled after its type and id, with further properties as name/value pairs.</summary>
        static lanraVikControlInfo Ci(T type, long id, string path, params string[] props)
        {
            // Negative ids become their unsigned 32-bit value: -5 gives 4294967291, pairing with
            // the sdt whose w:id is -5, while the label keeps the absolute value, ValueOf_5.
            var ci = lanraVikControlInfoFactory.Create(type, (id < 0 ? id + 4294967296 : id).ToString());
            ci.InitDefaults();
            ci.Label = type + "_" + Math.Abs(id);
            ci.Path = path;
            // Props come as name, value pairs, so their count must be even.
            for (int i = 0; i < props.Length; i += 2)
                ci.Properties[props[i]] = props[i + 1];
            return ci;
        }

        static void Feed(OpenXmlPart part, string xml)
        {
            // FileMode.Create replaces the part's content, so the fed XML becomes the whole part.
            using (var s = part.GetStream(FileMode.Create))
            {
                var b = Encoding.UTF8.GetBytes(xml);
                s.Write(b, 0, b.Length);
            }
        }

        /// <summary>Writes a template as the add-in makes it: content controls plus the config as custom XML part.</summary>
        string Template(string name, string body, string header, params lanraVikControlInfo[] infos)
        {
            var path = Path.Combine(_dir, name);
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                // Style B exists so the import test can see it renamed when imported.
                Feed(main.AddNewPart<StyleDefinitionsPart>(), $"<w:styles {Ns}><w:style w:styleId=\"B\"><w:name w:val=\"B\"/></w:style></w:styles>");
                // Every template carries the PNG under rIdImg, so Pic resolves in the body.
                main.AddImagePart(ImagePartType.Png, "rIdImg").FeedData(new MemoryStream(Png));
                var sect = "";
                // Only with a header does the body end in a sectPr, which references the header
                // part by its relationship id.
                if (header != null)
                {
                    var h = main.AddNewPart<HeaderPart>();
                    Feed(h, $"<w:hdr {Ns}>{header}</w:hdr>");
                    sect = $"<w:sectPr><w:headerReference w:type=\"default\" r:id=\"{main.GetIdOfPart(h)}\"/></w:sectPr>";
                }
                Feed(main, $"<w:document {Ns}><w:body>{body}{sect}</w:body></w:document>");
                var set = new lanraVikControlInfoSet();
                set.AddRange(infos);
                // The config is stored with culture de-DE, which makes numbers and dates German in
                // the output, e.g. 1.234,50 and März.
                Feed(main.AddCustomXmlPart(CustomXmlPartType.CustomXml), new TemplateConfig("de-DE", null, set).ToXml().ToString());
            }
            return path;
        }

        /// <summary>
        /// The trailing slash makes the folder itself the Uri base for the relative template and
        /// picture names.
        /// </summary>
        ResourceProvider Folder => new ResourceProvider(new Uri(_dir + "/"), false);

        static MemoryStream Build(DocBuilder builder, string data, DataFormat format = DataFormat.Xml, ProcessingLog log = null)
        {
            var output = new MemoryStream();
            // Data is passed as UTF-8 bytes and the result is always DOCX.
            builder.Build(new MemoryStream(Encoding.UTF8.GetBytes(data)), format, output, log, DocumentFileFormat.DOCX);
            return output;
        }

        /// <summary>Builds a template of the folder with the order data and returns the result's main part.</summary>
        MainDocumentPart BuildMain(string body, params lanraVikControlInfo[] infos)
        {
            Template("t.docx", body, null, infos);
            // Every BuildMain test uses the name t.docx and the Xml order.
            return WordprocessingDocument.Open(Build(DocBuilder.ForTemplate("t.docx", Folder), Xml), false).MainDocumentPart;
        }

        [Fact]
        public void ValueOf_FormatsTheValueWithTheFirstRunsFormatting_InBodyAndHeader()
        {
            // Control -5 formats Total as Numeric2, 2 writes the two-line Note, 3 a custom date, 4
            // uses a simple path, 6 a missing node, and 7 in the header a concat.
            Template("t.docx",
                P(Sdt(-5, R("x", "<w:rPr><w:b/></w:rPr>") + R("y"))) + Sdt(2, P(R("z"))) + P(Sdt(3, R("d")) + Sdt(4, R("n")) + Sdt(6, R("e"))),
                P(Sdt(7, R("h"))),
                Ci(T.ValueOf, -5, "Order/Total", "formatType", "Numeric2"), Ci(T.ValueOf, 2, "Order/Note"), Ci(T.ValueOf, 3, "Order/Date", "formatType", "DateTimeCustom", "formatString", "dd. MMMM"),
                Ci(T.ValueOf, 4, "no", "simplePath", "1"), Ci(T.ValueOf, 6, "Order/Missing"), Ci(T.ValueOf, 7, "concat('Nr. ', Order/No)"));
            var log = new ProcessingLog();
            using (var doc = WordprocessingDocument.Open(Build(DocBuilder.ForTemplate("t.docx", Folder), Xml, log: log), false))
            {
                var body = doc.MainDocumentPart.Document.Body;
                var paras = body.Elements<W.Paragraph>().ToList();
                // 1234.5 as Numeric2 in de-DE gives 1.234,50, and the bold of the first run x is
                // kept.
                Assert.Equal("1.234,50", paras[0].InnerText);
                Assert.NotNull(paras[0].Descendants<W.Bold>().SingleOrDefault());
                // The Note's \n becomes a w:br, so the text reads ab with one break between.
                Assert.Equal("ab", paras[1].InnerText);
                Assert.Single(paras[1].Descendants<W.Break>());
                // 01. März from 2024-03-01, then 42 from control 4, and nothing from the missing
                // Order/Missing.
                Assert.Equal("01. März42", paras[2].InnerText);
                // No content control is left in the built body.
                Assert.Empty(body.Descendants<W.SdtElement>());
                Assert.Equal("Nr. 42", doc.MainDocumentPart.HeaderParts.Single().Header.InnerText);
            }
            // All six controls log success, including the one whose node is missing.
            Assert.Equal(6, log.Count(l => l.ProcessingResult == ProcessingResultType.Success));
        }

        [Fact]
        public void ForEach_RepeatsItsContentPerNode_SortedAndWithPosition()
        {
            // ForEach control 10 wraps a whole table row, so the row is repeated for each item.
            var tbl = "<w:tbl>" + Sdt(10, "<w:tr><w:tc>" + P(Sdt(11, R("#"))) + "</w:tc><w:tc>" + P(Sdt(12, R("n"))) + "</w:tc><w:tc>" + P(Sdt(15, R("c"))) + "</w:tc></w:tr>") + "</w:tbl>";
            var body = BuildMain(tbl + P(Sdt(13, Sdt(14, R("n")) + R(","))),
                Ci(T.ForEach, 10, "Order/Items/Item", "sortSelect", "Qty", "sortDataType", "number", "sortOrder", "descending"),
                Ci(T.ValueOf, 11, "fd:position()"), Ci(T.ValueOf, 12, "Name"), Ci(T.ForEach, 13, "item", "simplePath", "1"), Ci(T.ValueOf, 14, "Name"),
                Ci(T.ValueOf, 15, "count(../Item[number(Qty) > number(fd:current()/Qty)])")).Document.Body;
            // Sorted by Qty descending, Cup 10, Ink 7, Pen 2; the first cell is the position 1 to
            // 3 and the third counts items with a larger Qty, giving 0, 1 and 2.
            Assert.Equal(new[] { "1Cup0", "2Ink1", "3Pen2" }, body.Descendants<W.TableRow>().Select(r => r.InnerText));
            // Control 13 has no sort, so its runs repeat in data order inside the one paragraph:
            // Pen, Cup, Ink, each with its comma.
            Assert.Equal("Pen,Cup,Ink,", body.Elements<W.Paragraph>().Single().InnerText);
        }

        [Fact]
        public void If_KeepsItsContentOnlyWhenTheConditionHolds()
        {
            // Paid is true, so paid stays; Total 1234.5 is not above 5000, so the paragraph
            // holding big is removed.
            var body = BuildMain(P(Sdt(20, R("paid"))) + Sdt(21, P(R("big"))), Ci(T.If, 20, "Order/Paid = 'true'"), Ci(T.If, 21, "Order/Total > 5000")).Document.Body;
            Assert.Equal("paid", body.InnerText);
        }

        [Fact]
        public void UseContext_EvaluatesItsContentOnTheFirstSelectedNode()
        {
            var body = BuildMain(Sdt(30, P(Sdt(31, R("x")) + Sdt(32, R("y")))), Ci(T.UseContext, 30, "Order/Items/Item[Qty > 5]"), Ci(T.ValueOf, 31, "concat(Name, Qty, fd:position())"),
                Ci(T.ValueOf, 32, "sum(fd:setop('../Item', 'Qty * fd:position()'))")).Document.Body;
            // Item[Qty > 5] selects Cup and Ink and only Cup, the first, is used: Cup, 10 and
            // position 1 give Cup101, and the sum 19 can only be 2 + 10 + 7, so each Qty was
            // multiplied by 1.
            Assert.Equal("Cup10119", body.InnerText);
        }

        [Fact]
        public void ImageOf_TakesThePictureFromBase64DataAFixedAddressOrAnAddressInTheData()
        {
            File.WriteAllBytes(Path.Combine(_dir, "img.png"), Png);
            // Four sources: 40 base64 from Order/Logo, 41 a fixed uri with the width unlocked, 42
            // the uri read from Order/Img, 43 a fixed uri with both sides unlocked.
            Template("t.docx", P(Sdt(40, Pic)) + P(Sdt(41, Pic)) + P(Sdt(42, Pic)) + P(Sdt(43, Pic)), null, Ci(T.ImageOf, 40, "Order/Logo", "uri", "", "uriPath", ""),
                Ci(T.ImageOf, 41, null, "uri", "img.png", "lockW", "0"), Ci(T.ImageOf, 42, null, "uriPath", "Order/Img"), Ci(T.ImageOf, 43, null, "uri", "img.png", "lockW", "0", "lockH", "0"));
            var data = Xml.Replace("</Order>", "<Logo>" + Convert.ToBase64String(Png) + "</Logo><Img>img.png</Img></Order>");
            using (var doc = WordprocessingDocument.Open(Build(DocBuilder.ForTemplate("t.docx", Folder), data), false))
            {
                var main = doc.MainDocumentPart;
                var blips = main.Document.Descendants<A.Blip>().Select(b => b.Embed.Value).ToList();
                // Each picture gets its own image part, all holding the same PNG bytes.
                Assert.Equal(4, blips.Distinct().Count());
                Assert.All(blips, id => Assert.Equal(Png, ReadAll(main.GetPartById(id))));
                // an unlocked width follows the picture's aspect ratio (4 x 2 px), so does an unlocked height
                Assert.Equal(new long[] { 952500, 1905000, 952500, 1905000 }, main.Document.Descendants<A.Wordprocessing.Extent>().Select(e => e.Cx.Value));
                // The height stays 952500 in all four, even with both sides unlocked, so only the
                // width moves: 952500 × 4 / 2 = 1905000.
                Assert.All(main.Document.Descendants<A.Wordprocessing.Extent>(), e => Assert.Equal(952500, e.Cy.Value));
            }
        }

        [Fact]
        public void BarcodeOf_ReplacesThePictureWithABarcodeOfThePaddedValue()
        {
            // Order/No 42 padded on the left with 0 to six characters gives 000042, which the
            // decoded QR code must read.
            var main = BuildMain(P(Sdt(50, Pic)), Ci(T.BarcodeOf, 50, "Order/No", "format", "QR", "padLeftChar", "0", "padLeftMaxLength", "6"));
            var blip = main.Document.Descendants<A.Blip>().Single();
            using (var bmp = new Bitmap(new MemoryStream(ReadAll(main.GetPartById(blip.Embed)))))
                Assert.Equal("000042", new ZXing.BarcodeReader().Decode(bmp).Text);
        }

        [Fact]
        public void ImportTemplate_MergesTheNamedTemplateWithItsStylesPicturesLinksBookmarksAndPlaceholders()
        {
            var bookmarks = "<w:bookmarkStart w:id=\"5\" w:name=\"o\"/><w:bookmarkStart w:id=\"6\" w:name=\"i\"/><w:hyperlink w:anchor=\"o\">" + R("l") + "</w:hyperlink><w:bookmarkEnd w:id=\"6\"/><w:bookmarkEnd w:id=\"5\"/>";
            // The imported template: a B-styled paragraph with a ValueOf, an inline picture,
            // nested bookmarks around a hyperlink, and an anchored copy of the picture.
            Template("sub.docx", P("<w:pPr><w:pStyle w:val=\"B\"/></w:pPr>" + Sdt(1, R("v"))) + P(Pic) + P(bookmarks) + P(Pic.Replace("wp:inline", "wp:anchor")), null, Ci(T.ValueOf, 1, "Order/No"));
            // Import control 60 wraps a paragraph of its own between before and after.
            var main = BuildMain(P(R("before")) + Sdt(60, P(R("[import]"))) + P(R("after")), Ci(T.ImportTemplate, 60, null, "template", "sub.docx"));
            var paras = main.Document.Body.Elements<W.Paragraph>().ToList();
            // The control's paragraph is replaced by the four paragraphs of sub.docx, its ValueOf
            // filled with 42 from the main data.
            Assert.Equal(new[] { "before", "42", "", "l", "", "after" }, paras.Select(p => p.InnerText));
            // Imported style B gets the import control's label ImportTemplate_60 appended, keeping
            // it apart from the main template's own B.
            Assert.Equal("BImportTemplate_60", paras[1].ParagraphProperties.ParagraphStyleId.Val.Value);
            Assert.Contains(main.StyleDefinitionsPart.Styles.Elements<W.Style>(), st => st.StyleId == "BImportTemplate_60");
            // the inline and the anchored picture share the one imported image part
            Assert.Equal(Png, ReadAll(main.GetPartById(Assert.Single(main.Document.Descendants<A.Blip>().Select(b => b.Embed.Value).Distinct()))));
            // nested bookmarks keep their own ends
            Assert.Equal(new[] { "0", "1" }, paras[3].Elements<W.BookmarkStart>().Select(b => b.Id.Value));
            // Ids 5 and 6 are renumbered from 0, and the ends in order 1 then 0 show the inner
            // bookmark still closing before the outer one.
            Assert.Equal(new[] { "1", "0" }, paras[3].Elements<W.BookmarkEnd>().Select(b => b.Id.Value));
        }

        [Fact]
        public void Build_RefusesDataThatIsNotXmlOrJson()
        {
            Template("t.docx", P(R("x")), null);
            var builder = DocBuilder.ForTemplate("t.docx", Folder);
            // An unclosed element and a cut-off JSON object both fail as DataFormatInvalid.
            Assert.Equal(Types.FaultType.DataFormatInvalid, Assert.Throws<TemplateProcessingException>(() => Build(builder, "<Order>")).FaultType);
            Assert.Equal(Types.FaultType.DataFormatInvalid, Assert.Throws<TemplateProcessingException>(() => Build(builder, "{\"a\":", DataFormat.Json)).FaultType);
        }

        [Fact]
        public void Build_StopsAtAFailingQuery_NamingThePlaceholderInExceptionAndLog()
        {
            // Order/[ is not a valid query, so evaluating this control fails.
            Template("t.docx", P(Sdt(1, R("x"))), null, Ci(T.ValueOf, 1, "Order/["));
            var log = new ProcessingLog();
            var ex = Assert.Throws<TemplateProcessingException>(() => Build(DocBuilder.ForTemplate("t.docx", Folder), Xml, log: log));
            // The inner exception names the control by the label Ci gives it, ValueOf_1.
            Assert.Contains("ValueOf_1", ex.InnerException.Message);
            Assert.Contains(log, l => l.ElementName == "ValueOf_1" && l.ProcessingResult == ProcessingResultType.Error);
        }

        [Fact]
        public void Build_WithFreeLicence_RefusesMoreThan15Paragraphs()
        {
            // Six paragraphs repeated for each of the three items make 18, over the free licence's
            // limit.
            Template("t.docx", Sdt(1, string.Concat(Enumerable.Repeat(P(R("x")), 6))), null, Ci(T.ForEach, 1, "Order/Items/Item"));
            var ex = Assert.Throws<TemplateProcessingException>(() => Build(DocBuilder.ForTemplate("t.docx", Folder), Xml));
            Assert.IsType<InvalidOperationException>(ex.InnerException);
        }

        [Fact]
        public void ForTemplate_FailsWhenAnImportedTemplateIsMissing()
        {
            Template("t.docx", Sdt(1, P(R("x"))), null, Ci(T.ImportTemplate, 1, null, "template", "missing.docx"));
            // The missing import is found by ForTemplate itself, before any data is built.
            Assert.ThrowsAny<IOException>(() => DocBuilder.ForTemplate("t.docx", Folder));
        }

        [Fact]
        public void Templates_PicturesAndImports_LoadOverHttp()
        {
            File.WriteAllBytes(Path.Combine(_dir, "img.png"), Png);
            Template("sub.docx", P(Sdt(1, R("v"))), null, Ci(T.ValueOf, 1, "Order/No"));
            Template("t.docx", Sdt(2, P(R("i"))) + P(Sdt(3, Pic)), null, Ci(T.ImportTemplate, 2, null, "template", "sub.docx"), Ci(T.ImageOf, 3, null, "uri", "img.png"));
            // Port 0 lets the system pick a free port; the listener is stopped at once so
            // HttpListener can take that port for its prefix.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var prefix = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}/";
            tcp.Stop();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add(prefix);
                http.Start();
                // A background loop answers each request with the file of that name from the test
                // folder while the listener runs.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    while (http.IsListening)
                    {
                        var c = await http.GetContextAsync();
                        var b = File.ReadAllBytes(Path.Combine(_dir, c.Request.Url.AbsolutePath.TrimStart('/')));
                        c.Response.OutputStream.Write(b, 0, b.Length);
                        c.Response.Close();
                    }
                });
                // Both the template name and the provider use the HTTP prefix, so t.docx, sub.docx
                // and img.png are all fetched over HTTP.
                using (var doc = WordprocessingDocument.Open(Build(DocBuilder.ForTemplate(prefix + "t.docx", new ResourceProvider(new Uri(prefix), false)), Xml), false))
                {
                    var main = doc.MainDocumentPart;
                    // 42 comes from the imported ValueOf; the picture paragraph adds no text.
                    Assert.Equal("42", main.Document.Body.InnerText);
                    Assert.Equal(Png, ReadAll(main.GetPartById(main.Document.Descendants<A.Blip>().Single().Embed)));
                }
            }
        }

        [Theory]
        [InlineData("invoice.xml", DataFormat.Xml)]
        [InlineData("invoice.json", DataFormat.Json)]
        public void ExampleTemplate_FromEmbeddedResources_ShowsTheDataInTextAndPictures(string dataName, DataFormat format)
        {
            var asm = typeof(DocBuilderTests).Assembly;
            var output = new MemoryStream();
            // Template and data come from this assembly's embedded resources; the XML and JSON
            // cases must give the same document.
            DocBuilder.ForTemplate("Invoice.docx", new EmbeddedResourceProvider(asm)).Build(asm.GetManifestResourceStream("Zenveza.Api.Tests." + dataName), format, output, DocumentFileFormat.DOCX);
            using (var doc = WordprocessingDocument.Open(output, false))
            {
                var main = doc.MainDocumentPart;
                Assert.Equal("Invoice 2024-017From: Example Ltd, 1 Main Street, BernTo: Ann Smith, BaselItemPrice1. Cup8.002. Pen2.50Total: 10.50, due 30 April 2024Paid with thanks.  ", main.Document.Body.InnerText);
                Assert.Equal("Invoice 2024-017 - Ann Smith", main.HeaderParts.Single().Header.InnerText);
                Assert.Equal(2, main.Document.Descendants<A.Blip>().Select(b => b.Embed.Value).Count(id => id.StartsWith("rel")));
            }
        }

        /// <summary>
        /// Reads a part's whole content so picture bytes can be compared with Png.
        /// </summary>
        static byte[] ReadAll(OpenXmlPart part)
        {
            using (var s = part.GetStream())
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
