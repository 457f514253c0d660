using System.Windows.Forms;
using Zenveza.Api;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Shows the processing log of a build, one row a line.
    /// </summary>
    public partial class frmProcessingLog : Form
    {
        public frmProcessingLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shown above the log and in the caption.
        /// </summary>
        public string TemplateName
        {
            get { return lblTemplateName.Text; }
            set { lblTemplateName.Text = value; Text = "Processing Log - " + value; }
        }

        public ProcessingLog ProcessingLog
        {
            set
            {
                lvLog.Items.Clear();
                foreach (ProcessingLogLine line in value ?? new ProcessingLog())
                {
                    lvLog.Items.Add(new ListViewItem(new[] { line.ElementName, line.ElementType, line.ProcessingResult.ToString(), line.QueryResult, line.ProcessingDetails }));
                }
            }
        }
    }
}
