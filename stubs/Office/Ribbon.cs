// Stand-in for the VSTO ribbon designer's runtime (Microsoft.Office.Tools.Ribbon): the members the add-in's
// ribbon calls. The host program shows the tabs and raises Load and Click.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs { }

    public class RibbonUIEventArgs : EventArgs { }

    public interface IRibbonExtension { }

    public class RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonMenu CreateRibbonMenu() => new RibbonMenu();
    }

    public abstract class RibbonBase : Component, IRibbonExtension
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; }
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public event RibbonUIEventHandler Load;

        internal void OnLoad() => Load?.Invoke(this, new RibbonUIEventArgs());

        /// <summary>
        /// Both layout calls do nothing in this stub; in VSTO they suspend and resume the ribbon's
        /// layout logic.
        /// </summary>
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
    }

    public class RibbonCollectionBase
    {
        private readonly RibbonFactory _factory;

        protected RibbonCollectionBase(RibbonFactory factory) { _factory = factory; }

        public T GetRibbon<T>() where T : RibbonBase => _factory.Ribbons.OfType<T>().FirstOrDefault();
    }

    /// <summary>What tabs, groups and controls share: the host shows Label, Enabled and Visible.</summary>
    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;

        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public class RibbonTab : RibbonComponent
    {
        public string KeyTip { get; set; }
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public RibbonControlSize ControlSize { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
    }

    public class RibbonButton : RibbonControl
    {
        public string OfficeImageId { get; set; }

        public event RibbonControlEventHandler Click;

        internal void OnClick() => Click?.Invoke(this, new RibbonControlEventArgs());
    }

    public class RibbonMenu : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }
}
