/*
 * Drives the Word add-in through one Application that Host starts once, with the add-in
 * initialised through the same private steps its host runs. Tests create or open .docx files in a
 * per-test temp folder and insert placeholders with WordUtil.InsertZenvezaControl. They then
 * inspect either ActiveTemplateConfig or the document's Open XML, read back through Sdts. Other
 * tests build the editor and property panels directly and check their tree, layout and query
 * validation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Interop.Word;
using Xunit;
using Zenveza.Api;
using Zenveza.Api.ControlInfo;
using T = Zenveza.Api.lanraVikControlType;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Zenveza.WordAddIn.Tests
{
    /// <summary>
    /// The add-in loaded into the stand-in Word as the host loads it; once a process, as its globals are set once.
    /// </summary>
    static class Host
    {
        public static readonly Application App = Start();

        static Application Start()
        {
            // Points ZENVEZA_SETTINGS_DIR at a fresh temp folder before any setting is saved or
            // the add-in is created.
            Environment.SetEnvironmentVariable("ZENVEZA_SETTINGS_DIR", Path.Combine(Path.GetTempPath(), "zs" + Guid.NewGuid().ToString("N")));
            MiscUtil.SaveSetting("EULAAccepted", "1");
            var app = new Application();
            var factory = new Microsoft.Office.Tools.Word.ApplicationFactory(app);
            var addIn = new ThisAddIn(factory, factory);
            // Runs the private Initialize and then FinishInitialization by reflection, in that
            // order. If a method is missing, GetMethod returns null and Invoke throws.
            foreach (string step in new[] { "Initialize", "FinishInitialization" })
                typeof(ThisAddIn).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(addIn, null);
            return app;
        }

        /// <summary>Opens a .docx (made of the given paragraphs when new) as the active document.</summary>
        public static Document Open(string path, params string[] paragraphs)
        {
            // With paragraphs given, the file is written anew with one paragraph each; with none,
            // the existing file is opened as it is.
            if (paragraphs.Length > 0)
            {
                using (var pkg = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                    pkg.AddMainDocumentPart().Document = new W.Document(new W.Body(paragraphs.Select(p => new W.Paragraph(new W.Run(new W.Text(p))))));
            }
            // The COM Open takes sixteen parameters by ref, so the path and Type.Missing for the
            // fifteen optional ones sit in object variables.
            object file = path, m = Type.Missing;
            return App.Documents.Open(ref file, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
        }
    }

    public class AddInTests : IDisposable
    {
        readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zw" + Guid.NewGuid().ToString("N"))).FullName;
        readonly Application _app = Host.App;

        public void Dispose()
        {
            // Closes every document before the folder is deleted, so none stays open in the shared
            // Application for the next test.
            foreach (Document doc in _app.Documents)
                doc.Close();
            Directory.Delete(_dir, true);
        }

        static Dictionary<string, W.SdtElement> Sdts(Document doc, out WordprocessingDocument pkg)
        {
            // Reads the document's flat OPC XML as a package without saving it. The caller must
            // dispose pkg, whose DOM holds the returned elements.
            pkg = WordprocessingDocument.Open(FlatOPCManager.ConvertFlatOpcToPackage(XElement.Parse(doc.WordOpenXML)), false);
            // ToDictionary throws if two controls share an id, so every placeholder must carry a
            // distinct one.
            return pkg.MainDocumentPart.Document.Descendants<W.SdtElement>().ToDictionary(s => s.GetZenvezaIdForCC());
        }

        [Fact]
        public void InsertsEachPlaceholderTypeWithAFreshLabel()
        {
            // ValueOf appears twice, so the second one must get the label ValueOf2.
            var types = new[] { T.ValueOf, T.ForEach, T.If, T.UseContext, T.ImageOf, T.BarcodeOf, T.ImportTemplate, T.ValueOf };
            string[] texts = types.Select(t => "x" + t).ToArray();
            Document doc = Host.Open(Path.Combine(_dir, "t.docx"), texts);
            TemplateConfig config = Globals.ThisAddIn.ActiveTemplateConfig;

            // Last paragraph first, so the offsets of the others stay put.
            for (int i = types.Length - 1; i >= 0; i--)
            {
                // Each earlier paragraph counts its length plus one for its paragraph mark: for i
                // = 1, "xValueOf" gives 8 + 1 = 9, which selects 9 to 17, the text "xForEach".
                int start = texts.Take(i).Sum(t => t.Length + 1);
                doc.ActiveWindow.Selection.SetRange(start, start + texts[i].Length);
                WordUtil.InsertZenvezaControl(doc, config, types[i]);
            }

            // Labels follow insertion order, not document order. The last paragraph, a ValueOf,
            // was inserted first and got ValueOf1; the first paragraph was inserted last and got
            // ValueOf2.
            Assert.Equal(new[] { "ValueOf1", "ImportTemplate1", "BarcodeOf1", "ImageOf1", "UseContext1", "If1", "ForEach1", "ValueOf2" }, config.ControlInfoSet.Select(ci => ci.Label));
            var sdts = Sdts(doc, out var pkg);
            using (pkg)
            {
                foreach (lanraVikControlInfo info in config.ControlInfoSet)
                {
                    W.SdtElement sdt = sdts[info.Id];
                    // ForEach, If and UseContext wrap the selected text; the other types replace
                    // it.
                    bool keepsContent = new[] { T.ForEach, T.If, T.UseContext }.Contains(info.ControlType);
                    Assert.Equal(info.Label, sdt.SdtProperties.GetFirstChild<W.SdtAlias>().Val);
                    Assert.Equal(info.Id, sdt.SdtProperties.GetFirstChild<W.Tag>().Val);
                    Assert.Equal(keepsContent, sdt.InnerText.Contains("x" + info.ControlType));
                    // Only ValueOf and ImportTemplate are content-locked, and a missing Lock
                    // element counts as unlocked through the null-conditional.
                    Assert.Equal(info.ControlType == T.ValueOf || info.ControlType == T.ImportTemplate, sdt.SdtProperties.GetFirstChild<W.Lock>()?.Val?.Value == W.LockingValues.ContentLocked);
                    // Only BarcodeOf and ImageOf hold a picture.
                    Assert.Equal(info.ControlType == T.BarcodeOf || info.ControlType == T.ImageOf, sdt.Descendants<DocumentFormat.OpenXml.Drawing.Blip>().Any());
                }
            }
        }

        [Fact]
        public void SavedConfigIsReadBackWhenTheDocumentIsOpenedAgain()
        {
            string path = Path.Combine(_dir, "t.docx");
            Document doc = Host.Open(path, "Hello");
            WordUtil.InsertZenvezaControl(doc, Globals.ThisAddIn.ActiveTemplateConfig, T.ForEach);
            TemplateConfig config = Globals.ThisAddIn.ActiveTemplateConfig;
            config.Culture = "de-DE";
            config.Namespaces = new Dictionary<string, string> { { "x", "urn:x" } };
            doc.Save();
            doc.Close();

            // Reopens without paragraphs so the saved file isn't rewritten. The config read back
            // must be a new object with identical XML, controls included.
            Host.Open(path);
            TemplateConfig read = Globals.ThisAddIn.ActiveTemplateConfig;

            Assert.NotSame(config, read);
            Assert.Equal(config.ToXml().ToString(), read.ToXml().ToString());
            Assert.Equal("ForEach1", read.ControlInfoSet.Single().Label);
        }

        [Fact]
        public void GenerateBuildsTheTemplateWithTheDataAndOpensTheResult()
        {
            ZenvezaContext.ApplyLicense("FREE");
            Document doc = Host.Open(Path.Combine(_dir, "t.docx"), "Dear ");
            // Places the caret at offset 5, just after "Dear ", so the value lands at the end of
            // that text.
            doc.ActiveWindow.Selection.SetRange(5, 5);
            WordUtil.InsertZenvezaControl(doc, Globals.ThisAddIn.ActiveTemplateConfig, T.ValueOf);
            Globals.ThisAddIn.ActiveTemplateConfig.ControlInfoSet.Single().Path = "/d/name";
            doc.Save();

            Assert.True(ZenvezaContext.TestTemplate(_app, doc, "<d><name>World</name></d>", null, false, DocumentFileFormat.DOCX, null));

            Document result = _app.ActiveDocument;
            Assert.Equal("Result - t.docx", result.Name);
            Assert.True(result.ReadOnly);
            Assert.StartsWith("Dear World", result.Content.Text);
        }

        [Fact]
        public void GenerateBuildsADocumentThatWasNeverSaved()
        {
            ZenvezaContext.ApplyLicense("FREE");
            // A sub-template with one "!" paragraph and an empty styles part, to be imported at
            // the end of the generated document.
            string sub = Path.Combine(_dir, "sub.docx");
            using (var pkg = WordprocessingDocument.Create(sub, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                pkg.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("!")))));
                pkg.MainDocumentPart.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles();
            }
            // A new unsaved document, so the config is stored with SaveTemplateConfig and not by
            // saving a file.
            Document doc = _app.Documents.Add();
            TemplateConfig config = Globals.ThisAddIn.ActiveTemplateConfig;
            WordUtil.InsertZenvezaControl(doc, config, T.ForEach);
            // into the empty ForEach, which shows its placeholder text
            doc.ActiveWindow.Selection.SetRange(1, 1);
            WordUtil.InsertZenvezaControl(doc, config, T.ValueOf);
            // End - 1 is just before the final paragraph mark, so the ImportTemplate goes after
            // the ForEach and not inside it.
            doc.ActiveWindow.Selection.SetRange(doc.Content.End - 1, doc.Content.End - 1);
            WordUtil.InsertZenvezaControl(doc, config, T.ImportTemplate);
            // Index order is insertion order: 0 is the ForEach over /d/name and 1 is the ValueOf
            // reading the current item with ".".
            config.ControlInfoSet[0].Path = "/d/name";
            config.ControlInfoSet[1].Path = ".";
            ((ImportTemplateControlInfo)config.ControlInfoSet[2]).Template = sub;
            Globals.ThisAddIn.SaveTemplateConfig(doc, config);

            Assert.True(ZenvezaContext.TestTemplate(_app, doc, null, "{\"d\":{\"name\":[\"A\",\"B\"]}}", false, DocumentFileFormat.DOCX, null));

            // The ForEach repeats once for each name, A and B, within one paragraph, and the
            // imported "!" follows. Word ends each paragraph with \r.
            Assert.Equal("AB\r!\r", _app.ActiveDocument.Content.Text);
        }

        [Fact]
        public void DirectEditTreeGivesEachCopyOfAPlaceholderItsOwnChildren()
        {
            var set = new lanraVikControlInfoSet();
            set.AddRange(new[] { 1, 2, 3 }.Select(id => lanraVikControlInfoFactory.Create(T.ForEach, id.ToString())));
            set.ForEach(ci => ci.Label = "L" + ci.Id);
            W.SdtBlock Sdt(int id, params W.SdtBlock[] content) => new W.SdtBlock(new W.SdtProperties(new W.SdtId { Val = id }), new W.SdtContentBlock(content));
            using (var pkg = WordprocessingDocument.Create(new MemoryStream(), DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                // a placeholder copied with its id, each copy holding another child
                pkg.AddMainDocumentPart().Document = new W.Document(new W.Body(Sdt(1, Sdt(2)), Sdt(1, Sdt(3))));
                var editor = new lanraVikControlInfoEditor { ControlInfoSet = set, OpenXmlPart = pkg.MainDocumentPart };
                var root = ((System.Windows.Forms.TreeView)editor.Controls.Find("treeCCInfo", true).Single()).Nodes[0];
                // Under the root, each copy of control 1 must list only its own child: "2" for the
                // first copy and "3" for the second, not "23" for both.
                Assert.Equal(new[] { "2", "3" }, root.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => string.Concat(n.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(c => c.Tag))));
            }
        }

        [Fact]
        public void ForEachPanelShowsTheSortCaseOrderInsideItsGroup()
        {
            var panel = new PropertyPanels.ForEachPanel();
            System.Windows.Forms.Control group = panel.Controls.Find("grpSorting", true).Single(), caseOrder = panel.Controls.Find("ddlSortCaseOrder", true).Single();
            // The case-order box must end inside the sorting group's client area, and the group
            // must end inside the panel.
            Assert.True(caseOrder.Bottom <= group.ClientSize.Height && group.Bottom <= panel.Height);
        }

        [Theory]
        [InlineData("", true)]
        [InlineData("/a/b[", true)]
        [InlineData("/a/b", false)]
        public void PathPanelHoldsTheFocusOnAMissingOrInvalidQuery(string query, bool cancel)
        {
            var args = new System.ComponentModel.CancelEventArgs();
            // Calls the protected OnValidating directly, so the panel's validation runs without a
            // form or a focus change; Cancel set to true means the focus is held.
            typeof(System.Windows.Forms.Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new PropertyPanels._PathPanel { Required = true, Path = query }, new object[] { args });
            Assert.Equal(cancel, args.Cancel);
        }

        [Theory]
        [InlineData("name", true, true)]
        [InlineData("@id[2]", true, true)]
        [InlineData("*item[0]", true, false)]
        [InlineData("a/b", true, false)]
        [InlineData("/a/b[@c='1']", false, true)]
        [InlineData("/a/b[", false, false)]
        public void ValidateQueryAcceptsOnlyTheChosenSyntax(string query, bool simplePath, bool valid)
        {
            // ValidateQuery returns true when it refuses the query, hence !valid. simplePath
            // chooses which of the two syntaxes is checked.
            Assert.Equal(!valid, MiscUtil.ValidateQuery(null, new System.Windows.Forms.TextBox(), query, simplePath, "{0}"));
        }
    }
}
