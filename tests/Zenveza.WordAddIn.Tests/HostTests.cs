using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Interop.Word;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

// The add-in and its Word are one per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenveza.WordAddIn.Tests
{
    public class HostTests : IDisposable
    {
        readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zh" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void RibbonShowsItsGroupsThenSavesAndClosesTheDocument()
        {
            string path = Path.Combine(_dir, "t.docx");
            Document doc = Host.Open(path, "Hello");
            typeof(ThisAddIn).GetMethod("CreateRibbonObjects", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Globals.ThisAddIn, null);
            ZenvezaRibbon ribbon = Globals.Ribbons.ZenvezaRibbon;
            ribbon.OnLoad();

            Assert.True(ribbon.groupControlsXml.Visible && ribbon.btnInsertValueOf.Enabled);
            doc.ActiveWindow.Selection.SetRange(5, 5);
            ribbon.btnInsertValueOf.OnClick();
            ribbon.btnSave.OnClick();
            using (var saved = WordprocessingDocument.Open(path, false))
            using (var config = new StreamReader(saved.MainDocumentPart.CustomXmlParts.Single().GetStream()))
            {
                Assert.Equal("ValueOf1", saved.MainDocumentPart.Document.Descendants<W.SdtAlias>().Single().Val);
                Assert.Contains("label=\"ValueOf1\"", config.ReadToEnd());
            }
            ribbon.btnClose.OnClick();
            Assert.Equal(0, Host.App.Documents.Count);
        }
    }
}
