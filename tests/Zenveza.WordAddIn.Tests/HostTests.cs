/*
 * Drives the add-in's ribbon against a live Word document, end to end. The test builds the ribbon
 * objects, inserts a value control at a collapsed selection, and makes one save fail by putting a
 * directory where the file goes. It then saves successfully and reads the saved package with the
 * Open XML SDK to check the control and its config part. Each test instance gets its own temp
 * directory, which Dispose deletes recursively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Forms = System.Windows.Forms;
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
            // The non-public CreateRibbonObjects is invoked through reflection before the ribbon
            // is read from Globals.Ribbons.
            typeof(ThisAddIn).GetMethod("CreateRibbonObjects", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Globals.ThisAddIn, null);
            ZenvezaRibbon ribbon = Globals.Ribbons.ZenvezaRibbon;
            ribbon.OnLoad();

            Assert.True(ribbon.groupControlsXml.Visible && ribbon.btnInsertValueOf.Enabled);
            // Collapses the selection to position 5, where the value control is inserted.
            doc.ActiveWindow.Selection.SetRange(5, 5);
            ribbon.btnInsertValueOf.OnClick();
            // a save that fails is reported
            File.Delete(path);
            // A directory at the document's path makes the save fail, which should show exactly
            // one message box.
            Directory.CreateDirectory(path);
            Assert.Equal(new[] { "Zenveza Word Add-In" }, MessagesShownBy(ribbon.btnSave.OnClick));
            // With the directory gone, the same save succeeds and shows nothing.
            Directory.Delete(path);
            Assert.Empty(MessagesShownBy(ribbon.btnSave.OnClick));
            using (var saved = WordprocessingDocument.Open(path, false))
            using (var config = new StreamReader(saved.MainDocumentPart.CustomXmlParts.Single().GetStream()))
            {
                Assert.Equal("ValueOf1", saved.MainDocumentPart.Document.Descendants<W.SdtAlias>().Single().Val);
                Assert.Contains("label=\"ValueOf1\"", config.ReadToEnd());
            }
            ribbon.btnClose.OnClick();
            Assert.Equal(0, Host.App.Documents.Count);
        }

        /// <summary>Runs the action, closing each message box it shows; returns their captions.</summary>
        static List<string> MessagesShownBy(Action action)
        {
            var captions = new List<string>();
            using (var timer = new Forms.Timer { Interval = 100 })
            {
                // A Forms timer ticks through the message loop that a modal box runs, so each tick
                // can record and close open modal forms while the action is still blocked.
                timer.Tick += (s, e) => Forms.Application.OpenForms.Cast<Forms.Form>().Where(f => f.Modal).ToList().ForEach(f => { captions.Add(f.Text); f.Close(); });
                timer.Start();
                action();
            }
            return captions;
        }
    }
}
