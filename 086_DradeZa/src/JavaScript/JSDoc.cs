using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.JavaScript;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Types.Core;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace DradeZa.JavaScript
{
    /**
     * @name Doc
     * @property {function} syncAnnotScan
     * @property {function} gotoNamedDest
     * @property {function} getPrintParams
     * @property {function} submitForm
     * @property {function} importIcon
     * @property {function} getNthFieldName
     * @property {function} exportDataObject
     * @property {function} resetForm
     * @property {function} importDataObject
     * @property {function} getOCGs
     * @property {function} getPageBox
     * @property {function} spawnPageFromTemplate
     * @property {function} getDataObjectContents
     * @property {function} getDataObject
     * @property {function} addField
     * @property {function} openDataObject
     * @property {function} getIcon
     * @property {function} getPageLabel
     * @property {function} createDataObject
     * @property {function} getField
     * @property {function} getPageRotation
     * @property {function} setPageBoxes
     * @property {function} newPage
     * @property {function} removeIcon
     * @property {function} calculateNow
     * @property {function} addIcon
     * @property {function} getNthTemplate
     * @property {function} setPageLabels
     * @property {string|null} securityHandler
     * @property {bool} delay
     * @property {string} author
     * @property {string} creator
     * @property {string} path
     * @property {string} subject
     * @property {Date} creationDate
     * @property {bool} disclosed
     * @property {Date} modDate
     * @property {string|null} baseURL
     * @property {int} numTemplates
     * @property {bool} dirty
     * @property {bool} dynamicXFAForm
     * @property {string} keywords
     * @property {object} external
     * @property {object} dataObjects
     * @property {string} documentFileName
     * @property {int} filesize
     * @property {object} icons
     * @property {bool} nocache
     * @property {int} numFields
     * @property {int} numPages
     * @property {object} docID
     * @property {string} title
     * @property {bool} permStatusReady
     * @property {string} producer
     * @property {object} info
     * @property {string} URL
     * @property {bool} requiresFullSave
     * @property {object} getTemplate
     * @property {object} movePage
     * @property {object} removeDataObject
     * @property {object} setDataObjectContents
     * @property {object} setPageRotations
     * @property {object} templates
     */
    public class JSDoc
    {
        /// <summary>
        /// Script context that builds proxies, array wrappers and identity hashes for the objects
        /// this class hands out to scripts.
        /// </summary>
        private AJavaScriptContext _context;

        /// <summary>
        /// Current doc
        /// </summary>
        private Document m_oDoc;

        /// <summary>
        /// Doc info
        /// </summary>
        private JSDocInfo m_oInfo;

        /// <summary>
        /// Collab
        /// </summary>
        private JSCollab m_oCollab;

        /// <summary>
        /// Doc fields
        /// </summary>
        private Dictionary<string, JSField> m_oFields;

        /// <summary>
        /// Doc icons
        /// </summary>
        private Dictionary<string, JSIcon> m_oDocIcons;

        /// <summary>
        /// Field icons
        /// </summary>
        private HashSet<JSIcon> m_oFieldIcons;

        /// <summary>
        /// Doc data
        /// </summary>
        private Dictionary<string, JSData> m_oData;

        /// <summary>
        /// Maps a proxy's identity hash to the print-params object it wraps, so a proxy passed back
        /// from script can be resolved to its native object; entries are added in getPrintParams
        /// and are not removed anywhere in this class.
        /// </summary>
        private Dictionary<int, JSPrintParams> _jsPrintParamByHash = new Dictionary<int, JSPrintParams>();

        /// <summary>
        /// One JSDoc wraps one Document; fields, icons and data objects are cached per instance, so
        /// a second JSDoc on the same document keeps its own separate caches.
        /// </summary>
        public JSDoc(AJavaScriptContext pContext, Document pDoc)
        {
            _context = pContext;

            m_oDoc = pDoc;

            m_oCollab = new JSCollab(m_oDoc);

            m_oFields = new Dictionary<string, JSField>();
            m_oDocIcons = new Dictionary<string, JSIcon>();
            m_oFieldIcons = new HashSet<JSIcon>();

            m_oData = new Dictionary<string, JSData>();

            m_oInfo = new JSDocInfo(m_oDoc);
        }

        [ScriptMember(ScriptAccess.None)]
        public Document Document
        {
            get { return m_oDoc; }
        }

        [ScriptMember(ScriptAccess.None)]
        public ScriptObject Proxy { get; set; }

        /// <summary>
        /// Rebinds every cached field to a new AcroForm and evicts those that no longer resolve, so
        /// later getField calls build fresh wrappers for them.
        /// </summary>
        internal void ReloadFields(AcroForm pNewAcroForm)
        {
            // Iterates over a copy of the keys because entries are removed from the dictionary
            // inside the loop, which would otherwise invalidate the enumerator.
            foreach (string lFieldName in new List<string>(m_oFields.Keys))
            {
                if (!m_oFields[lFieldName].Reload(pNewAcroForm))
                {
                    m_oFields.Remove(lFieldName);
                }
            }
        }

        internal void DropField(string pName)
        {
            m_oFields.Remove(pName);
        }

        internal void ClearFields()
        {
            m_oFields.Clear();
        }

        internal void StoreFieldIcon(JSIcon pIcon)
        {
            m_oFieldIcons.Add(pIcon);
        }

        /// <summary>
        /// Drops the icon from both caches; the field-icon set is keyed by instance and the
        /// document-icon map by name.
        /// </summary>
        internal void DropIcon(JSIcon jsIcon, string name)
        {
            m_oFieldIcons.Remove(jsIcon);
            m_oDocIcons.Remove(name);
        }

        /// <summary>
        /// Returns the cached wrapper if one exists, so repeated lookups of the same name yield the
        /// same object to scripts; otherwise builds and caches one.
        /// </summary>
        internal JSField GetField(string pName)
        {
            JSField lField = null;
            if (m_oFields.TryGetValue(pName, out lField))
            {
                return lField;
            }

            AcroForm lAcroForm = m_oDoc.DocCatalog.AcroForm;
            // A document with no form, or no field of that name, yields null rather than an error;
            // nothing is cached for a miss.
            if (lAcroForm == null) { return null; }

            AcroFormField lAcroFormField = lAcroForm[pName];
            if (lAcroFormField == null) { return null; }

            lField = new JSField(this, lAcroFormField, pName);
            m_oFields.Add(pName, lField);

            return lField;
        }

        /// <summary>
        /// Property:
        /// get/set the base URL for the document. Used when explicitly elaborating relative URLs on methods such as
        /// <see cref="JSDoc.submitForm"/>.
        /// </summary>
        public string baseURL
        {
            get { return m_oDoc.DocCatalog.BaseURI; }
            // Editing requires the document's edit permission; the change is wrapped in a
            // transaction and then flagged for a document rebuild.
            set
            {
                if (!m_oDoc.DocSecurityFlags.CanEdit)
                {
                    throw new JSError(JSErrorEnum.NotAllowedError);
                }

                m_oDoc.TransactionStart("*");
                m_oDoc.DocCatalog.BaseURI = value;
                m_oDoc.TransactionEnd();
                m_oDoc.TransactionSetRebuildDoc();
            }
        }

        /// <summary>
        /// Property:
        /// get/set the document’s author as specified in the document properties.
        /// </summary>
        public string author
        {
            get { return m_oInfo.GetFileProperty("Author") as string; }
            set { m_oInfo.SetFileProperty("Author", value); }
        }

        /// <summary>
        /// Property:
        /// get/set whether JavaScript is allowed to run calculations on this document.
        /// Since the order of fields in the "calculation order" array affects the value of dependent fields, it is
        /// undesirable for authors to change the value of the "calc.order" array, as the calculation semantics could
        /// be altered in Acrobat. This property provides a <see cref="calculateNow"/> if the calculation state needs to
        /// be disabled temporarily.
        /// </summary>
        public bool calculate
        {
            get { return m_oDoc.Calculate; }
            set
            {
                // Writes only when the value actually changes, so assigning the current state
                // never touches the document.
                if (value != m_oDoc.Calculate)
                {
                    m_oDoc.Calculate = value;
                }
            }
        }

        /// <summary>
        /// 10.0
        /// Property (Read Only):
        /// get the associated Multi-User object for this document.
        /// </summary>
        public JSCollab Collab
        {
            get
            {
                // Rebuilt lazily if the instance was cleared; the constructor already creates one.
                if (m_oCollab == null)
                {
                    m_oCollab = new JSCollab(m_oDoc);
                }

                return m_oCollab;
            }
        }

        /// <summary>
        /// Property (Read Only):
        /// The creator’s name as specified in the document properties, or <c>null</c> if the name has not been set.
        /// </summary>
        public string creator
        {
            get { return m_oInfo.GetFileProperty("Creator") as string; }
        }

        /// <summary>
        /// Property (Read Only):
        /// The creation date of the document.
        /// </summary>
        public DateTime creationDate
        {
            // Throws a plain Exception when the stored property is absent or not a date, rather
            // than returning null.
            get
            {
                object lDateProperty = m_oInfo.GetFileProperty("CreationDate");
                if (lDateProperty is DateTime)
                {
                    DateTime lDateTime = (DateTime)lDateProperty;
                    return lDateTime;
                }

                throw new Exception();
            }
        }

        /// <summary>
        /// Property:
        /// get/set the document's delay status. The delay status an authors define whether a
        /// document-level JavaScript must remain as a delayed one or a non-delayed one. This
        /// property is useful when creating Acrobat plug-ins.
        /// </summary>
        public bool delay
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Property:
        /// get/set the modified status for the document. 
        /// </summary>
        public bool dirty
        {
            get { return m_oDoc.IsDirty; }
            set { m_oDoc.IsDirty = value; }
        }

        /// <summary>
        /// Property:
        /// get/set whether the document can render doc-specific author-defined menus in HTML format.
        /// </summary>
        public bool disclosed
        {
            get { return false; }
            set
            {
                // Setting requires privileges through the document's script context; the getter
                // always reports false regardless of what was set.
                if (!m_oDoc.JavaScriptContext.HasPrivileges(true, false))
                {
                    throw new JSError(JSErrorEnum.NotAllowedError);
                }

                m_oDoc.JavaScriptContext.Disclosed = value;
            }
        }

        /// <summary>
        /// Property (Read Only):
        /// Indicates whether a document has any dynamic XFA forms. Currently, only static XFA is supported 
        /// by Acrobat.
        /// </summary>
        public bool dynamicXFAForm
        {
            get { return false; }
        }

        /// <summary>
        /// Property (Read Only): 
        /// Retrieves an array of <see cref="JSData">data objects</see> embedded in the document.
        /// </summary>
        public object dataObjects
        {
            get
            {
                // A document without attachments passes null to the wrapper, which yields the
                // wrapper's result for no objects.
                var fileAttachments = m_oDoc.DocCatalog.FileAttachments;
                return CreateArrayWrapper(fileAttachments?.Select(GetJSDataObject));
            }
        }

        /// <summary>
        /// Property (Read Only):
        /// Retrieves the document file identifier of the PDF file
        /// </summary>
        public object docID
        {
            get
            {
                PDFArray lDocIDs = m_oDoc.Trailer.ID;

                // Needs both identifiers of the trailer ID array; with fewer than two entries the
                // property is null.
                if (lDocIDs != null && lDocIDs.Length >= 2)
                {
                    // Each identifier is read as hex, with the enclosing angle brackets removed
                    // and upper-cased, e.g. "<1a2b>" becomes "1A2B".
                    string lPermanentDocID = ((PDFString)lDocIDs[0]).EncodeHexValue.Trim('<', '>').ToUpper();
                    string lChangingDocID = ((PDFString)lDocIDs[1]).EncodeHexValue.Trim('<', '>').ToUpper();

                    return CreateArrayWrapper(new[] { lPermanentDocID, lChangingDocID });
                }

                return null;

            }
        }

        /// <summary>
        ///  Property (Read Only): 
        ///  The file name of the current document, without path information.
        /// </summary>
        public string documentFileName
        {
            get { return Path.GetFileName(m_oDoc.FileName); }
        }

        /// <summary>
        /// Property (Read Only): 
        /// The last known size of the document, in bytes.
        /// </summary>
        public long filesize
        {
            get
            {
                // Only a file name with a directory part counts as local; otherwise 0 is reported.
                // The long size is narrowed to int before being widened back.
                if (!String.IsNullOrEmpty(Path.GetDirectoryName(m_oDoc.LocalFileName)))
                {
                    // file on local system returns file size
                    return (int)m_oDoc.FileSource.GetFileSize();
                }
                return 0;
            }
        }

        /// <summary>
        /// Property (Read Only):
        /// Whether the document is viewed in an external window. Always <c>false</c>.
        /// </summary>
        public bool external
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Property (Read Only): 
        /// The document icon corresponding to the specified name, or <c>null</c> if no matching name was found. 
        /// This property does not return the icon as a value, so it does not return a JavaScript object.
        /// </summary>
        public ScriptObject icons
        {
            get
            {
                // Null when the document has no named appearance streams or the map is empty, not
                // an empty array.
                Dictionary<string, FormObject> lIcons = m_oDoc.DocCatalog.AppearanceStreams;
                if (lIcons == null || lIcons.Count == 0) { return null; }

                // Names are sorted so the array order is stable and alphabetical regardless of
                // dictionary order; each entry goes through GetIcon, so wrappers are cached.
                var lNames = new List<string>(lIcons.Keys);
                lNames.Sort();

                return CreateArrayWrapper(lNames.Select(GetIcon));
            }
        }

        /// <summary>
        /// Property:
        /// get/set the document’s keywords as specified in the document properties.
        /// </summary>
        public string keywords
        {
            get { return m_oInfo.GetFileProperty("Keywords") as string; }
            set { m_oInfo.SetFileProperty("Keywords", value); }
        }

        /// <summary>
        /// Property (Read Only):
        /// The last-modified date of the document.
        /// </summary>
        public DateTime modDate
        {
            // Unboxes directly, so a missing or non-date value raises a cast or null-reference
            // error instead of the custom exception used by creationDate.
            get { return (DateTime)m_oInfo.GetFileProperty("ModDate"); }
        }

        /// <summary>
        /// Property:
        /// get/set whether Acrobat first looks in the local cache (nocache == false) or on the network (nocache != false) for the PDF.
        /// If the file exists in the local cache, it must be removed in order to retrieve the version on the network. Setting this property
        /// to <c>true</c> removes the file from the cache. This property can only be set to <c>true</c>. This property always returns <c>false</c>.
        /// </summary>
        public bool nocache
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Property:
        /// The number of fields in the document. If there are no fields, 0 is returned.
        /// </summary>
	    public int numFields
        {
            // Counts only terminal fields; 0 when there is no catalog or form.
            get { return m_oDoc?.DocCatalog?.AcroForm?.CountTerminal ?? 0; }
        }

        /// <summary>
        /// Property:
        /// The number of templates in the document. If there are no templates, 0 is returned.
        /// </summary>
        public int numTemplates
        {
            get { return m_oDoc?.DocCatalog?.GetNumTemplates() ?? 0; }
        }

        /// <summary>
        /// An array of templates in this document. A template is a page that is not displayed in the Acrobat viewer
        /// but can be used to create pages dynamically via the <see cref="JSDoc.spawnPageFromTemplate"/> method.
        /// </summary>
        public IList<JSTemplate> templates
        {
            get
            {
                // Builds new template wrappers on each read, indexed 0..numTemplates-1, so two
                // reads return different objects.
                return Enumerable.Range(0, m_oDoc.DocCatalog.GetNumTemplates()).Select(index => new JSTemplate(this, index)).ToList();
            }
        }

        /// <summary>
        /// Property:
        /// The number of pages in the document.
        /// </summary>
	    public int numPages
        {
            get { return m_oDoc?.DocCatalog?.Pages?.Count ?? 0; }
        }

        /// <summary>
        /// Turns a Windows path into the device-independent form, e.g. "C:\dir\f.pdf" becomes
        /// "/C/dir/f.pdf"; every colon is removed, not only the drive one.
        /// </summary>
        private static string PlatformToDIPath(string pPath)
        {
            pPath = pPath.Replace('\\', '/');

            if (pPath.IndexOf(':') > -1)
            {
                pPath = '/' + pPath.Replace(":", "");
            }

            return pPath;
        }

        /// <summary>
        /// Property (Read Only):
        /// The platform dependent path for the document.
        /// </summary>
        public string path
        {
            get { return PlatformToDIPath(m_oDoc.LocalFileName); }
        }

        /// <summary>
        /// Property (Read Only):
        /// Returns whether a PDF's usage rights status is found. Always <c>true</c>.
        /// </summary>
        public bool permStatusReady
        {
            get { return true; }
        }

        /**
         * @name producer
         * @memberof Doc
         * @property
         * @description Property (Read Only):
         * The producer for the current document, or null if not set.
         */
        public string producer
        {
            get { return m_oInfo.GetFileProperty("Producer") as string; }
        }

        /**
         * @name requiresFullSave
         * @memberof Doc
         * @property
         * @description Property (Read Only):
         * Whether a document requires a full save operation when saving.
         */
        public bool requiresFullSave
        {
            // A new or temporary document has no file to append to, so it always needs a full
            // save.
            get { return m_oDoc.IsNew || m_oDoc.IsTemp; }
        }

        /**
         * @name securityHandler
         * @memberof Doc
         * @property
         * @description Property (Read Only):
         * The document's security handler name in ASCII format, or <code>null</code> if the document has not been secured by a security handler.
         */
        public string securityHandler
        {
            get
            {
                // Any enabled security reports "Standard"; the handler actually in use is not
                // inspected.
                if (!m_oDoc.SecurityEnabled)
                {
                    return null;
                }

                return "Standard";
            }
        }

        /**
         * @name subject
         * @memberof Doc
         * @property
         * @description Property:
         * The document’s subject as specified in the document properties.
         */
        public string subject
        {
            get { return m_oInfo.GetFileProperty("Subject") as string; }
            set { m_oInfo.SetFileProperty("Subject", value); }
        }

        /**
         * @name title
         * @memberof Doc
         * @property
         * @description Property:
         * The document’s title as specified in the document properties.
         */
        public string title
        {
            get { return m_oInfo.GetFileProperty("Title") as string; }
            set { m_oInfo.SetFileProperty("Title", value); }
        }

        /// <summary>
        /// Property (Read Only):
        /// The URL of the PDF file. For documents from a document management system the remote path is resolved,
        /// otherwise a file URL is built from the local path.
        /// </summary>
        public string URL
        {
            get
            {
                // Documents from a document management system report the resolved remote path
                // instead of a local file URL.
                if (m_oDoc.DMSDocument != null)
                {
                    return PDFFactory.Worker.GetPDFPathResolver().GetURIForStamp(m_oDoc, m_oDoc.DMSDocument.RemoteFilePath);
                }

                string lDocURL = m_oDoc.LocalFileName;
                lDocURL = lDocURL.TrimStart('/');
                lDocURL = lDocURL.Replace('\\', '/');
                lDocURL = "file:///" + Uri.EscapeUriString(lDocURL).Replace(':', '|');
                return lDocURL;
            }
        }

        /// <summary>
        /// Accepts the icon only if this document handed it out, either as a field icon or a named
        /// document icon; any other instance yields null.
        /// </summary>
        public JSIcon GetIcon(JSIcon pIcon)
        {
            if (m_oFieldIcons.Contains(pIcon))
            {
                return pIcon;
            }

            if (m_oDocIcons.Values.Contains(pIcon))
            {
                return pIcon;
            }

            return null;
        }

        /// <summary>
        /// Checks the cache first, then the catalog's appearance streams; a wrapper found there is
        /// cached under the same name.
        /// </summary>
        public JSIcon GetIcon(string pName)
        {
            JSIcon lIcon = null;
            if (m_oDocIcons.TryGetValue(pName, out lIcon))
            {
                return lIcon;
            }

            Dictionary<string, FormObject> lAppearanceStreams = m_oDoc.DocCatalog.AppearanceStreams;
            if (lAppearanceStreams != null)
            {
                FormObject lFormObject;
                if (lAppearanceStreams.TryGetValue(pName, out lFormObject))
                {
                    lIcon = new JSIcon(this, lFormObject, pName);
                    m_oDocIcons.Add(pName, lIcon);
                    return lIcon;
                }
            }
            return null;
        }

        public void addIcon(string cName, JSIcon icon)
        {
            // Edit permission is required; an icon this document did not hand out is rejected with
            // a bad-index error.
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            if (GetIcon(icon) == null)
            {
                throw new JSError(JSErrorEnum.BadIndexError);
            }

            m_oDoc.TransactionStart("*");
            m_oDoc.DocCatalog.AddAppearanceStream(icon.FormObject, cName);
            // The icon is renamed and stored under the new name; an existing entry with that name
            // is replaced, while any entry under the icon's old name is left in the cache.
            icon.Name = cName;
            m_oDocIcons[cName] = icon;
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
        }

        /// <summary>
        /// Converts a rectangle in rotated user space, relative to the crop box, into page space.
        /// For rotation 0 with crop box left 10 and top 20, the rect (left 5, top 5, width 100,
        /// height 50) becomes left 15, top 75, width 100, height -50; the negative height flips the
        /// vertical direction.
        /// </summary>
        private static BBRectangleF ConvertFromUserSpaceRect(Page pPage, BBRectangleF rect)
        {
            BBRectangleF lCropBox = pPage.CropBox;

            // Negative rotations such as -90 keep their sign under %, fall through to the default
            // case and are treated as 0.
            switch (pPage.Rotate % 360)
            {
                case 0:
                default:
                    rect = new BBRectangleF(rect.Left + lCropBox.Left, rect.Top + lCropBox.Top + rect.Height, rect.Width, -rect.Height);
                    break;
                case 90:
                    // At 90 degrees the width and height swap roles, so the user-space height
                    // becomes a negative page-space width.
                    rect = new BBRectangleF(lCropBox.Right - rect.Bottom + rect.Height, lCropBox.Top + rect.Left, -rect.Height, rect.Width);
                    break;
                case 180:
                    rect = new BBRectangleF(lCropBox.Right - rect.Right, lCropBox.Bottom - rect.Top, rect.Width, -rect.Height);
                    break;
                case 270:
                    rect = new BBRectangleF(lCropBox.Left + rect.Bottom, lCropBox.Bottom - rect.Right, -rect.Height, rect.Width);
                    break;
            }

            return rect;
        }

        /**
         * @name info
         * @memberof Doc
         * @property
         * @description 
         * Property:
         * An object whose properties represents the instance’s metadata.
         * Items can include, Title, Author, Subject, Keywords, Producer, Creator, CreationDate, and ModDate.
         */
        public object info
        {
            // The info proxy is built once on first read and reused, so scripts always see the
            // same object.
            get { 
                if(m_oInfo.Proxy == null)
                {
                    m_oInfo.Proxy = this._context.BuildDocInfoEmptyStringProxy(m_oInfo);
                }
                return m_oInfo.Proxy; 
            }
        }

        /**
         * @name addField
         * @memberof Doc
         * @method
         * @description 
         * Create a form field in the specified document at the specified page and with the specified location and size.
         * Acrobat supports what actually would be considered a widget annotation added to a page and a field added to the 
         * AcroForm dictionary. When a new field is added, Acrobat creates a widget annotation dictionary of subtype Widget 
         * per the PDF Specification and adds it to the specified page. A new field is then added into the Document's AcroForm 
         * dictionary and the newly created widget is added in the Kids array. This method could be used in conjunction with 
         * the setAction() method to create Form buttons.
         * @param {string} cName The name of the field to add.
         * @param {object} cFieldType The type of field to add. This is one of the following: button, radiobutton, checkbox, 
         * combobox, listbox, text or signature.
         * @param {int} nPageNum The number of the page (0-based) on which to add the field.
         * @param {object} oCoords An array of four numbers in rotated user space that specify the size and position of the 
         * field on the page. The four values are the upper-left x, upper-left y, lower-right x, and lower-right y location on 
         * the page. The values are taken relative to the crop box of the page, not to the page as a whole.
         * <p>If the crop box is equal to the bounds of the paper size, as specified by setPageBoxes or Page Setup,
         * then the upper left corner of the paper corresponds to [0, 0].</p>
         */
        public JSField addField(string cName, string cFieldType, int nPageNum, IList<object> oCoords)
        {
            // Checks the add-form-fields permission, then a 0-based page index below the page
            // count.
            if (!m_oDoc.DocSecurityFlags.CanAddFormFields)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            if (nPageNum < 0 ||
                nPageNum >= m_oDoc.DocCatalog.Pages.Count)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            // We do this here, because addField is commonly called before
            // some other OM API, and if addField is not proceeded by a
            // StartTransaction, we would not return the newly added field.
            // This allows us to find the new field.
            StartTransaction();

            Page lPage = m_oDoc.DocCatalog.Pages[nPageNum];
            AcroForm lAcroForm = m_oDoc.DocCatalog.CreateAcroForm();
            FormFieldTypeEnu lFormFieldType;
            BBRectangleF? lWidgetRect;


            // Check Field Type
            switch (cFieldType)
            {
                case "button": lFormFieldType = FormFieldTypeEnu.Pushbutton; break;
                case "checkbox": lFormFieldType = FormFieldTypeEnu.Checkbox; break;
                case "combobox": lFormFieldType = FormFieldTypeEnu.Combobox; break;
                case "listbox": lFormFieldType = FormFieldTypeEnu.Listbox; break;
                case "radiobutton": lFormFieldType = FormFieldTypeEnu.Radiobutton; break;
                case "signature": lFormFieldType = FormFieldTypeEnu.Signature; break;
                case "text": lFormFieldType = FormFieldTypeEnu.Text; break;
                default:
                    throw new JSError(JSErrorEnum.ParamNotSupportedError);
            }


            // Check Coordinates
            lWidgetRect = ArrayToRectangle(oCoords.Select(Convert.ToDouble).ToList());
            if (!lWidgetRect.HasValue)
            {
                throw new JSError(JSErrorEnum.BadValueError);
            }


            // Create field and widget
            AcroFormField lField = lAcroForm.AddField(lFormFieldType, lPage);
            AnnotationWidget lWidget = lField.Widget;
            lWidget.Edit();

            // Coordinates come in relative to the crop box in rotated space and are converted to
            // page space before being stored on the widget.
            lWidget.RectangleF = ConvertFromUserSpaceRect(lPage, lWidgetRect.Value);


            // Move newly created field to the correct full name
            // All Acrobat JavaScripts are assumed to be in Acrobat (vs. XFA) Format
            lField.MoveFieldToGroup(lAcroForm, cName, out _);

            // Appearance needs to be built after moveField so that the
            // field name is correctly set. This can matter for the
            // checkbox/radiobutton on flag.
            lWidget.Rebuild();

            // If this happens, it means that addField is being called for a field
            // with the same name as an existing field. In this case, we need to
            // reset our field references. Why not just always call GetField? This
            // is because GetField returns pre-existing references, meaning a call
            // to getField during a transaction will return a state that is incorrect.
            if (lField.Parent != null)
            {
                DropField(cName);
            }

            return GetField(cName);
        }

        /**
         * @name calculateNow
         * @memberof Doc
         * @method
         * @description 
         * Recalculates the values of all calculated form fields in the current document.
         * Call calculateNow to immediately run the calculation and update all the calculated fields 
         * in the current document once. Any errors encountered in the JavaScript source of fields 
         * during the execution of a calculateNow() cause that field's value to be set to empty. 
         * This method display a script error dialog once.
         */
        public void calculateNow()
        {
            // A document without a form does nothing instead of throwing.
            AcroForm lAcroForm = m_oDoc.DocCatalog.AcroForm;
            if (lAcroForm != null)
            {
                lAcroForm.ProcessCalculate(null);
            }
        }

        /// <summary>
        /// Finds an attachment by its decoded name; the first match wins and no match yields null.
        /// </summary>
        private JSData GetJSDataObject(string pName)
        {
            List<FileAttachment> lFileAttachments = m_oDoc.DocCatalog.FileAttachments;

            if (lFileAttachments != null)
            {
                foreach (FileAttachment lFileAttachment in lFileAttachments)
                {
                    string lName = lFileAttachment.Name;
                    // Names stored as encoded Unicode text are decoded first, so scripts compare
                    // against readable text rather than raw PDF bytes.
                    if (PDFTextString.IsEncodedUnicode(lName))
                    {
                        lName = new PDFTextString(PDFUtil.StrToByte(lName)).Value;
                    }

                    if (lName == pName)
                    {
                        return GetJSDataObject(lFileAttachment);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Wrappers are cached by decoded name, so every lookup of the same attachment returns the
        /// same JSData.
        /// </summary>
        private JSData GetJSDataObject(FileAttachment pFileAttachment)
        {
            JSData lData = null;

            string lName = pFileAttachment.Name;

            if (PDFTextString.IsEncodedUnicode(lName))
            {
                lName = new PDFTextString(PDFUtil.StrToByte(lName)).Value;
            }

            if (!m_oData.TryGetValue(lName, out lData))
            {
                lData = new JSData(this, pFileAttachment, lName);
                m_oData[lName] = lData;
            }

            return lData;
        }

        /**
         * @name createDataObject
         * @memberof Doc
         * @method
         * @description 
         * Stashes a data object in the document. When the document is closed, all data objects will be removed.
         * @param {string} [cName]
         * The name of the data object in the file attachment collection.
         * This name will be converted to a PDF string so anything that makes a valid string should work.
         * It may also contain path information in DOS notation (e.g. "c:\\test\\my.dat") to store in the PDF.
         * @param {string} [cValue] A string containing the contents of the data object.
         * This string can contain any characters that can appear in the string part of a PDF object.
         * Equivalent to <code>cvalue</code> in the JS_OM_DataObjectAdd doerstack command.
         * @param {string} [cMIMEType="text/plain"] An optional string specifying the MIME type of the data object.
         * This member is supported only in Acrobat Approval.
         * <p>
         * The default value is plain text. The MIME type can contain any valid characters 
         * that can appear in a PDF name object. That is, all ordinary characters (in the
         * range-32-127) except for the "#" character.
         * </p>
         * Supported types include text/xml, text/html, JavaScript, and text/plain. 
         * The MIME type is a Web standard designed to specify the format of data and, as such,is a helpful indicator on how to use the data
         * from an automated application. For example, an application receiving a data object of type text/xml should be able to pass it directly to an XML parser.
         * @param {object} [cCryptFilter] string | JSCertificate. An optional parameter that specifies how the data object is to be encrypted (if at all) when the document is saved.
         * <p>Pass the name of a crypt filter, an object that represents a filter (such as a certificate), null,
         * or leave the parameter out entirely. If the parameter is not present or is the empty string, then the cryptographic
         * filter associated with strings and streams in the document is used for the data object. If the parameter is set to null,
         * no encryption is done unless required to. Setting the parameter to "Identity" turns off encryption of metadata.</p>
         * <p>Instead of passing a filter name, you can pass an object such as a certificate. This normally has the effect of
         * adding the name of the requested crypt filter to the Recipients array of the security handler being used for the
         * document (creating a public key security handler if the document isn't already encrypted). The name of the crypt
         * filter is not exposed to the user to encourage the use of public key security in scripts rather than passwords.
         * On the other hand, leaving the cCryptFilter parameter out doesn't ensure that secure encryption is used. If no
         * certificate security handler is active in the document, the name of a default crypt filter will be added to the
         * embedded file stream when the document is saved, and the data object will be encrypted according to the security
         * parameters of this document (according to cCryptFilter, the StdCF crypt filter, or the Identity filter). By
         * default, these filters are based on RC4.</p>
         */
        public void createDataObject(string cName, string cValue, string cMIMEType = "text/plain", object cCryptFilter = null)
        {
            // An existing object with the same name is deleted first, so creating one replaces it
            // instead of leaving a duplicate.
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            JSData lData = GetJSDataObject(cName);

            if (lData != null)
            {
                m_oDoc.DocCatalog.DeleteFileAttachment(lData.FileAttachment);
                m_oData.Remove(cName);
            }

            // The string is converted to bytes through the PDF utility rather than a text encoding
            // chosen here.
            MemoryStream lMemoryStream = new MemoryStream(PDFUtil.StrToByte(cValue));

            m_oDoc.TransactionStart("*");

            FileAttachment lFileAttachment = m_oDoc.DocCatalog.AddFileAttachment(cName, cName, lMemoryStream, -1);

            // MIME type, refresh and rebuild are applied only when the attachment was actually
            // created; the transaction is closed either way.
            if (lFileAttachment != null)
            {
                lFileAttachment.PDFFileSpec.SetMIMEType(cMIMEType);
                m_oDoc.JavaScriptContext.RefreshDocument = true;
                m_oDoc.TransactionSetRebuildDoc();
            }

            m_oDoc.TransactionEnd();
        }

        /**
         * @name exportDataObject
         * @memberof Doc
         * @method
         * @description 
         * Brings up a file save dialog that allows the extraction of a data object to a file.
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {string} cName A required string specifying the name of the data object to export. 
         * The object with this name must exist in the document's EmbeddedFile array, or an exception being thrown.
         * @property {string} [cDIPath] An optional string parameter that specifies a file system path to export the data object. 
         * A non-null value is not supported and raises a NotAllowedError.
         * @property {bool} [bAllowAuth] An optional parameter that allows embedded data objects with the hidden, modDate, or size parameter defined to be exported.
         * @property {number} [nLaunch] An optional integer parameter that specifies what to do with the exported file: 
         * 0 Save to the location given by the cName parameter. 
         * 1 Save and open the file in its associated application. 
         * 2 Open the file in its associated application.
         */
        public void exportDataObject(ScriptObject so)
        {
            // Only cName is required; reading it as a string fails when it is missing or of
            // another type.
            exportDataObject(
                (string)so.GetProperty("cName"),
                ScriptObjectExtensions.GetOptional<string>(so, "cDIPath", null),
                ScriptObjectExtensions.GetOptional(so, "bAllowAuth", false),
                ScriptObjectExtensions.GetOptional(so, "nLaunch", 0)
            );
        }

        /**
         * @name exportDataObject
         * @memberof Doc
         * @method
         * @description 
         * Brings up a file save dialog that allows the extraction of a data object to a file.
         * @param {string} cName A required string specifying the name of the data object to export. 
         * The object with this name must exist in the document's EmbeddedFile array, or an exception being thrown.
         * @param {string} [cDIPath] An optional string parameter that specifies a file system path to export the data object. 
         * A non-null value is not supported and raises a NotAllowedError.
         * @param {bool} [bAllowAuth] An optional parameter that allows embedded data objects with the hidden, modDate, or size parameter defined to be exported.
         * @param {number} [nLaunch] An optional integer parameter that specifies what to do with the exported file: 
         * 0 Save to the location given by the cName parameter. 
         * 1 Save and open the file in its associated application. 
         * 2 Open the file in its associated application.
         */
        public void exportDataObject(string cName, string cDIPath = null, bool bAllowAuth = false, int launch = 0)
        {
            // Exporting to a script-chosen path is refused outright; only the viewer's own save
            // flow is used.
            if (cDIPath != null)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            JSData lData = GetJSDataObject(cName);

            // An unknown name does nothing, with no error.
            if (lData != null)
            {
                FileAttachment.FileAttachmentLaunchMode lLaunchMode;

                // Launch codes: 0 saves, 1 saves and opens, 2 opens; any other value falls back to
                // saving.
                switch (launch)
                {
                    case 0: lLaunchMode = FileAttachment.FileAttachmentLaunchMode.Save; break;
                    case 1: lLaunchMode = FileAttachment.FileAttachmentLaunchMode.SaveAndOpen; break;
                    case 2: lLaunchMode = FileAttachment.FileAttachmentLaunchMode.Open; break;
                    default: lLaunchMode = FileAttachment.FileAttachmentLaunchMode.Save; break;
                }

                m_oDoc.Documents.DoFileAttachmentLaunch(lData.FileAttachment, lLaunchMode);
            }
        }

        /**
         * @name getDataObject
         * @memberof Doc
         * @method
         * @description 
         * Retrieves a data object embedded in the PDF document.
         * @param {string} name The name of the data object to be retrieved.
         * 
         * @returns {JSData} A data object.
         * This object represents a file stored as data within the current PDF file.
         * <code>null</code> if name is not found.
         */
        public JSData getDataObject(string name)
        {
            return GetJSDataObject(name);
        }

        /**
         * @name getDataObjectContents
         * @memberof Doc
         * @method
         * @description 
         * Retrieves the contents of a data object embedded in a PDF document
         * @param {string} name The name of the data object to retrieve.
         * @param {bool} [bAllowAuth = false] A Boolean value that determines whether to allow data objects with <code>hidden</code>,
         * <code>modDate</code>, and <code>size</code> parameters to be exported.
         * @returns {JSReadStream} A JSObject of type <code>StreamReadOnly</code> containing the retrieved data object. <code>null</code>
         * is returned if no data object with the corresponding name is embedded in the PDF document.
         */
        public JSReadStream getDataObjectContents(string name, bool bAllowAuth = false)
        {
            JSData lData = GetJSDataObject(name);
            if (lData == null)
            {
                return null;
            }
            // The returned stream wraps the attachment's own file stream; the bAllowAuth flag is
            // not consulted.
            JSReadStream readStream = new JSReadStream(lData.FileAttachment.FileStream);
            return readStream;
        }

        /**
         * @name getField
         * @memberof Doc
         * @method
         * @description 
         * Gets a form field with a specified name.
         * @param {string} cName
         * The fully qualified field name. Refers to dotted path of the field for example TextBox1. Since, the syntax of
         * field names can take the form of either the old or new Acrobat syntax, style checking should not be done on
         * input names to this function.
         */
        public JSField getField(string name)
        {
            return GetField(name);
        }

        /**
         * @name getIcon
         * @memberof Doc
         * @method
         * @description 
         * returns the named icon stream for the document
         * @param {String} name The name of the icon to retrieve
         * @returns {Icon} The corresponding icon, or null if none was found.
         */
        public JSIcon getIcon(string name)
        {
            return GetIcon(name);
        }

        /**
         * @name getNthFieldName
         * @memberof Doc
         * @method
         * @description 
         * Returns the name of the field in the position passed in the parameter.
         * @param nIndex {int} The nIndex of the field. If there are 10 fields in the document, their index is 0, 1, ..., 9.
         * @returns {String} The name of the field at the specified index.
         */
        public string getNthFieldName(int index)
        {
            // Indexes terminal fields in the form's order; no form or an out-of-range index
            // yields null.
            AcroFormField lFormField = m_oDoc.DocCatalog.AcroForm?.GetNthTerminalField(index);
            if (lFormField != null)
            {
                return lFormField.NameFull;
            }

            return null;
        }

        /**
         * @name getNthTemplate
         * @memberof Doc
         * @method
         * @description 
         * A template is a page that is stored in a file with the help of the createTemplate method 
         * of the Page object. Use this method to retrieve the template of a specific index from a saved file.
         * An application can maintain multiple templates in a PDF document, say for different occasions, and 
         * choose a specific one depending on an event. 
         * @param {int} nIndex The index of the template to retrieve, specified as 0-based index.
         * @returns {Template} The specified template.
         */
        public JSTemplate getNthTemplate(int index)
        {
            // The index is not checked here; the wrapper is created for any value.
            return new JSTemplate(this, index);
        }

        /**
         * @name getOCGs
         * @memberof Doc
         * @method
         * @description 
         * Returns an array of references to all of the OCGs in the document, or on the given page.
         * @example
         * var gOCGs = MyGetOCGReferences();
         *
         * function MyGetOCGReferences()
         * {
         *     var oOCGs = this.getOCGs();
         *
         *     if (oOCGs == null) return null;
         *
         *     var cState = oOCGs[0].state;
         *
         *     for (var i = 1; i < oOCGs.length; i++)
         *     {
         *         if (cState != oOCGs[i].state) return null;
         *     }
         *
         *     if (cState == "ON")
         *     {
         *         app.alert("OCGs are turned on");
         *     }
         *     else if (cState == "OFF")
         *     {
         *         app.alert("OCGs are turned off");
         *     }
         *     else if (cState == "Unchanged")
         *     {
         *         app.alert("OCGs are unchanged");
         *     }
         *
         *     return oOCGs;
         * }
         * @returns {OCG[]} A null value if the document has no OCGs; otherwise, an array of references.
         */
        public ScriptObject getOCGs(int iPage = -1)
        {
            var lDocCatalog = m_oDoc.DocCatalog;
            OCProperties lOCProperties = lDocCatalog.OCProperties;
            if (lOCProperties != null)
            {
                List<OCGroup> lOCGs = null;
                // A negative page index lists every group in the document; otherwise only groups
                // referenced by that page are listed.
                if (iPage < 0)
                {
                    lOCGs = lOCProperties.GetOCGroups();
                }
                else
                {
                    if (iPage >= 0 && iPage < lDocCatalog.Pages.Count)
                    {
                        Page lPage = lDocCatalog.Pages[iPage];
                        lOCGs = new List<OCGroup>();
                        // The page is loaded and its content parsed before its groups are read, so
                        // the list reflects what the content refers to. The crop box is scaled by
                        // 1/UserUnit for parsing.
                        lPage.LoadPage(-1);
                        PDFContentParse lParser = new PDFContentParse(lPage.PageContentStream);
                        PDFContent lSpace = new PDFContent(null, null);
                        lParser.ParsePage(lSpace, null, BBRectangleF.Scale(lPage.CropBox, 1.0f / lPage.UserUnit), CancellationToken.None);
                        lOCGs.AddRange(lPage.GetOCGroups());
                    }
                    else
                    {
                        throw new JSError(JSErrorEnum.BadPageNumError);
                    }
                }

                return CreateArrayWrapper(lOCGs.Select(ocg => new JSOCG(this, ocg)));
            }

            // Null, not an empty array, when the document has no optional content properties.
            return null;
        }

        /// <summary>
        /// Inverse of ConvertFromUserSpaceRect: turns a page-space box into rotated user space
        /// relative to the crop box. For rotation 0 with crop box left 10, top 20 and a box with
        /// left 10, top 20, height -792, the result spans 0..612 horizontally with the vertical
        /// edges at -792 and 0 relative to the crop top.
        /// </summary>
        private static BBRectangleF ConvertToUserSpaceRect(Page pPage, BBRectangleF pPDFRect)
        {
            BBRectangleF lCropBox = pPage.CropBox;

            BBRectangleF lConvertedRect = pPDFRect;
            switch (pPage.Rotate % 360)
            {
                case 0:
                default:
                    lConvertedRect = BBRectangleF.FromLTRB(
                        lConvertedRect.Left - lCropBox.Left,
                        lConvertedRect.Top - lCropBox.Top + lConvertedRect.Height,
                        lConvertedRect.Right - lCropBox.Left,
                        lConvertedRect.Top - lCropBox.Top);
                    break;
                case 90:
                    lConvertedRect = BBRectangleF.FromLTRB(
                        lConvertedRect.Bottom - lCropBox.Top - lConvertedRect.Height,
                        -lConvertedRect.Right + lCropBox.Right + lConvertedRect.Width,
                        lConvertedRect.Top - lCropBox.Top + lConvertedRect.Height,
                        -lConvertedRect.Right + lCropBox.Right);
                    break;
                case 180:
                    lConvertedRect = BBRectangleF.FromLTRB(
                        -lConvertedRect.Right + lCropBox.Right,
                        lCropBox.Height + lCropBox.Top - lConvertedRect.Top,
                        -lConvertedRect.Right + lCropBox.Right + lConvertedRect.Width,
                        lCropBox.Height + lCropBox.Top - lConvertedRect.Bottom);
                    break;
                case 270:
                    lConvertedRect = BBRectangleF.FromLTRB(
                        lCropBox.Height + lCropBox.Top - lConvertedRect.Bottom,
                        lConvertedRect.Right - lCropBox.Right + lCropBox.Width,
                        lCropBox.Height + lCropBox.Top - lConvertedRect.Top,
                        lConvertedRect.Left - lCropBox.Left);
                    break;
            }

            return lConvertedRect;
        }

        /**
         * @name getPageBox
         * @memberof Doc
         * @method
         * @description
         * Returns the specified page’s size.
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {string} [cBox="Crop"] A required string that specifies the type of box whose rectangle is returned.
         * Valid values are BBox, Crop, Bleed, Trim, Art, and Media.
         * @property {int} [nPage=0] The 0-based index of the page for which to return the size. Defaults to 0, which is the first page of the document.
         * @returns {float[]} An array of four numbers in rotated user space that specifies the size of the page.
         */
        public object getPageBox(ScriptObject so)
        {
            // Defaults match the direct overload: "Crop" box on page 0.
            return getPageBox(
                ScriptObjectExtensions.GetOptional<string>(so, "cBox", "Crop"),
                ScriptObjectExtensions.GetOptional(so, "nPage", 0)
            );
        }
        
        /**
         * @name getPageBox
         * @memberof Doc
         * @method
         * @description 
         * Returns the specified page’s size.
         * @param {string} [cBox="Crop"] A required string that specifies the type of box whose rectangle is returned.
         * Valid values are BBox, Crop, Bleed, Trim, Art, and Media.
         * @param {int} [nPage=0] The 0-based index of the page for which to return the size. Defaults to 0, which is the first page of the document.
         * @returns {float[]} An array of four numbers in rotated user space that specifies the size of the page.
         */
        public object getPageBox(string sBox = "Crop", int iPage = 0)
        {
            if (iPage < 0 || iPage >= m_oDoc.DocCatalog.Pages.Count)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            Page lPage = m_oDoc.DocCatalog.Pages[iPage];
            BBRectangleF lPageBox;

            switch (sBox)
            {
                case "Art":
                    lPageBox = lPage.ArtBox;
                    break;
                case "Bleed":
                    lPageBox = lPage.BleedBox;
                    break;
                // BBox has no box of its own here and reports the crop box.
                case "BBox":
                    lPageBox = lPage.CropBox;
                    break;
                case "Crop":
                    lPageBox = lPage.CropBox;
                    break;
                case "Media":
                    lPageBox = lPage.MediaBox;
                    break;
                case "Trim":
                    lPageBox = lPage.TrimBox;
                    break;
                default:
                    // An unknown box name raises a bad-page-number error, the same code as an
                    // out-of-range page.
                    throw new JSError(JSErrorEnum.BadPageNumError);
            }

            lPageBox = ConvertToUserSpaceRect(lPage, lPageBox);

            // Returned as left, top, right, bottom in rotated user space.
            return CreateArrayWrapper(new object[] { lPageBox.Left, lPageBox.Top, lPageBox.Right, lPageBox.Bottom });
        }

        /**
         * @name getPageLabel
         * @memberof Doc
         * @method
         * @description 
         * Returns the first page label bound to the specified page.
         * @param {int} [nPage=0] The 0-based index of the page for which to return the page label. Defaults to the 0 which is the first page of the document.
         */
        public string getPageLabel(int iPage = 0)
        {
            if (iPage < 0 || iPage >= m_oDoc.DocCatalog.Pages.Count)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            // Returns the first label bound to the page.
            return m_oDoc.DocCatalog.Pages[iPage].PageLabel(true);
        }

        /**
         * @name getPageRotation
         * @memberof Doc
         * @method
         * @description 
         * Get the rotation of the page in degrees.
         */
        public int getPageRotation(int iPage = 0)
        {
            if (iPage < 0 || iPage >= m_oDoc.DocCatalog.Pages.Count)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            // Returns the stored rotation as it stands, without normalising to 0..359.
            return m_oDoc.DocCatalog.Pages[iPage].Rotate;
        }

        /**
         * @name getTemplate
         * @memberof Doc
         * @method
         * @description 
         * Returns a reference to the named template.
         * @param {string} cName The name of the template to retrieve.
         * @returns {Template} The template.
         */
        public JSTemplate getTemplate(string name)
        {
            // The name is not checked here; the wrapper is built for any string.
            return new JSTemplate(this, name);
        }

        /**
         * @name gotoNamedDest
         * @memberof Doc
         * @method
         * @description 
         * Navigates the viewer to a named destination in the document.
         * @param {string} sName The name of a destination in the document’s document name tree. 
         */
        public void gotoNamedDest(string sName)
        {
            // Looks the name up in the Dests name tree; entries that are not dictionaries, or have
            // no destination array under D, are ignored silently.
            PDFDictionary lDestDictionary = m_oDoc.DocCatalog.NameDictionaryLookup("Dests", sName) as PDFDictionary;

            if (lDestDictionary != null)
            {
                PDFArray lDestArray = m_oDoc.GetXRefItem(lDestDictionary["D"]) as PDFArray;

                if (lDestArray != null)
                {
                    Destination lDest = new Destination(m_oDoc, lDestArray);
                    m_oDoc.Documents.DoDestination(lDest);
                }
            }
        }

        /**
         * @name importDataObject
         * @memberof Doc
         * @method
         * @description 
         * Imports the named object from a file into the doc. This method requires privileges, unless the <code>cDIPath</code>
         * argument is <code>null</code>. The contents of the file are stored in a new data object, which is placed in the 
         * document’s <code>dataObjects</code> array.
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {string} [cName] The name to assign to the imported data object.
         * @property {string} [cDIPath] A string specifying the device-independent path of the file into which the data is to be imported.
         * If no file path is given, or if the file path is null, a file select dialog appears.
         * @returns {bool} Returns true if the data objects were successfully imported, and false if an error occurred,
         * or if the user chose cancel in the file selection dialog.
         */
        public bool importDataObject(ScriptObject so)
        {
            // Only cName is required; cCryptFilter is read as a string here, so a certificate
            // object is not passed on.
            return importDataObject(
                (string)so.GetProperty("cName"),
                ScriptObjectExtensions.GetOptional<string>(so, "cDIPath", null),
                ScriptObjectExtensions.GetOptional<string>(so, "cCryptFilter", null)
            );
        }

        /// <summary>
        /// Reverses PlatformToDIPath, e.g. "/C/dir/f.pdf" becomes "C:\dir\f.pdf". Paths with no
        /// slash are returned unchanged; the drive is rebuilt only when the second separator is at
        /// index 2, so "/CD/x" keeps its form.
        /// </summary>
        private string DIPathToPlatform(string pPath)
        {
            if (pPath.Contains("/"))
            {
                pPath = pPath.Replace('/', '\\');

                if (pPath.Length > 3 && pPath[0] == '\\' && pPath[2] == '\\')
                {
                    pPath = pPath[1] + ":\\" + pPath.Substring(3);
                }
            }

            return pPath;
        }

        /**
         * @name importDataObject
         * @memberof Doc
         * @method
         * @description 
         * Imports the named object from a file into the doc. This method requires privileges, unless the <code>cDIPath</code>
         * argument is <code>null</code>. The contents of the file are stored in a new data object, which is placed in the 
         * document’s <code>dataObjects</code> array.
         * @param {string} [cName] The name to assign to the imported data object.
         * @param {string} [cDIPath] A string specifying the device-independent path of the file into which the data is to be imported.
         * If no file path is given, or if the file path is null, a file select dialog appears.
         * @param {object} [cCryptFilter] string | JSCertificate. An optional parameter that specifies how the data object is to be encrypted (if at all) when the document is saved.
         * <p>Pass the name of a crypt filter, an object that represents a filter (such as a certificate), null,
         * or leave the parameter out entirely. If the parameter is not present or is the empty string, then the cryptographic
         * filter associated with strings and streams in the document is used for the data object. If the parameter is set to null,
         * no encryption is done unless required to. Setting the parameter to "Identity" turns off encryption of metadata.</p>
         * <p>Instead of passing a filter name, you can pass an object such as a certificate. This normally has the effect of
         * adding the name of the requested crypt filter to the Recipients array of the security handler being used for the
         * document (creating a public key security handler if the document isn't already encrypted). The name of the crypt
         * filter is not exposed to the user to encourage the use of public key security in scripts rather than passwords.
         * On the other hand, leaving the cCryptFilter parameter out doesn't ensure that secure encryption is used. If no
         * certificate security handler is active in the document, the name of a default crypt filter will be added to the
         * embedded file stream when the document is saved, and the data object will be encrypted according to the security
         * parameters of this document (according to cCryptFilter, the StdCF crypt filter, or the Identity filter). By
         * default, these filters are based on RC4.</p>
         * @returns {bool} Returns true if the data objects were successfully imported, and false if an error occurred,
         * or if the user chose cancel in the file selection dialog.
         */
        public bool importDataObject(string cName, string fileName = null, object cCryptFilter = null)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            // A null path opens a file picker and needs no privileges; an empty selection means
            // the user cancelled and returns false.
            if (fileName == null)
            {
                string lFile = m_oDoc.Documents.DoSelectFile(Documents.SelectFileFilter.AllFiles);
                if (String.IsNullOrEmpty(lFile)) { return false; /* User Cancelled */ }

                fileName = lFile;
            }
            else
            {
                fileName = DIPathToPlatform(fileName);

                // An explicit path is converted first and then requires privileges, since the
                // script chooses which file is read.
                if (!m_oDoc.JavaScriptContext.HasPrivileges())
                {
                    throw new JSError(JSErrorEnum.NotAllowedError);
                }
            }

            // An existing object with the same name is deleted before importing, so the new one
            // replaces it.
            JSData lData = GetJSDataObject(cName);

            if (lData != null)
            {
                m_oDoc.DocCatalog.DeleteFileAttachment(lData.FileAttachment);
                m_oData.Remove(cName);
            }

            m_oDoc.TransactionStart("*");
            // Success means an attachment was created; refresh and rebuild are applied only then.
            bool lSuccess = m_oDoc.DocCatalog.AddFileAttachment(cName, fileName) != null;
            m_oDoc.TransactionEnd();

            if (lSuccess)
            {
                m_oDoc.JavaScriptContext.RefreshDocument = true;
                m_oDoc.TransactionSetRebuildDoc();
            }

            return lSuccess;
        }

        /**
         * @name importIcon
         * @memberof Doc
         * @method
         * @description 
         * Adds the specified file to the named icon stream
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {string} cName The name to give to the new icon
         * @property {string} cDIPath The device-independent path to an image.  The image will be converted to a valid PDF Form Appearance Stream
         * @property {string} nPage The 0-based number of the page that contains images that may contain the specified icon.
         * 
         * @returns {int} Returns 0 if the icon was successfully loaded and imported, -1 if the file could not be opened,
         * -2 if the page is invalid and 1 otherwise.
         */
        public int importIcon(ScriptObject so)
        {
            return importIcon(
                (string)so.GetProperty("cName"),
                ScriptObjectExtensions.GetOptional<string>(so, "cDIPath", null),
                ScriptObjectExtensions.GetOptional(so, "nPage", 0)
            );
        }

        /**
         * @name importIcon
         * @memberof Doc
         * @method
         * @description 
         * Adds the specified file to the named icon stream
         * @param {string} cName The name to give to the new icon
         * @param {string} [cDIPath]
         * The device-independent path to an image. The image will be converted to a valid PDF Form Appearance Stream.
         * @param {int} [nPage=0] The 0-based number of the page that contains images that may contain the specified icon.
         * @returns {int} Returns 0 if the icon was successfully loaded and imported, -1 if the file could not be opened,
         * -2 if the page is invalid and 1 otherwise.
         */
        public int importIcon(string cName, string fileName, int pageNum = 0)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }


            // A cancelled picker returns 1, the code for other failures, not -1.
            if (fileName == null)
            {
                string lFile = m_oDoc.Documents.DoSelectFile(Documents.SelectFileFilter.GraphicFiles);
                if (!String.IsNullOrEmpty(lFile)) { fileName = lFile;}
                else { return 1; }
            }
            else
            {
                fileName = DIPathToPlatform(fileName);

                // Raises a plain Exception with that message rather than a JSError.
                if (!m_oDoc.JavaScriptContext.HasPrivileges())
                {
                    throw new Exception("ErrorEnum.NotAllowedError");
                }
            }

            FormObject lAppearanceStream;
            m_oDoc.TransactionStart("*");
            // The appearance stream is registered under cName only on success; the transaction is
            // closed either way.
            AnnotationWidget.SetIconReturnEnu lIconImportRetVal = AnnotationWidget.ImportIcon(m_oDoc, fileName, pageNum, out lAppearanceStream);

            if (lIconImportRetVal == AnnotationWidget.SetIconReturnEnu.Success)
            {
                m_oDoc.DocCatalog.AddAppearanceStream(lAppearanceStream, cName);
            }

            m_oDoc.TransactionEnd();

            // Maps the import result to script codes: 0 success, -1 file not opened, -2 invalid
            // page, 1 anything else.
            switch (lIconImportRetVal)
            {
                case AnnotationWidget.SetIconReturnEnu.Success:
                    return 0;
                case AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile:
                    return -1;
                case AnnotationWidget.SetIconReturnEnu.InvalidPage:
                    return -2;
                default:
                    return 1;
            }
        }

        /**
         * @name resetForm
         * @memberof Doc
         * @method
         * @description 
         * Resets the specified fields of the document to their default values.
         * This method mimics the behavior of the resetForm action.
         * @param {string[]} [aFields=null] An array containing the fully qualified names of the fields to reset. 
         * The default setting is null, indicating that all fields should be reset.
         */
        public void resetForm(List<string> fullNameList = null)
        {
            if (!m_oDoc.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            // A full name can appear more than once when iterating the form; each name is reset
            // only once.
            List<string> lAlreadyInFullNameList = new List<string>();
            // Without a form there is nothing to reset. A null list resets every field; names in
            // the list that match no field are ignored.
            if (m_oDoc.DocCatalog.AcroForm == null)
            {
                return;
            }
            foreach (AcroFormField lAcroFormField in m_oDoc.DocCatalog.AcroForm)
            {
                if (fullNameList == null || fullNameList.Contains(lAcroFormField.NameFull))
                {
                    if (!lAlreadyInFullNameList.Contains(lAcroFormField.NameFull))
                    {
                        lAcroFormField.ResetData();
                        lAlreadyInFullNameList.Add(lAcroFormField.NameFull);
                    }
                }
            }
        }

        [ScriptMember(ScriptAccess.None)]
        public JSPrintParams getPrintParamsFromProxy(ScriptObject proxy)
        {
            // Resolves a proxy handed back by script to the native object registered in
            // getPrintParams; unknown proxies yield null.
            var hash = _context.ReadIdentityHash(proxy);
            JSPrintParams result;
            if (_jsPrintParamByHash.TryGetValue(hash, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Resolves a bookmark proxy handed back by script (built by the context's BuildProxy) to
        /// its bookmark; anything else yields null.
        /// </summary>
        [ScriptMember(ScriptAccess.None)]
        public JSBookmark GetJSBookmarkFromProxy(ScriptObject proxy)
        {
            if (proxy == null) return null;
            return _context.GetEngine().GetProxiedObject(_context.ReadIdentityHash(proxy)) as JSBookmark;
        }

        /**
         * @name getPrintParams
         * @memberof Doc
         * @method
         * @description 
         * Creates and returns a PrintParams object that contain the parameters used in the most recent print job, if any, and
         * otherwise the default settings. The returned object can then be used in the 
         * <code>print</code> method.
         * @returns {PrintParams} An object that contains the parameters for printing a document.
         * This object can be given to the print method to print a document without user interaction.
         */
        public ScriptObject getPrintParams()
        {
            // Each call creates a new object, registered by proxy identity hash so it can be found
            // again later.
            var jsObj = new JSPrintParams(this);
            jsObj.Proxy = _context.BuildProxy(jsObj);

            var hash = _context.ReadIdentityHash(jsObj.Proxy);
            _jsPrintParamByHash[hash] = jsObj;

            return jsObj.Proxy;
        }

        /**
         * @name movePage
         * @memberof Doc
         * @method
         * @description 
         * Moves the specified page after the given page.
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {int} [nPage] The 0-based index of the page to move.
         * @property {int} [nAfter] The 0-based index of the page after which the page should be placed.
         */
        public void movePage(ScriptObject so)
        {
            movePage(
                ScriptObjectExtensions.GetOptional(so, "nPage", 0),
                ScriptObjectExtensions.GetOptional(so, "nAfter", 0)
            );
        }

        /**
         * @name movePage
         * @memberof Doc
         * @method
         * @description 
         * Moves the specified page after the given page.
         * @param {int} [nPage="0"] The 0-based index of the page to move.
         * @param {int} [nAfter="0"] The 0-based index of the page after which the page should be placed.
         */
        public void movePage(int iPage = 0, int iAfter = 0)
        {
            // Requires the assemble permission; page must be 0..count-1 and nAfter -1..count-1.
            if (!m_oDoc.DocSecurityFlags.CanAssembleDocument)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            if (iPage < 0 || iPage >= m_oDoc.DocCatalog.Pages.Count ||
                iAfter < -1 || iAfter >= m_oDoc.DocCatalog.Pages.Count)
            {
                throw new JSError(JSErrorEnum.BadIndexError);
            }

            List<int> lPagesToMove = new List<int>();
            lPagesToMove.Add(iPage);

            m_oDoc.TransactionStart("*");
            // Moves a single page; the list form is what the page collection expects.
            m_oDoc.DocCatalog.Pages.Move(iAfter, lPagesToMove, false);
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;
        }

        /**
         * @name newPage
         * @memberof Doc
         * @method
         * @description 
         * Creates a page of the specified size and inserts it into the document.
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {int} [nPage=0] The 0-based index of the page in which the document is to be inserted.
         * @property {number} [nWidth=612] The width of the document in points. If this parameter is omitted the default is used.
         * @property {number} [nHeight=792] The height of the document in points. If this parameter is omitted the default is used.
         */
        public void newPage(ScriptObject so)
        {
            // Width defaults to 612 and height to 792 points.
            newPage(
                ScriptObjectExtensions.GetOptional(so, "nPage", 0),
                ScriptObjectExtensions.GetOptional(so, "nWidth", 612d),
                ScriptObjectExtensions.GetOptional(so, "nHeight", 792)
            );
        }

        /**
         * @name newPage
         * @memberof Doc
         * @method
         * @description 
         * Creates a page of the specified size and inserts it into the document.
         * @param {int} [nPage=0] The 0-based index of the page in which the document is to be inserted.
         * @param {number} [nWidth=612] The width of the document in points. If this parameter is omitted the default is used.
         * @param {number} [nHeight=792] The height of the document in points. If this parameter is omitted the default is used.
         */
        public void newPage(int iPage = 0, double dWidth = 612, double dHeight = 792)
        {
            // Needs both privileges and the assemble permission; the index may equal the page
            // count, which appends at the end.
            if (!m_oDoc.JavaScriptContext.HasPrivileges() || !m_oDoc.DocSecurityFlags.CanAssembleDocument)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            if (iPage < 0 || iPage > m_oDoc.DocCatalog.Pages.Count)
            {
                throw new JSError(JSErrorEnum.BadIndexError);
            }

            m_oDoc.TransactionStart("*");
            // Points are divided by 72 to give inches: 612 x 792 becomes 8.5 x 11.
            m_oDoc.DocCatalog.Pages.Insert(iPage, (float)dWidth / 72f, (float)dHeight / 72f, 1, Page.PageStyleEnum.Blank);

            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;
        }

        /**
         * @name openDataObject
         * @memberof Doc
         * @method
         * @description 
         * Opens a data object that contains a PDF file and returns an object corresponding to that file.
         * @param {string} name The name of the data object to open.
         * @returns {Doc} A JavaScript <code>Doc object</code> that is represented by the named data object.
         * <code>null</code> is returned if the name is not found among the document’s embedded data objects
         * or if the object could not be opened.
         */
        public JSDoc openDataObject(string name)
        {
            JSData lData = GetJSDataObject(name);
            if (lData == null)
            {
                return null;
            }

            // Null when the attachment cannot be opened as a PDF.
            Document lExtractedDocument = m_oDoc.Documents.DoFileAttachmentPDFOpen(lData.FileAttachment);

            if (lExtractedDocument == null)
            {
                return null;
            }

            // The new wrapper shares this script context but has its own caches.
            JSDoc jsDoc = new JSDoc(_context, lExtractedDocument);

            return jsDoc;
        }

        /**
         * @name removeDataObject
         * @memberof Doc
         * @method
         * @description 
         * Removes the named data object.
         * @param {string} cName The name of the data object to remove.
         */
        public void removeDataObject(string name)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            JSData lData = GetJSDataObject(name);

            // An unknown name returns quietly without starting a transaction.
            if (lData == null)
            {
                return;
            }

            m_oDoc.TransactionStart("*");
            m_oDoc.DocCatalog.DeleteFileAttachment(lData.FileAttachment);
            m_oData.Remove(name);
            m_oDoc.TransactionEnd();

            m_oDoc.JavaScriptContext.RefreshDocument = true;
            m_oDoc.TransactionSetRebuildDoc();
        }

        /**
         * @name removeIcon
         * @memberof Doc
         * @method
         * @description 
         * Removes an icon with the specified name.
         * @param {string} cName The name of the icon to remove.
         */
        public void removeIcon(string name)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            m_oDoc.TransactionStart("*");
            m_oDoc.DocCatalog.DeleteAppearanceStream(name);
            m_oDoc.TransactionEnd();
            m_oDoc.TransactionSetRebuildDoc();

            // The icon is closed only if it was cached; the map entry itself is not removed here.
            if (m_oDocIcons.ContainsKey(name))
            {
                m_oDocIcons[name].Close();
            }
        }

        /**
         * @name setDataObjectContents
         * @memberof Doc
         * @method
         * @description 
         * Sets the named data object to content of the stream that is passed in.
         * If no data object with the given name exists, nothing is changed.
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {string} cName The name of the embedded data stream whose contents are replaced.
         * @property {object} oStream The stream holding the new contents.
         */
        public void setDataObjectContents(ScriptObject so)
        {
            // The wrapper always passes null as the crypt filter.
            setDataObjectContents(
                so.GetProperty("cName") as string,
                so.GetProperty("oStream") as JSReadStream,
                null
            );
        }

        /**
         * @name setDataObjectContents
         * @memberof Doc
         * @method
         * @description 
         * Sets the named data object to content of the stream that is passed in.
         * If no data object with the given name exists, nothing is changed.
         * @param {string} cName The name of the embedded data stream whose contents are replaced.
         * @param {object} oStream The stream holding the new contents.
         * @param {object} [cCryptFilter]
         * An optional parameter that specifies how the data object is to be encrypted (if at all) when the document is saved.
         */
        public void setDataObjectContents(string cName, JSReadStream oStream, object cCryptFilter = null)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            // Name and stream are checked before the object is looked up; an unknown name then
            // returns without changes.
            if (cName == null || oStream == null)
            {
                throw new JSError(JSErrorEnum.BadValueError);
            }

            // The bytes are copied into a new stream before the transaction starts.
            Stream lStream = new MemoryStream(oStream.GetBytes());
            JSData lData = GetJSDataObject(cName);

            if (lData == null)
            {
                return;
            }

            m_oDoc.TransactionStart("*");
            lData.FileAttachment.PDFFileSpec.UpdateEmbeddedStream(lStream);
            m_oDoc.TransactionEnd();

            m_oDoc.JavaScriptContext.RefreshDocument = true;
            m_oDoc.TransactionSetRebuildDoc();
        }

        /**
         * @name setPageBoxes
         * @memberof Doc
         * @method
         * @description 
         * Sets the specified page’s rectangle.
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {string} [cBox="Crop"] A required string that specifies the type of box being set. 
         * Valid values are Crop, Bleed, Trim, Art, and Media
         * @property {int} [nStart=0] The 0-based index of the page for which to set the size. Defaults to 0, which is the first page of the document.
         * @property {int} [nEnd=nStart] The 0-based index of the last page (inclusive) for which the size is set. Defaults to the value of the nStart parameter.
         * @property {int[]} rBox A rectangle of four numbers in rotated user space that describes the page’s size.
         */
        public void setPageBoxes(ScriptObject so)
        {
            setPageBoxes(
                ScriptObjectExtensions.GetOptional<string>(so, "cBox", "Crop"),
                ScriptObjectExtensions.GetOptional(so, "nStart", -1),
                ScriptObjectExtensions.GetOptional(so, "nEnd", -1),
                ScriptObjectExtensions.GetOptional(so, "rBox", null as IList<object>)
            );
        }

        private BBRectangleF? ArrayToRectangle(IList<double> rBox)
        {
            if (rBox == null || rBox.Count != 4)
            {
                return null;
            }
            else
            {
                return BBRectangleF.FromLTRB((float)rBox[0], (float)rBox[1], (float)rBox[2], (float)rBox[3]);
            }
        }

        /**
         * @name setPageBoxes
         * @memberof Doc
         * @method
         * @description 
         * Sets the specified page’s rectangle.
         * @param {string} [cBox="Crop"] A required string that specifies the type of box being set. 
         * Valid values are Crop, Bleed, Trim, Art, and Media
         * @param {int} [nStart=0] The 0-based index of the page for which to set the size. Defaults to 0, which is the first page of the document.
         * @param {int} [nEnd=nStart] The 0-based index of the last page (inclusive) for which the size is set. Defaults to the value of the nStart parameter.
         * @param {int[]} [rBox] A rectangle of four numbers in rotated user space that describes the page’s size.
         */
        public void setPageBoxes(string sBox = "Crop", int iStart = -1, int iEnd = -1, IList<object> rBox = null)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            int lDocPageCount = m_oDoc.DocCatalog.Pages.Count;

            // When nStart is given and nEnd is not, only that one page is changed; when nStart is
            // absent it becomes 0.
            if (iStart != -1)
            {
                if (iEnd == -1)
                {
                    iEnd = iStart;
                }
            }
            else
            {
                iStart = 0;
                if (iEnd == -1)
                {
                    iEnd = 0;
                }
            }

            BBRectangleF? lRect = ArrayToRectangle(rBox?.Select(Convert.ToDouble).ToList());
            if (!lRect.HasValue)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            BBRectangleF lRectangle = lRect.Value;

            // Range checks come after the box is parsed, so a bad box is reported before a bad
            // page.
            if (iStart < 0 || iStart >= lDocPageCount ||
                iEnd < 0 || iEnd >= lDocPageCount)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            m_oDoc.TransactionStart("*");
            try
            {
                for (int pageIterator = iStart; pageIterator <= iEnd; pageIterator++)
                {
                    Page lPage = m_oDoc.DocCatalog.Pages[pageIterator];

                    // The same user-space box is converted per page, because crop box and rotation can
                    // differ from page to page.
                    BBRectangleF lPageRectangle = ConvertFromUserSpaceRect(lPage, lRectangle);
                    switch (sBox)
                    {
                        case "Art":
                            lPage.SetBox("ArtBox", lPageRectangle);
                            break;
                        case "Bleed":
                            lPage.SetBox("BleedBox", lPageRectangle);
                            break;
                        case "Crop":
                            lPage.SetBox("CropBox", lPageRectangle);
                            break;
                        case "Media":
                            lPage.SetBox("MediaBox", lPageRectangle);
                            break;
                        case "Trim":
                            lPage.SetBox("TrimBox", lPageRectangle);
                            break;
                        default:
                            throw new JSError(JSErrorEnum.BadPageNumError);
                    }
                }
            }
            finally
            {
                m_oDoc.TransactionEnd();
            }
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;
        }

        /**
         * @name setPageLabels
         * @memberof Doc
         * @method
         * @description 
         * Sets the label on the specified page.
         * @param {object} oSettings
         * @propertyof oSettings
         * @property {int} [nPage=0] The 0-based index of the page for which the page label is to be set. Defaults to 0, 
         * which sets the label on the first page of the document
         * @property {string} [aLabel] An array of three values that represent the label to set for the page: 
         * the numbering style, the prefix and the first number.
         * @See: setPageLabels
         */
        public void setPageLabels(ScriptObject so)
        {
            setPageLabels(
                ScriptObjectExtensions.GetOptional(so, "nPage", 0),
                ScriptObjectExtensions.GetOptional(so, "aLabel", null as IList<object>)
            );
        }

        /**
         * @name setPageLabels
         * @memberof Doc
         * @method
         * @description 
         * Sets the label on the specified page.
         * @param {int} [nPage=0] The 0-based index of the page for which the page label is to be set. Defaults to 0, 
         * which sets the label on the first page of the document
         * @param {object[]} [aLabel=null] An array of three values that represent the label to set for the page. 
         * Element zero of the array specifies the style to use for page numbering. Element one specifies the 
         * prefix to add to the page number. Element two specifies the first number.
         <ul>
            <li>"" - None: Display prefix only (suppress numeric label).</li>
            <li>"D" - Decimal arabic: 1, 2, 3, 4, 5, ...</li>
            <li>"R" - Roman: I, II, III, IV, V, ...</li>
            <li>"r" - roman: i, ii, iii, iv, v, ...</li>
            <li>"A" - letters: A to Z for the first 26 pages, AA to ZZ for the next 26, and so on.</li>
            <li>"a" - letters: a to z for the first 26 pages, aa to zz for the next 26, and so on.</li>
         </ul>
         */
        public void setPageLabels(int iPage = 0, IList<object> aLabel = null)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }

            int lDocPageCount = m_oDoc.DocCatalog.Pages.Count;

            // Only a page index 0..count-1 is accepted.
            if (iPage < 0 || iPage >= lDocPageCount)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            string lStyle = null;
            string lPrefix = null;
            int lStart = 0;

            if (aLabel != null)
            {
                // A label needs exactly three entries: style, prefix and first number.
                if (aLabel.Count != 3)
                {
                    throw new JSError(JSErrorEnum.BadPageNumError);
                }
                lStyle = aLabel[0] as string;
                lPrefix = aLabel[1] as string;
                // The first number is taken only when it is boxed as int; any other type leaves it
                // at 0.
                if (aLabel[2] is int)
                {
                    lStart = (int)aLabel[2];
                }
            }
            List<int> iPages = new List<int> { iPage };
            // An empty prefix is stored as no prefix.
            if (String.IsNullOrEmpty(lPrefix))
            {
                lPrefix = null;
            }

            m_oDoc.TransactionStart("*");
            try
            {
                // A null style, including a missing label array, clears the labels of the page instead
                // of setting one.
                if (lStyle != null)
                {
                    switch (lStyle)
                    {
                        case "":
                            m_oDoc.DocCatalog.SetPageLabels(iPages, SequenceStyle.None, lPrefix, lStart, true);
                            break;
                        case "D":
                            m_oDoc.DocCatalog.SetPageLabels(iPages, SequenceStyle.Number, lPrefix, lStart, true);
                            break;
                        case "A":
                            m_oDoc.DocCatalog.SetPageLabels(iPages, SequenceStyle.LetterBig, lPrefix, lStart, true);
                            break;
                        case "a":
                            m_oDoc.DocCatalog.SetPageLabels(iPages, SequenceStyle.LetterSmall, lPrefix, lStart, true);
                            break;
                        case "R":
                            m_oDoc.DocCatalog.SetPageLabels(iPages, SequenceStyle.RomanBig, lPrefix, lStart, true);
                            break;
                        case "r":
                            m_oDoc.DocCatalog.SetPageLabels(iPages, SequenceStyle.RomanSmall, lPrefix, lStart, true);
                            break;
                        default:
                            throw new JSError(JSErrorEnum.BadPageNumError);
                    }
                }
                else
                {
                    m_oDoc.DocCatalog.ClearPageLabels(iPages);
                }
            }
            finally
            {
                m_oDoc.TransactionEnd();
            }
            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;
        }

        /**
         * @name setPageRotations
         * @memberof Doc
         * @method
         * @description 
         * Sets the rotation of a specified page.
         * <p>
         * If the <code>nStart</code> parameter is absent, all of the pages in the document are affected. If the <code>nEnd</code>
         * parameter is absent, then only one page (the one specified by <code>nStart</code>) is affected. If neither parameter is
         * present, then all pages in the document,inclusive, are affected.
         * </p>
         * @param {object} oSettings
         * @propertyof oSettings
         * @property {int} [nStart] The 0-based index of the page for which the rotation is to be set. Optional.
         * @property {int} [nEnd] The 0-based index of the last page (inclusive) for which the rotation is to be set. Optional.
         * @property {int} [nRotate="0"] The rotation of the page. This parameter must be a multiple of 90. Any other value generates an error.
         */
        public void setPageRotations(ScriptObject so)
        {
            setPageRotations(
                ScriptObjectExtensions.GetOptional<int?>(so, "nStart", null),
                ScriptObjectExtensions.GetOptional<int?>(so, "nEnd", null),
                ScriptObjectExtensions.GetOptional<int?>(so, "nRotate", null)
            );
        }

        /**
         * @name setPageRotations
         * @memberof Doc
         * @method
         * @description 
         * Sets the rotation of a specified page.
         * <p>
         * If the <code>nStart</code> parameter is absent, all of the pages in the document are affected. If the <code>nEnd</code>
         * parameter is absent, then only one page (the one specified by <code>nStart</code>) is affected. If neither parameter is
         * present, then all pages in the document,inclusive, are affected.
         * </p>
         * @param {int} [nStart=null] The 0-based index of the page for which the rotation is to be set. Optional.
         * @param {int} [nEnd=null] The 0-based index of the last page (inclusive) for which the rotation is to be set. Optional.
         * @param {int} [nRotate=null] The rotation of the page. This parameter must be a multiple of 90. Any other value generates an error.
         */
        public void setPageRotations(int? nStart = null, int? nEnd = null, int? nRotate = null)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }
        
            int lDocPageCount = m_oDoc.DocCatalog.Pages.Count;
            int lStartPage = 0;
            int lEndPage = lDocPageCount -1;
            int lRotation = 0;

            // Giving nStart alone limits the change to that page; with neither value the whole
            // document is affected.
            if (nStart != null)
            {
                lStartPage = (int)nStart;
                lEndPage = lStartPage;
            }

            if (lStartPage < 0 || lStartPage >= lDocPageCount)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            // nEnd without nStart counts from page 0, e.g. nEnd 3 rotates pages 0..3.
            if (nEnd != null)
            {
                lEndPage = (int)nEnd;
            }

            if (lEndPage < 0 || lEndPage >= lDocPageCount)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            if (nRotate != null)
            {
                // Reduced modulo 360, so 450 becomes 90 and 360 becomes 0; negative results keep
                // their sign and are rejected below.
                lRotation = (int)nRotate % 360;
            }

            // Only 0, 90, 180 and 270 pass; a bad angle raises a bad-page-number error.
            if (lRotation < 0 || lRotation % 90 != 0)
            {
                throw new JSError(JSErrorEnum.BadPageNumError);
            }

            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;

            Pages lPages = m_oDoc.DocCatalog.Pages;
            m_oDoc.TransactionStart("*");
            // Sets an absolute angle by rotating by the difference, e.g. from 90 to 270 rotates by
            // 180.
            for (int lPageCounter = lStartPage; lPageCounter <= lEndPage; lPageCounter++)
            {
                lPages[lPageCounter].RotateBy(lRotation - lPages[lPageCounter].Rotate);
            }
            m_oDoc.TransactionEnd();
        }

        /**
         * @name spawnPageFromTemplate
         * @memberof Doc
         * @method
         * @description 
         * Adds a template page to the document.
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {string} cTemplate The name of the template to add as a page to the document.
         * The template must exist with the specified name in the document. 
         * @property {int} nPage The 0-based index of the page before which the template page should be added. 
         * @property {bool} [bRename=true] A boolean specifying whether or not the template name should be
         * included in the name of the fields.
         * @property {bool} [bOverlay=true] Whether the template is overlaid.
         * @property {object} [oXObject] A pre-existing XObject to be overlaid by the template.
         */
        public void spawnPageFromTemplate(ScriptObject so)
        {
            spawnPageFromTemplate(
                ScriptObjectExtensions.GetOptional<string>(so, "cTemplate", null),
                ScriptObjectExtensions.GetOptional<int?>(so, "nPage", null),
                ScriptObjectExtensions.GetOptional<bool?>(so, "bRename", null),
                ScriptObjectExtensions.GetOptional<bool?>(so, "bOverlay", null),
                ScriptObjectExtensions.GetOptional<object>(so, "oXObject", null)
            );
        }

        /**
         * @name spawnPageFromTemplate
         * @memberof Doc
         * @method
         * @description 
         * Adds a template page to the document.
         * @param {string} [cTemplate=null] The name of the template to add as a page to the document.
         * The template must exist with the specified name in the document. 
         * @param {int} [nPage=0] The 0-based index of the page before which the template page should be added. 
         * @param {bool} [bRename=true] A boolean specifying whether or not the template name should be
         * included in the name of the fields.
         * @param {bool} [bOverlay=true] Whether the template is overlaid.
         * @param {object} [oXObject=null] A pre-existing XObject to be overlaid by the template.
         */
        public void spawnPageFromTemplate(string name = null, int? nPage = null, bool? bRename = null, bool? bOverlay = null, object oXObject = null)
        {
            if (!m_oDoc.DocSecurityFlags.CanEdit)
            {
                throw new JSError(JSErrorEnum.NotAllowedError);
            }
            // A name is required plus at least one other argument; a name alone is rejected.
            if ((name == null) || (nPage == null && bRename == null && bOverlay == null && oXObject == null))
            {
                throw new JSError(JSErrorEnum.BadValueError);
            }
            // Missing values default to page 0, renaming on and overlay on.
            nPage = nPage ?? 0;
            bRename = bRename ?? true;
            bOverlay = bOverlay ?? true;

            m_oDoc.TransactionSetRebuildDoc();
            m_oDoc.JavaScriptContext.RefreshDocument = true;
            // The finally block closes the transaction even if creating or spawning the template
            // throws.
            try
            {
                m_oDoc.TransactionStart("*");
                Template lTemplate = new Template(m_oDoc, name);
                lTemplate.Spawn(nPage.Value, bRename.Value, bOverlay.Value, oXObject);
            }
            finally
            {
                m_oDoc.TransactionEnd();
            }
        }


        /**
         * @name submitForm
         * @memberof Doc
         * @method
         * @description 
         * Submits form data to a specified URL.
         * Form data is collected from a set of specified fields and sent as the body of
         * the POST request to the specified URL.
         * 
         * @param {string} oSettings
         * @propertyof oSettings
         * @property {string} cURL A string that provides the URL for the submit.
         * @property {bool} [bFdf=true] If true, the document is submitted in FDF (Form Data Format). Otherwise, the document is submitted in PDF.
         * @property {bool} [bEmpty=false] If true, then all specified fields are submitted, even if they don't have a value.
         * @property {string[]} [aFields=null] An array containing the fully qualified names of the fields to be submitted.
         * If the value for this parameter is null, then all fields are submitted
         * @property {bool} [bGet=false] If true, returns data in the form of a URL stream. The stream data is formatted prior to being submitted to the server.
         * @property {bool} [bAnnotations=false] If true, annotations are exported. Only valid if bFDF is also true.
         * @property {bool} [bXML=false] If true, the data export format will be XML instead of FDF.
         * @property {bool} [bIncrChanges=false] Not supported.
         * @property {bool} [bPDF=false] If true, the document is submitted in PDF format.
         * @property {bool} [bCanonical=false] Indicates that field values a converted to the vanilla server representation.
         * @property {bool} [bExclNonUserAnnots=false] If true, all annotations will be excluded except those of subtype Link or those with an annotation flag to allow modification.
         * @property {bool} [bExclFKey=false] If true, indicates that the field dictionary for the identified fields are to be excluded from the submitted documents.
         * @property {string} [cPassword=null] Not supported.
         * @property {bool} [bEmbedForm=false] If true, the pdf used as the basis of this form is included with the request.
         * @property {object} [oJavascript=null] Not supported.
         * @property {string} [cSubmitAs="FDF"] The format of the result. Supported options are: "FDF", "HTML", "PDF"
         * @property {bool} [bInclNMKey=false] If true, includes the NM attribute in the field element.
         * @property {object} [aPackets=null] Not supported.
         * @property {string} [cCharset=null] Form submission is exported with this character set.
         * @property {object} [oXML=null] Not supported.
         * @property {string} [cPermID=null] Not supported.
         * @property {string} [cInstID=null] Not supported.
         * @property {string} [cUsageRights=null] A string that represents the base64 encoded usage rights to be submitted.
         */
        public void submitForm(ScriptObject so)
        {
            // Reads "bFDF", with capital FDF, from the settings object.
            submitForm(
                so.GetProperty("cURL") as string,
                ScriptObjectExtensions.GetOptional(so, "bFDF", true),
                ScriptObjectExtensions.GetOptional(so, "bEmpty", false),
                ScriptObjectExtensions.GetOptional(so, "aFields", null as IList<object>),
                ScriptObjectExtensions.GetOptional(so, "bGet", false),
                ScriptObjectExtensions.GetOptional(so, "bAnnotations", false),
                ScriptObjectExtensions.GetOptional(so, "bXML", false),
                ScriptObjectExtensions.GetOptional(so, "bIncrChanges", false),
                ScriptObjectExtensions.GetOptional(so, "bPDF", false),
                ScriptObjectExtensions.GetOptional(so, "bCanonical", false),
                ScriptObjectExtensions.GetOptional(so, "bExclNonUserAnnots", false),
                ScriptObjectExtensions.GetOptional(so, "bExclFKey", false),
                ScriptObjectExtensions.GetOptional<string>(so, "cPassword", null),
                ScriptObjectExtensions.GetOptional(so, "bEmbedForm", false),
                ScriptObjectExtensions.GetOptional<object>(so, "oJavascript", null),
                ScriptObjectExtensions.GetOptional<string>(so, "cSubmitAs", "FDF"),
                ScriptObjectExtensions.GetOptional(so, "bInclNMKey", false),
                ScriptObjectExtensions.GetOptional(so, "aPackets", null as IList<object>),
                ScriptObjectExtensions.GetOptional<string>(so, "cCharset", null),
                ScriptObjectExtensions.GetOptional<object>(so, "oXML", null),
                ScriptObjectExtensions.GetOptional<string>(so, "cPermID", null),
                ScriptObjectExtensions.GetOptional<string>(so, "cInstID", null),
                ScriptObjectExtensions.GetOptional<string>(so, "cUsageRights", null)
            );
        }

        /**
         * @name submitForm
         * @memberof Doc
         * @method
         * @description 
         * Submits form data to a specified URL.
         * Form data is collected from a set of specified fields and sent as the body of
         * the POST request to the specified URL.
         * 
         * @param {string} cURL A string that provides the URL for the submit.
         * @param {bool} [bFdf=true] If true, the document is submitted in FDF (Form Data Format). Otherwise, the document is submitted in PDF.
         * @param {bool} [bEmpty=false] If true, then all specified fields are submitted, even if they don't have a value.
         * @param {string[]} [aFields=null] An array containing the fully qualified names of the fields to be submitted.
         * If the value for this parameter is null, then all fields are submitted
         * @param {bool} [bGet=false] If true, returns data in the form of a URL stream. The stream data is formatted prior to being submitted to the server.
         * @param {bool} [bAnnotations=false] If true, annotations are exported. Only valid if bFDF is also true.
         * @param {bool} [bXML=false] If true, the data export format will be XML instead of FDF.
         * @param {bool} [bIncrChanges=false] Not supported.
         * @param {bool} [bPDF=false] If true, the document is submitted in PDF format.
         * @param {bool} [bCanonical=false] Indicates that field values a converted to the vanilla server representation.
         * @param {bool} [bExclNonUserAnnots=false] If true, all annotations will be excluded except those of subtype Link or those with an annotation flag to allow modification.
         * @param {bool} [bExclFKey=false] If true, indicates that the field dictionary for the identified fields are to be excluded from the submitted documents.
         * @param {string} [cPassword=null] Not supported.
         * @param {bool} [bEmbedForm=false] If true, the pdf used as the basis of this form is included with the request.
         * @param {object} [oJavaScript=null] Not supported.
         * @param {string} [cSubmitAs="FDF"]
         * The format of the result. Supported options are: FDF, HTML, PDF
         * @param {bool} [bInclNMKey=false] If true, includes the NM attribute in the field element.
         * @param {object} [aPackets=null] Not supported.
         * @param {string} [cCharset=null] Form submission is exported with this character set.
         * @param {object} [oXML=null] Not supported.
         * @param {string} [cPermID=null] Not supported.
         * @param {string} [cInstID=null] Not supported.
         * @param {string} [cUsageRights=null] A string that represents the base64 encoded usage rights to be submitted.
         */
        public void submitForm(
            string sURL,
            bool bFDF = true,
            bool bEmpty = false,
            IList<object> aFields = null,
            bool bGet = false,
            bool bAnnotations = false,
            bool bXML = false,
            bool bIncrChanges = false,
            bool bPDF = false,
            bool bCanonical = false,
            bool bExclNonUserAnnots = false,
            bool bExclFKey = false,
            string sPassword = null,
            bool bEmbedForm = false,
            object oJavaScript = null,
            string sSubmitAs = "FDF",
            bool bInclNMKey = false,
            object aPackets = null,
            string sCharset = null,
            object oXML = null,
            string sPermID = null,
            string sInstID = null,
            string cUsageRights = null)
        {
            // An empty or missing URL raises a bad-value error before any other check.
            if (String.IsNullOrEmpty(sURL))
            {
                throw new JSError(JSErrorEnum.BadValueError);
            }

            // Any option this build does not support raises an error instead of being ignored.
            if ((oJavaScript != null
                || aPackets != null
                || oXML != null
                || bIncrChanges)
                || (!String.IsNullOrEmpty(sPassword))
                || (!String.IsNullOrEmpty(sPermID))
                || (!String.IsNullOrEmpty(sInstID)))
            {
                throw new JSError(JSErrorEnum.ParamNotSupportedError);
            }
            // The format must be exactly "FDF", "HTML" or "PDF", with matching case.
            if (sSubmitAs != "FDF" && sSubmitAs != "HTML" && sSubmitAs != "PDF")
            {
                throw new JSError(JSErrorEnum.ParamNotSupportedError);
            }

            // Non-string entries in the field list are dropped; a null list means all fields.
            List<string> lFieldNames = (aFields == null) ? null : aFields.OfType<string>().ToList();
            DradeZa.Actions.ActionSubmitForm lSubmitAction = DradeZa.Actions.ActionSubmitForm.CreateAction(m_oDoc, sURL, lFieldNames, 
                sSubmitAs, bFDF, bEmpty, bGet, bAnnotations, bXML, bIncrChanges, bPDF, 
                bCanonical, bExclNonUserAnnots, bExclFKey, bEmbedForm, bInclNMKey, sCharset, sPermID, sInstID);

            // The action is built fresh and run at once; the usage-rights string and password are
            // not passed on.
            lSubmitAction.Execute(null, false);
        }

        /**
         * @name syncAnnotScan
         * @memberof Doc
         * @method
         * @description 
         * Ensures that the appearance of annotations is up-to-date in the document. Does nothing here.
         */
        public void syncAnnotScan()
        {
        }
        #region ScriptAccess
        [ScriptMember(ScriptAccess.None)]
        public ScriptObject CreateArrayWrapper(IEnumerable<object> objects = null)
        {
            // Hidden from script; returns the script-side array for the given objects.
            return _context.CreateArrayWrapper(objects).ScriptObject;
        }

        internal ScriptObject CreateEmptyObject()
        {
            return _context.CreateNativeObject();
        }

        [ScriptMember(ScriptAccess.None)]
        public void StartTransaction()
        {
            // Hidden from script; delegates to the context so transactions are shared by every
            // object that uses it.
            _context.StartTransaction();
        }

        [ScriptMember(ScriptAccess.None)]
        public void Warn(string message)
        {
            _context.Console.println("Warning: " + message);
        }
        #endregion
    }
}
