using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Controls.MeasureInput
{
    /// <summary>
    /// A text box for one measured value: a text that parses (a decimal, a mixed number or a
    /// fraction) becomes its value.
    /// The label beside it is shown and hidden with it by its owner.
    /// </summary>
    public class NumberBox : TextBox
    {
        private const int FLASH_TIME = 300;

        protected MeasureParser _parser;
        protected IMeasurementValue _value;
        protected Keys _lastKeyPressed = Keys.None;

        private int _decimalPrecision = 100;
        private readonly Timer _flashTimer = new Timer();
        private Color _backColorBeforeFlash;

        public NumberBox()
        {
            _parser = new MeasureParser(new List<MeasureUnit>(), _decimalPrecision);
            _value = _parser.DefaultValue;
            _flashTimer.Interval = FLASH_TIME;
            _flashTimer.Tick += FlashTimer_Tick;
        }

        public Label LabelCtrl { get; set; }

        public bool Horizontal { get; set; }

        public IMeasurementValue Value
        {
            get { return _value; }
        }

        public float NumericValue
        {
            get { return _value.NumericValue; }
            set
            {
                _value.NumericValue = value;
                Text = _value.Text;
            }
        }

        public int DecimalPrecision
        {
            get { return _decimalPrecision; }
            set
            {
                _decimalPrecision = value;
                _parser.DecimalPrecision = value;
            }
        }

        /// <summary>
        /// Digits, signs, separators and the feet, inch and fraction marks; unit names are chosen,
        /// not typed.
        /// </summary>
        protected bool IsLegalKey(char c)
        {
            return char.IsDigit(c) || c == '.' || c == ',' || c == '-' || c == '+' || c == ' ' || c == '/' || c == '\'' || c == '"';
        }

        /// <summary>
        /// Whether the text parses; with saveValue a text that parses becomes the box's value.
        /// </summary>
        protected virtual bool ValidateText(string str, bool saveValue = true)
        {
            IMeasurementValue value = _parser.Parse(str);
            if (value == null)
            {
                return false;
            }

            if (saveValue)
            {
                _value = value;
            }
            return true;
        }

        /// <summary>
        /// The text as it reads once the key replaces the selection (Backspace takes the selection
        /// or the character before the caret).
        /// </summary>
        protected string GetTextWithKeystrokeApplied(int selectionStart, int selectionLength, char keyChar)
        {
            string text = Text ?? string.Empty;
            selectionStart = System.Math.Max(0, System.Math.Min(selectionStart, text.Length));
            selectionLength = System.Math.Max(0, System.Math.Min(selectionLength, text.Length - selectionStart));

            if (keyChar == (char)Keys.Back)
            {
                if (selectionLength > 0)
                {
                    return text.Remove(selectionStart, selectionLength);
                }
                return selectionStart > 0 ? text.Remove(selectionStart - 1, 1) : text;
            }

            return text.Remove(selectionStart, selectionLength).Insert(selectionStart, keyChar.ToString());
        }

        /// <summary>
        /// Shows for a moment that the value is refused.
        /// </summary>
        protected void FlashError()
        {
            if (!_flashTimer.Enabled)
            {
                _backColorBeforeFlash = BackColor;
            }
            BackColor = Color.MistyRose;
            _flashTimer.Stop();
            _flashTimer.Start();
        }

        private void FlashTimer_Tick(object sender, System.EventArgs e)
        {
            _flashTimer.Stop();
            BackColor = _backColorBeforeFlash;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            _lastKeyPressed = e.KeyCode;
            base.OnKeyDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _flashTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
