/*
 * Progress window for long loops. The caller creates it with a caption, a label format and a
 * maximum, drives it through the Increment overloads and message setters, and polls IsCancel to
 * stop. Most updates call Application.DoEvents, which lets the window redraw and handle a close
 * while the caller's loop keeps running. Closing the form and clicking Cancel both set the same
 * stop flag.
 */
using System;
using System.Windows.Forms;

namespace NavisworksExportBIM.Controls
{
    public partial class ProgressForm : Form
    {
        /// <summary>
        /// Hide the 'X' button
        /// Ref: https://stackoverflow.com/questions/46980079/c-sharp-form-hide-the-x-button
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 0x200;
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams myCp = base.CreateParams;
                myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
                return myCp;
            }
        }

        /// <summary>
        /// In _format, {0} is the bar value and {1} is the category from the two-argument overload;
        /// when it is null, labels keep their current text.
        /// </summary>
        private string _format;
        private string _format_progress;
        private string _format_progress_geom;
        private bool stop_flag;
        /// <summary>
        /// Counter for Increment_geometry. It is pre-incremented, so the first call shows Geometry
        /// (1).
        /// </summary>
        private int increase_geometry;

        public ProgressForm()
        {
            InitializeComponent();
        }

        public ProgressForm(string caption, string format, int max)
        {
            _format = format;
            InitializeComponent();
            this.Text = caption;
            // With a format, the label starts as that format applied to 0 and an empty category,
            // so "Step {0} {1}" shows "Step 0 ".
            label_progress_category.Text = (format == null) ? caption : string.Format(format, 0, "");
            progressBar1.Minimum = 0;
            progressBar1.Maximum = max;
            progressBar1.Value = 0;
            stop_flag = false;
            _format_progress = "Instance ({0}/{1})";
            _format_progress_geom = "Geometry ({0})";
            increase_geometry = 0;
            label_objects_progress.Text = "";
        }

        public void Increment()
        {
            // The ProgressBar throws when Value goes past Maximum, so call this at most Maximum
            // times after construction or ResetProgresBar.
            progressBar1.Value++;
            if (_format != null)
            {
                // Only {0} is supplied here, so a format that uses {1} would make string.Format
                // throw.
                label_progress_category.Text = string.Format(_format, progressBar1.Value);
            }
            Application.DoEvents();
        }

        public void Increment(int status, string category)
        {
            // Sets an absolute value rather than stepping, and it must lie between 0 and Maximum.
            progressBar1.Value = status;
            if (_format != null)
            {
                label_progress_category.Text = string.Format(_format, progressBar1.Value, category);
            }
            Application.DoEvents();
        }

        public void SetMessage(string message)
        {
            label_progress_category.Text = message;
            label_progress_instance.Text = "";
            // The message becomes the format for later Increment calls, so braces in it are read
            // as placeholders while plain text shows unchanged.
            _format = message;
            Application.DoEvents();
        }

        public void Increment(int total, int increase)
        {


            // Increase is shown first, so total 10 and increase 3 give Instance (3/10).
            label_progress_instance.Text = string.Format(_format_progress, increase.ToString(), total.ToString());

            Application.DoEvents();
        }

        public void Increment_geometry()
        {
            label_progress_geometry.Text = string.Format(_format_progress_geom, ++this.increase_geometry);

            Application.DoEvents();
        }

        public void resetGeometryProgress()
        {
            // Only the counter is cleared; the label keeps its old text until the next
            // Increment_geometry.
            increase_geometry = 0;
        }

        public void hideGeometryProgress()
        {
            label_progress_geometry.Text = "";
        }


        private void Cancel_Click(object sender, EventArgs e)
        {
            // The caller polls this flag through IsCancel, and Close raises FormClosed, which sets
            // it as well.
            stop_flag = true;
            Close();
        }

        public bool IsCancel()
        {
            return stop_flag;
        }

        private void ProgressForm_Load(object sender, EventArgs e)
        {

        }

        private void ProgressForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Any close, not just Cancel, counts as a cancel request.
            stop_flag = true;
        }

        public void ResetProgresBar(int max)
        {
            progressBar1.Maximum = max;
            progressBar1.Value = 0;
        }

        public void UpdateProcessedObjectsMsgEvent(int currentIndex, int totalNumber)
        {
            string text = string.Format(" Objects ({0} / {1})", currentIndex, totalNumber);
            label_objects_progress.Text = text;
            label_objects_progress.Visible = true;
            // Update only repaints and does not run pending messages such as a close, unlike the
            // DoEvents calls.
            Update();
        }

        public void UpdateProcessedObjectsMsgAndProgresBarEvent(int currentIndex, int totalNumber)
        {
            string text = string.Format(" Objects ({0} / {1})", currentIndex, totalNumber);
            label_objects_progress.Text = text;
            label_objects_progress.Visible = true;
            // Increment steps the bar by one and pumps messages, so this overload has the same
            // Maximum limit.
            Increment();
            Update();
        }

        public void HideObjectsLabel()
        {
            label_objects_progress.Visible = false;
        }
    }
}
