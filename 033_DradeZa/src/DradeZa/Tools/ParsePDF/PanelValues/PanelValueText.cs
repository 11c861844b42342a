/*
 * Edits a name, string or number as one line of text. Init turns on number mode when the add type
 * is Number. It fills the box from an existing PDFName, PDFString or PDFNumber, or with "0" or ""
 * when creating, then starts a 10 ms timer that focuses the box once. BuildObject creates a new
 * object from the text, and UpdateObject writes the text into the given object in place. In both,
 * number text containing "." is parsed as a float with the invariant culture, and any other number
 * text is parsed as an int. In number mode, the KeyPress handler limits typing to digits, one
 * point and Backspace.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using DradeZa.PDFTypes;

namespace DradeZa.Tools.ParsePDF.PanelValues {
    public partial class PanelValueText : APanelValue {
        /// <summary>
        /// Set by Init and read by the KeyPress filter.
        /// </summary>
        private bool createNumber;

        //========== constructor ==========//
        public PanelValueText() {
            InitializeComponent();
            this.createNumber = false;
        }

        internal override void Init(Document pDoc, ValueTypeEnu pAddType, PDFObject pInputObject) {
            this.createNumber = pAddType == ValueTypeEnu.Number;

            if (pInputObject != null) {
                if (pInputObject is PDFName) {
                    this.textBoxValue.Text = (pInputObject as PDFName).Value;
                } else if (pInputObject is PDFString) {
                    this.textBoxValue.Text = (pInputObject as PDFString).Value;
                } else if (pInputObject is PDFNumber) {
                    PDFNumber num = pInputObject as PDFNumber;
                    // Integers are shown without a point, so BuildObject parses them back as int.
                    // Floats use the invariant culture, so their separator is the "." that
                    // BuildObject and KeyPress check for.
                    if (num.IsInteger) {
                        this.textBoxValue.Text = num.ValueInt.ToString();
                    } else {
                        this.textBoxValue.Text = num.ValueFloat.ToString(CultureInfo.InvariantCulture);
                    }
                }
            } else {
                // Starting with "0" gives number mode text that int.Parse accepts.
                if (this.createNumber)
                    this.textBoxValue.Text = "0";
                else
                    this.textBoxValue.Text = "";
            }

            //select all text
            Timer t = new Timer();
            // Focus is deferred to the first timer tick instead of being set during Init.
            t.Interval = 10;
            t.Tick += new EventHandler(timerHandler);
            t.Start();
        }

        private void timerHandler(object sender, EventArgs e) {
            Timer t = sender as Timer;
            // Stopping on the first tick makes the handler run only once.
            t.Stop();

            this.textBoxValue.Focus();
        }

        internal override PDFObject BuildObject(Document pDoc, ValueTypeEnu pAddType) {
            switch (pAddType) {
                case ValueTypeEnu.Name:
                    return new PDFName(this.textBoxValue.Text, false);
                case ValueTypeEnu.String:
                    return new PDFString(this.textBoxValue.Text);
                case ValueTypeEnu.Number:
                    // The choice rests only on a ".": "3.5" becomes float 3.5, and "12" becomes
                    // int 12.
                    if (this.textBoxValue.Text.Contains("."))
                        return new PDFNumber(float.Parse(this.textBoxValue.Text, CultureInfo.InvariantCulture));
                    else
                        return new PDFNumber(int.Parse(this.textBoxValue.Text));
                // Add types other than Name, String and Number yield null.
                default:
                    return null;
            }
        }

        internal override void UpdateObject(Document pDoc, ValueTypeEnu pAddType, PDFObject pObject) {
            // Each case changes the passed object in place, and other add types leave it
            // unchanged.
            switch (pAddType) {
                case ValueTypeEnu.Name:
                    PDFName name = pObject as PDFName;
                    name.EncodeValue = new PDFName(this.textBoxValue.Text,false).EncodeValue; //a real jank way by copying the internals of the encoding process from the constructors
                    break;
                case ValueTypeEnu.String:
                    PDFString str = pObject as PDFString;
                    str.Value = this.textBoxValue.Text;
                    break;
                case ValueTypeEnu.Number:
                    PDFNumber num = pObject as PDFNumber;
                    if (this.textBoxValue.Text.Contains("."))
                        num.ValueFloat = float.Parse(this.textBoxValue.Text, CultureInfo.InvariantCulture);
                    else
                        num.ValueFloat = int.Parse(this.textBoxValue.Text);
                    break;
            }
        }

        private void textBoxValue_KeyPress(object sender, KeyPressEventArgs e) {
            // Digits and Backspace always pass; a point passes only if none is present yet, and every
            // other key is dropped in number mode.
            if (this.createNumber && !char.IsNumber(e.KeyChar)) {
                // char.IsNumber also accepts Unicode numeric characters beyond the ASCII digits.
                switch (e.KeyChar) {
                    case '.':
                        e.Handled = this.textBoxValue.Text.Contains(".");
                        break;
                    case '\b':
                        e.Handled = false;
                        break;
                    default:
                        e.Handled = true;
                        break;
                }
            }
        }
    }
}
