/*
 * Builds a new PDF stream or edits an existing one: the user edits the stream's dictionary as PDF
 * text, picks a file for its data and picks a compression filter. Init must run first, because it
 * stores the document, sets edit mode and fills the text box, either from the existing stream's
 * keys or with an empty "<<\r\n>>". ValidateObject requires a file only when creating. BuildObject
 * and UpdateObject parse the text back into a dictionary and pass the file's bytes to Compress.
 * The Insert button splices another object's PDF text into the dictionary text before its last
 * ">>".
 */
using System;
using System.Windows.Forms;
using DradeZa.PDFTypes;

namespace DradeZa.Tools.ParsePDF.PanelValues {
    public partial class PanelValueStream : APanelValue {
        //----- paramiters -----//
        enum FilterTypeEnu { Flate, LZW, None }

        //----- attributes -----//
        private Document doc;

        /// <summary>
        /// True when Init received an existing object, which lets ValidateObject accept the panel
        /// with no file chosen.
        /// </summary>
        private bool isEditMone;

        /// <summary>
        /// Path whose bytes become the stream data; null means no file was picked since the last
        /// Init, which UpdateObject reads as keeping the current data.
        /// </summary>
        private string stmFilePath;

        //========== constructor ==========//
        public PanelValueStream() {
            InitializeComponent();

            // The default None has no case in the switch of BuildObject or UpdateObject, so it
            // leaves the filter at FilterEnum.NONE.
            this.comboBoxFilter.Items.Add(FilterTypeEnu.Flate);
            this.comboBoxFilter.Items.Add(FilterTypeEnu.LZW);
            this.comboBoxFilter.Items.Add(FilterTypeEnu.None);
            this.comboBoxFilter.SelectedItem = FilterTypeEnu.None;

            // The selected type is passed to FormAddValue when Insert is clicked.
            this.comboBoxInsert.Items.Add(ValueTypeEnu.Name);
            this.comboBoxInsert.Items.Add(ValueTypeEnu.String);
            this.comboBoxInsert.Items.Add(ValueTypeEnu.Number);
            this.comboBoxInsert.Items.Add(ValueTypeEnu.Bool);
            this.comboBoxInsert.Items.Add(ValueTypeEnu.Array);
            this.comboBoxInsert.Items.Add(ValueTypeEnu.Dictionary);
            this.comboBoxInsert.Items.Add(ValueTypeEnu.Pointer);
            this.comboBoxInsert.SelectedItem = ValueTypeEnu.Name;

            this.stmFilePath = null;
            this.isEditMone = false;
        }

        //========== event handlers ==========//
        private void buttonBrowse_Click(object sender, EventArgs e) {
            OpenFileDialog ofd = new OpenFileDialog();
            if (ofd.ShowDialog(this) == DialogResult.OK) {
                // Only an OK result changes the path, so cancelling keeps the previous choice.
                this.stmFilePath = ofd.FileName;
                this.labelFileName.Text = this.stmFilePath;
            }
        }

        internal override void Init(Document pDoc, ValueTypeEnu pAddType, PDFObject pInputObject) {
            this.doc = pDoc;
            this.isEditMone = pInputObject != null;
            if (pInputObject != null) {
                // The keys are copied into a fresh PDFDictionary so the stream's entries can be
                // rendered with ToPDFString for editing.
                PDFStream stm = pInputObject as PDFStream;
                PDFDictionary dic = new PDFDictionary();
                foreach (string k in stm.GetKeys()) {
                    dic[k] = stm[k];
                }

                this.textBoxDictionary.Text = dic.ToPDFString();
            } else {
                // Even the empty dictionary keeps a ">>", which buttonInsert_Click uses as its
                // insertion point.
                this.textBoxDictionary.Text = "<<\r\n>>";
            }

            // The file choice is cleared on every Init, so a file picked for an earlier object is
            // not carried over.
            this.stmFilePath = null;
            this.labelFileName.Text = "";
        }

        internal override bool ValidateObject(Document pDoc) {
            // Creating needs a file, while editing can keep the existing data.
            if (!this.isEditMone && string.IsNullOrEmpty(this.stmFilePath)) {
                MessageBox.Show("Error, no file chosen.");
                return false;
            } else {
                return true;
            }
        }

        internal override PDFObject BuildObject(Document pDoc, ValueTypeEnu pAddType) {
            // LZW and Flate map to the full-name filter constants, and any other choice stays
            // NONE.
            FilterTypeEnu userFilter = (FilterTypeEnu)this.comboBoxFilter.SelectedItem;
            PDFStream.FilterEnum filter = PDFStream.FilterEnum.NONE;
            switch (userFilter) {
                case FilterTypeEnu.LZW:
                    filter = PDFStream.FilterEnum.LZW_FULLNAME;
                    break;
                case FilterTypeEnu.Flate:
                    filter = PDFStream.FilterEnum.FLATE_FULLNAME;
                    break;
            }

            // The edited text becomes the new stream's dictionary, and the filter is set on the
            // stream before the file's data is handed to Compress.
            PDFDictionary dic = PDFDictionary.ParseData(this.textBoxDictionary.Text) as PDFDictionary;
            PDFStream outStm = new PDFStream(dic);
            outStm.SetFilter(filter, null);

            // The file is opened read-only while still allowing other readers, and it is closed
            // right after Compress returns.
            System.IO.Stream inStm = new System.IO.FileStream(this.stmFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            outStm.Compress(pDoc, inStm);
            inStm.Close();

            return outStm;
        }

        internal override void UpdateObject(Document pDoc, ValueTypeEnu pAddType, PDFObject pObject) {
            PDFStream stm = pObject as PDFStream;
            // The text is parsed before the stream is cleared, so the stream ends up with exactly
            // the keys in the text, and keys deleted from the text disappear.
            PDFDictionary dic = PDFDictionary.ParseData(this.textBoxDictionary.Text) as PDFDictionary;

            //add the new dictionary keys
            stm.Clear();
            foreach (string k in dic.GetKeys()) {
                stm[k] = dic[k];
            }

            // With no new file, the existing data and filter are left untouched. With a file, both
            // are replaced in the same way as in BuildObject.
            if (this.stmFilePath != null) {
                FilterTypeEnu userFilter = (FilterTypeEnu)this.comboBoxFilter.SelectedItem;
                PDFStream.FilterEnum filter = PDFStream.FilterEnum.NONE;
                switch (userFilter) {
                    case FilterTypeEnu.LZW:
                        filter = PDFStream.FilterEnum.LZW_FULLNAME;
                        break;
                    case FilterTypeEnu.Flate:
                        filter = PDFStream.FilterEnum.FLATE_FULLNAME;
                        break;
                }
                stm.SetFilter(filter, null);

                System.IO.Stream inStm = new System.IO.FileStream(this.stmFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                stm.Compress(pDoc, inStm);
                inStm.Close();
            }
        }

        private void buttonInsert_Click(object sender, EventArgs e) {
            ValueTypeEnu selType = (ValueTypeEnu)this.comboBoxInsert.SelectedItem;
            // Uses the document stored by Init, so Init must have run before Insert is clicked.
            FormAddValue form = new FormAddValue(this.doc, selType);
            if (form.ShowDialog(this) == DialogResult.OK) {
                PDFObject o = form.SelectedObj;

                // The entry goes before the last ">>", inside the outermost dictionary. For
                // example, the key Type gives "/Type " followed by the object's PDF text and a
                // CRLF.
                int spot = this.textBoxDictionary.Text.LastIndexOf(">>");
                this.textBoxDictionary.Text = this.textBoxDictionary.Text.Insert(spot, "/" + this.textBoxKey.Text + " " + o.ToPDFString() + "\r\n");
            }
        }
    }
}
