// Plays Word's part for the add-in, standing in for Word's window and the VSTO runtime that loads add-ins: opens
// the .docx named on the command line (or a new document), loads the add-in as the runtime does, and shows each
// open document in a window with the add-in's ribbon tab, the text with its content controls, and the task pane.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Word;
using Word = Microsoft.Office.Interop.Word;

namespace WordHost
{
    /// <summary>
    /// Loads the add-in type from its assembly and drives it through its non-public Initialize,
    /// CreateRibbonObjects and FinishInitialization, then OnShutdown once the message loop ends,
    /// opening the first document in between. Host polls the document list, giving each new
    /// document a DocumentWindow and closing the windows of closed ones, and each window copies
    /// ribbon state, text, content control colouring and the visible task pane from the add-in's
    /// objects.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.ToString(), "Add-in error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            var word = new Word.Application();
            var factory = new ApplicationFactory(word);
            var addIn = Activator.CreateInstance(Assembly.Load("Zenveza.WordAddIn").GetTypes().Single(t => typeof(AddInBase).IsAssignableFrom(t)), factory, factory);
            Call(addIn, "Initialize");
            var ribbons = ((IRibbonExtension[])Call(addIn, "CreateRibbonObjects")).OfType<RibbonBase>().ToList();
            Call(addIn, "FinishInitialization");
            ribbons.ForEach(r => r.OnLoad());
            if (args.Length > 0)
            {
                object file = args[0], missing = Type.Missing, readOnly = false;
                word.Documents.Open(ref file, ref missing, ref readOnly, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            }
            else
            {
                word.Documents.Add();
            }
            Application.Run(new Host(word, factory, ribbons));
            Call(addIn, "OnShutdown");
        }

        private static object Call(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
    }

    /// <summary>Keeps one window for each open document and ends when none is left.</summary>
    internal sealed class Host : ApplicationContext
    {
        private readonly Word.Application _word;
        private readonly Factory _factory;
        private readonly List<RibbonBase> _ribbons;
        private readonly Dictionary<Word.Document, DocumentWindow> _windows = new Dictionary<Word.Document, DocumentWindow>();
        /// <summary>
        /// Word redraws as soon as a document changes; here changes made by the add-in appear on
        /// the next 250 ms tick.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 250 };

        public Host(Word.Application word, Factory factory, List<RibbonBase> ribbons)
        {
            _word = word;
            _factory = factory;
            _ribbons = ribbons;
            _timer.Tick += (s, e) => Sync();
            _timer.Start();
            Sync();
        }

        private void Sync()
        {
            var docs = _word.Documents.Cast<Word.Document>().ToList();
            // A document opened while the add-in shows a dialog gets its window when the dialog is closed.
            foreach (var doc in docs.Where(d => !_windows.ContainsKey(d) && !Application.OpenForms.Cast<Form>().Any(f => f.Modal)))
            {
                _windows[doc] = new DocumentWindow(doc, _ribbons, _factory);
                _windows[doc].Show();
            }
            foreach (var closed in _windows.Keys.Except(docs).ToList())
            {
                if (!_windows[closed].IsDisposed)
                {
                    _windows[closed].Close();
                }
                _windows.Remove(closed);
            }
            if (docs.Count == 0)
            {
                _timer.Stop();
                ExitThread();
            }
            foreach (var window in _windows.Values)
            {
                window.Sync();
            }
        }
    }

    /// <summary>A document's window: the ribbon's tabs as a tool strip, the text with content controls marked, and its task pane.</summary>
    internal sealed class DocumentWindow : Form
    {
        private readonly Word.Document _doc;
        private readonly Factory _factory;
        private readonly ToolStrip _ribbon = new ToolStrip { Dock = DockStyle.Top, LayoutStyle = ToolStripLayoutStyle.Flow, GripStyle = ToolStripGripStyle.Hidden };
        private readonly List<(ToolStripItem Item, RibbonComponent[] Path)> _items = new List<(ToolStripItem, RibbonComponent[])>();
        /// <summary>
        /// Read-only, so nothing can be typed as in Word; only selecting text reaches the document,
        /// through SetRange.
        /// </summary>
        private readonly RichTextBox _text = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, HideSelection = false, BackColor = Color.White, Font = new Font(FontFamily.GenericSansSerif, 11) };
        private readonly Panel _pane = new Panel { Dock = DockStyle.Right, Visible = false, BorderStyle = BorderStyle.FixedSingle };
        private readonly Label _paneTitle = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold) };
        private CustomTaskPane _shownPane;
        private int _changes = -1;
        private bool _syncing;

        public DocumentWindow(Word.Document doc, List<RibbonBase> ribbons, Factory factory)
        {
            _doc = doc;
            _factory = factory;
            Size = new Size(1100, 750);
            foreach (var tab in ribbons.SelectMany(r => r.Tabs))
            {
                Add(new ToolStripLabel { Font = new Font(_ribbon.Font, FontStyle.Bold) }, tab);
                foreach (var group in tab.Groups)
                {
                    Add(new ToolStripSeparator(), tab, group);
                    Add(new ToolStripLabel { Font = new Font(_ribbon.Font, FontStyle.Italic) }, tab, group);
                    foreach (var control in group.Items)
                    {
                        if (control is RibbonMenu menu)
                        {
                            var dropDown = new ToolStripDropDownButton();
                            Add(dropDown, tab, group, menu);
                            foreach (var item in menu.Items)
                            {
                                dropDown.DropDownItems.Add(Add(new ToolStripMenuItem(), tab, group, menu, item));
                            }
                        }
                        else
                        {
                            // Only RibbonButton items respond to clicks; every other control kind
                            // shows as a button that does nothing.
                            Add(new ToolStripButton(), tab, group, control);
                        }
                    }
                }
            }
            var close = new Button { Text = "X", Dock = DockStyle.Right, Width = 30 };
            close.Click += (s, e) => _shownPane.Visible = false;
            var header = new Panel { Dock = DockStyle.Top, Height = 28 };
            header.Controls.Add(_paneTitle);
            header.Controls.Add(close);
            _pane.Controls.Add(header);
            Controls.Add(_text);
            Controls.Add(_pane);
            Controls.Add(_ribbon);
            _text.SelectionChanged += (s, e) =>
            {
                if (!_syncing)
                {
                    _doc.ActiveWindow.Selection.SetRange(_text.SelectionStart, _text.SelectionStart + _text.SelectionLength);
                }
            };
            Activated += (s, e) =>
            {
                if (_doc.Application.Documents.Cast<Word.Document>().Contains(_doc) && _doc.Application.ActiveDocument != _doc)
                {
                    _doc.Activate();
                }
            };
            FormClosing += (s, e) =>
            {
                var docs = _doc.Application.Documents;
                if (docs.Cast<Word.Document>().Contains(_doc))
                {
                    _doc.Close();
                    e.Cancel = docs.Cast<Word.Document>().Contains(_doc);
                }
            };
        }

        /// <summary>Shows the ribbon component at the end of path; clicks on a button raise its Click.</summary>
        private ToolStripItem Add(ToolStripItem item, params RibbonComponent[] path)
        {
            if (path.Last() is RibbonButton button)
            {
                item.Click += (s, e) => button.OnClick();
            }
            if (!(item is ToolStripMenuItem))
            {
                _ribbon.Items.Add(item);
            }
            _items.Add((item, path));
            return item;
        }

        /// <summary>Brings the window up to date with the ribbon, the document's text and selection, and its task pane.</summary>
        public void Sync()
        {
            Text = _doc.Name + (_doc.ReadOnly ? " (Read-Only)" : "") + " - Word host";
            foreach (var (item, path) in _items)
            {
                bool available = path.All(c => c.Visible);
                if (item.Available != available)
                {
                    item.Available = available;
                }
                if (item.Text != path.Last().Label && !(item is ToolStripSeparator))
                {
                    item.Text = path.Last().Label;
                }
                item.Enabled = path.Last().Enabled;
            }
            if (_changes != _doc.Changes)
            {
                _changes = _doc.Changes;
                _syncing = true;
                _text.Text = _doc.Content.Text.Replace('\r', '\n').Replace('\v', '\n').Replace('\u0001', '\u25A3');
                foreach (Word.ContentControl cc in _doc.ContentControls)
                {
                    // Line by line: a coloured span across a line break takes one character too many here.
                    for (int start = cc.Range.Start - 1, end = cc.Range.End + 1, stop; start < end; start = stop + 1)
                    {
                        stop = _text.Text.IndexOf('\n', start, end - start) is int n && n >= 0 ? n : end;
                        _text.Select(start, stop - start);
                        _text.SelectionColor = Color.DarkOrange;
                    }
                }
                var selection = _doc.ActiveWindow.Selection;
                _text.Select(selection.Start, selection.End - selection.Start);
                _syncing = false;
            }
            // Only the first visible task pane of this window is shown, where Word can show
            // several side by side.
            var pane = _factory.TaskPaneCollections.SelectMany(c => c).FirstOrDefault(p => p.Window == _doc.ActiveWindow && p.Visible);
            if (pane != null && pane != _shownPane)
            {
                _pane.Width = pane.Width;
                _paneTitle.Text = pane.Title;
                pane.Control.Dock = DockStyle.Fill;
                _pane.Controls.Add(pane.Control);
                pane.Control.BringToFront();
            }
            _shownPane = pane;
            _pane.Visible = pane != null;
        }
    }
}
