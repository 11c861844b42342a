namespace Mirilix.Framework.Dialogs.Markup.Filter
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Text;

    using Mirilix.Utilities.GUI.TreeListView;
    using Mirilix.Properties;

    /// <summary>
    /// This class represents structural contents of an "AND" (second level) condition outline.
    /// Contains a list of Or (third level) conditions and a label or button depending on view mode or not.
    /// </summary>
    public class CustomFilterAndCondition : UserControl
    {
        /// <summary>
        /// Callback when the and button is clicked
        /// </summary>
        public event CustomFilterAndConditionHandler OnAndClick;
        /// <summary>
        /// Callback when the and condition is modified.
        /// </summary>
        public event CustomFilterAndConditionHandler OnUpdate;
        /// <summary>
        /// Handler type shared by the AND-click and update events; the argument is the condition
        /// that raised it.
        /// </summary>
        public delegate void CustomFilterAndConditionHandler(CustomFilterAndCondition pAndCondition);

        List<CustomFilterOrCondition> mOrConditionList = new List<CustomFilterOrCondition>();

        List<ATLSubItem> mSubItems;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button buttonAnd;
        private Label labelAnd;

        /// <summary>
        /// Constructor with a specific set of subitems that are valid for filtering. The subitem set is used to
        /// dictate the available options in the subconditions. 
        /// </summary>
        /// <param name="pSubItems">A set of currently valid subitems that are available for filtering</param>
        public CustomFilterAndCondition(List<ATLSubItem> pSubItems)
        {
            InitializeComponent();
            mSubItems = pSubItems;
            // Re-creates the list already made by the field initializer; the list starts empty
            // until OnLoad adds the first OR row.
            mOrConditionList = new List<CustomFilterOrCondition>();
        }
        /// <summary>
        /// Raw list of or conditions that make up this set of nested conditions
        /// </summary>
        public List<CustomFilterOrCondition> OrConditions { get { return mOrConditionList; } }
        /// <summary>
        /// Override to set up the width of the condition and the created Or condition
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The first OR row is created on load rather than in the constructor so it can take
            // this control's width, which is only final once it is placed.
            this.SuspendLayout();
            CustomFilterOrCondition startingOr = new CustomFilterOrCondition(mSubItems);
            startingOr.Location = new Point(0, 0);
            startingOr.Width = this.Width;
            startingOr.OnOrClick += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OrClickCB);
            startingOr.OnUpdate += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OrUpdateCB);
            mOrConditionList.Add(startingOr);
            this.Controls.Add(startingOr);
            // The AND button and its label share one spot below the last OR row; only one of them
            // is visible at a time.
            buttonAnd.Location = new Point(0, startingOr.Height);
            labelAnd.Location = buttonAnd.Location;

            // The 3-pixel margin under the button sets the control height, which in turn triggers
            // the builder's resize and re-stacking.
            this.Height = buttonAnd.Bottom + 3;
            this.ResumeLayout();
        }

        /// <summary>
        /// Create a new or condition that has a bottom located below the previous the or condition as
        /// well as a callback for creating another or condition. Layout various labels as well.
        /// </summary>
        /// <returns>The newly created or condition</returns>
        internal CustomFilterOrCondition OnOrCallback()
        {
            // Requires at least one existing OR row, which OnLoad always adds, so this must not
            // run before load.
            CustomFilterOrCondition previousCondition = mOrConditionList[mOrConditionList.Count - 1];
            CustomFilterOrCondition newCondition = new CustomFilterOrCondition(mSubItems);
            // Each new row is placed directly below the previous row's bottom, so rows stack
            // without gaps.
            newCondition.Location = new Point(0, previousCondition.Bottom);
            newCondition.Width = this.Width;
            newCondition.OnOrClick += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OrClickCB);
            newCondition.OnUpdate += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OrUpdateCB);
            mOrConditionList.Add(newCondition);
            this.Controls.Add(newCondition);
            buttonAnd.Location = new Point(0, newCondition.Bottom);
            labelAnd.Location = buttonAnd.Location;

            this.Height = buttonAnd.Bottom + 3;
            // Height has already grown here, so listeners see the new size when notified.
            if (OnUpdate != null)
                OnUpdate(this);
            return newCondition;
        }
        /// <summary>
        /// Create another or condition when an or button is clicked
        /// </summary>
        /// <param name="c">n/a</param>
        private void OrClickCB(CustomFilterOrCondition c)
        {
            this.SuspendLayout();
            OnOrCallback();
            this.ResumeLayout();
        }
        /// <summary>
        /// Call the appropriate callbacks on Update
        /// </summary>
        /// <param name="f"></param>
        private void OrUpdateCB(CustomFilterOrCondition f)
        {
            if (OnUpdate != null)
                OnUpdate(this);
        }

        /// <summary>
        /// Hide the button and reveal the label. 
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pArgs"></param>
        private void OnAndButtonClick(object pSender, EventArgs pArgs)
        {
            // Swapping the button for a label means each AND group can spawn only one following
            // group.
            buttonAnd.Visible = false;
            labelAnd.Visible = true;

            if (OnAndClick != null)
                OnAndClick(this);
        }

        /// <summary>
        /// Add the quantifier wrapper brackets around the various or subconditions and join with an OR separator
        /// </summary>
        /// <param name="pCompleteFilterString">string builder that is handed from the top level down to create the query string</param>
        internal void AppendFilterStringTo(StringBuilder pCompleteFilterString)
        {
            // Output shape is "[a OR b OR c]" with the localized OR word; a single row gives "[a]"
            // with no separator.
            pCompleteFilterString.Append('[');
            for (int i = 0; i < mOrConditionList.Count; i++)
            {
                mOrConditionList[i].AppendFilterStringTo(pCompleteFilterString);
                if (i != mOrConditionList.Count - 1)
                {
                    pCompleteFilterString.Append(" " + Resources.StrBoolOR + " ");
                }
            }
            pCompleteFilterString.Append(']');
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomFilterAndCondition));
            this.buttonAnd = new System.Windows.Forms.Button();
            this.labelAnd = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonAnd
            // 
            resources.ApplyResources(this.buttonAnd, "buttonAnd");
            this.buttonAnd.Name = "buttonAnd";
            this.buttonAnd.UseVisualStyleBackColor = true;
            this.buttonAnd.Click += new System.EventHandler(this.OnAndButtonClick);
            // 
            // labelAnd
            // 
            resources.ApplyResources(this.labelAnd, "labelAnd");
            this.labelAnd.Name = "labelAnd";
            // 
            // CustomFilterAndCondition
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonAnd);
            this.Controls.Add(this.labelAnd);
            this.Name = "CustomFilterAndCondition";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
