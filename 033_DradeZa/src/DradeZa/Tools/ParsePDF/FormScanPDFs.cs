/*
 * Collects the settings for a PDF scan run and exposes them as read-only properties to read after
 * the dialog closes. The user chooses either one source folder or a list of files and folders in
 * the multi-line box, plus output, image and scan options. Each browse handler creates a missing
 * folder, opens the shared folder browser there and copies its result into a text box. Start is
 * wired to DialogResult.OK, so its handler keeps the form open on a bad path by setting
 * DialogResult to None. The checkbox and radio handlers keep dependent controls enabled or
 * cleared.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DradeZa.Tools.ParsePDF
{
    internal partial class FormScanPDFs : Form
    {
        /// <summary>
        /// This is the prefix that buttonSourceFolder_Click strips from a chosen path so the path
        /// can be mirrored under imageRootFolder. The field is static, so each constructor call
        /// overwrites both fields with paths based on FormParsePDF.COYOTE_DRIVE.
        /// </summary>
        private static string sourceRootFolder = "c:\\Coyote\\PDFs\\";
        private static string imageRootFolder = "c:\\Coyote\\Image\\";

        /// <summary>
        /// Runs after InitializeComponent and replaces the designer's default paths with ones built
        /// on FormParsePDF.COYOTE_DRIVE.
        /// </summary>
        public FormScanPDFs()
        {
            InitializeComponent();
            sourceRootFolder = FormParsePDF.COYOTE_DRIVE + "Coyote\\PDFs\\";
            imageRootFolder = FormParsePDF.COYOTE_DRIVE + "Coyote\\Image\\";
            textBoxSourceFolder.Text = FormParsePDF.COYOTE_DRIVE + "Coyote\\PDFs\\Sec 00-10\\Section 00";
            textBoxBaseOutputFolder.Text = FormParsePDF.COYOTE_DRIVE + "Coyote\\Output\\";
            textBoxImage.Text = FormParsePDF.COYOTE_DRIVE + "Coyote\\Image";
        }

        /// <summary>
        /// True in folder mode; false means the file and folder list in ScanFiles was chosen.
        /// </summary>
        public bool ScanFolders
        {
            get { return radioButtonScanDir.Checked; }
        }

        public string ScanFolder
        {
            get { return textBoxSourceFolder.Text; }
        }

        /// <summary>
        /// Trims only the whole text, then splits it on ';' and '\n', so "a.pdf;b.pdf" gives two
        /// entries.
        /// </summary>
        public string[] ScanFiles
        {
            get { return textBoxScanFile.Text.Trim().Split(new char[] { ';', '\n' }); }
        }

        public string BaseOutputFolder
        {
            get { return textBoxBaseOutputFolder.Text; }
        }

        public bool ReportByFile
        {
            get { return checkBoxReportByFile.Checked; }
        }

        public bool PostProcess
        {
            get { return checkBoxPostProcess.Checked; }
        }

        public bool MakeImages
        {
            get { return checkBoxImage.Checked; }
        }

        public string ImageFolder
        {
            get { return textBoxImage.Text; }
        }

        /// <summary>
        /// The spinner limits this to 20..500 percent, with 100 as the default.
        /// </summary>
        public int ImageScale
        {
            get { return (int)numericUpDownImageScale.Value; }
        }

        public bool IncludeSubFolders
        {
            get { return checkBoxIncludeSubFolders.Checked; }
        }

        public bool ScanAllXRefs
        {
            get { return checkBoxScanAllXRefs.Checked; }
        }

        public bool ScanAllPages
        {
            get { return checkBoxScanAllPages.Checked; }
        }

        public bool Scan2PassDraw
        {
            get { return checkBox2PassDraw.Checked; }
        }

        /// <summary>
        /// Selects folder mode and creates the current folder if it is missing so the browser can
        /// start in it. Errors are swallowed so the dialog still opens.
        /// </summary>
        private void buttonSourceFolder_Click(object sender, EventArgs e)
        {
            try
            {
                radioButtonScanDir.Checked = true;
                if (!Directory.Exists(textBoxSourceFolder.Text))
                    Directory.CreateDirectory(textBoxSourceFolder.Text);
                folderBrowserDialog.SelectedPath = textBoxSourceFolder.Text;
            }
            catch (Exception)
            {
            }

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxSourceFolder.Text = folderBrowserDialog.SelectedPath;
                // The path is mirrored under the image root. With the root <drive>Coyote\PDFs\,
                // choosing <drive>Coyote\PDFs\Sec 00-10\Section 00 sets the image box to
                // <drive>Coyote\Image\Sec 00-10\Section 00. The case-sensitive StartsWith leaves
                // the image box alone for any other path.
                if (textBoxSourceFolder.Text.StartsWith(sourceRootFolder))
                    textBoxImage.Text = imageRootFolder + textBoxSourceFolder.Text.Substring(sourceRootFolder.Length);
            }
        }

        /// <summary>
        /// Same create-then-browse pattern as for the source folder, but it changes no other field.
        /// </summary>
        private void buttonBaseOutputFolder_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(textBoxBaseOutputFolder.Text))
                    Directory.CreateDirectory(textBoxBaseOutputFolder.Text);
                folderBrowserDialog.SelectedPath = textBoxBaseOutputFolder.Text;
            }
            catch (Exception)
            {
            }

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                textBoxBaseOutputFolder.Text = folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// The form closes with OK after this handler unless a check sets DialogResult to None and
        /// shows a message. Each folder check creates the folder if it is missing, and any
        /// exception counts as invalid.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            bool isValid = false;
            try
            {
                if (!Directory.Exists(textBoxSourceFolder.Text))
                    Directory.CreateDirectory(textBoxSourceFolder.Text);
                isValid = true;
            }
            catch (Exception)
            {
                isValid = false;
            }

            if (!isValid)
            {
                DialogResult = DialogResult.None;
                MessageBox.Show("Invalid Source Folder");
            }

            // In file mode each trimmed entry must be an existing file or directory. The first bad
            // entry keeps the form open and skips the later checks. An empty box yields one empty
            // entry, which fails this test.
            if (radioButtonScanFile.Checked)
            {
                string[] scanFiles = textBoxScanFile.Text.Trim().Split(new char[] { ';', '\n' });
                string scanFile;
                foreach (string entry in scanFiles)
                {
                    scanFile = entry.Trim();
                    if (!File.Exists(scanFile) && !Directory.Exists(scanFile))
                    {
                        DialogResult = DialogResult.None;
                        MessageBox.Show("Invalid File or Directory : " + scanFile);
                        return;
                    }
                }
            }

            // The image folder is checked only when Make Images is on.
            try
            {
                isValid = true;
                if (checkBoxImage.Checked)
                {
                    if (!Directory.Exists(textBoxImage.Text))
                        Directory.CreateDirectory(textBoxImage.Text);
                    isValid = true;
                }
            }
            catch (Exception)
            {
                isValid = false;
            }

            if (!isValid)
            {
                DialogResult = DialogResult.None;
                MessageBox.Show("Invalid Image Folder!");
            }

            // The output folder is checked in both modes.
            try
            {
                if (!Directory.Exists(textBoxBaseOutputFolder.Text))
                    Directory.CreateDirectory(textBoxBaseOutputFolder.Text);
                isValid = true;
            }
            catch (Exception)
            {
                isValid = false;
            }

            if (!isValid)
            {
                DialogResult = DialogResult.None;
                MessageBox.Show("Invalid Base Output Folder");
            }
        }

        /// <summary>
        /// The folder box stays filled while disabled, because buttonSourceFile_Click still uses it
        /// as the browser's start location.
        /// </summary>
        private void radioButtonScanDir_CheckedChanged(object sender, EventArgs e)
        {
            textBoxSourceFolder.Enabled = radioButtonScanDir.Checked;
        }

        /// <summary>
        /// Click handler shared by buttonSourceFile and buttonSourceDir; it selects file mode and
        /// then branches on sender. If each non-empty ';'-separated entry exists, the text seeds
        /// the file dialog. Otherwise the source folder is created if needed and seeds the folder
        /// browser. Errors here are ignored so a dialog still opens.
        /// </summary>
        private void buttonSourceFile_Click(object sender, EventArgs e)
        {
            try
            {
                radioButtonScanFile.Checked = true;
                string[] files = textBoxScanFile.Text.Split(new char[] { ';' });
                bool missingFile = false;
                foreach (string file in files)
                {
                    if (file.Length > 0 && !File.Exists(file))
                    {
                        missingFile = true;
                        break;
                    }
                }

                if (!missingFile)
                {
                    openFileDialog.FileName = textBoxScanFile.Text;
                }
                else
                {
                    if (!Directory.Exists(textBoxSourceFolder.Text))
                        Directory.CreateDirectory(textBoxSourceFolder.Text);
                    folderBrowserDialog.SelectedPath = textBoxSourceFolder.Text;
                }
            }
            catch (Exception)
            {
            }

            if (sender == buttonSourceFile)
            {
                // Picked files replace the list, one path per line, and the first file's folder
                // becomes the source folder.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxScanFile.Text = "";
                    foreach (string fileName in openFileDialog.FileNames)
                    {
                        if (fileName.Length > 0)
                        {
                            if (textBoxScanFile.Text.Length > 0)
                                textBoxScanFile.AppendText("\r\n");
                            else
                                textBoxSourceFolder.Text = Path.GetDirectoryName(fileName);
                            textBoxScanFile.AppendText(fileName);
                        }
                    }
                }
            }
            else if (sender == buttonSourceDir)
            {
                // A picked folder is appended on a new line. Only when the list was empty does it
                // also become the source folder.
                folderBrowserDialog.SelectedPath = textBoxSourceFolder.Text;
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK && folderBrowserDialog.SelectedPath.Length > 0)
                {
                    if (textBoxScanFile.Text.Length > 0)
                        textBoxScanFile.AppendText("\r\n");
                    else
                        textBoxSourceFolder.Text = folderBrowserDialog.SelectedPath;
                    textBoxScanFile.AppendText(folderBrowserDialog.SelectedPath);
                }
            }
        }

        /// <summary>
        /// On OK this also ticks Make Images, and that tick enables the image controls through
        /// checkBoxImage_CheckedChanged.
        /// </summary>
        private void buttonImage_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(textBoxImage.Text))
                    Directory.CreateDirectory(textBoxImage.Text);
                folderBrowserDialog.SelectedPath = textBoxImage.Text;
            }
            catch (Exception)
            {
            }

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxImage.Text = folderBrowserDialog.SelectedPath;
                checkBoxImage.Checked = true;
            }
        }

        /// <summary>
        /// Disabling these controls keeps their values, so ImageFolder and ImageScale still return
        /// them.
        /// </summary>
        private void checkBoxImage_CheckedChanged(object sender, EventArgs e)
        {
            textBoxImage.Enabled = checkBoxImage.Checked;
            numericUpDownImageScale.Enabled = checkBoxImage.Checked;
            labelImageScale.Enabled = checkBoxImage.Checked;
            labelImageScalePercent.Enabled = checkBoxImage.Checked;
        }

        /// <summary>
        /// Two-pass drawing is allowed only when all pages are scanned. Disabling it also unchecks
        /// it, so Scan2PassDraw then reads false.
        /// </summary>
        private void checkBoxScanAllPages_CheckedChanged(object sender, EventArgs e)
        {
            checkBox2PassDraw.Enabled = checkBoxScanAllPages.Checked;
            if (!checkBox2PassDraw.Enabled)
                checkBox2PassDraw.Checked = false;
        }

        /// <summary>
        /// Any change to the list, whether typed or made by the browse buttons, selects file mode.
        /// </summary>
        private void textBoxScanFile_TextChanged(object sender, EventArgs e)
        {
            radioButtonScanFile.Checked = true;
        }
    }
}
