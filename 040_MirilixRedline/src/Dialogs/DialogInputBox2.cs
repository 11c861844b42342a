/*
 * An input box with a second prompt label and text box under the first pair. The constructor lets
 * the base build the first row, runs its own InitializeComponent, and then places the second row
 * relative to the first. It grows the form so the buttons stay below the new row. Value2 and
 * Prompt2 read and write the second row, and MoveLeft shifts both rows left when the picture is
 * hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Redline.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    public class DialogInputBox2 : DialogInputBox
    {
        protected TextBox textBoxPrompt2;
        protected Label labelPrompt2;

        public DialogInputBox2(Redline pRedline, string pCaption, string pStatement, string pPrompt, string pPrompt2, bool pUserPasswordChar, bool pUserPasswordChar2, bool pNoImage)
            : base(pRedline, pCaption, pStatement, pPrompt, pUserPasswordChar)
        {
            InitializeComponent();

            // Statement and Prompt are set again because this class's InitializeComponent assigns
            // placeholder texts to them, overwriting what the base constructor set.
            Statement = pStatement;
            Prompt = pPrompt;
            textBoxPrompt2.UseSystemPasswordChar = pUserPasswordChar2;
            labelPrompt2.Text = pPrompt2;
            // The second row sits under the first, its box ending where the first one ends.
            labelPrompt2.AutoSize = true;
            labelPrompt2.Location = new Point(labelPrompt.Left, labelPrompt.Top + textBox.Height + 8);
            // The second box starts at the first box's left edge unless the label is wider. For
            // example, with textBox.Left 100, label left 20 and label width 90, the label needs
            // 20+90+4=114, so the box starts at 114 and its width is textBox.Right-114.
            int iLeft2 = Math.Max(textBox.Left, labelPrompt2.Left + labelPrompt2.PreferredWidth + 4);
            textBoxPrompt2.SetBounds(iLeft2, textBox.Bottom + 8, textBox.Right - iLeft2, textBox.Height);
            // The form grows, if it must, to keep the buttons 12 pixels below the second row.
            Height += Math.Max(0, textBoxPrompt2.Bottom + 12 - buttonOK.Top);

            if (pNoImage)
            {
                pictureBox.Visible = false;
                // Shifting by the gap between the picture and the label moves the label to where
                // the picture's left edge was.
                MoveLeft(labelPrompt.Left - pictureBox.Left);
            }
        }

        /// <summary>
        /// Moves both labels and both text boxes left by pPoints and widens the boxes by the same
        /// amount, so their right edges stay where they were.
        /// </summary>
        public void MoveLeft(int pPoints)
        {
            labelPrompt.Location = new Point(labelPrompt.Location.X - pPoints, labelPrompt.Location.Y);
            labelPrompt2.Location = new Point(labelPrompt2.Location.X - pPoints, labelPrompt2.Location.Y);

            textBox.Location = new Point(textBox.Location.X - pPoints, textBox.Location.Y);
            textBox.Width += pPoints;
            textBoxPrompt2.Location = new Point(textBoxPrompt2.Location.X - pPoints, textBoxPrompt2.Location.Y);
            textBoxPrompt2.Width += pPoints;
        }

        public string Prompt2
        {
            get
            {
                return labelPrompt2.Text;
            }
            set
            {
                labelPrompt2.Text = value;
            }
        }

        public string Value2
        {
            get
            {
                return textBoxPrompt2.Text;
            }
            set
            {
                textBoxPrompt2.Text = value;
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogInputBox2));
            this.textBoxPrompt2 = new System.Windows.Forms.TextBox();
            this.labelPrompt2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // labelStatement
            // 
            resources.ApplyResources(this.labelStatement, "labelStatement");
            // 
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            // 
            // labelPrompt
            // 
            resources.ApplyResources(this.labelPrompt, "labelPrompt");
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // textBoxPrompt2
            // 
            resources.ApplyResources(this.textBoxPrompt2, "textBoxPrompt2");
            this.textBoxPrompt2.Name = "textBoxPrompt2";
            // 
            // labelPrompt2
            // 
            resources.ApplyResources(this.labelPrompt2, "labelPrompt2");
            this.labelPrompt2.Name = "labelPrompt2";
            // 
            // DialogInputBox2
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxPrompt2);
            this.Controls.Add(this.labelPrompt2);
            this.Name = "DialogInputBox2";
            this.Prompt = "Prompt:";
            this.Statement = "Statement";
            this.Controls.SetChildIndex(this.labelPrompt, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.labelStatement, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelPrompt2, 0);
            this.Controls.SetChildIndex(this.textBox, 0);
            this.Controls.SetChildIndex(this.textBoxPrompt2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
