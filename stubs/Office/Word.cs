// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the members the add-in and the host call.
// Each document is a real .docx package held in memory (DocumentFormat.OpenXml). Offsets count the characters
// of the main story with one for each paragraph mark, as Word does; content controls are the package's w:sdt,
// their start and end tags one character each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Imitates Word over an in-memory .docx package: Documents opens or creates each Document,
    /// each with one Window whose Selection and Ranges measure offsets through Story, while
    /// Application keeps the active document and raises the change, save, close and selection
    /// events the add-in handles.
    /// </summary>
    public enum WdContentControlType { wdContentControlRichText = 0, wdContentControlPicture = 2 }
    public enum WdCompatibilityMode { wdWord2003 = 11, wdWord2007 = 12 }
    public enum WdColor { wdColorOrange = 26367 }
    public enum WdStoryType { wdMainTextStory = 1 }

    public delegate void ApplicationEvents4_DocumentChangeEventHandler();
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);

    public class Application
    {
        internal Document Active;

        public Application() { Documents = new Documents(this); }

        /// <summary>
        /// Always "16.0" here, unlike Word, which reports the version actually running.
        /// </summary>
        public string Version => "16.0";
        public Documents Documents { get; }
        public Core.CommandBars CommandBars { get; } = new Core.CommandBars();
        public Document ActiveDocument => Active ?? throw new COMException("This command is not available because no document is open.");
        public Selection Selection => Active?.ActiveWindow.Selection;

        /// <summary>Raised when a document is created, opened, activated or closed.</summary>
        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;

        internal void OnChange(Document active)
        {
            Active = active;
            DocumentChange?.Invoke();
        }

        internal void OnBeforeClose(Document doc, ref bool cancel) => DocumentBeforeClose?.Invoke(doc, ref cancel);
        internal void OnBeforeSave(Document doc, ref bool saveAsUI, ref bool cancel) => DocumentBeforeSave?.Invoke(doc, ref saveAsUI, ref cancel);
        internal void OnSelectionChange(Selection sel) => WindowSelectionChange?.Invoke(sel);
    }

    public class Documents : IEnumerable
    {
        private readonly Application _app;
        internal readonly List<Document> Items = new List<Document>();
        private int _created;

        internal Documents(Application app) { _app = app; }

        public int Count => Items.Count;

        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();

        /// <summary>A new blank document named Document1, Document2, …</summary>
        public Document Add()
        {
            var doc = new Document(_app, "Document" + ++_created, null, false);
            Items.Add(doc);
            _app.OnChange(doc);
            return doc;
        }

        /// <summary>
        /// Only FileName and ReadOnly are read here; Word also honours the other arguments, such as
        /// PasswordDocument, ConfirmConversions and Visible.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            string path = Path.GetFullPath((string)FileName);
            byte[] content = File.ReadAllBytes(path);
            // A password-protected package is a compound file, which Word opens only with its password; no caller gives one.
            if (content.Length >= 8 && BitConverter.ToUInt64(content, 0) == 0xE11AB1A1E011CFD0)
            {
                throw new COMException("The password is incorrect. Word cannot open the document. (" + path + ")");
            }
            var doc = new Document(_app, path, content, ReadOnly is bool readOnly && readOnly);
            Items.Add(doc);
            _app.OnChange(doc);
            return doc;
        }
    }

    public class Window
    {
        internal Window(Document doc) { Selection = new Selection(doc); }

        public Selection Selection { get; }
    }

    public class Document
    {
        private readonly MemoryStream _stream = new MemoryStream();
        internal readonly WordprocessingDocument Package;
        /// <summary>Counts edits of the text and its content controls, so the host knows when to redraw.</summary>
        internal int Changes;

        internal Document(Application app, string fullName, byte[] content, bool readOnly)
        {
            Application = app;
            FullName = fullName;
            ReadOnly = readOnly;
            ActiveWindow = new Window(this);
            if (content != null)
            {
                _stream.Write(content, 0, content.Length);
                Package = WordprocessingDocument.Open(_stream, true);
            }
            else
            {
                Package = WordprocessingDocument.Create(_stream, WordprocessingDocumentType.Document);
                var main = Package.AddMainDocumentPart();
                main.Document = new W.Document(new W.Body(new W.Paragraph()));
                // Every document Word creates has its styles, Normal the default paragraph style.
                main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles(new W.Style(new W.StyleName { Val = "Normal" })
                    { Type = W.StyleValues.Paragraph, StyleId = "Normal", Default = true });
            }
        }

        internal W.Body Body => Package.MainDocumentPart.Document.Body;

        public Application Application { get; }
        public string FullName { get; private set; }
        public string Name => Path.GetFileName(FullName);
        public bool ReadOnly { get; }
        /// <summary>
        /// Always false and read-only here, while in Word this property can also be set.
        /// </summary>
        public bool DisableFeatures => false;
        public Window ActiveWindow { get; }

        /// <summary>The compatibilityMode setting; a .docx without it opens in Word 2007 mode.</summary>
        public int CompatibilityMode
        {
            get
            {
                var setting = Package.MainDocumentPart.DocumentSettingsPart?.Settings?.GetFirstChild<W.Compatibility>()?
                    .Elements<W.CompatibilitySetting>().FirstOrDefault(s => s.Name?.Value == W.CompatSettingNameValues.CompatibilityMode);
                return setting != null ? int.Parse(setting.Val) : (int)WdCompatibilityMode.wdWord2007;
            }
        }

        public Range Content => new Range(this, 0, Story.Layout(this).Length);
        public Range Range(int Start, int End) => new Range(this, Start, End);
        public ContentControls ContentControls => Content.ContentControls;
        public StoryRanges StoryRanges => new StoryRanges(this);
        public Core.CustomXMLParts CustomXMLParts => new Core.CustomXMLParts(Package.MainDocumentPart, null);

        /// <summary>The package as Flat OPC.</summary>
        public string WordOpenXML
        {
            get
            {
                Package.MainDocumentPart.Document.Save();
                return Package.ToFlatOpcString();
            }
        }

        public void Activate() => Application.OnChange(this);

        /// <summary>Writes the .docx after DocumentBeforeSave; a new document goes to its name in the current folder.</summary>
        public void Save()
        {
            // The SaveAsUI value a handler leaves is ignored here; Word would show its Save As
            // dialog when it stays true.
            bool isNew = !Path.IsPathRooted(FullName), cancel = false;
            Application.OnBeforeSave(this, ref isNew, ref cancel);
            if (cancel)
            {
                return;
            }
            if (ReadOnly)
            {
                throw new COMException("This document is read-only.");
            }
            if (!Path.IsPathRooted(FullName))
            {
                FullName = Path.GetFullPath(FullName + ".docx");
            }
            Package.MainDocumentPart.Document.Save();
            Package.Save();
            File.WriteAllBytes(FullName, _stream.ToArray());
        }

        public void Close()
        {
            // Takes no SaveChanges argument and never prompts, so unsaved edits are dropped with
            // the package, whereas Word asks or follows SaveChanges.
            bool cancel = false;
            Application.OnBeforeClose(this, ref cancel);
            if (cancel)
            {
                return;
            }
            var docs = Application.Documents.Items;
            docs.Remove(this);
            Package.Dispose();
            Application.OnChange(Application.Active == this ? docs.LastOrDefault() : Application.Active);
        }
    }

    public class StoryRanges
    {
        private readonly Document _doc;

        internal StoryRanges(Document doc) { _doc = doc; }

        public Range this[WdStoryType Index] => Index == WdStoryType.wdMainTextStory ? _doc.Content : throw new COMException("The requested member of the collection does not exist.");
    }

    public class Range
    {
        internal Range(Document doc, int start, int end)
        {
            Document = doc;
            Start = start;
            End = end;
        }

        public Document Document { get; }
        /// <summary>
        /// Start and End are fixed once the range is made; in Word both can be set.
        /// </summary>
        public int Start { get; }
        public int End { get; }

        /// <summary>The text with \r for each paragraph mark, \u0001 for each picture, [ and ] for content control tags.</summary>
        public string Text => Story.Text(Document, Start, End);

        /// <summary>The innermost content control holding the whole range.</summary>
        public ContentControl ParentContentControl => Story.Layout(Document).Sdts
            .Where(s => s.Start <= Start && End <= s.End).Select(s => new ContentControl(Document, s.Element)).LastOrDefault();

        /// <summary>The content controls inside the range, in document order.</summary>
        public ContentControls ContentControls => new ContentControls(Story.Layout(Document).Sdts
            .Where(s => Start <= s.Start && s.End <= End).Select(s => new ContentControl(Document, s.Element)).ToList());
    }

    public class Selection
    {
        private readonly Document _doc;

        internal Selection(Document doc) { _doc = doc; }

        public int Start { get; internal set; }
        public int End { get; internal set; }
        public Range Range => new Range(_doc, Start, End);
        /// <summary>
        /// Always the main story here; Word reports the story the selection is actually in.
        /// </summary>
        public WdStoryType StoryType => WdStoryType.wdMainTextStory;

        /// <summary>Selects Start..End, as a person selecting text does.</summary>
        public void SetRange(int Start, int End)
        {
            this.Start = Start;
            this.End = End;
            _doc.Application.OnSelectionChange(this);
        }

        /// <summary>
        /// Unit and Count are ignored and 1 is returned even when nothing is removed; Word deletes
        /// by the given unit and returns how many units it removed.
        /// </summary>
        public int Delete(ref object Unit, ref object Count)
        {
            Story.Delete(_doc, Start, End);
            End = Start;
            return 1;
        }
    }

    public class ContentControls : IEnumerable
    {
        private readonly List<ContentControl> _items;

        internal ContentControls(List<ContentControl> items) { _items = items; }

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class ContentControl
    {
        internal readonly Document Document;
        internal readonly W.SdtElement Element;

        internal ContentControl(Document doc, W.SdtElement element)
        {
            Document = doc;
            Element = element;
        }

        private W.SdtProperties Props => Element.SdtProperties;

        private T Prop<T>() where T : OpenXmlElement, new() => Props.GetFirstChild<T>() ?? Props.AppendChild(new T());

        /// <summary>The sdt's w:id read as unsigned.</summary>
        public string ID => ((uint)Props.GetFirstChild<W.SdtId>().Val.Value).ToString();

        public string Title
        {
            get => Props.GetFirstChild<W.SdtAlias>()?.Val;
            set { Prop<W.SdtAlias>().Val = value; Document.Changes++; }
        }

        public string Tag
        {
            get => Props.GetFirstChild<W.Tag>()?.Val;
            set => Prop<W.Tag>().Val = value;
        }

        public bool LockContents
        {
            get => Props.GetFirstChild<W.Lock>()?.Val?.Value is W.LockingValues v && (v == W.LockingValues.ContentLocked || v == W.LockingValues.SdtContentLocked);
            set => Prop<W.Lock>().Val = value ? W.LockingValues.ContentLocked : W.LockingValues.Unlocked;
        }

        /// <summary>Kept as w15:color (RRGGBB); WdColor values are BGR.</summary>
        public WdColor Color
        {
            // Set-only here, unlike Word, where a content control's Color can also be read.
            set
            {
                int c = (int)value;
                Prop<DocumentFormat.OpenXml.Office2013.Word.Color>().Val = $"{c & 0xFF:X2}{(c >> 8) & 0xFF:X2}{(c >> 16) & 0xFF:X2}";
                Document.Changes++;
            }
        }

        public Range Range
        {
            get
            {
                var span = Story.Layout(Document).Sdts.First(s => s.Element == Element);
                return new Range(Document, span.Start, span.End);
            }
        }

        /// <summary>Shows Text while the control is empty or shows its placeholder.</summary>
        public void SetPlaceholderText(object BuildingBlock = null, object Range = null, string Text = "")
        {
            // BuildingBlock and Range are ignored here; Word can take the placeholder from either
            // of them instead of Text.
            if (Props.GetFirstChild<W.ShowingPlaceholder>() != null || Story.Layout(Document).Sdts.First(s => s.Element == Element).Length == 0)
            {
                Prop<W.ShowingPlaceholder>();
                Story.SetContent(this, new W.Run(new W.Text(Text ?? "") { Space = SpaceProcessingModeValues.Preserve }));
            }
        }
    }
}
