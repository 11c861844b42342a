/*
 * Holds a stamp as a list of drawing objects plus header settings, and moves it between a zip
 * archive, an XML description, GDI+ drawing and a PDF appearance stream. LoadFromFile unpacks an
 * archive into its own temp folder and hands description.xml to XmlRead, which rebuilds the object
 * list; SaveToFile goes the other way through XmlWrite and zips that XML with every image file
 * recorded by AddObject. The first three objects, a box, a matrix and a graphics state, get
 * indexes 0, 1 and 2 and stay in fields, so Size, Location, Scale, Opacity and BlendMode edit
 * their data directly. The writers sort the list first and pass one command state to each object
 * in turn. Close removes the temp folder of a loaded stamp.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Mirilix.Brewery.PDFMark;
using Mirilix.Utilities;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

namespace Mirilix.Brewery.Stamp {
    public class TSAnnotation : ITSStream {
        public const string DOUBLE_FORMAT = "0.0000";

        /// <summary>
        /// The XML element name of a command inside each stamp element.
        /// </summary>
        public const string ST_COMMANDENTRY = "TS_Command";

        /// <summary>
        /// Objects in drawing order. ArrayList.Sort uses each element's IComparable, so the order
        /// comes from TSObject's comparison, and every writer sorts again before walking the list,
        /// so insertion order does not matter.
        /// </summary>
        private ArrayList m_oTSObjects;

        // Strings for the image and xml filenames to be added to the Zip file
        private ArrayList m_lstDataFiles;

        // The next available index
        private int m_iNextIndex;

        /// <summary>
        /// Unpacks the zip into a new temp folder named by timestamp and GUID, then reads
        /// description.xml from it. Returns null on any failure. The folder is kept, because images
        /// are read from it later, and Close removes it.
        /// </summary>
        public static TSAnnotation LoadFromFile(string pFileName) {
            // Declared outside the try so the catch block can remove a folder that was only partly
            // filled.
            string szTempPath = null;

            try {
                // The GUID suffix gives each load its own folder, even two in the same clock tick.
                szTempPath = Path.GetTempPath() + "BtsFolder" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + Guid.NewGuid().ToString("N") + "\\";
                if (Directory.Exists(szTempPath)) {
                    Directory.Delete(szTempPath, true);
                }

                Directory.CreateDirectory(szTempPath);

                // The empty box is a placeholder until XmlRead fills it from the element whose
                // Index is 0.
                TSAnnotation oTSAnnotation = new TSAnnotation(new RectangleF(0, 0, 0, 0));

                using (ZipInputStream oZipInputStream = new ZipInputStream(File.OpenRead(pFileName))) {
                    ZipEntry oZipEntry;
                    while ((oZipEntry = oZipInputStream.GetNextEntry()) != null) {
                        // Path.GetFileName drops any folder part of the entry name, so every entry
                        // lands directly in the temp folder, and two entries with the same file
                        // name overwrite each other.
                        string szEntryFile = Path.GetFileName(oZipEntry.Name);
                        string dstFile = szTempPath + szEntryFile;
                        // Folder entries end in a separator and give an empty file name, so they
                        // are skipped.
                        if (szEntryFile != string.Empty) {
                            using (FileStream oFileStream = File.Create(dstFile)) {
                                int iSize = 2048;
                                byte[] Data = new byte[2048];

                                // Copies the current entry in 2048-byte chunks; Read returns 0 at
                                // the end of the entry, not at the end of the archive.
                                while (true) {
                                    iSize = oZipInputStream.Read(Data, 0, Data.Length);
                                    if (iSize > 0) {
                                        oFileStream.Write(Data, 0, iSize);
                                    }
                                    else {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Must be set before XmlRead, because image objects created while reading get this
                // path to find their unpacked files.
                oTSAnnotation.m_sTempPath = szTempPath;

                // On a read failure Close deletes the folder just set on the object.
                if (!oTSAnnotation.XmlRead(szTempPath + "description.xml")) {
                    oTSAnnotation.Close();
                    return null;
                }

                return (oTSAnnotation);
            }
            catch (Exception) {
                // A failure while cleaning up is swallowed, so the method still returns null.
                try {
                    if (szTempPath != null && Directory.Exists(szTempPath)) {
                        Directory.Delete(szTempPath, true);
                    }
                }
                catch (Exception) {
                }
                return null;
            }
        }

        // Builder
        public TSAnnotation(RectangleF pBox) {
            // The three fixed objects below take indexes 0, 1 and 2, so the first read of
            // NextAvailableIndex after construction returns 3.
            m_iNextIndex = 0;
            m_oTSObjects = new ArrayList();
            m_lstDataFiles = new ArrayList();

            m_oCommandState = new CommandState();

            m_sTempPath = "";
            m_sName = "";
            m_sAuthor = "";
            m_iOpacity = 100;
            m_iBlendMode = 0;
            m_dRotation = 0;
            m_dScale = 1;

            m_oTSBox = new TSBox(NextAvailableIndex, pBox);
            m_oTSMatrix = new TSMatrix(NextAvailableIndex);
            m_oTSGraphicsState = new TSGraphicsState(NextAvailableIndex, 0, 1.0, 1.0, false);

            AddObject(m_oTSBox);
            AddObject(m_oTSMatrix);
            AddObject(m_oTSGraphicsState);
        }

        public double Scale {
            get { return m_dScale; }
            set {
                m_dScale = value;
                // Multiplies the box's current size by the new value and truncates: a width of 201
                // at scale 0.5 becomes 100. The matrix diagonal is set to the scale itself, e.g.
                // 1.5 is stored as "1.50".
                m_oTSBox.Width = (int)(m_oTSBox.Width * m_dScale);
                m_oTSBox.Height = (int)(m_oTSBox.Height * m_dScale);
                m_oTSMatrix.Matrix0 = m_dScale;
                m_oTSMatrix.Matrix3 = m_dScale;
            }
        }

        // Adds an object to the list of objects
        public TSObject AddObject(TSObject obj) {
            // An image's file path is recorded so SaveToFile packs it into the archive next to
            // description.xml.
            if (obj is TSImage) {
                TSImage oTSImage = (TSImage)obj;
                m_lstDataFiles.Add(oTSImage.Image);
            }
            m_oTSObjects.Add(obj);
            return obj;
        }

        public ArrayList TSObjects {
            get { return m_oTSObjects; }
        }

        // Removes an object from the list of objects
        public bool RemoveObject(int pIndex) {
            // Matches on the object's Index value, not its list position, and removes only the
            // first match.
            for (int iIndex = 0; iIndex < m_oTSObjects.Count; iIndex++) {
                TSObject oObj = (TSObject)m_oTSObjects[iIndex];
                if (oObj.Index == pIndex) {
                    m_oTSObjects.RemoveAt(iIndex);
                    return true;
                }
            }
            return false;
        }

        public int NextAvailableIndex {
            // Post-increment: each read returns the current value and advances it, so reading it
            // twice hands out two different indexes.
            get { return m_iNextIndex++; }
        }

        public void UpdateNextAvailableIndex(int pIndex) {
            // After UpdateNextAvailableIndex(9), the next read of NextAvailableIndex returns 10.
            m_iNextIndex = pIndex + 1;
        }

        public Size Size {
            get {
                // Get the width and height from the TSBox
                int iWidth = (int)double.Parse(m_oTSBox.Command.Data[2], NFI);
                int iHeight = (int)double.Parse(m_oTSBox.Command.Data[3], NFI);

                Size oSize = new Size(iWidth, iHeight);
                return oSize;
            }

            set {
                Size oSize = (Size)value;

                // Set the width and height of the TSBox
                m_oTSBox.Command.Data[2] = oSize.Width.ToString(NFI);
                m_oTSBox.Command.Data[3] = oSize.Height.ToString(NFI);
            }
        }

        public Point Location {
            get {
                // Get the X and Y from the TSBox
                int x = (int)double.Parse(m_oTSBox.Command.Data[0], NFI);
                int y = (int)double.Parse(m_oTSBox.Command.Data[1], NFI);

                Point oPoint = new Point(x, y);

                return oPoint;
            }

            set {
                Point oPoint = (Point)value;

                // Set X and Y of the TSBox
                m_oTSBox.Command.Data[0] = oPoint.X.ToString(NFI);
                m_oTSBox.Command.Data[1] = oPoint.Y.ToString(NFI);
            }
        }

        public string FileName {
            get { return m_oCommandState.FileName; }
            set { m_oCommandState.FileName = value; }
        }

        public string PathName {
            get { return m_oCommandState.PathName; }
            set { m_oCommandState.PathName = value; }
        }

        public string Name {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public string Author {
            get { return m_sAuthor; }
            set { m_sAuthor = value; }
        }

        public int Opacity {
            get { return m_iOpacity; }
            set {
                m_iOpacity = value;
                // The percentage becomes a fraction with two decimals, written to both slots 1 and
                // 2: 75 gives "0.75", 100 gives "1.00".
                m_oTSGraphicsState.Data[1] = (((double)m_iOpacity) / 100.0).ToString("0.00", NFI);
                m_oTSGraphicsState.Data[2] = (((double)m_iOpacity) / 100.0).ToString("0.00", NFI);
            }
        }

        public int BlendMode {
            get { return m_iBlendMode; }
            set {
                m_iBlendMode = value;
                // The blend mode is stored as an integer string in slot 0 of the graphics state
                // data.
                m_oTSGraphicsState.Data[0] = m_iBlendMode.ToString(NFI);
            }
        }

        public double Rotation {
            get { return m_dRotation; }

            // Setting it changes only the stored value, which XmlWrite saves in the header; no
            // object data is updated.
            set {
                m_dRotation = value;
            }
        }

        public bool TransparentColorSet {
            // The transparent colour values live on the command state; XmlRead resets that state
            // before it reads them back from the header.
            get { return m_oCommandState.TransparentColorSet; }
            set { m_oCommandState.TransparentColorSet = value; }
        }

        public int TransparentColorR {
            get { return m_oCommandState.TransparentColorR; }
            set { m_oCommandState.TransparentColorR = value; }
        }

        public int TransparentColorG {
            get { return m_oCommandState.TransparentColorG; }
            set { m_oCommandState.TransparentColorG = value; }
        }

        public int TransparentColorB {
            get { return m_oCommandState.TransparentColorB; }
            set { m_oCommandState.TransparentColorB = value; }
        }

        // Writer
        public bool SaveToFile(string pFileName) {
            // Declared outside the try so the catch block can take the XML path back out of the
            // data file list.
            string szXML = null;

            try {
                string szTempPath = Path.GetTempPath() + "BtsFolder" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + Guid.NewGuid().ToString("N") + "\\";

                // A read-only target makes the method return false before any temp folder is
                // created.
                if (File.Exists(pFileName)) {
                    FileAttributes oFileAttributes = File.GetAttributes(pFileName);
                    if ((oFileAttributes & FileAttributes.ReadOnly) != 0) {
                        return false;
                    }
                }

                if (Directory.Exists(szTempPath)) {
                    Directory.Delete(szTempPath, true);
                }

                Directory.CreateDirectory(szTempPath);

                // The name must match the one LoadFromFile looks for after unpacking.
                szXML = szTempPath + "description.xml";
                // The archive is built in the temp folder and moved at the end, so an existing
                // target is deleted only after the new archive is complete.
                string szZipFile = szTempPath + "archive.tmp";

                if (!XmlWrite(szXML)) {
                    Directory.Delete(szTempPath, true);
                    return false;
                }

                // Added for this save only, so the description is zipped with the image files; it
                // is removed again after the move or in the catch block.
                m_lstDataFiles.Add(szXML);

                Crc32 oCrc32 = new Crc32();

                using (ZipOutputStream oZipOutputStream = new ZipOutputStream(File.Create(szZipFile))) {
                    // Level 9 is the highest compression level.
                    oZipOutputStream.SetLevel(9);
                    foreach (string szItem in m_lstDataFiles) {
                        // Listed files that no longer exist are skipped.
                        if (File.Exists(szItem)) {
                            byte[] Data;
                            ZipEntry oZipEntry;
                            using (FileStream oFileStream = File.OpenRead(szItem)) {
                                Data = new byte[oFileStream.Length];
                                // The whole file is read into memory with one Read call, and the
                                // same buffer feeds the CRC and the entry data.
                                oFileStream.Read(Data, 0, Data.Length);

                                // Entries are named by file name only, which matches how
                                // LoadFromFile flattens them into one folder.
                                oZipEntry = new ZipEntry(Path.GetFileName(szItem));
                                oZipEntry.DateTime = DateTime.Now;
                                oZipEntry.Size = oFileStream.Length;
                            }

                            // CRC and size are set on the entry before PutNextEntry, so they are
                            // known when the entry header is written.
                            oCrc32.Reset();
                            oCrc32.Update(Data);
                            oZipEntry.Crc = oCrc32.Value;
                            oZipOutputStream.PutNextEntry(oZipEntry);

                            oZipOutputStream.Write(Data, 0, Data.Length);
                        }
                    }

                    // Finish writes the zip directory before the stream is disposed.
                    oZipOutputStream.Finish();
                }

                // File.Move throws when the destination exists, so an old file is deleted first.
                if (File.Exists(pFileName)) {
                    File.Delete(pFileName);
                }

                File.Move(szZipFile, pFileName);

                // This is reached only on success. If an exception is thrown earlier, the catch
                // block removes the XML path from the list.
                m_lstDataFiles.RemoveAt(m_lstDataFiles.Count - 1);

                Directory.Delete(szTempPath, true);

                return (true);
            }
            catch (Exception) {
                if (szXML != null) {
                    m_lstDataFiles.Remove(szXML);
                }
                return false;
            }
        }

        public bool XmlWrite(string pFileName) {
            XmlTextWriter oXmlWriter = null;

            try {
                // Opened with append set to false, so an existing file is overwritten, encoded as
                // UTF-8.
                oXmlWriter = new XmlTextWriter(new StreamWriter(pFileName, false, Encoding.UTF8));

                oXmlWriter.Formatting = Formatting.Indented;
                oXmlWriter.Indentation = 2;

                oXmlWriter.WriteStartDocument();

                // XmlRead loads objects only when the root element has this name.
                oXmlWriter.WriteStartElement("brewery");

                oXmlWriter.WriteElementString("TransparentColorSet", m_oCommandState.TransparentColorSet.ToString(NFI));
                oXmlWriter.WriteElementString("TransparentColorR", m_oCommandState.TransparentColorR.ToString(NFI));
                oXmlWriter.WriteElementString("TransparentColorG", m_oCommandState.TransparentColorG.ToString(NFI));
                oXmlWriter.WriteElementString("TransparentColorB", m_oCommandState.TransparentColorB.ToString(NFI));
                oXmlWriter.WriteElementString("Name", m_sName);
                oXmlWriter.WriteElementString("Author", m_sAuthor);
                oXmlWriter.WriteElementString("Opacity", m_iOpacity.ToString(NFI));
                oXmlWriter.WriteElementString("BlendMode", m_iBlendMode.ToString(NFI));
                // Rotation keeps two decimals: 12.3456 is saved as "12.35".
                oXmlWriter.WriteElementString("Rotation", m_dRotation.ToString("0.00", NFI));

                // Objects are written inside the root after the header fields, each as its own
                // element with an Index attribute.
                XmlWrite(oXmlWriter);

                oXmlWriter.WriteEndElement();
                oXmlWriter.WriteEndDocument();

                oXmlWriter.Close();

                return (true);
            }
            catch (Exception) {
                return false;
            }
            finally {
                // If an exception stopped the write before the Close above, this still closes the
                // writer and releases the file.
                if (oXmlWriter != null && oXmlWriter.WriteState != WriteState.Closed) {
                    oXmlWriter.Close();
                }
            }
        }

        public bool Close() {
            try {
                // A stamp that was never loaded keeps the empty path set by the constructor, so
                // nothing is deleted.
                if (m_sTempPath != null && m_sTempPath != "" && Directory.Exists(m_sTempPath)) {
                    Directory.Delete(m_sTempPath, true);
                }

                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        public bool XmlRead(string pFileName) {
            XmlTextReader XmlReader = null;

            try {
                // The fixed box, matrix and graphics state fields are kept and filled again below;
                // only the lists and command state are emptied.
                m_oTSObjects.Clear();
                m_lstDataFiles.Clear();
                m_oCommandState.Reset();

                XmlReader = new XmlTextReader(new StreamReader(pFileName, Encoding.UTF8));

                XmlReader.WhitespaceHandling = WhitespaceHandling.None;
                // With no resolver on the reader or the document, DTDs and external references are
                // not fetched.
                XmlReader.XmlResolver = null;

                XmlDocument oXmlDoc = new XmlDocument();
                oXmlDoc.XmlResolver = null;
                oXmlDoc.Load(XmlReader);

                // Any other root name leaves the object list empty and the method still returns
                // true.
                if (oXmlDoc.DocumentElement.Name == "brewery") {
                    // And for each element in the description.xml
                    XmlNodeList oXmlNodeList = oXmlDoc.DocumentElement.ChildNodes;
                    foreach (XmlNode oNode in oXmlNodeList) {
                        if (oNode.NodeType == XmlNodeType.Element) {
                            XmlNamedNodeMap oNamedNodeMap = oNode.Attributes;
                            // Elements with an Index attribute are drawing objects; elements
                            // without one are header fields.
                            XmlNode oXmlNode = oNamedNodeMap.GetNamedItem("Index");

                            if (oXmlNode != null && oXmlNode.Value != null) {
                                int index = int.Parse(oXmlNode.Value, NFI);
                                // Indexes 0, 1 and 2 fill the fixed fields in place, so Size,
                                // Scale and Opacity keep working on the loaded values.
                                if (index == 0) {
                                    m_oTSBox.XmlRead(oNode);
                                    AddObject(m_oTSBox);
                                }
                                else if (index == 1) {
                                    m_oTSMatrix.XmlRead(oNode);
                                    AddObject(m_oTSMatrix);
                                }
                                else if (index == 2) {
                                    m_oTSGraphicsState.XmlRead(oNode);
                                    AddObject(m_oTSGraphicsState);
                                }
                                else {
                                    // The element name selects the type; a name not in this list
                                    // gives null and the element is dropped.
                                    string sType = oNode.Name;
                                    TSObject oTSObject = null;

                                    switch (sType) {
                                        case "TSMatrix":
                                            oTSObject = new TSMatrix(index);
                                            break;
                                        case "Box":
                                            oTSObject = new TSBox(index);
                                            break;
                                        case "GraphicsMatrix":
                                            oTSObject = new TSGraphicsMatrix(index);
                                            break;
                                        case "Color":
                                            oTSObject = new TSColor(index);
                                            break;
                                        case "Gray":
                                            oTSObject = new TSGray(index);
                                            break;
                                        case "PenStyle":
                                            oTSObject = new TSPenStyle(index);
                                            break;
                                        case "Line":
                                            oTSObject = new TSLine(index);
                                            break;
                                        case "GraphicsState":
                                            oTSObject = new TSGraphicsState(index);
                                            break;
                                        case "Rectangle":
                                            oTSObject = new TSRectangle(index);
                                            break;
                                        case "Ellipse":
                                            oTSObject = new TSEllipse(index);
                                            break;
                                        case "Curve":
                                            oTSObject = new TSCurve(index);
                                            break;
                                        case "TSLinePath":
                                            oTSObject = new TSLinePath(index);
                                            break;
                                        case "Text":
                                            oTSObject = new TSText(index);
                                            break;
                                        case "Image":
                                            // The image object gets the unpack folder so it can
                                            // find its file there.
                                            oTSObject = new TSImage(index, m_sTempPath);
                                            break;
                                    }

                                    if (oTSObject != null) {
                                        oTSObject.XmlRead(oNode);
                                        AddObject(oTSObject);
                                    }
                                }
                            }
                            else {
                                // A header field needs a text child; an empty element is ignored
                                // and the default from Reset or the constructor stays.
                                if (oNode.FirstChild != null && oNode.FirstChild.Value != null) {
                                    switch (oNode.Name) {
                                        case "TransparentColorSet":
                                            // bool.Parse accepts "True" and "False" in any case,
                                            // which matches what XmlWrite stores.
                                            m_oCommandState.TransparentColorSet = bool.Parse(oNode.FirstChild.Value);
                                            break;
                                        case "TransparentColorR":
                                            // Parsed as a double and then truncated, so "255.0"
                                            // and "255.7" both give 255.
                                            m_oCommandState.TransparentColorR = (int)double.Parse(oNode.FirstChild.Value, NFI);
                                            break;
                                        case "TransparentColorG":
                                            m_oCommandState.TransparentColorG = (int)double.Parse(oNode.FirstChild.Value, NFI);
                                            break;
                                        case "TransparentColorB":
                                            m_oCommandState.TransparentColorB = (int)double.Parse(oNode.FirstChild.Value, NFI);
                                            break;
                                        case "Name":
                                            m_sName = oNode.FirstChild.Value;
                                            break;
                                        case "Author":
                                            m_sAuthor = oNode.FirstChild.Value;
                                            break;
                                        case "Opacity":
                                            m_iOpacity = (int)double.Parse(oNode.FirstChild.Value, NFI);
                                            break;
                                        case "BlendMode":
                                            m_iBlendMode = (int)double.Parse(oNode.FirstChild.Value, NFI);
                                            break;
                                        case "Rotation":
                                            m_dRotation = double.Parse(oNode.FirstChild.Value, NFI);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Sorted here so the list order after loading does not depend on element order in
                // the file.
                m_oTSObjects.Sort();

                return true;
            }
            catch (Exception) {
                return false;
            }
            finally {
                if (XmlReader != null) {
                    XmlReader.Close();
                    XmlReader = null;
                }
            }
        }

        public bool XmlWrite(XmlTextWriter pXml) {
            try {
                // Sorted first so the file lists objects in drawing order; an exception stops the
                // loop and leaves the elements written so far.
                m_oTSObjects.Sort();

                foreach (TSObject oTSObject in m_oTSObjects) {
                    oTSObject.XmlWrite(pXml);
                }

                return (true);
            }
            catch (Exception) {
                return false;
            }
        }

        public bool XmlRead(XmlNode pNode) {
            return false;
        }

        // NOTE:
        // Yes, this is an overload with a parameter that is unused.
        public bool GDIWrite(System.Drawing.Graphics pGraphics, CommandState pCommandState) {
            return GDIWrite(pGraphics);
        }

        public bool GDIWrite(System.Drawing.Graphics pGraphics) {
            try {
                // The state is reset and then passed to every object in order, so each one sees
                // what earlier objects set.
                m_oCommandState.Reset();

                m_oTSObjects.Sort();

                foreach (TSObject oTSObject in m_oTSObjects) {
                    oTSObject.GDIWrite(pGraphics, m_oCommandState);
                }

                return (true);
            }
            catch (Exception) {
                return (false);
            }
        }

        // Overloaded method
        public bool PDFWriter(AppearanceStream pApStream) {
            // Passes the object's own state, which the overload below resets before drawing.
            return (PDFWriter(pApStream, m_oCommandState));
        }

        // Overloaded method
        public bool PDFWriter(AppearanceStream pApStream, CommandState pCommandState) {
            try {
                // The reset affects the object's own state; the objects receive pCommandState,
                // which is the same state only when the one-argument overload is used.
                m_oCommandState.Reset();

                m_oTSObjects.Sort();

                foreach (TSObject oTSObject in m_oTSObjects) {
                    oTSObject.PDFWriter(pApStream, pCommandState);
                }

                return (true);
            }
            catch (Exception) {
                return false;
            }
        }

        // The culture info for the number format
        public static NumberFormatInfo NFI = new CultureInfo("en-US", false).NumberFormat;

        // The temp path
        protected string m_sTempPath;

        // The commands state
        private CommandState m_oCommandState;

        // The name of the annotation
        private string m_sName;

        // The author of the annotation
        private string m_sAuthor;

        /// <summary>
        /// Fixed objects with indexes 0, 1 and 2; they stay in these fields after XmlRead, and
        /// property setters change their data directly.
        /// </summary>
        private TSBox m_oTSBox;
        private TSMatrix m_oTSMatrix;
        private TSGraphicsState m_oTSGraphicsState;

        // The opacity
        private int m_iOpacity;
        /// <summary>
        /// Also written to slot 0 of the graphics state data by the BlendMode setter.
        /// </summary>
        private int m_iBlendMode;

        // The rotation
        private double m_dRotation;

        // The scale
        private double m_dScale;
    }
}
