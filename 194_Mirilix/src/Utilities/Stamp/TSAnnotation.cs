/*
 * Holds one stamp annotation as a list of drawing objects ordered by index, stored on disk as a
 * zip holding annotation.xml and the image files it uses. LoadFromFile unpacks the zip into a temp
 * folder, then XmlRead rebuilds the header fields and objects from annotation.xml; image objects
 * are built with that folder path, and Close deletes the folder. SaveToFile goes the other way:
 * XmlWrite writes the header and each object's XML into a new temp folder, which is zipped with
 * every listed stream file and copied over the target. TSChannelWrite replays the sorted objects
 * into a channel, passing one CommandState through them all.
 */
using System;
using Mirilix.Brewery.V1;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
namespace Mirilix.Utilities.Stamp
{
    public class TSAnnotation : ITSStream
    {
        /// <summary>
        /// The en-US format is built with user overrides turned off, so numbers are written and
        /// parsed with a dot for decimals whatever the machine's culture is; the stamp classes
        /// share this one instance for all XML and command text.
        /// </summary>
        public static NumberFormatInfo NFI = new CultureInfo("en-US", false).NumberFormat;
        public const string DOUBLE_FORMAT = "0.0000";
        /// <summary>
        /// Static and shared by every load: when a temp folder name is already taken, the current
        /// value is appended to the name and the counter then goes up.
        /// </summary>
        public static int STAMP_LOAD_COUNTER = 1;
        //数组
		private ArrayList m_TSObjects;
        /// <summary>
        /// File paths that SaveToFile packs into the zip next to annotation.xml; AddObject adds the
        /// path of each image object, and XmlRead clears the list before it reloads.
        /// </summary>
        private ArrayList m_TSStreams;
        // Index
        private int m_iNextAvailableIndex;
        /// <summary>
        /// The box, matrix and graphics state get indexes 0, 1 and 2 in the constructor; XmlRead
        /// reloads these same objects, so the property setters below keep editing the objects that
        /// are saved.
        /// </summary>
        private TSBox m_TSBox;
        private TSMatrix m_TSMatrix;
        private TSGraphicsState m_TSGraphicsState;
        /// <summary>
        /// The folder unpacked by LoadFromFile; it stays empty for an annotation built in memory,
        /// so Close then has nothing to delete.
        /// </summary>
        protected string m_sTempPath;

        /// <summary>
        /// Holds the file name, path name and transparent colour settings, and is the state passed
        /// to the objects by the one-argument TSChannelWrite.
        /// </summary>
        private CommandState m_CommandState;
        private string m_sName, m_sAuthor;
        private int m_iOpacity;
        private int m_iBlendMode;
        private double m_dRotation, m_dScale;

        /// <summary>
        /// Unpacks the zip into a fresh temp folder and reads annotation.xml from it. Returns null
        /// if the file is missing, annotation.xml cannot be read or any step throws. The folder
        /// stays on disk until Close is called.
        /// </summary>
        public static TSAnnotation LoadFromFile(string pFileName)
        {
            TSAnnotation annotation;
            string tpath = null;
            try
            {
                if (!File.Exists(pFileName)) return null;

                // A fresh GUID with its dashes removed names the folder, so each load unpacks into
                // its own directory under the temp path's Stamps folder.
                string guidStr = Guid.NewGuid().ToString().Replace("-", "");
                tpath = Path.Combine(Path.GetTempPath(), "Stamps\\");
                tpath = Path.Combine(tpath, string.Format("BlueTeam_{0}", guidStr));
                tpath += "\\";

                while (Directory.Exists(tpath)) tpath = tpath + STAMP_LOAD_COUNTER++.ToString();
                // The folder must exist before any entry is written, because File.Create does not
                // create missing directories.
                Directory.CreateDirectory(tpath);

                // The empty rectangle is a placeholder only; XmlRead overwrites the box, matrix
                // and graphics state from the file.
                annotation = new TSAnnotation(new RectangleF(0, 0, 0, 0));

                using (ZipInputStream input = new ZipInputStream(File.OpenRead(pFileName)))
                {
                    ZipEntry entry;
                    while ((entry = input.GetNextEntry()) != null)
                    {
                        // Only the last part of each entry name is used, so entries in subfolders
                        // land directly in the temp folder, and directory entries, whose names end
                        // in a slash, give an empty name and are skipped.
                        string fileName = Path.GetFileName(entry.Name);
                        if (fileName != String.Empty)
                        {
                            using (FileStream fs = File.Create(tpath + fileName))
                            {
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    // Read returns the bytes of the current entry only and returns
                                    // 0 at its end, which ends the copy of that entry.
                                    size = input.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        fs.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // The temp path has to be set before XmlRead, because image objects are
                // constructed with it to find their unpacked files.
                annotation.m_sTempPath = tpath;
                if (!annotation.XmlRead(tpath + "annotation.xml"))
                {
                    // Deletes the unpacked folder, since a null result leaves the caller nothing
                    // to call Close on.
                    annotation.Close();
                    return null;
                }
            }
            catch (Exception)
            {
                try
                {
                    // Cleanup is best effort: a failure while deleting is swallowed so that the
                    // method still returns null.
                    if (tpath != null && Directory.Exists(tpath)) Directory.Delete(tpath, true);
                }
                catch (Exception)
                {
                }
                return null;
            }
            return annotation;
        }

        /// <summary>
        /// The three fixed objects take indexes 0, 1 and 2 from NextAvailableIndex, so a new
        /// annotation hands out 3 as its next index.
        /// </summary>
        public TSAnnotation(RectangleF pBox)
        {
            m_iNextAvailableIndex = 0;
            m_TSObjects = new ArrayList();
            m_TSStreams = new ArrayList();
            m_CommandState = new CommandState();
            m_sTempPath = "";
            m_sName = "";
            m_sAuthor = "";
            // Opacity is a percentage; 100 means fully opaque.
            m_iOpacity = 100;
            m_iBlendMode = 0;
            m_dRotation = 0D;
            // Scale exists only in memory, because neither XmlWrite nor XmlRead touches it.
            m_dScale = 1D;

            m_TSBox = new TSBox(NextAvailableIndex, pBox);
            m_TSMatrix = new TSMatrix(NextAvailableIndex);
            m_TSGraphicsState = new TSGraphicsState(NextAvailableIndex, 0, 1, 1, false);
            AddObject(m_TSBox);
            AddObject(m_TSMatrix);
            AddObject(m_TSGraphicsState);
        }
        public double Scale
        {
            get { return m_dScale; }
            set { m_dScale = value; }
        }
		/// <summary>
		/// Adds the object and, for an image, also records its image file path so that SaveToFile
		/// packs it; returns the same object so a call can be chained.
		/// </summary>
		public TSObject AddObject(TSObject obj)
        {
            if (obj is TSImage)
            {
                TSImage image = (TSImage)obj;
                m_TSStreams.Add(image.Image);
            }
			m_TSObjects.Add(obj);
			return obj;
        }
        public ArrayList TSObjects
        {
            get { return m_TSObjects; }
        }
        /// <summary>
        /// Removes only the first object whose Index matches and reports whether one was found;
        /// only the object list changes, and m_TSStreams keeps any image path that was added for
        /// it.
        /// </summary>
        public bool RemoveObject(int pIndex)
        {
            for (int i = 0; i < m_TSObjects.Count; i++)
            {
                TSObject obj = (TSObject)m_TSObjects[i];
                if (obj.Index == pIndex)
                {
                    m_TSObjects.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
        public int NextAvailableIndex
        {
            // Each read returns the current value and then increments it, so every call hands out
            // a new index: on a fresh annotation the first read gives 3 and the next gives 4.
            get { return m_iNextAvailableIndex++; }
        }
        /// <summary>
        /// Sets the next index to one past pIndex; after objects up to index 7 are loaded, calling
        /// this with 7 makes the next index 8.
        /// </summary>
        public void UpdateNextAvailableIndex(int pIndex)
        {
            m_iNextAvailableIndex = pIndex + 1;
        }

        #region Added infomation
        public Size Size
        {
            get
            {
                // The shown TSBox constructor writes the box's values in the order x, y, width,
                // height, so slots 2 and 3 hold the size; parsing through double and casting
                // truncates, so "120.7500" gives 120.
                int w = (int)double.Parse(m_TSBox.Command.Data[2], NFI);
                int h = (int)double.Parse(m_TSBox.Command.Data[3], NFI);
                return new Size(w, h);
            }
            set
            {
                Size size = (Size)value;
                // Writes plain integers such as "120", not the four-decimal form that the TSBox
                // constructor uses.
                m_TSBox.Command.Data[2] = size.Width.ToString(NFI);
                m_TSBox.Command.Data[3] = size.Height.ToString(NFI);
            }
        }
        public Point Location
        {
            get
            {
                int x = (int)double.Parse(m_TSBox.Command.Data[0], NFI);
                int y = (int)double.Parse(m_TSBox.Command.Data[1], NFI);
                return new Point(x, y);
            }
            set
            {
                Point point = (Point)value;
                m_TSBox.Command.Data[0] = point.X.ToString(NFI);
                m_TSBox.Command.Data[1] = point.Y.ToString(NFI);
            }
        }
        public string FileName
        {
            get { return m_CommandState.FileName; }
            set { m_CommandState.FileName = value; }
        }
        public string PathName
        {
            get { return m_CommandState.PathName; }
            set { m_CommandState.PathName = value; }
        }
        public string Name
        {
            get { return m_sName; } 
            set { m_sName = value; }
        }
        public string Author
        {
            get { return m_sAuthor; }
            set { m_sAuthor = value; }
        } 
        public int Opacity
        {
			get { return m_iOpacity; }
			set
			{
				m_iOpacity = value;
				// The percentage becomes a fraction with four decimals, written into graphics
				// state slots 1 and 2: 75 gives "0.7500" in both.
				m_TSGraphicsState.Data[1] = ((double)m_iOpacity / 100).ToString("0.0000", NFI);
				m_TSGraphicsState.Data[2] = ((double)m_iOpacity / 100).ToString("0.0000", NFI);
			}
        } 
        public int BlendMode
        {
            get{return m_iBlendMode;}
            set
			{
				m_iBlendMode = value;
				// Slot 0 of the graphics state data holds the blend mode as an integer string.
				m_TSGraphicsState.Data[0] = m_iBlendMode.ToString(NFI);
			}
        }  
        public double Rotation
        {
            get { return m_dRotation; }
            // Only stores the number; XmlWrite saves it, but nothing here changes the matrix
            // object.
            set { m_dRotation = value; }
        }
       
        public bool TransparentColorSet
        {
            get { return m_CommandState.TransparentColorSet; }
            set { m_CommandState.TransparentColorSet = value; }
        }
        public int TransparentColorR
        {
            get { return m_CommandState.TransparentColorR; }
            set { m_CommandState.TransparentColorR = value; }
        }
        public int TransparentColorG
        {
            get { return m_CommandState.TransparentColorG; }
            set { m_CommandState.TransparentColorG = value; }
        }
        public int TransparentColorB
        {
            get { return m_CommandState.TransparentColorB; }
            set { m_CommandState.TransparentColorB = value; }
        }

        #endregion

        #region Read/Write
        /// <summary>
        /// An existing read-only target fails with false and is left untouched. Any other existing
        /// target is replaced only once the new zip is complete.
        /// </summary>
        public bool SaveToFile(string pFileName)
        {
            string fname = null;
            try
            {
                // Each save builds its zip in its own GUID-named temp folder, so the target file
                // is written only by the final copy.
                string guidStr = Guid.NewGuid().ToString().Replace("-", "");
                string tpath = Path.Combine(Path.GetTempPath(), "Stamps\\");
                tpath = Path.Combine(tpath, string.Format("BlueTeam_{0}", guidStr));
                tpath += "\\";

                if (File.Exists(pFileName))
                {
                    if ((File.GetAttributes(pFileName) & FileAttributes.ReadOnly) != 0)
                        return false;
                }
                if (Directory.Exists(tpath)) Directory.Delete(tpath, true);
                Directory.CreateDirectory(tpath);

                fname = tpath + "annotation.xml";
                if (!XmlWrite(fname))
                {
                    Directory.Delete(tpath, true);
                    return false;
                }
                // Adds the XML file to the stream list for this save only, so that it is zipped
                // together with the image files.
                m_TSStreams.Add(fname);

                string zipName = tpath + "annotation.brx";
                using (ZipOutputStream zipOut = new ZipOutputStream(File.Create(zipName)))
                {
                    // Level 9 is the strongest compression SharpZipLib offers.
                    zipOut.SetLevel(9);

                    foreach (string tsStream in m_TSStreams)
                    {
                        // Listed paths that no longer exist are skipped, so the zip holds only the
                        // files that are present.
                        if (File.Exists(tsStream))
                        {
                            byte[] cache;
                            using (Stream myStream = File.OpenRead(tsStream))
                            {
                                // The whole file is read into memory before its entry is written.
                                cache = new byte[myStream.Length];
                                myStream.Read(cache, 0, cache.Length);
                            }

                            // Entries are named by file name only, which matches LoadFromFile
                            // flattening every entry into a single folder.
                            ZipEntry entry = new ZipEntry(Path.GetFileName(tsStream));
                            entry.DateTime = DateTime.Now;

                            zipOut.PutNextEntry(entry);
                            zipOut.Write(cache, 0, cache.Length);
                        }
                    }
                    zipOut.Finish();
                }
                // Overwrites any existing target; the read-only case was already turned away
                // above.
                File.Copy(zipName, pFileName, true);

                // Drops the XML path added above. If an exception occurs before this line, the
                // catch drops it.
                m_TSStreams.RemoveAt(m_TSStreams.Count - 1);

                // Because tpath ends in a separator, GetDirectoryName returns the temp folder
                // itself: "C:\Temp\Stamps\BlueTeam_ab12\" gives "C:\Temp\Stamps\BlueTeam_ab12",
                // and that folder is deleted with its contents.
                string dir = Path.GetDirectoryName(tpath);
                Directory.Delete(dir, true);
            }
            catch (Exception)
            {
                // Remove drops the first entry equal to fname, so the stream list looks as it did
                // before the save.
                if (fname != null) m_TSStreams.Remove(fname);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes an annotation root, the header values as child elements, and then one element per
        /// object in index order; returns false if any step throws.
        /// </summary>
        public bool XmlWrite(string pFileName)
        {
            XmlTextWriter pXml = null;
            try
            {
                pXml = new XmlTextWriter(new StreamWriter(pFileName, false, Encoding.UTF8));

                pXml.Formatting = Formatting.Indented;
                pXml.Indentation = 2;

                pXml.WriteStartDocument();
                pXml.WriteStartElement("annotation");

                // bool.ToString gives "True" or "False", which bool.Parse in XmlRead accepts.
                pXml.WriteElementString("transparentColorSet", m_CommandState.TransparentColorSet.ToString(NFI));
                pXml.WriteElementString("transparentColorR", m_CommandState.TransparentColorR.ToString(NFI));
                pXml.WriteElementString("transparentColorG", m_CommandState.TransparentColorG.ToString(NFI));
                pXml.WriteElementString("transparentColorB", m_CommandState.TransparentColorB.ToString(NFI));

                pXml.WriteElementString("name", m_sName);
                pXml.WriteElementString("author", m_sAuthor);
                pXml.WriteElementString("opacity", m_iOpacity.ToString(NFI));
                pXml.WriteElementString("blendMode", m_iBlendMode.ToString(NFI));
                // Rotation keeps four decimals, so 12.345678 is saved as "12.3457" and reloads as
                // that value.
                pXml.WriteElementString("rotation", m_dRotation.ToString(DOUBLE_FORMAT, NFI));

                XmlWrite(pXml);

                pXml.WriteEndElement();
                pXml.WriteEndDocument();
                pXml.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closes the writer, and with it the file, when an exception stopped the write
                // before the Close above.
                if (pXml != null && pXml.WriteState != WriteState.Closed) pXml.Close();
            }
        }
        /// <summary>
        /// Deletes the folder unpacked by LoadFromFile; returns false only when the deletion
        /// throws.
        /// </summary>
        public bool Close()
        {
            try
            {
                if (m_sTempPath != null && m_sTempPath != "" && Directory.Exists(m_sTempPath))
                    Directory.Delete(m_sTempPath, true);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Rebuilds the annotation from annotation.xml and sorts the objects by index; any parse
        /// error makes it return false with the lists partly filled.
        /// </summary>
        public bool XmlRead(string pFileName)
        {
            XmlTextReader textReader = null;

            try
            {
                // Both lists are cleared, so stream paths come back only through AddObject for
                // image objects that are read.
                m_TSObjects.Clear();
                m_TSStreams.Clear();
                m_CommandState.Reset();

                textReader = new XmlTextReader(new StreamReader(pFileName, Encoding.UTF8));
                textReader.WhitespaceHandling = WhitespaceHandling.None;
                // With no resolver, external DTDs and entities in the file are not fetched.
                textReader.XmlResolver = null;

                XmlDocument doc = new XmlDocument();
                doc.Load(textReader);

                // A file whose root element is not annotation loads nothing, yet still returns
                // true with empty lists.
                if (doc.DocumentElement.Name == "annotation")
                {
                    XmlNodeList nodeList = doc.DocumentElement.ChildNodes;
                    foreach (XmlNode node in nodeList)
                    {
                        if (node.NodeType == XmlNodeType.Element)
                        {
                            XmlNamedNodeMap attrList = node.Attributes;
                            XmlNode xni = attrList.GetNamedItem("Index");
                            // Elements that carry an Index attribute are objects; elements without
                            // one are header values, handled in the else branch below.
                            if (xni != null && xni.Value != null)
                            {
                                int index = int.Parse(xni.Value, NFI);
                                // Indexes 0 to 2 are matched by number alone, not by element name,
                                // and reload the fixed box, matrix and graphics state objects in
                                // place.
                                if (index == 0)
                                {
                                    m_TSBox.XmlRead(node);
                                    AddObject(m_TSBox);
                                }
                                else if (index == 1)
                                {
                                    m_TSMatrix.XmlRead(node);
                                    AddObject(m_TSMatrix);
                                }
                                else if (index == 2)
                                {
                                    m_TSGraphicsState.XmlRead(node);
                                    AddObject(m_TSGraphicsState);
                                }
                                else
                                {
                                    string type = node.Name;
                                    TSObject obj = null;

                                    // Other indexes pick a new object type from the element name;
                                    // a name that is not listed leaves obj null and the element is
                                    // skipped.
                                    switch (type)
                                    {
                                        case TSObject.HL_MATRIX: obj = new TSMatrix(index); break;
                                        case TSObject.HL_BOX: obj = new TSBox(index); break;
                                        case TSObject.HL_GRAPHICSMATRIX: obj = new TSGraphicsMatrix(index); break;
                                        case TSObject.HL_COLOR: obj = new TSColor(index); break;
                                        case TSObject.HL_GRAY: obj = new TSGray(index); break;
                                        case TSObject.HL_PENSTYLE: obj = new TSPenStyle(index); break;
                                        case TSObject.HL_LINE: obj = new TSLine(index); break;
                                        case TSObject.HL_GRAPHICSSTATE: obj = new TSGraphicsState(index); break;
                                        case TSObject.HL_RECTANGLE: obj = new TSRectangle(index); break;
                                        case TSObject.HL_ELLIPSE: obj = new TSEllipse(index); break;
                                        case TSObject.HL_CURVE: obj = new TSCurve(index); break;
                                        case TSObject.HL_LINEPATH: obj = new TSLinePath(index); break;
                                        case TSObject.HL_TEXT: obj = new TSText(index); break;
                                        case TSObject.HL_IMAGE: obj = new TSImage(index, m_sTempPath); break;
                                    }
                                    if (obj != null)
                                    {
                                        obj.XmlRead(node);
                                        AddObject(obj);
                                    }
                                }

                            }
                            else
                                if (node.FirstChild != null && node.FirstChild.Value != null)
                                {
                                    switch (node.Name)
                                    {
                                        case "transparentColorSet":
                                            m_CommandState.TransparentColorSet = bool.Parse(node.FirstChild.Value);
                                            break;
                                        case "transparentColorR":
                                            m_CommandState.TransparentColorR = (int)double.Parse(node.FirstChild.Value, NFI);
                                            break;
                                        case "transparentColorG":
                                            m_CommandState.TransparentColorG = (int)double.Parse(node.FirstChild.Value, NFI);
                                            break;
                                        case "transparentColorB":
                                            m_CommandState.TransparentColorB = (int)double.Parse(node.FirstChild.Value, NFI);
                                            break;
                                        case "name":
                                            m_sName = node.FirstChild.Value;
                                            break;
                                        case "author":
                                            m_sAuthor = node.FirstChild.Value;
                                            break;
                                        case "opacity":
                                            m_iOpacity = (int)double.Parse(node.FirstChild.Value, NFI);
                                            break;
                                        case "blendMode":
                                            m_iBlendMode = (int)double.Parse(node.FirstChild.Value, NFI);
                                            break;
                                        case "rotation":
                                            m_dRotation = double.Parse(node.FirstChild.Value, NFI);
                                            break;
                                    }
                                }
                        }
                    }
                }
                // ArrayList.Sort uses CompareTo, which orders the objects by Index.
                m_TSObjects.Sort();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (textReader != null)
                {
                    textReader.Close();
                    textReader = null;
                }
            }
        }
        /// <summary>
        /// Sorts the objects first so they are written in index order, and returns false if any
        /// object throws.
        /// </summary>
        public bool XmlWrite(XmlTextWriter pXml)
        {
            try
            {
                m_TSObjects.Sort();
                foreach (TSObject tso in m_TSObjects)
                {
                    tso.XmlWrite(pXml);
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
            return false;
        }
        public bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
        {
            try
            {
                // The state is reset before the first object, so each replay starts from the same
                // state, which the objects then share as they write.
                pCommandState.Reset();
                m_TSObjects.Sort();
                foreach (TSObject tso in m_TSObjects)
                {
                    tso.TSChannelWrite(pChannel, pCommandState);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Replays using the annotation's own CommandState, which the overload above resets first.
        /// </summary>
        public bool TSChannelWrite(ATSChannel pChannel)
        {
            return TSChannelWrite(pChannel, m_CommandState);
        }
        #endregion
    }
}
