/*
 * Holds the inputs for one U3D-to-PDF conversion, read from an XML file under a Root element with
 * the two file names, the calling application and the boolean-operation flag. The properties are
 * plain accessors over protected fields, and LoadFromXMLFile fills them and decodes both file
 * names.
 */
using System;
using System.Xml;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;

namespace Mirilix.U3D2PDF
{
    public class ConverterConfiguration
    {
        /// <summary>
        /// Unlike the other fields, this one starts as null rather than empty, and it stays null
        /// until a file is loaded.
        /// </summary>
        protected string m_sU3DFilename;

        protected string m_sPDFFileName = String.Empty;

        protected string m_sApplication = String.Empty;

        /// <summary>
        /// Empty when the XML gives no flag; Program treats every value except "0" as turning
        /// boolean operations on.
        /// </summary>
        protected string m_sApplyBooleanOperation = String.Empty;

        public ConverterConfiguration()
        {
        }

        public string U3DFileName
        {
            get
            {
                return m_sU3DFilename;
            }
            set
            {
                m_sU3DFilename = value;
            }
        }

        public string PDFFileName
        {
            get
            {
                return m_sPDFFileName;
            }
            set
            {
                m_sPDFFileName = value;
            }
        }

        public string Application
        {
            get
            {
                return m_sApplication;
            }
            set
            {
                m_sApplication = value;
            }
        }

        public string ApplyBooleanOperation
        {
            get
            {
                return m_sApplyBooleanOperation;
            }
            set
            {
                m_sApplyBooleanOperation = value;
            }
        }

        /// <summary>
        /// U3DFileName and PDFFileName are required; a missing element throws to the caller,
        /// leaving the fields read before it. APP and ApplyBooleanOperation are optional. Parse
        /// errors from a malformed file also reach the caller.
        /// </summary>
        public void LoadFromXMLFile(string xmlFileName)
        {
            // Application is reset so that a reload without an APP element does not keep an
            // earlier value; ApplyBooleanOperation is not reset and keeps whatever it held before.
            Application = String.Empty;
            string sXML = System.IO.File.ReadAllText(xmlFileName);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sXML);

            // The path is absolute from the document root, and only the first matching element is
            // used.
            XmlNodeList Nodes = doc.SelectNodes("/Root/U3DFileName");
            U3DFileName = Nodes[0].InnerText;
            // The file names are stored encoded in the XML and are decoded before use.
            U3DFileName = WebUtil.BBUrlDecode(U3DFileName);

            Nodes = doc.SelectNodes("/Root/PDFFileName");
            PDFFileName = Nodes[0].InnerText;
            PDFFileName = WebUtil.BBUrlDecode(PDFFileName);

            Nodes = doc.SelectNodes("/Root/APP");
            // SelectNodes returns an empty list when nothing matches, so the Count check is what
            // makes APP optional.
            if (Nodes != null && Nodes.Count > 0)
            {
                Application = Nodes[0].InnerText;
            }

            Nodes = doc.SelectNodes("/Root/ApplyBooleanOperation");
            if (Nodes != null && Nodes.Count > 0)
            {
                ApplyBooleanOperation = Nodes[0].InnerText;
            }
        }

    }






}
