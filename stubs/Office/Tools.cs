// Stand-in for the VSTO runtime (Microsoft.Office.Tools, Microsoft.Office.Tools.Word): the members the add-in's
// generated code and WordUtil call. The host program plays the runtime's part (see stubs/WordHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using MSWord = Microsoft.Office.Interop.Word;

namespace Microsoft.Office.Tools
{
    public class Factory
    {
        private readonly RibbonFactory _ribbonFactory = new RibbonFactory();
        /// <summary>Every task pane collection made, so the host can show their panes.</summary>
        internal readonly List<CustomTaskPaneCollection> TaskPaneCollections = new List<CustomTaskPaneCollection>();

        public RibbonFactory GetRibbonFactory() => _ribbonFactory;

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent)
        {
            var panes = new CustomTaskPaneCollection();
            TaskPaneCollections.Add(panes);
            return panes;
        }
    }

    /// <summary>The add-in's base; the host calls its protected members by reflection, as the runtime does.</summary>
    public abstract class AddInBase
    {
        private readonly IServiceProvider _serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() { }
        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
        protected virtual IRibbonExtension[] CreateRibbonObjects() => new IRibbonExtension[0];
        protected T GetHostItem<T>(Type type, string primaryCookie) => (T)_serviceProvider.GetService(type);
    }

    public class CustomTaskPane : IDisposable
    {
        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }

        public UserControl Control { get; }
        public string Title { get; }
        /// <summary>The Word window the pane belongs to.</summary>
        public object Window { get; }
        public int Width { get; set; } = 320;
        public bool Visible { get; set; }

        public void Dispose() => Control.Dispose();
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title, window);
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            customTaskPane.Visible = false;
            customTaskPane.Dispose();
            return _panes.Remove(customTaskPane);
        }

        public void Dispose() => _panes.ForEach(p => p.Dispose());

        public IEnumerator<CustomTaskPane> GetEnumerator() => _panes.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Microsoft.Office.Tools.Word
{
    /// <summary>Made by the host for one Word application; serves that application as the add-in's host item.</summary>
    public class ApplicationFactory : Factory, IServiceProvider
    {
        private readonly MSWord.Application _application;

        public ApplicationFactory(MSWord.Application application) { _application = application; }

        public Document GetVstoObject(MSWord.Document document) => new Document(document);

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(_application) ? _application : null;
    }

    public class Document : IDisposable
    {
        internal Document(MSWord.Document document) { Controls = new ControlCollection(document); }

        public ControlCollection Controls { get; }

        public void Dispose() { }
    }

    /// <summary>Adds content controls at the document's selection.</summary>
    public class ControlCollection
    {
        private readonly MSWord.Document _document;

        internal ControlCollection(MSWord.Document document) { _document = document; }

        /// <summary>
        /// The name is ignored, so neither an empty name nor a repeated one is refused here; VSTO
        /// rejects both.
        /// </summary>
        public RichTextContentControl AddRichTextContentControl(string name) => new RichTextContentControl(MSWord.Story.Add(_document, false));

        public PictureContentControl AddPictureContentControl(string name) => new PictureContentControl(MSWord.Story.Add(_document, true));
    }

    public class ContentControlBase
    {
        internal ContentControlBase(MSWord.ContentControl inner) { InnerObject = inner; }

        public MSWord.ContentControl InnerObject { get; }

        public string Title
        {
            get => InnerObject.Title;
            set => InnerObject.Title = value;
        }

        public bool LockContents
        {
            get => InnerObject.LockContents;
            set => InnerObject.LockContents = value;
        }
    }

    public class RichTextContentControl : ContentControlBase
    {
        internal RichTextContentControl(MSWord.ContentControl inner) : base(inner) { }
    }

    public class PictureContentControl : ContentControlBase
    {
        internal PictureContentControl(MSWord.ContentControl inner) : base(inner) { }

        /// <summary>
        /// The flag is only stored in this stub and changes nothing about the control, whereas in
        /// VSTO it decides whether the insert-picture icon is shown.
        /// </summary>
        public bool ShowInsertPictureIcon { get; set; } = true;

        /// <summary>Becomes the control's picture.</summary>
        public System.Drawing.Image Image
        {
            set => MSWord.Story.SetImage(InnerObject, value);
        }
    }
}
