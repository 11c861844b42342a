using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DradeZa.Actions
{
    /// <summary>
    /// Interactive PDF specification <c>SubmitForm</c> action type to be included 
    /// in the primary action dictionary provided to <see cref="ActionDictionary.Init"/>. 
    /// </summary>
    public class ActionSubmitForm : ActionFormFields
    {
        /// <summary>
        /// Built from the F entry, either by GetURL or by Execute. The submit helpers take the
        /// target URI from it.
        /// </summary>
        private PDFTypes.Extended.PDFFileSpec bkp;

        #region Submit Flags
        /// <summary>
        /// Form submission flag options.
        /// </summary>
        [Flags]
        public enum SubmitFlags 
        {
            /// <summary>
            /// None of the flags are applied
            /// </summary>
            NONE                   = 0,

            /// <summary>
            /// If this flag is set, the includeExclude entry specifies which fields are excluded 
            /// from the submission instead of being included in it.
            /// </summary>
            Exclude                 = 1 << 0,

            /// <summary>
            /// If this flag is set, fields having a null or empty value shall be included in the submitted 
            /// data. For example, assume that a text field has an empty string as its value. If the flag is set, 
            /// the field is included in the submission with the empty string as its value. If the flag is clear, 
            /// the field is not included in the submission
            /// </summary>
            IncludeNoValueFields    = 1 << 1,

            /// <summary>
            /// If this flag is set, the document is submitted in Forms Data Format (FDF) 
            /// <para> If this flag is clear, the value must be 0, which specifies that 
            /// the document is submitted in PDF. This flag determines whether the document 
            /// or form data is transmitted; it does not control the document format.
            /// </para>
            /// </summary>
            ExportFormat            = 1 << 2,

            /// <summary>
            /// If this flag is set, the document is submitted using the HTTP GET method. 
            /// <para>If this flag is clear, the value must be 0, which specifies that the document is 
            /// submitted using the HTTP POST method.
            /// </para>
            /// </summary>
            GetMethod               = 1 << 3,

            /// <summary>
            /// If this flag is set, field coordinates should be submitted. 
            /// </summary>
            SubmitCoordinates       = 1 << 4,

            /// <summary>
            /// If this flag is set, the document is submitted in Forms XML data Format (XFDF) 
            /// <para>If this flag is clear, the value must be 0, which specifies that the document is 
            /// submitted in a format determined by bit 3 ExportFormat flag.
            /// </para>
            /// </summary>
            XFDF                    = 1 << 5,


            /// <summary>
            /// If this flag is set, the submitted document will include the changes made since last save. . 
            /// <para>If this flag is clear, the submitted document should monitor all changes.
            /// </para>
            /// </summary>
            IncludeAppendSave       = 1 << 6,
            
            /// <summary>
            /// If this flag is set annotations are submitted in response to the submit action.
            /// </summary>
            IncludeAnnotations      = 1 << 7,

            /// <summary>
            /// Forms data will include the complete PDF document
            /// </summary>
            SubmitPDF               = 1 << 8,

            /// <summary>
            /// Set in conjunction with flag "Export Format" to use the canonical format rather than HTML or XML
            /// </summary>
            CanonicalFormat         = 1 << 9,

            /// <summary>
            /// Exlude nonuser annotations, including hidden annotations
            /// </summary>
            ExclNonUserAnnots       = 1 << 10,

            /// <summary>
            /// Exlude form fields that are not onscreen form fields since the last "scan".
            /// </summary>
            ExclFKey                = 1 << 11,

            /// <summary>
            /// Embed form into submitted file.
            /// </summary>
            EmbedForm               = 1 << 13
        };

        #endregion //Submit Flags

        #region Submit Format
        /// <summary>
        /// Submit Format options for building the output file name (once the name and subfolder name is determined.
        /// </summary>
        enum SubmitFormat
        {
            /// <summary>
            /// Used FDF export to be FDF.
            /// </summary>
            FDF,

            /// <summary>
            /// Used HTML export to be XHTML
            /// </summary>
            HTML,

            /// <summary>
            /// Used XFDF export to be XFDF
            /// </summary>
            XFDF,

            /// <summary>
            /// Used PDF export to be PDF
            /// </summary>
            PDF
        };

        #endregion //Submit Format



        /// <summary>
        /// Used to change default parameters and/or metadata for a newly created SubmitFormAction.
        /// </summary>
        /// <param name="pURL">
        /// The URL of the Web server that will process the submitted data.
        /// </param>
        /// <param name="pFields">
        /// A List of fully qualified field names. This should be a PDFArray of PDFString elements representing
        /// field full names; when a field participates in the Interactive Form that is being submitted or not 
        /// depending upon the value Exclude flag.
        /// </param>
        /// <param name="pbExclude">
        /// Indicates exclusion of fields listed list of field names (if true) vs. only those fields listed are
        /// the only fields to be included (false).
        /// </param>
        /// <param name="psSubmitAs">
        /// Indicates the format of the information to be submitted. Any of (FDF, HTML, XFDF, PDF).
        /// This value also overrides pbXFDF, pbPDF, pbHTML, pbFDF..
        /// </param>
        /// <param name="pbFDF">
        /// Indicates to use Forms Data Format at export time.
        /// </param>
        /// <param name="pbEmpty">
        /// Indicates to include without value fields in the exported Forms Data Format.
        /// </param>
        /// <param name="pbGet">
        /// Indicates to use Get protocal at export time. Defaults to Post in Acrobat & Redline.
        /// </param>
        /// <param name="pbAnnotations">
        /// Indicates to export annotations associated with fields in the document.
        /// </param>
        /// <param name="pbHTML">
        /// Indicates to export data using HTML format.
        /// </param>
        /// <param name="pbXFDF">
        /// Indicates to export data using Forms Data Format (XFDF).
        /// </param>
        /// <param name="pbIncrChanges">
        /// Indicates to export only incremental changes to an original version (since PDF version 1.4 only thru incremental form).
        /// </param>
        /// <param name="pbPDF">
        /// Indicates to export a PDF version of the document, probably cleaned up.
        /// </param>
        /// <param name="pbCanonical">
        /// Indicates to export data using a canonical HTML format
        /// </param>
        /// <param name="pbExclNonUserAnnots">
        /// Indicates to exclude export of non-user annotations to the Forms Data Format
        /// </param>
        /// <param name="pbExclFKey">
        /// Indicates to exclude export of Form fields that are not marked as version 1.2 and 
        /// as onscreen form fields.
        /// </param>
        /// <param name="pbEmbedForm">
        /// Indicates to embed the form into the submitted file.
        /// </param>
        public void Edit(string pURL, List<string> pFields, bool pbExclude,
            string psSubmitAs, bool pbFDF, bool pbEmpty, bool pbGet, bool pbAnnotations, bool pbHTML, bool pbXFDF,
            bool pbIncrChanges, bool pbPDF, bool pbCanonical, bool pbExclNonUserAnnots, bool pbExclFKey,
            bool pbEmbedForm)
        {

            // When Edit runs again, the object registered by the previous call is removed before
            // it is added back, so repeated edits do not register it a second time.
            if (m_bAdded)
            {
                m_oDoc.RemoveObj(bka.ObjectReference);
            }
            m_oDoc.AddObj(bka);
            // The target is replaced on every Edit and is always stored as a URL file
            // specification.
            bka["F"] = DradeZa.PDFTypes.Extended.PDFFileSpec.StandardURL(pURL);

            // A null list leaves any Fields entry already in bka unchanged. An empty list writes
            // an empty array.
            if (pFields != null)
            {
                PDFTypes.PDFArray fields = new PDFTypes.PDFArray();
                foreach (string sname in pFields)
                {
                    fields.Add(new PDFTypes.PDFString(sname));
                }
                bka[KEY_FIELDS] = fields;
            }
            
            // set up for Bit Flags to finish off the definition
            SubmitFlags flags = SubmitFlags.NONE;

            if (pbExclude) // set if the list of full names is a list of preferred omissions versus actual inclusions.
            {
                flags = flags | SubmitFlags.Exclude;
            }

            // A non-empty psSubmitAs takes precedence over the format booleans. Matching is
            // case-sensitive, and any value other than the listed cases sets no format bit, which
            // Execute treats as FDF.
            if ((psSubmitAs == null) || (psSubmitAs.Length == 0))
            {
                // Without psSubmitAs, the booleans are checked in the order XFDF, PDF, HTML, and
                // only the first one set adds its bit.
                if (pbXFDF)
                {
                    flags = flags | SubmitFlags.XFDF;
                }
                else if (pbPDF)
                {
                    flags = flags | SubmitFlags.SubmitPDF;
                }
                else if (pbHTML)
                {
                    flags = flags | SubmitFlags.ExportFormat;
                }
                else if (pbFDF) //not mutually exclusive since FDF has no bit set as a submit flag
                {
                    flags = flags;
                }
            }
            else
            {

                switch (psSubmitAs)
                {
                    case "FDF":
                        //don't set any bits
                        break;
                    case "HTML":
                        flags = flags | SubmitFlags.ExportFormat;
                        break;
                    case "XFDF":
                        flags = flags | SubmitFlags.XFDF;
                        break;
                    case "PDF":
                        flags = flags | SubmitFlags.SubmitPDF;
                        break;
                }
            }

            if (pbEmpty) // set if all empty fields are to be sent either as FDF or HTML as fields[n-1]=""&fields[n]=""&
            {// KeyField = DataValue
                flags = flags | SubmitFlags.IncludeNoValueFields; // or fields[n]="", if Xml then will be blank value in the node
            }

            if (pbGet) // set if we are requesting to 'get' the bytes specified by the URL using the fields as
            {// further specifications following the URL, i.e. URL?field[n-1]=value[n-1]&...&field[n]=vaue[n-1]
                flags = flags | SubmitFlags.GetMethod;
            }

            if (pbAnnotations) // set if we are going to include annotations as part of the submittal.
            {
                flags = flags | SubmitFlags.IncludeAnnotations;
            }

            if (pbIncrChanges) // set if we are to send the incremental changes, i.e. what changed since the last save
            {
                flags = flags | SubmitFlags.IncludeAppendSave;
            }

            if (pbCanonical)
            {
                flags = flags | SubmitFlags.CanonicalFormat;
            }

            if (pbExclNonUserAnnots)
            {
                flags = flags | SubmitFlags.ExclNonUserAnnots;
            }

            if (pbExclFKey)
            {
                flags = flags | SubmitFlags.ExclFKey;
            }

            if (pbEmbedForm)
            {
                flags = flags | SubmitFlags.EmbedForm;
            }

            // Flags is stored as a plain integer. For example, Exclude 1 + GetMethod 8 +
            // IncludeAnnotations 128 gives 137, and EmbedForm alone gives 8192.
            bka["Flags"] = new PDFTypes.PDFNumber((int)flags);

            // The open action is set only on the first Edit. Later calls change bka in place, and
            // m_bAdded makes them take the remove-and-add path above.
            if (!m_bAdded)
            {
                m_oDoc.SetOpenAction(bka);
                m_bAdded = true;
            }
        }


        /// <summary>
        /// Used to create is Document level OpenAction or AdditionalAction SubmitFormAction.
        /// </summary>
        public static ActionSubmitForm CreateAction(Document pDoc, string pURL, List<string> pFields, 
            string psSubmitAs, bool pbFDF, bool pbEmpty, bool pbGet, bool pbAnnotations, bool pbXML, 
            bool pbIncrChanges, bool pbPDF, bool pbCanonical, bool pbExclNonUserAnnots, bool pbExclFKey, 
            bool pbEmbedForm, bool pbInclNMKey, string psCharset, string psPermID, string psInstID)
        {
            // general purpose action dictionary
            PDFTypes.PDFDictionary pdict = new PDFTypes.PDFDictionary();
            // The S entry names the action type and is written before the other entries.
            pdict["S"] = new PDFTypes.PDFName(S_SUBMITFORM);
            pdict["F"] = DradeZa.PDFTypes.Extended.PDFFileSpec.StandardURL(pURL);

            if (pFields != null)
            {
                PDFTypes.PDFArray fields = new PDFTypes.PDFArray();
                foreach (string sname in pFields)
                {
                    fields.Add(new PDFTypes.PDFString(sname));
                }
                pdict[KEY_FIELDS] = fields;
            }

            // set up for Bit Flags to finish off the definition
            SubmitFlags flags = SubmitFlags.NONE;

            if ((psSubmitAs == null) || (psSubmitAs.Length == 0))
            {
                // Without psSubmitAs, only pbPDF adds a format bit here. Every other choice leaves
                // the format bits clear, which Execute treats as FDF.
                if (pbPDF)
                {
                    flags = flags | SubmitFlags.SubmitPDF;
                }
                else if (pbXML)
                {
                    flags = flags;
                }
                else if (pbFDF) //not mutually exclusive since FDF has no bit set as a submit flag
                {
                    flags = flags;
                }
            }
            else
            {
                // Only "FDF", "HTML" and "PDF" are recognised here. Any other string sets no
                // format bit.
                switch (psSubmitAs)
                {
                    case "FDF":
                        //don't set any bits
                        break;
                    case "HTML":
                        flags = flags | SubmitFlags.ExportFormat;
                        break;
                    case "PDF":
                        flags = flags | SubmitFlags.SubmitPDF;
                        break;
                }
            }

            if (pbEmpty) // set if all empty fields are to be sent either as FDF or HTML as fields[n-1]=""&fields[n]=""&
            {// KeyField = DataValue
                flags = flags | SubmitFlags.IncludeNoValueFields; // or fields[n]="", if Xml then will be blank value in the node
            }

            if (pbGet) // set if we are requesting to 'get' the bytes specified by the URL using the fields as
            {// further specifications following the URL, i.e. URL?field[n-1]=value[n-1]&...&field[n]=vaue[n-1]
                flags = flags | SubmitFlags.GetMethod;
            }

            if (pbAnnotations) // set if we are going to include annotations as part of the submittal.
            {
                flags = flags | SubmitFlags.IncludeAnnotations;
            }

            if (pbIncrChanges) // set if we are to send the incremental changes, i.e. what changed since the last save
            {
                flags = flags | SubmitFlags.IncludeAppendSave;
            }

            if (pbCanonical)
            {
                flags = flags | SubmitFlags.CanonicalFormat;
            }

            if (pbExclNonUserAnnots)
            {
                flags = flags | SubmitFlags.ExclNonUserAnnots;
            }

            if (pbExclFKey)
            {
                flags = flags | SubmitFlags.ExclFKey;
            }

            if (pbEmbedForm)
            {
                flags = flags | SubmitFlags.EmbedForm;
            }

            pdict["Flags"] = new PDFTypes.PDFNumber((int)flags);

            // The dictionary built above becomes the action's content as it stands.
            return new ActionSubmitForm(pDoc, pdict);
        }


        /// <summary>
        /// Recommended call.
        /// Initializes the ActionSubmitForm with a document for Edit calls to use. 
        /// </summary>
        /// <param name="pDoc">
        /// Redline document to hold this action.
        /// </param>
        internal ActionSubmitForm(Document pDoc)
            : base(pDoc, S_SUBMITFORM)
        {
        }


        /// <summary>
        /// Constructor if a valid action dictionary is passed in.
        /// </summary>
        /// <param name="pDoc">
        /// Redline document to hold this action.
        /// </param>
        /// <param name="pDict">
        /// Action dictionary with the configurations for the SubmitForm action.
        /// </param>
        internal ActionSubmitForm(Document pDoc, PDFTypes.PDFDictionary pDict)
            : base(pDoc, pDict)
        {}

       
        /// <summary>
        /// Used to obtain the submit flags from the action.
        /// </summary>
        /// <returns>Integer value contianing all submit flags.</returns>
        public int GetFlags()
        {
            if (bka.ContainsKey("Flags"))
            {
                PDFTypes.PDFNumber num = m_oDoc.ResolvePDFObject(bka["Flags"]) as PDFTypes.PDFNumber;
                if (num != null)
                {
                    return num.ValueInt;
                }
            }

            // -1 means there is no Flags entry that resolves to a number. Cast to SubmitFlags it
            // would read as every bit set, so callers must test for -1 before using the value as
            // flags.
            return -1;
        }


        /// <summary>
        /// Obtains the file of the targeted submission.
        /// </summary>
        /// <returns>
        /// String containing the full target URL.
        /// </returns>
        public string GetURL()
        {
            if (!(bka.ContainsKey("F")))
            {
                return String.Empty;
            }
            
            // Besides returning the URI, this call overwrites bkp, which the submit helpers later
            // read.
            bkp = new DradeZa.PDFTypes.Extended.PDFFileSpec(m_oDoc, bka["F"]);
            return bkp.ValueURI;

        }

        /// <summary>
        ///  Performs the submit action as defined by flags on this instance.
        /// </summary>
        /// <param name="pEvent">
        /// The Redline document event object containing any needed context.
        /// </param>
        /// <param name="pIsOpenAction">
        /// True or false on whether this is an open action or not. 
        /// </param>
        /// <returns>
        /// Returns true if the action executes and false if the action fails.
        /// </returns>
        public override bool Execute(Mirilix.JavaScript.JavaScriptEvent pEvent, bool pIsOpenAction)
        {            
            // Validate the document to check if is a good candidate to submit to the indicated server.
            Forms.AcroForm form = m_oDoc.DocCatalog.AcroForm;
            // The required-field check runs before anything else, so nothing is sent and the URL
            // is not checked while a required field is empty. A document without an AcroForm skips
            // the check.
            if ((form != null) && (form.CheckRequiredValue() == false))
            {
                m_oDoc.Documents.DoDocError(m_oDoc, Mirilix.Properties.Resources.ErrMsgMissingRequirededFields);
                return false;
            }
            
            
            // FDF applies whenever Flags is absent or has no format bit set.
            SubmitFormat sformat = SubmitFormat.FDF; // default submittal setting
            SubmitFlags flags = SubmitFlags.NONE;

            //Need to obtain the URL - Forms document server
            if (!(bka.ContainsKey("F")))
            {
                // A missing F entry fails without an error message, unlike the required-field case
                // above.
                return false;
            }

            // bkp is assigned here before any submit helper runs. The helpers read ValueURI from
            // it, so this assignment must stay ahead of the switch below.
            bkp = new DradeZa.PDFTypes.Extended.PDFFileSpec(m_oDoc, bka["F"]);


            //Setup format types for file creation after submitting to the server and obtaining the data
            if (bka.ContainsKey("Flags"))
            {
                PDFTypes.PDFNumber num = m_oDoc.ResolvePDFObject(bka["Flags"]) as PDFTypes.PDFNumber;
                // If Flags does not resolve to a number, the defaults stay in place: FDF with no
                // flags.
                if (num != null)
                {
                    flags = (SubmitFlags)num.ValueInt;

                    // When several format bits are set, the first match wins, in the order PDF,
                    // HTML, XFDF, FDF. For example, Flags 36 (ExportFormat 4 + XFDF 32) submits as
                    // HTML. All other bits are passed through unchanged to the chosen helper.
                    if (((flags & SubmitFlags.SubmitPDF) > 0))
                    {
                        sformat = SubmitFormat.PDF;
                    }
                    else if (((flags & SubmitFlags.ExportFormat) > 0))
                    {
                        sformat = SubmitFormat.HTML;
                    }
                    else if (((flags & SubmitFlags.XFDF) > 0))
                    {
                        sformat = SubmitFormat.XFDF;
                    }
                    else
                    {
                        sformat = SubmitFormat.FDF;
                    }
                }
            }

            switch (sformat)
            {
                case SubmitFormat.FDF:
                    return submitFDFFile(flags);
                case SubmitFormat.HTML:
                    return submitHTMLFile(flags);
                case SubmitFormat.XFDF:
                    return submitXFDFFile(flags);
                case SubmitFormat.PDF:
                   return submitPDFFile(flags);
            }

            return false;
        }

        /// <summary>
        /// Submits as a Forms Data Format process
        /// </summary>
        /// <param name="flags">
        /// Flags passed in from the submittal process.
        /// </param>
        /// <returns>
        /// True if the operation was successfully completed
        /// </returns>
        private bool submitFDFFile(SubmitFlags flags)
        {
            Forms.AcroForm form = m_oDoc.DocCatalog.AcroForm;
            if (form != null)
            {
                bool includeExclude = ((flags & SubmitFlags.Exclude) > 0);
                bool exportAnnots = ((flags & SubmitFlags.IncludeAnnotations) > 0);
                

                if (bkp.ValueURI.ToLower().StartsWith("mailto:"))
                {
                    // The temp name is built only from the document's file name plus ".fdf". Every
                    // FDF e-mail submit of the same document therefore writes to the same path and
                    // overwrites the previous file.
                    string path = Path.Combine(Path.GetTempPath(),
                        Path.GetFileNameWithoutExtension(m_oDoc.FileName) + ".fdf");
                    FDF.FDFDocument fdfdoc = new FDF.FDFDocument(m_oDoc);
                    fdfdoc.Export(path, true, exportAnnots, false, false, GetFieldNamesLimitList(), includeExclude);
                    string prodName = Mirilix.Utilities.Brand.BrandManager.ProductNameShort;
                    // The container title replaces the short product name whenever Core is
                    // available.
                    if (Mirilix.Framework.Redline.Core != null)
                    {
                        prodName = Mirilix.Framework.Redline.Core.Container.Title;
                    }
                    // Substring(7) removes the seven-character "mailto:" prefix and keeps only the
                    // recipient part. The match above uses ToLower, so "MAILTO:" is accepted too.
                    m_oDoc.Documents.SendEmail(bkp.ValueURI.Substring(7),
                        Mirilix.Properties.Resources.StrSubmitEmailSubject+Path.GetFileName(path),
                        String.Format(
                            Mirilix.Properties.Resources.StrSubmitEmailContents,
                            prodName).Replace("\\r", "\r"),
                        path);
                }
                else
                {
                    MemoryStream stream = new MemoryStream();

                    FDF.FDFDocument fdf = new FDF.FDFDocument(m_oDoc);
                    // For a non-mail target, the FDF is built in memory and the raw bytes are
                    // posted with the "fdf" type; no temp file is written.
                    fdf.Export(stream, true, exportAnnots, false, GetFieldNamesLimitList(), includeExclude);
                    byte[] bytes = stream.ToArray();

                    m_oDoc.Documents.Submit(bkp.ValueURI, bytes, "fdf");
                }

                // Returns true once the data has been handed to SendEmail or Submit. It returns
                // false only when the document has no AcroForm.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Submits as a XFDF format process
        /// </summary>
        /// <param name="flags">
        /// Flags passed in from the submittal process.
        /// </param>
        /// <returns>
        /// True if the operation was successfully completed
        /// </returns>
        private bool submitXFDFFile(SubmitFlags flags)
        {
            Forms.AcroForm form = m_oDoc.DocCatalog.AcroForm;
            if (form != null)
            {
                List<string> limitList = GetFieldNamesLimitList();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Submits as a Html format process
        /// </summary>
        /// <param name="flags">
        /// Flags passed in from the submittal process.
        /// </param>
        /// <returns>
        /// True if the operation was successfully completed
        /// </returns>
        private bool submitHTMLFile(SubmitFlags flags)
        {
            Forms.AcroForm form = m_oDoc.DocCatalog.AcroForm;
            if (form != null)
            {
                bool isExclude = ((flags & SubmitFlags.Exclude) > 0);
                bool isGet = ((flags & SubmitFlags.GetMethod) > 0);
                List<string> limitList = GetFieldNamesLimitList();
                List<string> namesDone = new List<string>();
                List<string> pairs = new List<string>();

                foreach (Forms.AcroFormField field in form)
                {
                    // A null limit list sends every field. Otherwise, include mode sends only the
                    // listed full names and exclude mode sends only the unlisted ones. Matching
                    // uses List.Contains, so it is exact and case-sensitive.
                    if ((limitList == null) || ((!isExclude) && (limitList.Contains(field.NameFull))) ||
                        ((isExclude) && (!limitList.Contains(field.NameFull))))
                    {
                        // The form can yield the same full name more than once, so only the first
                        // field with a given full name contributes a pair.
                        if (!namesDone.Contains(field.NameFull))
                        {
                            namesDone.Add(field.NameFull);

                            // The mapping name is used as the key when it is present; otherwise
                            // the full name is used.
                            string mapping = field.NameMapping;
                            if (String.IsNullOrEmpty(mapping))
                            {
                                mapping = field.NameFull;
                            }

                            string value = field.GetFDFValue();
                            // A field whose FDF value is null produces no pair.
                            if (value != null)
                            {
                                pairs.Add(Util.WebUtil.BBUrlEncode(mapping) + "=" + Util.WebUtil.BBUrlEncode(value));
                            }
                        }
                    }
                }

                string values = "";
                // The pairs are joined with "&" and there is no trailing separator. For example,
                // "a=1", "b=2", "c=3" gives "a=1&b=2&c=3". No pairs gives an empty string.
                if (pairs.Count > 0)
                {
                    var buffer = new StringBuilder();
                    for (int i = 0; i < pairs.Count - 1; i++)
                    {
                        buffer.Append(pairs[i]);
                        buffer.Append("&");
                    }
                    buffer.Append(pairs[(pairs.Count - 1)]);
                    values = buffer.ToString();
                }

                if (isGet)
                {
                    // With GET, the encoded pairs follow "?" in the URL and no body or type is
                    // passed. With no pairs, the URL ends in a bare "?".
                    m_oDoc.Documents.Submit(bkp.ValueURI + "?" + values, null, null);
                }
                else
                {
                    byte[] data;
                    // Encoding.ASCII turns any non-ASCII character still present in the string
                    // into '?'.
                    data = Encoding.ASCII.GetBytes(values);
                    m_oDoc.Documents.Submit(bkp.ValueURI, data, "html");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Private method for emailing a submitted pdf file
        /// </summary>
        /// <returns>Returns true if operation just works.</returns>
        private bool submitPDFFileViaEmail()
        {
            string temp = Util.PDFUtil.GetTempFile(m_oDoc.FileName);
            // The document is saved in Publish mode to a temp file, and that file is attached
            // under the document's own file name.
            if (m_oDoc.SaveAsTempFile(temp, Document.SaveTypeEnum.Publish))
            {
                string prodName = Mirilix.Utilities.Brand.BrandManager.ProductNameShort;
                if (Mirilix.Framework.Redline.Core != null)
                {
                    prodName = Mirilix.Framework.Redline.Core.Container.Title;
                }
                m_oDoc.Documents.SendEmail(bkp.ValueURI.Substring(7),
                    Mirilix.Properties.Resources.StrSubmitEmailSubject + Path.GetFileName(m_oDoc.FileName),
                    String.Format(
                        Mirilix.Properties.Resources.StrSubmitEmailContents,
                        prodName).Replace("\\r", "\r"), temp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Submits as a PDF format process
        /// </summary>
        /// <param name="flags">
        /// Flags passed in from the submittal process.
        /// </param>
        /// <returns>
        /// True if the operation was successfully completed
        /// </returns>
        private bool submitPDFFile(SubmitFlags flags)
        {
            bool bOutput = false;

            try
            {
                // Without a network connection, nothing is sent and the method returns false.
                if (m_oDoc.Documents.IsNetConnection())
                {
                    if (bkp.ValueURI.ToLower().StartsWith("mailto:"))
                        bOutput = submitPDFFileViaEmail();
                    else
                    {
                        string temp = Util.PDFUtil.GetTempFile(m_oDoc.FileName);
                        Stream stream = null;
                    
                        try
                        {
                            if (m_oDoc.SaveAsTempFile(temp, Document.SaveTypeEnum.Publish))
                            {
                                stream = new FileStream(temp, FileMode.Open, FileAccess.Read, FileShare.Read);
                                // The whole saved file is read into memory. The Int32 cast limits this
                                // path to files shorter than 2 GB.
                                Int32 bufsize = (Int32)stream.Length;
                                byte[] bytes = new byte[bufsize];
                                Int32 bufptr = 0, count = -1;

                                // Read may return fewer bytes than requested, so the loop continues
                                // until Read returns 0. Once the buffer is full, the request is for 0
                                // bytes, which returns 0 and ends the loop.
                                while (count != 0)
                                {
                                    count = stream.Read(bytes, bufptr, bufsize - bufptr);
                                    bufptr += count;
                                }
                                // The read handle is closed before the upload and the delete. It was
                                // opened without FileShare.Delete, so File.Delete would fail while it
                                // stays open.
                                stream.Close();

                                m_oDoc.Documents.Submit(bkp.ValueURI, bytes, "pdf");
                                // This is set once Submit returns, before the temp file is deleted.
                                bOutput = true;
                            }
                        }
                        finally
                        {
                            if (stream != null)
                                stream.Close();
                            if (File.Exists(temp))
                            {
                                File.Delete(temp);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the steps above are reported here rather than passed to the
                // caller of Execute. The method returns whatever bOutput held when the exception
                // occurred.
                Util.PDFUtil.Report.Err(ex);                
            }

            return bOutput;
        }
    }
}
