/*
 * Base for the panels that edit one control info: subclasses override LoadData, SaveData and the
 * display properties, which default to null.
 */
using Zenveza.Api.ControlInfo;
using System.Drawing;
using System.Windows.Forms;

namespace Zenveza.WordAddIn.PropertyPanels
{
    public class BasePropertyPanel : UserControl
    {
        protected lanraVikControlInfo _controlInfo;

        /// <summary>
        /// Reading flushes the panel's edits into the control info before returning it; assigning
        /// stores the object and then fills the controls from it.
        /// </summary>
        public lanraVikControlInfo ControlInfo
        {
            get { SaveData(); return _controlInfo; }
            set { _controlInfo = value; LoadData(); }
        }

        protected virtual void LoadData()
        { }

        protected virtual void SaveData()
        { }

        public virtual string Title
        {
            get { return null; }
        }

        public virtual Image Image
        {
            get { return null; }
        }

        public virtual string RichTextHelp
        {
            get { return null; }
        }

        public virtual string HelpTopic
        {
            get { return null; }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "BasePropertyPanel";
            this.Size = new System.Drawing.Size(373, 150);
            this.ResumeLayout(false);
        }
    }
}
