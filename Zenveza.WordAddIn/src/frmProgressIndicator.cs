using System;
using System.Windows.Forms;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// A modeless window showing that work is going on: a title line and a bar that moves on by
    /// itself.
    /// </summary>
    public partial class frmProgressIndicator : Form
    {
        public frmProgressIndicator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the Cancel button, which closes the window.
        /// </summary>
        public bool CanCancel
        {
            get { return btnCancel.Visible; }
            set { btnCancel.Visible = value; }
        }

        /// <summary>
        /// The window's caption.
        /// </summary>
        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// The line shown above the bar.
        /// </summary>
        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        /// <summary>
        /// How often the bar moves on a step; it starts again when full.
        /// </summary>
        public TimeSpan AutoIncrementDuration
        {
            get { return TimeSpan.FromMilliseconds(timerIncrement.Interval); }
            set { timerIncrement.Interval = Math.Max(1, (int)value.TotalMilliseconds); }
        }

        /// <summary>
        /// Paints at once when shown, as the caller usually keeps the UI thread busy meanwhile.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            timerIncrement.Enabled = Visible;
            if (Visible)
            {
                Refresh();
            }
        }

        private void timerIncrement_Tick(object sender, EventArgs e)
        {
            progressBar.Value = (progressBar.Value + progressBar.Step) % (progressBar.Maximum + 1);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
