using Mirilix.Framework.Dialogs;

namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
    /// <summary>
    /// A dialog wherein user can define the Bates number format: the number of digits, the first
    /// number, and the text put before and after the number.
    /// </summary>
    public partial class DialogBatesNumberFormat : Dialog
    {
        public DialogBatesNumberFormat()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The width the number is padded to with zeros; 0 pads nothing.
        /// </summary>
        public int BatesNumberOfDigits
        {
            get { return (int)this.numericUpDownDigits.Value; }
            set { this.numericUpDownDigits.Value = value; }
        }

        /// <summary>
        /// The number the first page processed gets.
        /// </summary>
        public int BatesStartNumber
        {
            get { return (int)this.numericUpDownStart.Value; }
            set { this.numericUpDownStart.Value = value; }
        }

        public string BatesPrefix
        {
            get { return this.textBoxPrefix.Text; }
            set { this.textBoxPrefix.Text = value ?? string.Empty; }
        }

        public string BatesSuffix
        {
            get { return this.textBoxSuffix.Text; }
            set { this.textBoxSuffix.Text = value ?? string.Empty; }
        }
    }
}
