/*
 * Support for choosing page regions for automatic marking. AutoMarkRegionItem holds one region: it
 * shifts and swaps the given rectangle by the page's rotation and crop box, names it "[Region{n}]"
 * and fetches the text inside it only on first request. DialogAutoMarkRegionSelection edits a
 * selection string over regions owned by a RegionManager. Its ShowDialog loops: the form closes
 * with Retry whenever a region must be added, the manager adds one and its token is appended to
 * the text, and the form reopens. Typing restarts a one-second timer whose tick validates the text
 * and shows either the error or the manager's evaluated preview.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Core.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Forms.XFA;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Support;
using Mirilix.Windows.AutoMark;
using static Mirilix.Framework.Redline;


namespace Mirilix.Windows.Dialogs.PagesManagement.AutoMark
{
    public class AutoMarkRegionItem
	{
		/// <summary>
		/// {0} receives the region number passed to the constructor.
		/// </summary>
		private const string REGION_DISPLAY_NAME = "[Region{0}]";

		/// <summary>
		/// Nullable so that IsValid can test it; Rect reads .Value, which throws if it was never
		/// set.
		/// </summary>
		private BBRectangleF? m_bbRect;
		private Page m_oPage;
		private string m_strDisplayName;
		private string m_strDisplayText;

		public string DisplayName
		{
			get { return m_strDisplayName; }
		}
		public Page RegionPage
		{
			get { return m_oPage; }
		}
		public BBRectangleF Rect
		{
			get { return m_bbRect.Value; }
		}
		public string SampleRegionText //lazyload
		{
			get
			{
				// Null and empty both count as not loaded, so a region whose text comes back empty
				// is fetched again on every read.
				if (string.IsNullOrEmpty(m_strDisplayText))
				{
					m_strDisplayText = AutomarkUtil.GetTextFromRectangle(m_oPage, m_oPage, Rect);

				}
				return m_strDisplayText;
			}
		}
		/// <summary>
		/// Unlike SampleRegionText this never fetches; it stays null until that property or the
		/// setter fills it.
		/// </summary>
		public string SampleText
		{
			get { return m_strDisplayText; }
			set { m_strDisplayText = value; }
		}
		public bool HasSampleText
		{
			get { return !string.IsNullOrEmpty(m_strDisplayText); }
		}

		public AutoMarkRegionItem(int pRegionNum, Page pPage, BBRectangleF pRect)
		{
			m_strDisplayName = string.Format(REGION_DISPLAY_NAME, pRegionNum);
			m_strDisplayText = null;
			CalculateBBRect(pPage, pRect);
		}

        public bool IsValid()
        {
            return m_bbRect.HasValue && m_oPage != null;
        }


		private void CalculateBBRect(Page pPage, BBRectangleF pRect)
		{

			BBPointF topLeft;
			BBSizeF size = pRect.Size;

			BBRectangleF cropBox = pPage.CropBox;

			// C# keeps the sign in %, so 450 becomes 90, but -90 stays -90 and takes the default
			// branch like 0.
			switch (pPage.Rotate % 360)
			{
				case 0:
				default:
					topLeft = pRect.Location;
					topLeft = new BBPointF(topLeft.X - cropBox.X, topLeft.Y - cropBox.Y);

					break;
				case 90:
					// Example: Height 800 and a rect with X=100, Y=50, W=200, H=30 give topLeft
					// (50, 500) and size (30, 200), before the crop-box offsets are applied.
					topLeft = new BBPointF(pRect.Y, pPage.Height - pRect.X - pRect.Width);
					topLeft = new BBPointF(topLeft.X - cropBox.Y, topLeft.Y + cropBox.X);
					size = new BBSizeF(pRect.Height, pRect.Width);

					break;
				case 180:
					// Mirrors on both axes against the page size; the size keeps its original
					// width and height.
					topLeft = new BBPointF(pPage.Width - pRect.X - pRect.Width, pPage.Height - pRect.Y - pRect.Height);
					topLeft = new BBPointF(topLeft.X + cropBox.X, topLeft.Y + cropBox.Y);

					break;
				case 270:
					// Example: Width 600 and the rect above give topLeft (600-50-30, 100) = (520,
					// 100) and a swapped size of (30, 200).
					topLeft = new BBPointF(pPage.Width - pRect.Y - pRect.Height, pRect.X);
					topLeft = new BBPointF(topLeft.X + cropBox.Y, topLeft.Y - cropBox.X);
					size = new BBSizeF(pRect.Height, pRect.Width);

					break;
			}
			m_bbRect = new BBRectangleF(topLeft, size);
			m_oPage = pPage;

		}
	}

    public class DialogAutoMarkRegionSelection : Dialog
    {
        public string SelectionText
        {
            get
            {
                return textBoxSelection.Text;
            }
        }

        public DialogAutoMarkRegionSelection(AutomarkUtil.RegionManager pRegionManager)
        {
            InitializeComponent();
            m_RegionManager = pRegionManager;
        }

        public void SetSelectionText(string pSelection)
        {
            textBoxSelection.Text = pSelection;
        }

        /// <summary>
        /// Declared with new, so the retry loop runs only when the call is made through this type;
        /// a call through a Form reference reaches the base ShowDialog.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return ShowDialog(Mirilix.Framework.Redline.Core.ParentWindow);
        }

        public new DialogResult ShowDialog(IWin32Window pOwner)
        {
            DialogResult result = DialogResult.None;

            do
            {
                // Refreshes the preview before each showing, including after a region token has
                // been appended.
                if(!string.IsNullOrEmpty(textBoxSelection.Text))
                    FirstStop();

                // With no regions yet, the form is skipped and the loop goes straight to adding
                // one.
                if(m_RegionManager.IsEmpty)
                {
                    result = DialogResult.Retry;
                }
                else
                {
                    result = base.ShowDialog(pOwner);
                }


                if (result == DialogResult.Retry)
                {
                    try
                    {
                        string strRegionSelection;
                        string strErrorMessage;
                        // A failure with an empty error message passes silently, and the loop
                        // reopens the form if regions exist.
                        if (m_RegionManager.AddRegion(out strRegionSelection, out strErrorMessage))
                        {
                            textBoxSelection.Text += strRegionSelection;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(strErrorMessage))
                            {
                                Mirilix.Framework.Redline.Core.DoErrorMessage(strErrorMessage);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are only reported, so the loop goes on as though the add had
                        // failed.
                        PDFUtil.Report.Err(ex);
                    }


                    // If there is still no region after an attempt, the loop ends with Cancel and
                    // the form is never shown.
                    if (m_RegionManager.IsEmpty)
                        return DialogResult.Cancel;
                }

            } while (result == DialogResult.Retry);

            return result;

        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Setting None keeps the modal form open; the error is already in the preview box.
            if (!AttemptEvaluateSelection())
                DialogResult = DialogResult.None;
        }

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			// Assigning DialogResult closes the modal form, and ShowDialog's loop treats Retry as
			// a request to add a region.
			DialogResult = DialogResult.Retry;
		}

        private void textBoxSelection_TextChanged(object sender, EventArgs e)
        {
            // Stopping before starting resets the 1000 ms interval, so the preview updates one
            // second after the last keystroke.
            m_timerDelayResizePreview.Stop();
            m_timerDelayResizePreview.Start();
        }

        private void m_timerDelayResizePreview_Tick(object sender, EventArgs e)
        {
            FirstStop();
        }

        private void FirstStop()
        {
            // Stopping here makes the timer fire once per pause, whether FirstStop came from the
            // tick or from ShowDialog.
            m_timerDelayResizePreview.Stop();
            if (!AttemptEvaluateSelection())
                return;

            // Raw text is copied to the preview when there are no regions to evaluate against.
            if(!m_RegionManager.IsEmpty)
                textBoxPreview.Text = m_RegionManager.EvaluateTempRegionString(textBoxSelection.Text);
            else
                textBoxPreview.Text = textBoxSelection.Text;
        }

        /// <summary>
        /// Side effect: on failure the manager's error text replaces the preview.
        /// </summary>
        private bool AttemptEvaluateSelection()
        {
            string strError;
            if(!m_RegionManager.IsTempSelectionValid(textBoxSelection.Text, out strError))
            {
                textBoxPreview.Text = strError;
                return false;
            }
            return true;
        }


        protected override void Dispose(bool disposing)
        {
            if ( disposing 
                && (components != null))
            {
                components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogAutoMarkRegionSelection));
            this.buttonAdd = new System.Windows.Forms.Button();
            this.labelSelection = new System.Windows.Forms.Label();
            this.labelPreview = new System.Windows.Forms.Label();
            this.textBoxSelection = new System.Windows.Forms.TextBox();
            this.textBoxPreview = new System.Windows.Forms.TextBox();
            this.m_timerDelayResizePreview = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // labelSelection
            // 
            resources.ApplyResources(this.labelSelection, "labelSelection");
            this.labelSelection.Name = "labelSelection";
            // 
            // labelPreview
            // 
            resources.ApplyResources(this.labelPreview, "labelPreview");
            this.labelPreview.Name = "labelPreview";
            // 
            // textBoxSelection
            // 
            resources.ApplyResources(this.textBoxSelection, "textBoxSelection");
            this.textBoxSelection.Name = "textBoxSelection";
            this.textBoxSelection.TextChanged += new System.EventHandler(this.textBoxSelection_TextChanged);
            // 
            // textBoxPreview
            // 
            resources.ApplyResources(this.textBoxPreview, "textBoxPreview");
            this.textBoxPreview.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxPreview.Name = "textBoxPreview";
            this.textBoxPreview.ReadOnly = true;
            // 
            // m_timerDelayResizePreview
            // 
            this.m_timerDelayResizePreview.Interval = 1000;
            this.m_timerDelayResizePreview.Tick += new System.EventHandler(this.m_timerDelayResizePreview_Tick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxPreview);
            this.Controls.Add(this.textBoxSelection);
            this.Controls.Add(this.labelPreview);
            this.Controls.Add(this.labelSelection);
            this.Controls.Add(this.buttonAdd);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogAutoMarkRegionSelection";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.labelSelection, 0);
            this.Controls.SetChildIndex(this.labelPreview, 0);
            this.Controls.SetChildIndex(this.textBoxSelection, 0);
            this.Controls.SetChildIndex(this.textBoxPreview, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Private Fields

        /// <summary>
        /// Supplies adding, validation and evaluation; its IsEmpty controls whether ShowDialog
        /// shows the form at all.
        /// </summary>
        private AutomarkUtil.RegionManager m_RegionManager;

        private IContainer components;
        private Button buttonAdd;
        private Label labelSelection;
        private Label labelPreview;
        private TextBox textBoxSelection;
        private TextBox textBoxPreview;
        private Timer m_timerDelayResizePreview;

        #endregion

    }
}
