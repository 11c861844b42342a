using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI;
using System.ComponentModel;

namespace Mirilix.Windows.Dialogs.Preferences
{
    partial class PreferencePanelPresentation
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxNavigation;
        private System.Windows.Forms.GroupBox groupBoxAppearence;
        private System.Windows.Forms.GroupBox groupBoxTransition;
        private System.Windows.Forms.CheckBox checkBoxLoopAfterLastPage;
        private System.Windows.Forms.CheckBox checkBoxAutoAdvance;
        private System.Windows.Forms.ComboBox comboBoxMouseCursor;
        private System.Windows.Forms.Label labelMouseCursor;
        private System.Windows.Forms.Button buttonBackgroundColor;
        private System.Windows.Forms.Label labelBackgroundColor;
        private System.Windows.Forms.ComboBox comboBoxDirection;
        private System.Windows.Forms.Label labelPageDirection;
        private System.Windows.Forms.ComboBox comboBoxPageTransition;
        private System.Windows.Forms.Label labelTransition;
        private NumericUpDown numericUpDownAutoAdvanceTime;
        private Label label5;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePanelPresentation));
            this.groupBoxNavigation = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numericUpDownAutoAdvanceTime = new System.Windows.Forms.NumericUpDown();
            this.checkBoxAutoAdvance = new System.Windows.Forms.CheckBox();
            this.checkBoxLoopAfterLastPage = new System.Windows.Forms.CheckBox();
            this.groupBoxAppearence = new System.Windows.Forms.GroupBox();
            this.comboBoxMouseCursor = new System.Windows.Forms.ComboBox();
            this.labelMouseCursor = new System.Windows.Forms.Label();
            this.buttonBackgroundColor = new System.Windows.Forms.Button();
            this.labelBackgroundColor = new System.Windows.Forms.Label();
            this.groupBoxTransition = new System.Windows.Forms.GroupBox();
            this.comboBoxDirection = new System.Windows.Forms.ComboBox();
            this.labelPageDirection = new System.Windows.Forms.Label();
            this.comboBoxPageTransition = new System.Windows.Forms.ComboBox();
            this.labelTransition = new System.Windows.Forms.Label();
            this.groupBoxNavigation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAutoAdvanceTime)).BeginInit();
            this.groupBoxAppearence.SuspendLayout();
            this.groupBoxTransition.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxNavigation
            // 
            this.groupBoxNavigation.Controls.Add(this.label5);
            this.groupBoxNavigation.Controls.Add(this.numericUpDownAutoAdvanceTime);
            this.groupBoxNavigation.Controls.Add(this.checkBoxAutoAdvance);
            this.groupBoxNavigation.Controls.Add(this.checkBoxLoopAfterLastPage);
            resources.ApplyResources(this.groupBoxNavigation, "groupBoxNavigation");
            this.groupBoxNavigation.Name = "groupBoxNavigation";
            this.groupBoxNavigation.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // numericUpDownAutoAdvanceTime
            // 
            resources.ApplyResources(this.numericUpDownAutoAdvanceTime, "numericUpDownAutoAdvanceTime");
            this.numericUpDownAutoAdvanceTime.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.numericUpDownAutoAdvanceTime.Name = "numericUpDownAutoAdvanceTime";
            this.numericUpDownAutoAdvanceTime.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // checkBoxAutoAdvance
            // 
            resources.ApplyResources(this.checkBoxAutoAdvance, "checkBoxAutoAdvance");
            this.checkBoxAutoAdvance.Name = "checkBoxAutoAdvance";
            this.checkBoxAutoAdvance.UseVisualStyleBackColor = true;
            // 
            // checkBoxLoopAfterLastPage
            // 
            resources.ApplyResources(this.checkBoxLoopAfterLastPage, "checkBoxLoopAfterLastPage");
            this.checkBoxLoopAfterLastPage.Name = "checkBoxLoopAfterLastPage";
            this.checkBoxLoopAfterLastPage.UseVisualStyleBackColor = true;
            // 
            // groupBoxAppearence
            // 
            this.groupBoxAppearence.Controls.Add(this.comboBoxMouseCursor);
            this.groupBoxAppearence.Controls.Add(this.labelMouseCursor);
            this.groupBoxAppearence.Controls.Add(this.buttonBackgroundColor);
            this.groupBoxAppearence.Controls.Add(this.labelBackgroundColor);
            resources.ApplyResources(this.groupBoxAppearence, "groupBoxAppearence");
            this.groupBoxAppearence.Name = "groupBoxAppearence";
            this.groupBoxAppearence.TabStop = false;
            // 
            // comboBoxMouseCursor
            // 
            this.comboBoxMouseCursor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMouseCursor.FormattingEnabled = true;
            this.comboBoxMouseCursor.Items.AddRange(new object[] {
            resources.GetString("comboBoxMouseCursor.Items"),
            resources.GetString("comboBoxMouseCursor.Items1"),
            resources.GetString("comboBoxMouseCursor.Items2")});
            resources.ApplyResources(this.comboBoxMouseCursor, "comboBoxMouseCursor");
            this.comboBoxMouseCursor.Name = "comboBoxMouseCursor";
            // 
            // labelMouseCursor
            // 
            resources.ApplyResources(this.labelMouseCursor, "labelMouseCursor");
            this.labelMouseCursor.Name = "labelMouseCursor";
            // 
            // buttonBackgroundColor
            // 
            this.buttonBackgroundColor.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
            this.buttonBackgroundColor.Name = "buttonBackgroundColor";
            this.buttonBackgroundColor.UseVisualStyleBackColor = false;
            // 
            // labelBackgroundColor
            // 
            resources.ApplyResources(this.labelBackgroundColor, "labelBackgroundColor");
            this.labelBackgroundColor.Name = "labelBackgroundColor";
            // 
            // groupBoxTransition
            // 
            this.groupBoxTransition.Controls.Add(this.comboBoxDirection);
            this.groupBoxTransition.Controls.Add(this.labelPageDirection);
            this.groupBoxTransition.Controls.Add(this.comboBoxPageTransition);
            this.groupBoxTransition.Controls.Add(this.labelTransition);
            resources.ApplyResources(this.groupBoxTransition, "groupBoxTransition");
            this.groupBoxTransition.Name = "groupBoxTransition";
            this.groupBoxTransition.TabStop = false;
            // 
            // comboBoxDirection
            // 
            this.comboBoxDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDirection.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDirection, "comboBoxDirection");
            this.comboBoxDirection.Name = "comboBoxDirection";
            // 
            // labelPageDirection
            // 
            resources.ApplyResources(this.labelPageDirection, "labelPageDirection");
            this.labelPageDirection.Name = "labelPageDirection";
            // 
            // comboBoxPageTransition
            // 
            this.comboBoxPageTransition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageTransition.FormattingEnabled = true;
            this.comboBoxPageTransition.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageTransition.Items"),
            resources.GetString("comboBoxPageTransition.Items1"),
            resources.GetString("comboBoxPageTransition.Items2"),
            resources.GetString("comboBoxPageTransition.Items3"),
            resources.GetString("comboBoxPageTransition.Items4"),
            resources.GetString("comboBoxPageTransition.Items5"),
            resources.GetString("comboBoxPageTransition.Items6"),
            resources.GetString("comboBoxPageTransition.Items7"),
            resources.GetString("comboBoxPageTransition.Items8"),
            resources.GetString("comboBoxPageTransition.Items9"),
            resources.GetString("comboBoxPageTransition.Items10"),
            resources.GetString("comboBoxPageTransition.Items11"),
            resources.GetString("comboBoxPageTransition.Items12"),
            resources.GetString("comboBoxPageTransition.Items13"),
            resources.GetString("comboBoxPageTransition.Items14"),
            resources.GetString("comboBoxPageTransition.Items15"),
            resources.GetString("comboBoxPageTransition.Items16")});
            resources.ApplyResources(this.comboBoxPageTransition, "comboBoxPageTransition");
            this.comboBoxPageTransition.Name = "comboBoxPageTransition";
            this.comboBoxPageTransition.SelectedIndexChanged += new System.EventHandler(this.PageTransition_ComboBox_SelectedIndexChanged);
            // 
            // labelTransition
            // 
            resources.ApplyResources(this.labelTransition, "labelTransition");
            this.labelTransition.Name = "labelTransition";
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxTransition);
            this.Controls.Add(this.groupBoxAppearence);
            this.Controls.Add(this.groupBoxNavigation);
            this.Name = "PreferencePanelPresentation";
            this.groupBoxNavigation.ResumeLayout(false);
            this.groupBoxNavigation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAutoAdvanceTime)).EndInit();
            this.groupBoxAppearence.ResumeLayout(false);
            this.groupBoxTransition.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion // Windows Form Designer generated code
    }
}
