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
using T = Zenveza.Api.lanraVikControlType;

namespace Zenveza.Api.Tests
{
    public class DocBuilderTests : IDisposable
    {
        const string Ns = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"";
        const string Pic = "<w:r><w:drawing><wp:inline><wp:extent cx=\"952500\" cy=\"952500\"/><wp:docPr id=\"1\" name=\"p\"/><a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic><pic:nvPicPr><pic:cNvPr id=\"0\" name=\"p\"/><pic:cNvPicPr/></pic:nvPicPr><pic:blipFill><a:blip r:embed=\"rIdImg\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill><pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"952500\" cy=\"952500\"/></a:xfrm><a:prstGeom prst=\"rect\"/></pic:spPr></pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing></w:r>";
        const string Xml = "<Order><No>42</No><Total>1234.5</Total><Date>2024-03-01</Date><Note>a\nb</Note><Paid>true</Paid><Items><Item><Name>Pen</Name><Qty>2</Qty></Item><Item><Name>Cup</Name><Qty>10</Qty></Item><Item><Name>Ink</Name><Qty>7</Qty></Item></Items></Order>";

        readonly string _dir = Path.Combine(Path.GetTempPath(), "zt" + Guid.NewGuid().ToString("N"));
        static readonly byte[] Png = MakePng();

        public DocBuilderTests()
        {
            License.ApplyLicense("FREE");
            Directory.CreateDirectory(_dir);
        }

        public void Dispose() => Directory.Delete(_dir, true);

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
        static string Sdt(long id, string content) => $"<w:sdt><w:sdtPr><w:id w:val=\"{id}\"/></w:sdtPr><w:sdtContent>{content}</w:sdtContent></w:sdt>";

        /// <summary>A control info labelled after its type and id, with further properties as name/value pairs.</summary>
        static lanraVikControlInfo Ci(T type, long id, string path, params string[] props)
        {
            var ci = lanraVikControlInfoFactory.Create(type, (id < 0 ? id + 4294967296 : id).ToString());
            ci.InitDefaults();
            ci.Label = type + "_" + Math.Abs(id);
            ci.Path = path;
            for (int i = 0; i < props.Length; i += 2)
                ci.Properties[props[i]] = props[i + 1];
            return ci;
        }

        static void Feed(OpenXmlPart part, string xml)
        {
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
                Feed(main.AddNewPart<StyleDefinitionsPart>(), $"<w:styles {Ns}><w:style w:styleId=\"B\"><w:name w:val=\"B\"/></w:style></w:styles>");
                main.AddImagePart(ImagePartType.Png, "rIdImg").FeedData(new MemoryStream(Png));
                var sect = "";
                if (header != null)
                {
                    var h = main.AddNewPart<HeaderPart>();
                    Feed(h, $"<w:hdr {Ns}>{header}</w:hdr>");
                    sect = $"<w:sectPr><w:headerReference w:type=\"default\" r:id=\"{main.GetIdOfPart(h)}\"/></w:sectPr>";
                }
                Feed(main, $"<w:document {Ns}><w:body>{body}{sect}</w:body></w:document>");
                var set = new lanraVikControlInfoSet();
                set.AddRange(infos);
                Feed(main.AddCustomXmlPart(CustomXmlPartType.CustomXml), new TemplateConfig("de-DE", null, set).ToXml().ToString());
            }
            return path;
        }

        ResourceProvider Folder => new ResourceProvider(new Uri(_dir + "/"), false);

        static MemoryStream Build(DocBuilder builder, string data, DataFormat format = DataFormat.Xml, ProcessingLog log = null)
        {
            var output = new MemoryStream();
            builder.Build(new MemoryStream(Encoding.UTF8.GetBytes(data)), format, output, log, DocumentFileFormat.DOCX);
            return output;
        }

        /// <summary>Builds a template of the folder with the order data and returns the result's main part.</summary>
        MainDocumentPart BuildMain(string body, params lanraVikControlInfo[] infos)
        {
            Template("t.docx", body, null, infos);
            return WordprocessingDocument.Open(Build(DocBuilder.ForTemplate("t.docx", Folder), Xml), false).MainDocumentPart;
        }

        [Fact]
        public void ValueOf_FormatsTheValueWithTheFirstRunsFormatting_InBodyAndHeader()
        {
            Template("t.docx",
                P(Sdt(-5, R("x", "<w:rPr><w:b/></w:rPr>") + R("y"))) + Sdt(2, P(R("z"))) + P(Sdt(3, R("d")) + Sdt(4, R("n")) + Sdt(6, R("e"))),
                P(Sdt(7, R("h"))),
                Ci(T.ValueOf, -5, "Order/Total", "formatType", "Numeric2"), Ci(T.ValueOf, 2, "Order/Note"), Ci(T.ValueOf, 3, "Order/Date", "formatType", "DateTimeCustom", "formatString", "dd. MMMM"),
                Ci(T.ValueOf, 4, "no", "simplePath", "1"), Ci(T.ValueOf, 6, "Order/Missing"), Ci(T.ValueOf, 7, "concat('Nr. ', Order/No)"));
            var log = new ProcessingLog();
            using (var doc = WordprocessingDocument.Open(Build(DocBuilder.ForTemplate("t.docx", Folder), Xml, log: log), false))
            {
                var body = doc.MainDocumentPart.Document.Body;
                var paras = body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().ToList();
                Assert.Equal("1.234,50", paras[0].InnerText);
                Assert.NotNull(paras[0].Descendants<DocumentFormat.OpenXml.Wordprocessing.Bold>().SingleOrDefault());
                Assert.Equal("ab", paras[1].InnerText);
                Assert.Single(paras[1].Descendants<DocumentFormat.OpenXml.Wordprocessing.Break>());
                Assert.Equal("01. März42", paras[2].InnerText);
                Assert.Empty(body.Descendants<DocumentFormat.OpenXml.Wordprocessing.SdtElement>());
                Assert.Equal("Nr. 42", doc.MainDocumentPart.HeaderParts.Single().Header.InnerText);
            }
            Assert.Equal(6, log.Count(l => l.ProcessingResult == ProcessingResultType.Success));
        }
    }
}
