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
    /// This class represents a table of nested conditions that compose the various (x) and conditions ANDed together
    /// as well as their comprising quantifiers.
    /// </summary>
    public class CustomFilterBuilder : UserControl
    {
        /// <summary>
        /// Callback that is triggered when the user adds or modifies some portion of the query.
        /// </summary>
        public event Handler OnUpdate;

        List<CustomFilterAndCondition> mAndConditions;
        List<ATLSubItem> mSubItems;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Default constructor creates master condition list container and initializes the list of subitems to be considered
        /// while filtering on the custom table. Currenlty built dynamically, updated on refresh
        /// </summary>
        public CustomFilterBuilder()
        {
            InitializeComponent();
            // The list stays empty until OnLoad or Reset creates the first AND group.
            mAndConditions = new List<CustomFilterAndCondition>();
            mSubItems = null;
        }
        /// <summary>
        /// Init the subitems for the custom filter
        /// </summary>
        /// <param name="pSubItems"></param>
        internal void SetSubItems(List<ATLSubItem> pSubItems)
        {
            // Must be called before load or Reset; groups created earlier keep the list they were
            // given.
            mSubItems = pSubItems;
        }
        /// <summary>
        /// Pull precreated the list of AND conditions, used when cloning
        /// </summary>
        /// <returns></returns>
        internal List<CustomFilterAndCondition> GetAndConditions()
        {
            // Returns the live list, not a copy, so changes by the caller affect this builder.
            return mAndConditions;
        }
        /// <summary>
        /// create a new and condition
        /// </summary>
        /// <returns></returns>
        internal CustomFilterAndCondition OnAndCallback()
        {
            // Requires at least one existing group, which OnLoad and Reset always provide.
            CustomFilterAndCondition previousCondition = mAndConditions[mAndConditions.Count - 1];
            CustomFilterAndCondition newCondition = new CustomFilterAndCondition(mSubItems);
            newCondition.Location = new Point(0, previousCondition.Bottom);
            // Groups are kept 24 pixels narrower than the builder, the same in every place they
            // are sized.
            newCondition.Width = this.Width - 24;
            // Every group forwards its resize so all groups are re-stacked when any one of them
            // grows.
            newCondition.Resize += new EventHandler(OnFloatResize);
            newCondition.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnAndCallback);
            newCondition.OnUpdate += new CustomFilterAndCondition.CustomFilterAndConditionHandler(AndUpdateCB);
            mAndConditions.Add(newCondition);
            this.Controls.Add(newCondition);

            return newCondition;
        }
        /// <summary>
        /// Set up the starting and condition
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.SuspendLayout();
            CustomFilterAndCondition startingAnd = new CustomFilterAndCondition(mSubItems);
            startingAnd.Location = new Point(0, 0);
            startingAnd.Width = this.Width - 24;
            startingAnd.Resize += new EventHandler(OnFloatResize);
            startingAnd.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnAndCallback);
            startingAnd.OnUpdate += new CustomFilterAndCondition.CustomFilterAndConditionHandler(AndUpdateCB);
            mAndConditions.Add(startingAnd);
            this.Controls.Add(startingAnd);
            this.ResumeLayout();
        }
        /// <summary>
        /// Creation of a new and condition, triggered by 'and' button clicks
        /// </summary>
        /// <param name="pAndCondition"></param>
        private void OnAndCallback(CustomFilterAndCondition pAndCondition)
        {
            this.SuspendLayout();
            OnAndCallback();
            this.ResumeLayout();
        }
        /// <summary>
        /// When the user adds or modifies some portion of the query.
        /// </summary>
        /// <param name="pAndCondition"></param>
        private void AndUpdateCB(CustomFilterAndCondition pAndCondition)
        {
            if (OnUpdate != null)
                OnUpdate();
        }
        /// <summary>
        /// Upon resizing of any of the parent controls, call the resizing of all children conditions. 
        /// This is a bit wasteful as resize is called many times
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pArgs"></param>
        private void OnFloatResize(object pSender, EventArgs pArgs)
        {
            this.SuspendLayout();
            // Starts from DisplayRectangle.Y rather than 0 so the stacking follows the scroll
            // offset when the content is scrolled.
            int startingY = DisplayRectangle.Y;
            foreach (CustomFilterAndCondition and in mAndConditions)
            {
                and.Location = new Point(0, startingY);
                and.Width = this.Width - 24;
                startingY += and.Height;
            }
            this.ResumeLayout();
        }
        /// <summary>
        /// Reset the custom filter to a starting state - called during refresh
        /// </summary>
        internal void Reset()
        {
            this.SuspendLayout();
            // Both the list and the controls are cleared so no stale group remains in the output
            // or the layout; the cleared groups are disposed.
            CustomFilterAndCondition[] removedConditions = mAndConditions.ToArray();
            mAndConditions.Clear();
            Controls.Clear();
            foreach (CustomFilterAndCondition removedCondition in removedConditions)
                removedCondition.Dispose();
            CustomFilterAndCondition startingAnd = new CustomFilterAndCondition(mSubItems);
            startingAnd.Location = new Point(0, 0);
            startingAnd.Width = this.Width - 24;
            startingAnd.Resize += new EventHandler(OnFloatResize);
            startingAnd.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnAndCallback); 
            startingAnd.OnUpdate += new CustomFilterAndCondition.CustomFilterAndConditionHandler(AndUpdateCB);
            mAndConditions.Add(startingAnd);
            this.Controls.Add(startingAnd);
            this.ResumeLayout();
        }
        /// <summary>
        /// Add the pieces of the query together from the various AND conditions
        /// </summary>
        /// <param name="pCompleteFilterString"></param>
        internal void AppendFilterStringTo(StringBuilder pCompleteFilterString)
        {
            // Output shape is "[..] AND [..]" with the localized AND word, each group supplying
            // its own bracketed OR list.
            for (int i = 0; i < mAndConditions.Count; i++)
            {
                mAndConditions[i].AppendFilterStringTo(pCompleteFilterString);
                if (i != mAndConditions.Count - 1)
                {
                    pCompleteFilterString.Append(" " + Resources.StrBoolAND + " ");
                }
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomFilterBuilder));
            this.SuspendLayout();
            // 
            // CustomFilterBuilder
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CustomFilterBuilder";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
