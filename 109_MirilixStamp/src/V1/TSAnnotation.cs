using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using ICSharpCode.SharpZipLib.Zip;


namespace Mirilix.Stamp.V1
{
    /// <summary>TSAnnotation class.
    /// </summary>
    ///
    /// <remarks>This is the root or base class of a stamp and defines
    /// its name, box and content. This class allows to load
    /// and save Mirilix stamp files (.bts).</remarks>
    public class TSAnnotation : ITSStream
    {
        /// <summary>
        /// Shared by every load. It is only incremented when a temp directory name is already
        /// taken, so its value says nothing about how many stamps were loaded.
        /// </summary>
        public static int STAMP_LOAD_COUNTER = 1;
        public const string DOUBLE_FORMAT = "0.0000";

        private ArrayList m_oObjects;      // stamp objects
        private ArrayList m_oIncludedFiles;
        private int m_iNextIndex;

        // objects
        private TSBox m_oBox;
        private TSMatrix m_oMatrix;
        private TSGraphicsState m_oGraphicsState;  // only default graphic state

        protected string m_sTempPath;           // used for loaded annotions

        // command state
        private CommandState m_oCommandState;

        string m_sName;                         // stamp name
        string m_sAuthor;
        int m_iOpacity;
        int m_iBlendMode;
        double m_dRotation;
        double m_dScale;


        #region Construction
        /// <summary>Loads a stamp from a given file.
        /// </summary>
        ///
        /// <param name="pFileName">File to load stamp from.</param>
        ///
        /// <returns>Loaded stamp, null if error.</returns>
        public static TSAnnotation LoadFromFile(string pFileName)
        {
            String tempPath = null;
            try
            {
                // create unique local directory from GUID.
                Guid oGuid = Guid.NewGuid();
                // The GUID without hyphens is 32 hex characters, so the folder becomes "Stamp-"
                // plus those 32 characters under the common "Mirilix Software" temp root.
                string sGuid = oGuid.ToString().Replace("-", "");
                String rootPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Mirilix Software");

                tempPath = System.IO.Path.Combine(rootPath, $"Stamp-{sGuid}");
                // The trailing backslash lets entry file names and "Stamp.xml" be appended by
                // plain string concatenation further down.
                tempPath += "\\";
                // Appends the counter until the path does not exist yet, so an existing directory
                // is never reused for extraction.
                while (Directory.Exists(tempPath)) {
                    tempPath = tempPath + STAMP_LOAD_COUNTER++;
                }
                Directory.CreateDirectory(tempPath);

                // Create default annotation
                TSAnnotation annotation = new TSAnnotation(new RectangleF(0, 0, 0, 0));

                // New default annotation and try to read file in.
                if (File.Exists(pFileName)) {
                    // Any archive that SharpZipLib can read is accepted. The stamp is only
                    // recognised later by finding Stamp.xml among the extracted files.
                    using ZipInputStream oStream = new ZipInputStream(File.OpenRead(pFileName));
                    ZipEntry oEntry = null;

                    while ((oEntry = oStream.GetNextEntry()) != null) {
                        // read and store file
                        string sTempFileName;
                        // Path.GetFileName drops any folder part of the entry name, so every entry
                        // lands directly in tempPath. Two entries with the same file name in
                        // different folders overwrite each other, and the last one wins.
                        string sFileNameFromZip = Path.GetFileName(oEntry.Name);
                        sTempFileName = tempPath + sFileNameFromZip;
                        if (sFileNameFromZip != string.Empty) {
                            using FileStream oFileOut = File.Create(sTempFileName);
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true) {
                                // Read returns 0 at the end of the current entry, not the whole
                                // archive, which ends this copy loop for this entry only.
                                size = oStream.Read(data, 0, data.Length);
                                if (size <= 0)
                                    break;
                                oFileOut.Write(data, 0, size);
                            }

                            oFileOut.Close();
                        }
                    }
                    oStream.Close();

                    // load stamp.xml
                    annotation.m_sTempPath = tempPath;
                    // The name must match the "Stamp.xml" that SaveToFile packs. If XmlRead
                    // fails, the extracted files are removed and null is returned.
                    if (!annotation.XmlRead(tempPath + "Stamp.xml")) {
                        annotation.Close();
                        return null;
                    }
                    return annotation;
                }
                Directory.Delete(tempPath, true);
                return null;
            }
            catch (Exception)
            {
                // Every failure, whether I/O, zip or XML, ends up here as null, so callers cannot
                // tell the causes apart. The extraction folder is removed.
                try
                {
                    if (tempPath != null && Directory.Exists(tempPath))
                    {
                        Directory.Delete(tempPath, true);
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
        }


        /// <summary>Standard constructor.
        /// </summary>
        ///
        /// <param name="pBox">Stamp box/size, should be similar
        /// to the size of content of stamp.</param>
        public TSAnnotation(RectangleF pBox)
        {
            // Indices start at 0, so the box, matrix and graphics state below get 0, 1 and 2 in
            // that order. XmlRead relies on exactly this mapping to reuse these three objects.
            m_iNextIndex = 0;
            m_oObjects = new ArrayList();
            m_oIncludedFiles = new ArrayList();

            m_oCommandState = new CommandState();
            m_sTempPath = "";
            m_sName = "";
            m_sAuthor = "";
            m_iOpacity = 100;
            m_iBlendMode = 0;
            m_dRotation = 0.0;
            m_dScale = 1.0;

            // create initial box
            m_oBox = new TSBox(NextAvailableIndex, pBox);

            // create initial matrix
            m_oMatrix = new TSMatrix(NextAvailableIndex);

            // create initial graphics state
            m_oGraphicsState = new TSGraphicsState(NextAvailableIndex, 0, 1.0, 1.0, false);

            // The defaults are added in index order. XmlRead clears the list and adds them again
            // only when the file contains indices 0 to 2.
            AddObject(m_oBox);
            AddObject(m_oMatrix);
            AddObject(m_oGraphicsState);
        }
        #endregion

        #region Properties
        /// <summary>Set and get stamp scale.
        /// </summary>
        ///
        /// <value>Stamp scale.</value>
        public double Scale
        {
            get { return m_dScale; }
            set { m_dScale = value; }
        }


        /// <summary>Adds new stamp object to stamp.
        /// </summary>
        ///
        /// <param name="pObject">Stamp object.</param>
        ///
        /// <returns>Pointer to added stamp object.</returns>
        public TSObject AddObject(TSObject obj)
        {
            // An image also registers its Image file so that SaveToFile packs it into the archive
            // next to Stamp.xml.
            if (obj is TSImage)
            {
                TSImage i = (TSImage)obj;
                m_oIncludedFiles.Add(i.Image);
            }
            m_oObjects.Add(obj);
            return obj;
        }

        /// <summary>Gets the tS objects read from the stamp file.
        /// </summary>
        ///
        /// <value>The tS objects.</value>
        ///
        /// <remarks>Returns an ArrayList of type TSObjects. Each element in this
        /// ArrayList is a Mirilix stamp object.</remarks>
        public ArrayList TSObjects
        {
            get { return m_oObjects; }
        }

        /// <summary>Removes a stamp object.
        /// </summary>
        ///
        /// <param name="pIndex">Index of object to remove.</param>
        ///
        /// <returns>True if successful, false if object not found.</returns>
        public bool RemoveObject(int pIndex)
        {
            // Only the first object with a matching index is removed. m_oIncludedFiles is left as
            // it is, so an image removed here is still packed on save.
            for (int i = 0; i < m_oObjects.Count; i++)
            {
                TSObject obj = (TSObject)m_oObjects[i];
                if (obj.Index == pIndex)
                {
                    m_oObjects.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Returns next available (free) index.
        /// </summary>
        ///
        /// <value>Next available (free) index.</value>
        ///
        /// <remarks>Use this function to automatically assign a
        /// new index to a stamp object that you are going to
        /// add.</remarks>
        public int NextAvailableIndex
        {
            // Post-increment: each read returns the current value and uses it up. A getter that
            // only looks at the index still advances it.
            get { return m_iNextIndex++; }
        }

        /// <summary>Update the next available index.
        /// </summary>
        ///
        /// <param name="pIndex">Last used (assigned) index.</param>
        ///
        /// <remarks>Call this function after you assigned an
        /// index manually (so that it's free), so that
        /// NextAvailableIndex will update accordingly.</remarks>
        public void UpdateNextAvailableIndex(int pIndex)
        {
            // Sets the counter to pIndex + 1 even when that is lower than its current value, so
            // the caller must pass the highest index in use.
            m_iNextIndex = pIndex + 1;
        }

        /// <summary>Gets and sets the size of the stamp.
        /// </summary>
        ///
        /// <value>The size.</value>
        ///
        /// <remarks>The size of the stamp defines its outside
        /// bounding box.</remarks>
        public Size Size
        {
            set
            {
                Size size = value;
                // Data slots 0 to 3 hold x, y, width and height, in the order the TSBox
                // constructor writes them.
                m_oBox.Command.Data[2] = size.Width.ToString(StampData.NFI);
                m_oBox.Command.Data[3] = size.Height.ToString(StampData.NFI);
            }
            get
            {
                // Values are stored as decimal strings and truncated toward zero, e.g. "12.7500"
                // gives 12 and "-0.5000" gives 0.
                int iWidth = (int)Double.Parse(m_oBox.Command.Data[2], StampData.NFI);
                int iHeight = (int)Double.Parse(m_oBox.Command.Data[3], StampData.NFI);

                return new Size(iWidth, iHeight);
            }
        }

        /// <summary>Gets and sets the position of the stamp.
        /// </summary>
        ///
        /// <value>The location.</value>
        ///
        /// <remarks>The origin of the stamp box defines its
        /// position.</remarks>
        public Point Location
        {
            set
            {
                Point size = value;
                m_oBox.Command.Data[0] = size.X.ToString(StampData.NFI);
                m_oBox.Command.Data[1] = size.Y.ToString(StampData.NFI);
            }
            get
            {
                int x = (int)Double.Parse(m_oBox.Command.Data[0], StampData.NFI);
                int y = (int)Double.Parse(m_oBox.Command.Data[1], StampData.NFI);

                return new Point(x, y);
            }
        }

        /// <summary>Set and get file name.
        /// </summary>
        ///
        /// <value>File name.</value>
        ///
        /// <remarks>Represents the root file name that was provides with the
        /// Save or Load call (i.e. the .bts file that contains the stamp). It
        /// is used to generate the paths and filenames for all internal files
        /// that are included in the .bts file. It usually doesn't contain
        /// directory paths.</remarks>
        public string FileName
        {
            get { return m_oCommandState.FileName; }
            set { m_oCommandState.FileName = value; }
        }

        /// <summary>Set and get path name.
        /// </summary>
        ///
        /// <value>Path name.</value>
        ///
        /// <remarks>Represents the root directory that was provides with the Save
        /// or Load call (i.e. the directory that contains the .bts file). It is
        /// used to generate the paths and filenames for all internal files that
        /// are included in the .bts file. Only used at save and load time.</remarks>
        public string PathName
        {
            get { return m_oCommandState.PathName; }
            set { m_oCommandState.PathName = value; }
        }

        /// <summary>Set and get stamp name.
        /// </summary>
        ///
        /// <value>Stamp name.</value>
        ///
        /// <remarks>Can be used to store information about the stamp.</remarks>
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        /// <summary>Set and get stamp author.
        /// </summary>
        ///
        /// <value>Author name.</value>
        ///
        /// <remarks>Can be used to store information about the stamp.</remarks>
        public string Author
        {
            set { m_sAuthor = value; }
            get { return m_sAuthor; }
        }

        /// <summary>Set and get stamp opacity.
        /// </summary>
        ///
        /// <value>Stamp opacity, [0-100].</value>
        ///
        /// <remarks>A value of 50 makes the stamp 50% transparent.</remarks>
        public int Opacity
        {
            set
            {
                m_iOpacity = value;
                // Opacity is stored as a 0 to 1 fraction with four decimals, e.g. 50 gives
                // "0.5000". It is written to slots 1 and 2, which match the two 1.0 arguments
                // given to the graphics state constructor.
                m_oGraphicsState.Data[1] = (m_iOpacity / 100.0).ToString(DOUBLE_FORMAT, StampData.NFI);
                m_oGraphicsState.Data[2] = (m_iOpacity / 100.0).ToString(DOUBLE_FORMAT, StampData.NFI);
            }
            get { return m_iOpacity; }
        }

        /// <summary>Set and get stamp blend mode.
        /// </summary>
        ///
        /// <value>Stamp blend mode.</value>
        public int BlendMode
        {
            set
            {
                m_iBlendMode = value;
                // Slot 0 corresponds to the first constructor argument of the graphics state,
                // which starts at 0.
                m_oGraphicsState.Data[0] = m_iBlendMode.ToString(StampData.NFI);
            }
            get { return m_iBlendMode; }
        }

        /// <summary>Sets and gets stamp rotation.
        /// </summary>
        ///
        /// <value>Rotation of stamp given in degree.</value>
        public double Rotation
        {
            // Only stored and serialised. Nothing here applies the rotation to the matrix or the
            // box.
            set { m_dRotation = value; }
            get { return m_dRotation; }
        }

        /// <summary>Sets and gets whether transparency is to be set.
        /// </summary>
        ///
        /// <value>true to implement transparency, false to ignore it</value>
        public bool TransparentColorSet
        {
            set { m_oCommandState.TransparentColorSet = value; }
            get { return m_oCommandState.TransparentColorSet; }
        }

        /// <summary>Sets and gets the red value of transparent color.
        /// </summary>
        ///
        /// <value>Red value of transparent color.</value>
        public int TransparentColorR
        {
            set { m_oCommandState.TransparentColorR = value; }
            get { return m_oCommandState.TransparentColorR; }
        }

        /// <summary>Sets and gets the green value of transparent color.
        /// </summary>
        ///
        /// <value>Green value of transparent color.</value>
        public int TransparentColorG
        {
            set { m_oCommandState.TransparentColorG = value; }
            get { return m_oCommandState.TransparentColorG; }
        }

        /// <summary>Sets and gets the blue value of transparent color.
        /// </summary>
        ///
        /// <value>Blue value of transparent color.</value>
        public int TransparentColorB
        {
            set { m_oCommandState.TransparentColorB = value; }
            get { return m_oCommandState.TransparentColorB; }
        }
        #endregion

        #region Methods

        /// <summary>Saves a stamp to given file name.
        /// </summary>
        ///
        /// <param name="pFileName">Filename with full path.</param>
        ///
        /// <returns>True if successful, false if there was an
        /// error.</returns>
        ///
        /// <remarks>If the target file is read-only, the save
        /// will fail.</remarks>
        public bool SaveToFile(string pFileName)
        {
            string sTempFileName = null;
            try
            {
                Guid oGuid = Guid.NewGuid();
                string sGuid = oGuid.ToString().Replace("-", "");

                string rootPath = Path.Combine(Path.GetTempPath(), "Mirilix Software");
                String tempPath = Path.Combine(rootPath, $"Stamp-{sGuid}");
                tempPath += "\\";
                if (File.Exists(pFileName))
                {
                    // A read-only target makes the save fail before anything is touched.
                    if ((File.GetAttributes(pFileName) &
                         FileAttributes.ReadOnly) != 0)
                    {
                        return false;
                    }
                }

                // A fresh GUID makes a clash unlikely. Any leftover directory with this name is
                // wiped so that no stale files get packed.
                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }


                // create directory
                Directory.CreateDirectory(tempPath);

                // create temporary stamp.xml
                sTempFileName = tempPath + "Stamp.xml";
                // Writes the header and all objects. On failure the temp directory is removed.
                if (!XmlWrite(sTempFileName))
                {
                    Directory.Delete(tempPath, true);
                    return false;
                }
                // Appended last on purpose, so that RemoveAt(Count - 1) below takes out exactly
                // this entry again after packing.
                m_oIncludedFiles.Add(sTempFileName);

                // create archive
                string sTempArchive = tempPath + "Stamp.bts";
                using (ZipOutputStream oStream = new ZipOutputStream(File.Create(sTempArchive)))
                {
                    // Level 9 is SharpZipLib's strongest compression.
                    oStream.SetLevel(9);

                    // add files to archive
                    foreach (string sFileName in m_oIncludedFiles)
                    {
                        // Included files that no longer exist on disk are skipped without an error.
                        if (File.Exists(sFileName))
                        {
                            byte[] bytes;
                            using (FileStream oFile = File.OpenRead(sFileName))
                            {
                                bytes = new byte[oFile.Length];
                                oFile.Read(bytes, 0, bytes.Length);
                            }

                            // The entry is named by file name only, matching the flattening in
                            // LoadFromFile. Two included files with the same name give duplicate
                            // entries.
                            ZipEntry oEntry = new ZipEntry(Path.GetFileName(sFileName));
                            oEntry.DateTime = DateTime.Now;

                            oStream.PutNextEntry(oEntry);
                            oStream.Write(bytes, 0, bytes.Length);
                        }
                    }

                    // close archive
                    oStream.Finish();
                }

                // The existing target is replaced only once the new archive is complete.
                File.Copy(sTempArchive, pFileName, true);

                // remove temporary stamp.xml
                m_oIncludedFiles.RemoveAt(m_oIncludedFiles.Count - 1);

                // remove temporary directory
                string sPath = Path.GetDirectoryName(tempPath);
                Directory.Delete(sPath, true);

                return true;
            }
            catch (Exception)
            {
                if (sTempFileName != null)
                {
                    m_oIncludedFiles.Remove(sTempFileName);
                }
                return false;
            }
        }

        public bool XmlWrite(string pFileName)
        {
            XmlTextWriter xml = null;
            try
            {
                StreamWriter sw = new StreamWriter(pFileName, false, Encoding.UTF8);

                xml = new XmlTextWriter(sw);

                xml.Formatting = Formatting.Indented;
                xml.Indentation = 2;

                xml.WriteStartDocument();

                // write stamp header
                xml.WriteStartElement("Annotation");

                // Header values come before the objects. XmlRead tells the two apart by whether an
                // element has an Index attribute.
                xml.WriteElementString("TransparentColorSet", m_oCommandState.TransparentColorSet.ToString(StampData.NFI));
                xml.WriteElementString("TransparentColorR", m_oCommandState.TransparentColorR.ToString(StampData.NFI));
                xml.WriteElementString("TransparentColorG", m_oCommandState.TransparentColorG.ToString(StampData.NFI));
                xml.WriteElementString("TransparentColorB", m_oCommandState.TransparentColorB.ToString(StampData.NFI));
                xml.WriteElementString("Name", m_sName);
                xml.WriteElementString("Author", m_sAuthor);
                xml.WriteElementString("Opacity", m_iOpacity.ToString(StampData.NFI));
                xml.WriteElementString("BlendMode", m_iBlendMode.ToString(StampData.NFI));
                // Rotation is written with four decimals, e.g. 12.34567 becomes "12.3457".
                xml.WriteElementString("Rotation", m_dRotation.ToString(DOUBLE_FORMAT, StampData.NFI));

                XmlWrite(xml);

                xml.WriteEndElement();

                xml.WriteEndDocument();
                xml.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (xml != null && xml.WriteState != WriteState.Closed)
                {
                    xml.Close();
                }
            }
        }

        public bool Close()
        {
            try
            {
                // Only a stamp from LoadFromFile has an extraction folder. A stamp built with the
                // constructor has "" and nothing is deleted.
                if (m_sTempPath != null && m_sTempPath != "" &&
                     Directory.Exists(m_sTempPath))
                {
                    Directory.Delete(m_sTempPath, true);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region ITSStream Members

        public bool XmlRead(string pFileName)
        {
            XmlTextReader xmlTextReader = null;
            try
            {
                // Clears everything, including the default box, matrix and graphics state. They
                // come back only if the file holds elements with Index 0, 1 or 2.
                m_oObjects.Clear();
                m_oIncludedFiles.Clear();
                m_oCommandState.Reset();

                xmlTextReader = new XmlTextReader(new StreamReader(pFileName, Encoding.UTF8));
                xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
                // With no resolver, external DTDs or entities named in the file are not fetched.
                xmlTextReader.XmlResolver = null;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(xmlTextReader);

                if (doc.DocumentElement.Name == "Annotation")
                {
                    XmlNodeList oList = doc.DocumentElement.ChildNodes;
                    foreach (XmlNode n in oList)
                    {
                        if (n.NodeType == XmlNodeType.Element)
                        {
                            XmlNamedNodeMap map = n.Attributes;
                            XmlNode item;
                            // Elements with an Index attribute are stamp objects. Elements without
                            // one are header values and are handled in the else branch.
                            if ((item = map.GetNamedItem("Index")) != null && item.Value != null)
                            {
                                // parse index
                                int iIndex = int.Parse(item.Value, StampData.NFI);
                                // Indices 0 to 2 reuse the built-in objects whatever the element's
                                // tag is. The Size, Location, Opacity and BlendMode setters write
                                // into these same instances.
                                if (iIndex == 0)
                                {
                                    m_oBox.XmlRead(n);
                                    AddObject(m_oBox);
                                }
                                else if (iIndex == 1)
                                {
                                    m_oMatrix.XmlRead(n);
                                    AddObject(m_oMatrix);
                                }
                                else if (iIndex == 2)
                                {
                                    m_oGraphicsState.XmlRead(n);
                                    AddObject(m_oGraphicsState);
                                }
                                else
                                {
                                    string sTag = n.Name;
                                    TSObject oObject = null;

                                    if (sTag == "Matrix")
                                        oObject = new TSMatrix(iIndex);
                                    else if (sTag == "Box")
                                        oObject = new TSBox(iIndex);
                                    else if (sTag == "GraphicsMatrix")
                                        oObject = new TSGraphicsMatrix(iIndex);
                                    else if (sTag == "Color")
                                        oObject = new TSColor(iIndex);
                                    else if (sTag == "Gray")
                                        oObject = new TSGray(iIndex);
                                    else if (sTag == "PenStyle")
                                        oObject = new TSPenStyle(iIndex);
                                    else if (sTag == "Line")
                                        oObject = new TSLine(iIndex);
                                    else if (sTag == "GraphicsState")
                                        oObject = new TSGraphicsState(iIndex);
                                    else if (sTag == "Rectangle")
                                        oObject = new TSRectangle(iIndex);
                                    else if (sTag == "Ellipse")
                                        oObject = new TSEllipse(iIndex);
                                    else if (sTag == "Curve")
                                        oObject = new TSCurve(iIndex);
                                    else if (sTag == "LinePath")
                                        oObject = new TSLinePath(iIndex);
                                    else if (sTag == "Text")
                                        oObject = new TSText(iIndex);
                                    else if (sTag == "Image")
                                        oObject = new TSImage(iIndex, m_sTempPath);

                                    // Unknown tags are skipped without an error.
                                    if (oObject != null)
                                    {
                                        oObject.XmlRead(n);
                                        AddObject(oObject);
                                        if (iIndex >= m_iNextIndex)
                                            UpdateNextAvailableIndex(iIndex);
                                    }
                                }
                            }
                            else if (n.FirstChild != null && n.FirstChild.Value != null)
                            {
                                if (n.Name == "TransparentColorSet")
                                    m_oCommandState.TransparentColorSet = bool.Parse(n.FirstChild.Value);
                                if (n.Name == "TransparentColorR")
                                    m_oCommandState.TransparentColorR = (int)double.Parse(n.FirstChild.Value, StampData.NFI);
                                if (n.Name == "TransparentColorG")
                                    m_oCommandState.TransparentColorG = (int)double.Parse(n.FirstChild.Value, StampData.NFI);
                                if (n.Name == "TransparentColorB")
                                    m_oCommandState.TransparentColorB = (int)double.Parse(n.FirstChild.Value, StampData.NFI);

                                if (n.Name == "Name")
                                    m_sName = n.FirstChild.Value;
                                if (n.Name == "Author")
                                    m_sAuthor = n.FirstChild.Value;
                                if (n.Name == "Opacity")
                                    m_iOpacity = (int)double.Parse(n.FirstChild.Value, StampData.NFI);
                                if (n.Name == "BlendMode")
                                    m_iBlendMode = (int)double.Parse(n.FirstChild.Value, StampData.NFI);
                                if (n.Name == "Rotation")
                                    m_dRotation = double.Parse(n.FirstChild.Value, StampData.NFI);
                            }
                        }
                    }
                }

                // Sort uses TSObject's IComparable. The resulting order is the order in which
                // objects are written to XML and to the channel.
                m_oObjects.Sort(); // quick sort, stl, http://www.sgi.com/tech/stl/sort.html

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (xmlTextReader != null)
                    xmlTextReader.Close();
            }
        }

        public bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                m_oObjects.Sort(); // quick sort, stl, http://www.sgi.com/tech/stl/sort.html

                // save objects
                foreach (TSObject pObject in m_oObjects)
                {
                    pObject.XmlWrite(pXml);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool XmlRead(XmlNode pNode)
        {
            // Always false: an annotation is read only from a file path, never from a node.
            return false;
        }

        public bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            try
            {
                // The state is reset before every write so each output starts from defaults. The
                // overload without a state resets this stamp's own m_oCommandState, including its
                // transparent colour.
                pCommandState.Reset();

                m_oObjects.Sort(); // quick sort, stl, http://www.sgi.com/tech/stl/sort.html

                foreach (TSObject pObject in m_oObjects)
                {
                    pObject.TSChannelWrite(pChannel, pCommandState);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool TSChannelWrite(ATSChannel pChannel)
        {
            // Passes this stamp's own command state, so the reset in the overload clears the
            // values that were set through the transparent colour properties.
            return TSChannelWrite(pChannel, m_oCommandState);
        }

        #endregion
    }
}
