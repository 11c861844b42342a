/*
 * Tracks which operations are allowed on an open document by combining a working permission bit
 * set, a baseline copy read from the file, and per-document state such as XFA kind, signature type
 * and unlock status. Each Flag* getter tests one bit of the working set and then narrows the
 * answer with the busy state, the process-wide view mode, an attached remote or DMS document, the
 * parent package's own flags and any signature on the file. The Can* properties combine those
 * getters into answers about operations, and HasRestrictions reports whether any of them is
 * denied. Loaders call UpdateFlags, the XFA setters and SetDigitalSignatureType to set state,
 * while ResetFlags restores the baseline.
 */
using DradeZa.Forms.Signature;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using DigitalSignatureType = DradeZa.Forms.Signature.DigitalSignatureType;

namespace DradeZa.Security;

public class DocSecurityFlags
{
    private const string PDFSECURITY = "PDFSecurity";
    private const string PDFSECURITY_ACCESSIBLE_CONTENT = "accessibleContent";
    private const string PDFSECURITY_CHANGES = "change";
    private const string PDFSECURITY_CONTENT_COPY = "contentCopy";
    private const string PDFSECURITY_DOCUMENT_ASSEMBLY = "documentAssembly";
    private const string PDFSECURITY_FORM_FIELD_FILLING = "formFieldFilling";
    private const string PDFSECURITY_METADATA = "metadata";
    private const string PDFSECURITY_MODIFY_ANNOTS = "modifyAnnots";
    private const string PDFSECURITY_PRINT = "print";
    private const string PDFSECURITY_PRINT_HIGH_QUALITY = "printHighQuality";
    /// <summary>
    /// Static, so one view-mode setting applies to every instance at once; the Flag* getters read
    /// it directly rather than through the property.
    /// </summary>
    private static bool _isInViewMode = false;

    /// <summary>
    /// Working permission set that every Flag* getter tests; XFA setup, ForcePDFALock and
    /// UpdateFlags change it.
    /// </summary>
    private PrivilegesFlags m_eFlags;

    /// <summary>
    /// Baseline permissions that ResetFlags copies back into the working set; only the constructor,
    /// UpdateFlags with pUpdateFileFlags and UpdateFileFlags write it.
    /// </summary>
    private PrivilegesFlags m_eFileFlags;

    private Document m_oDoc;

    private ARemoteDocument m_oRemoteDocument;

    /// <summary>
    /// Most restrictive signature state seen so far; None means unsigned, and DigitalSignature
    /// blocks changes only when the preference disallows edits to signed files.
    /// </summary>
    private DigitalSignatureType m_eDigitalSignatureType;

    private bool m_bIsStaticXFADoc;

    private bool m_bIsDynamicXFADoc;

    /// <summary>
    /// Only CanExtract reads this, so a locked document can still print, edit or comment if its
    /// bits allow.
    /// </summary>
    private bool m_bUnlocked;

    /// <summary>
    /// A new instance with no document is built on each access, so IsBusy and IsPackageItem are
    /// false and FlagDMSCanEdit is true. Every bit that any Flag* getter tests is clear, so all of
    /// those getters report false.
    /// </summary>
    public static DocSecurityFlags SECURITY_FLAGS_NONE => new DocSecurityFlags(null, PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32);

    /// <summary>
    /// Sets every bit that the Flag* getters test. This exact value is the one CanExtract compares
    /// against, so a set built from this property is the only kind that can pass that test.
    /// </summary>
    public static DocSecurityFlags SECURITY_FLAGS_ALL => new DocSecurityFlags(null, PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32);

    /// <summary>
    /// The working set and the baseline both start as pFlags and the document starts unlocked with
    /// no signature, so ResetFlags on a new instance is a no-op for non-XFA documents.
    /// </summary>
    internal DocSecurityFlags(Document pDoc, PrivilegesFlags pFlags)
    {
        m_oDoc = pDoc;
        m_bIsStaticXFADoc = false;
        m_bIsDynamicXFADoc = false;
        ResetDigitalSignatureType();
        m_eFlags = pFlags;
        m_eFileFlags = m_eFlags;
        m_bUnlocked = true;
    }

    /// <summary>
    /// The object initializer runs after the constructor, so the XFA kind, signature type, baseline
    /// and unlock state are copied over the constructor's defaults. The remote document is left
    /// null, so a clone answers from its own bits and the document's state only.
    /// </summary>
    internal DocSecurityFlags Clone()
    {
        return new DocSecurityFlags(m_oDoc, m_eFlags)
        {
            m_bIsStaticXFADoc = m_bIsStaticXFADoc,
            m_bIsDynamicXFADoc = m_bIsDynamicXFADoc,
            m_eDigitalSignatureType = m_eDigitalSignatureType,
            m_eFileFlags = m_eFileFlags,
            m_eFlags = m_eFlags,
            m_oRemoteDocument = null,
            m_bUnlocked = m_bUnlocked
        };
    }

    public static bool IsInViewMode
    {
        get
        {
            return _isInViewMode;
        }
        // Raises IsInViewModeChanged with a null sender on every assignment, even when the value
        // does not change.
        set
        {
            _isInViewMode = value;
            IsInViewModeChanged?.Invoke(null, EventArgs.Empty);
        }
    }

    public static event EventHandler IsInViewModeChanged;

    public Document Document => m_oDoc;

    /// <summary>
    /// With pUpdateFileFlags false only the working set changes, so a later ResetFlags discards
    /// pFlags and goes back to the older baseline.
    /// </summary>
    internal void UpdateFlags(PrivilegesFlags pFlags, bool pUpdateFileFlags, bool pUnlocked)
    {
        m_bUnlocked = pUnlocked;
        m_eFlags = pFlags;
        if (pUpdateFileFlags)
        {
            m_eFileFlags = pFlags;
        }
    }

    internal void UpdateFileFlags(PrivilegesFlags pFlags)
    {
        m_eFileFlags = pFlags;
    }

    /// <summary>
    /// Leaves only the bits tested by FlagPrintDoc, FlagCopyFrom and FlagPrintDocHigh, plus
    /// reserved bits. Modifying, commenting, filling, accessible copy and assembly are cleared, and
    /// the baseline is not touched, so ResetFlags undoes this.
    /// </summary>
    public void ForcePDFALock()
    {
        m_eFlags = PrivilegesFlags.Bit3 | PrivilegesFlags.Bit5 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
    }

    /// <summary>
    /// Only Bit9 is added back for XFA documents. The modify and assembly bits cleared by the XFA
    /// setters and any restrictions read from the XFA attributes come back from the baseline unless
    /// the caller applies the XFA setup again.
    /// </summary>
    public void ResetFlags()
    {
        m_eFlags = m_eFileFlags;
        if (this.IsXFADocument)
        {
            m_eFlags |= PrivilegesFlags.Bit9;
        }
    }

    internal void SetRemoteDocument(ARemoteDocument pRemoteDocument)
    {
        m_oRemoteDocument = pRemoteDocument;
    }

    /// <summary>
    /// The mask keeps every bit except Bit4 and Bit11, which FlagModifyDoc and FlagAssembleDoc
    /// test, and Bit9 is then forced on so form filling stays possible. The attribute restrictions
    /// are applied after that, so formFieldFilling="0" can still clear Bit9.
    /// </summary>
    internal void SetStaticXFAFlags(Document pDoc, PDFStream pXFAStream)
    {
        m_bIsStaticXFADoc = true;
        m_eFlags &= PrivilegesFlags._Reserved1 | PrivilegesFlags._Reserved2 | PrivilegesFlags.Bit3 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
        m_eFlags |= PrivilegesFlags.Bit9;
        SetXFAPDFSecurity(pDoc, pXFAStream);
    }

    internal void SetDynamicXFAFlags(Document pDoc, PDFStream pXFAStream)
    {
        m_bIsDynamicXFADoc = true;
        // The warning is only a notice: the same flag changes as for static XFA are applied
        // whether or not the preference is set.
        if (!APreferences.Keg.EnableDynamicXFA)
        {
            pDoc.Documents.DoDocWarning(pDoc, Resources.WarnStrCanNotFillDynamicXFAFormFiles);
        }

        m_eFlags &= PrivilegesFlags._Reserved1 | PrivilegesFlags._Reserved2 | PrivilegesFlags.Bit3 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
        m_eFlags |= PrivilegesFlags.Bit9;
        SetXFAPDFSecurity(pDoc, pXFAStream);
    }

    /// <summary>
    /// Decompresses the XFA stream and parses only the text from the first '&lt;' through the last
    /// '&gt;', with newlines removed, as XML. Each permission attribute on the root element can
    /// only clear a bit, never set one. Only the exact value "0" restricts; any other value or a
    /// missing attribute leaves the bits unchanged.
    /// </summary>
    private void SetXFAPDFSecurity(Document pDoc, PDFStream pXFAStream)
    {
        if (pXFAStream == null || pDoc == null)
        {
            return;
        }

        StreamReader streamReader = new StreamReader(pXFAStream.DeCompress(pDoc));
        string xml = streamReader.ReadToEnd();
        int xmlStart = xml.IndexOf('<');
        int xmlEnd = xml.LastIndexOf('>');
        XElement root = XDocument.Load(new MemoryStream(PDFUtil.StrToByte(xml.Substring(xmlStart, xmlEnd - xmlStart + 1).Replace("\n", "")))).Root;
        if (root != null)
        {
            XAttribute xAttribute = null;
            // accessibleContent="0" clears Bit10, the bit tested by FlagCopyFromWAccess.
            xAttribute = root.Attribute("accessibleContent");
            if (xAttribute != null && xAttribute.Value == "0")
            {
                m_eFlags &= PrivilegesFlags._Reserved1 | PrivilegesFlags._Reserved2 | PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
            }

            // contentCopy="0" clears Bit5, the bit tested by FlagCopyFrom.
            xAttribute = root.Attribute("contentCopy");
            if (xAttribute != null && xAttribute.Value == "0")
            {
                m_eFlags &= PrivilegesFlags._Reserved1 | PrivilegesFlags._Reserved2 | PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
            }

            // formFieldFilling="0" clears Bit9, which undoes the Bit9 that the XFA setters forced
            // on just before this method ran.
            xAttribute = root.Attribute("formFieldFilling");
            if (xAttribute != null && xAttribute.Value == "0")
            {
                m_eFlags &= PrivilegesFlags._Reserved1 | PrivilegesFlags._Reserved2 | PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
            }

            // modifyAnnots="0" clears Bit6, the bit tested by the commenting getters.
            xAttribute = root.Attribute("modifyAnnots");
            if (xAttribute != null && xAttribute.Value == "0")
            {
                m_eFlags &= PrivilegesFlags._Reserved1 | PrivilegesFlags._Reserved2 | PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
            }

            // print="0" clears Bit3 only. Bit12 stays set, but CanPrintHigh still reports false
            // because it first requires CanPrint.
            xAttribute = root.Attribute("print");
            if (xAttribute != null && xAttribute.Value == "0")
            {
                m_eFlags &= PrivilegesFlags._Reserved1 | PrivilegesFlags._Reserved2 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
            }

            // printHighQuality="0" clears Bit12, the bit tested by FlagPrintDocHigh.
            xAttribute = root.Attribute("printHighQuality");
            if (xAttribute != null && xAttribute.Value == "0")
            {
                m_eFlags &= PrivilegesFlags._Reserved1 | PrivilegesFlags._Reserved2 | PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags._Reserved13to32;
            }
        }
    }

    public bool IsStaticXFADocument => m_bIsStaticXFADoc;

    public bool IsDynamicXFADocument => m_bIsDynamicXFADoc;

    public bool IsXFADocument => m_bIsStaticXFADoc || m_bIsDynamicXFADoc;

    /// <summary>
    /// Merges one signature into the stored state; a null signature is ignored. From None or
    /// DigitalSignature the new signature's type is adopted outright. From either form-fill
    /// certification, only CertDocMDPFillFormFields or CertDocMDPNoChangesAllowed replaces it, so a
    /// later plain signature cannot relax the state. Any other stored type, such as no-changes, is
    /// kept as it is. For example, stored FillFormFieldsAndMarkup plus a new NoChangesAllowed gives
    /// NoChangesAllowed.
    /// </summary>
    internal void SetDigitalSignatureType(DigitalSignature pDigitalSignature)
    {
        if (pDigitalSignature != null)
        {
            switch (m_eDigitalSignatureType)
            {
                default:
                    return;
                case DigitalSignatureType.None:
                case DigitalSignatureType.DigitalSignature:
                    m_eDigitalSignatureType = pDigitalSignature.DigitalSignatureType;
                    return;
                case DigitalSignatureType.CertDocMDPFillFormFields:
                case DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup:
                    break;
            }
            if (pDigitalSignature.DigitalSignatureType == DigitalSignatureType.CertDocMDPFillFormFields || pDigitalSignature.DigitalSignatureType == DigitalSignatureType.CertDocMDPNoChangesAllowed)
            {
                m_eDigitalSignatureType = pDigitalSignature.DigitalSignatureType;
            }
        }
    }

    /// <summary>
    /// Any nonzero count, including a negative one, yields DigitalSignature, so a certification
    /// type is dropped even while signatures remain.
    /// </summary>
    internal void ResetDigitalSignatureType(int pRemainingSignatureCount = 0)
    {
        if (pRemainingSignatureCount == 0)
        {
            m_eDigitalSignatureType = DigitalSignatureType.None;
        }
        else
        {
            m_eDigitalSignatureType = DigitalSignatureType.DigitalSignature;
        }
    }

    internal void ClearRemoteDocument()
    {
        m_oRemoteDocument = null;
    }

    /// <summary>
    /// True if any single check fails; a document counts as unrestricted only when all nine checks
    /// pass, with high-quality printing as the last one.
    /// </summary>
    public bool HasRestrictions
    {
        get
        {
            if (FlagPrintDoc && FlagModifyDoc && FlagCopyFrom && FlagCommenting && FlagFillFormFields && FlagFillFormFieldsRemoteCheck && FlagCopyFromWAccess && FlagAssembleDoc)
            {
                return !FlagPrintDocHigh;
            }

            return true;
        }
    }

    /// <summary>
    /// Same test as HasRestrictions, but the modify, commenting, form-fill and assembly checks use
    /// the variants that skip the DMS edit check.
    /// </summary>
    public bool HasRestrictionsNoDMS
    {
        get
        {
            if (FlagPrintDoc && FlagModifyDocNoDMS && FlagCopyFrom && FlagCommentingNoDMS && FlagFillFormFieldsNoDMS && FlagFillFormFieldsRemoteCheck && FlagCopyFromWAccess && FlagAssembleDocNoDMS)
            {
                return !FlagPrintDocHigh;
            }

            return true;
        }
    }

    /// <summary>
    /// A null document counts as not being a package item, which is what lets the package lookups
    /// below safely assume m_oDoc is set.
    /// </summary>
    private bool IsPackageItem
    {
        get
        {
            if (m_oDoc != null)
            {
                return m_oDoc.IsPackageAttachment;
            }

            return false;
        }
    }

    /// <summary>
    /// Reached only after IsPackageItem is true, so m_oDoc is non-null here; the Flag* getters that
    /// call it end up applying the package document's whole chain of checks as well.
    /// </summary>
    private DocSecurityFlags PackageFlags => m_oDoc.ParentPackageDocument.PackageDoc.DocSecurityFlags;

    public PrivilegesFlags FileFlags => m_eFileFlags;

    /// <summary>
    /// A new instance built from the baseline with the same document but no XFA kind, signature
    /// type or remote document, so its getters reflect the file's bits alone.
    /// </summary>
    public DocSecurityFlags FileDocSecurityFlags => new DocSecurityFlags(m_oDoc, m_eFileFlags);

    public bool CanExtract
    {
        get
        {
            // Requires the working set to equal exactly the SECURITY_FLAGS_ALL value: any cleared
            // bit, or any extra bit such as _Reserved1 or _Reserved2, makes this false.
            if (!IsBusy && m_eFlags == (PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32))
            {
                return m_bUnlocked;
            }

            return false;
        }
    }

    public bool CanSave
    {
        get
        {
            // Saving is allowed if any one kind of change is allowed. When none is, assembly alone
            // still permits saving.
            if (!CanEdit && !CanComment && !CanAddFormFields && !CanFillFormFields)
            {
                return FlagAssembleDoc;
            }

            return true;
        }
    }

    public bool CanSaveNoDMS
    {
        get
        {
            if (!CanEditNoDMS && !CanCommentNoDMS && !CanAddFormFieldsNoDMS && !CanFillFormFieldsNoDMS)
            {
                return FlagAssembleDocNoDMS;
            }

            return true;
        }
    }

    /// <summary>
    /// Passes pCheckSignature false, so a plain signature does not block reverting, but a
    /// certification type still does.
    /// </summary>
    public bool CanRevert => GetFlagModifyDoc(pCheckReader: true, pCheckSignature: false) && CanSaveAsRemote;

    /// <summary>
    /// Checks are taken in order, and the first one that applies decides: the parent package, then
    /// an attached remote document, then the DMS document. A plain local file with no DMS document
    /// can always be saved as, even in view mode.
    /// </summary>
    public bool CanSaveAsRemote
    {
        get
        {
            if (IsPackageItem)
            {
                return PackageFlags.CanSaveAsRemote;
            }

            if (m_oRemoteDocument != null)
            {
                if (m_oRemoteDocument.CanSaveAs)
                {
                    return !_isInViewMode;
                }

                return false;
            }

            if (m_oDoc?.DMSDocument == null)
            {
                return true;
            }

            if (m_oDoc.DMSDocument.CanSaveAs)
            {
                return !_isInViewMode;
            }

            return false;
        }
    }

    /// <summary>
    /// Only a package parent or a remote document that reports it cannot save can deny this; view
    /// mode and the DMS document are not consulted.
    /// </summary>
    public bool CanSaveRemote
    {
        get
        {
            if (IsPackageItem)
            {
                return PackageFlags.CanSaveRemote;
            }

            if (m_oRemoteDocument != null && !m_oRemoteDocument.CanSave)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A null document counts as not busy.
    /// </summary>
    public bool IsBusy => m_oDoc?.IsBusy ?? false;

    public bool CanPrint => FlagPrintDoc;

    public bool CanPrintHigh
    {
        get
        {
            if (CanPrint)
            {
                return FlagPrintDocHigh;
            }

            return false;
        }
    }

    public bool CanEdit => FlagModifyDoc;

    public bool CanEditNoDMS => FlagModifyDocNoDMS;

    public bool CanCopy => FlagCopyFrom;

    public bool CanCopyWithDisabilities => FlagCopyFromWAccess;

    public bool CanComment => FlagCommenting;

    public bool CanCommentNoDMS => FlagCommentingNoDMS;

    /// <summary>
    /// Adding form fields needs both commenting and editing, so any check that blocks either one
    /// also blocks this.
    /// </summary>
    public bool CanAddFormFields
    {
        get
        {
            if (CanComment)
            {
                return CanEdit;
            }

            return false;
        }
    }

    public bool CanAddFormFieldsNoDMS
    {
        get
        {
            if (CanCommentNoDMS)
            {
                return CanEditNoDMS;
            }

            return false;
        }
    }

    /// <summary>
    /// Unlike CanAddFormFields, the modify check here ignores a plain signature, so signature
    /// fields can be added to a signed file while other field edits are blocked.
    /// </summary>
    public bool CanAddSignatureFields
    {
        get
        {
            if (CanComment)
            {
                return GetFlagModifyDoc(pCheckReader: true, pCheckSignature: false);
            }

            return false;
        }
    }

    /// <summary>
    /// Bit9 alone is enough, but without it filling is still allowed when commenting is allowed and
    /// the package and remote checks pass. For example, Bit9 clear with Bit6 set and no remote
    /// document or package gives true.
    /// </summary>
    public bool CanFillFormFields => FlagFillFormFields || (CanComment && FlagFillFormFieldsRemoteCheck);

    public bool CanFillFormFieldsNoDMS => FlagFillFormFieldsNoDMS || (CanCommentNoDMS && FlagFillFormFieldsRemoteCheck);

    public bool CanAssembleDocumentOnly => FlagAssembleDoc;

    /// <summary>
    /// Needs both the assembly bit and editing; CanAssembleOrEditDocument below needs only one of
    /// them.
    /// </summary>
    public bool CanAssembleDocument
    {
        get
        {
            if (FlagAssembleDoc)
            {
                return CanEdit;
            }

            return false;
        }
    }

    public bool CanAssembleOrEditDocument
    {
        get
        {
            if (!FlagAssembleDoc)
            {
                return CanEdit;
            }

            return true;
        }
    }

    /// <summary>
    /// With pBypassAllowEdits true, a plain signature blocks both assembly and modification even
    /// when the preference allows edits to signed files.
    /// </summary>
    public bool GetCanAssembleOrEditDocument(bool pBypassAllowEdits = false)
    {
        if (!GetFlagAssembleDoc(pBypassAllowEdits))
        {
            return GetFlagModifyDoc(pCheckReader: true, pCheckSignature: true, pBypassAllowEdits);
        }

        return true;
    }

    public bool FlagPrintDoc
    {
        get
        {
            if (IsBusy)
            {
                return false;
            }

            // A package item needs its parent's permission too; this recurses through the
            // package's own flags.
            bool packageAllows = !IsPackageItem || PackageFlags.FlagPrintDoc;
            bool allowed = (m_eFlags & PrivilegesFlags.Bit3) == PrivilegesFlags.Bit3;
            // The remote document can only narrow a permission the local bit already grants. It is
            // never asked when the bit is clear, and the same pattern is used by every Flag*
            // getter.
            if (m_oRemoteDocument != null && allowed)
            {
                allowed = m_oRemoteDocument.FlagPrintDoc;
            }

            return allowed && packageAllows;
        }
    }

    public bool FlagModifyDoc => GetFlagModifyDoc(pCheckReader: true);

    /// <summary>
    /// pCheckReader decides whether view mode blocks modification, and pCheckSignature false
    /// ignores a plain signature. Any certification type blocks modification whatever the arguments
    /// are. For example, with a plain signature, the preference allowing edits, pCheckSignature
    /// true and no bypass, the Bit4 result stands; setting pBypassAllowEdits true makes it false.
    /// </summary>
    public bool GetFlagModifyDoc(bool pCheckReader, bool pCheckSignature = true, bool pBypassAllowEdits = false)
    {
        if (!FlagDMSCanEdit)
        {
            return false;
        }

        if (IsBusy)
        {
            return false;
        }

        bool inViewMode = pCheckReader && _isInViewMode;
        bool packageAllows = !inViewMode && (!IsPackageItem || PackageFlags.FlagModifyDoc);
        bool allowed = !inViewMode && (m_eFlags & PrivilegesFlags.Bit4) == PrivilegesFlags.Bit4;
        if (m_oRemoteDocument != null && allowed)
        {
            allowed = m_oRemoteDocument.FlagModifyDoc;
        }

        DigitalSignatureType eDigitalSignatureType = m_eDigitalSignatureType;
        if (eDigitalSignatureType != DigitalSignatureType.None)
        {
            if (eDigitalSignatureType == DigitalSignatureType.DigitalSignature)
            {
                if (pCheckSignature && (pBypassAllowEdits || !APreferences.Keg.AllowEditsToSignedFiles))
                {
                    allowed = false;
                }
            }
            else
            {
                allowed = false;
            }
        }

        return allowed && packageAllows;
    }

    /// <summary>
    /// Matches GetFlagModifyDoc with pCheckReader and pCheckSignature true and no bypass, except
    /// that the DMS edit check is skipped.
    /// </summary>
    public bool FlagModifyDocNoDMS
    {
        get
        {
            if (IsBusy)
            {
                return false;
            }

            bool packageAllows = !_isInViewMode && (!IsPackageItem || PackageFlags.FlagModifyDoc);
            bool allowed = !_isInViewMode && (m_eFlags & PrivilegesFlags.Bit4) == PrivilegesFlags.Bit4;
            if (m_oRemoteDocument != null && allowed)
            {
                allowed = !_isInViewMode && m_oRemoteDocument.FlagModifyDoc;
            }

            DigitalSignatureType eDigitalSignatureType = m_eDigitalSignatureType;
            if (eDigitalSignatureType != DigitalSignatureType.None)
            {
                if (eDigitalSignatureType == DigitalSignatureType.DigitalSignature)
                {
                    if (!APreferences.Keg.AllowEditsToSignedFiles)
                    {
                        allowed = false;
                    }
                }
                else
                {
                    allowed = false;
                }
            }

            return allowed && packageAllows;
        }
    }

    /// <summary>
    /// Only the bit and the remote document count; busy state, view mode, the package and any
    /// signature are ignored.
    /// </summary>
    public bool FlagCopyFrom
    {
        get
        {
            bool flag = (m_eFlags & PrivilegesFlags.Bit5) == PrivilegesFlags.Bit5;
            if (m_oRemoteDocument != null && flag)
            {
                flag = m_oRemoteDocument.FlagCopyFrom;
            }

            return flag;
        }
    }

    public bool FlagCommenting => GetFlagCommenting(pCheckReader: true);

    /// <summary>
    /// View mode is applied only in the last branch, for a document with no remote document that is
    /// not a PhantomDocument. A remote or phantom document can therefore be commented on in view
    /// mode if its remote side allows it.
    /// </summary>
    public bool GetFlagCommenting(bool pCheckReader)
    {
        if (!FlagDMSCanEdit)
        {
            return false;
        }

        if (IsBusy)
        {
            return false;
        }

        bool packageAllows = !IsPackageItem || PackageFlags.FlagCommenting;
        bool allowed = (m_eFlags & PrivilegesFlags.Bit6) == PrivilegesFlags.Bit6;
        if (m_oRemoteDocument != null)
        {
            if (allowed)
            {
                allowed = m_oRemoteDocument.FlagCommenting;
            }
        }
        else if (m_oDoc is PhantomDocument)
        {
            // A PhantomDocument with no remote document keeps its Bit6 result unchanged.
            if (m_oDoc.RemoteDocument != null && allowed)
            {
                allowed = m_oDoc.RemoteDocument.FlagCommenting;
            }
        }
        else
        {
            bool inViewMode = pCheckReader && _isInViewMode;
            packageAllows &= !inViewMode;
            allowed &= !inViewMode;
        }

        DigitalSignatureType eDigitalSignatureType = m_eDigitalSignatureType;
        // Of the certification types, only CertDocMDPFillFormFieldsAndMarkup still allows
        // comments; a plain signature never blocks commenting.
        if (eDigitalSignatureType != DigitalSignatureType.None && eDigitalSignatureType != DigitalSignatureType.DigitalSignature && eDigitalSignatureType != DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
        {
            allowed = false;
        }

        return allowed && packageAllows;
    }

    /// <summary>
    /// Unlike GetFlagCommenting, this applies view mode in every case, including remote documents,
    /// and has no PhantomDocument branch.
    /// </summary>
    public bool FlagCommentingNoDMS
    {
        get
        {
            if (IsBusy)
            {
                return false;
            }

            bool packageAllows = !_isInViewMode && (!IsPackageItem || PackageFlags.FlagCommenting);
            bool allowed = !_isInViewMode && (m_eFlags & PrivilegesFlags.Bit6) == PrivilegesFlags.Bit6;
            if (m_oRemoteDocument != null)
            {
                if (allowed)
                {
                    allowed = m_oRemoteDocument.FlagCommenting;
                }
            }
            else
            {
                packageAllows &= !_isInViewMode;
                allowed &= !_isInViewMode;
            }

            DigitalSignatureType eDigitalSignatureType = m_eDigitalSignatureType;
            if (eDigitalSignatureType != DigitalSignatureType.None && eDigitalSignatureType != DigitalSignatureType.DigitalSignature && eDigitalSignatureType != DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
            {
                allowed = false;
            }

            return allowed && packageAllows;
        }
    }

    /// <summary>
    /// View mode and the package parent are not checked here. Both form-fill certification types
    /// and a plain signature keep Bit9's answer, and only other certification types such as
    /// no-changes clear it.
    /// </summary>
    public bool FlagFillFormFields
    {
        get
        {
            if (!FlagDMSCanEdit)
            {
                return false;
            }

            if (IsBusy)
            {
                return false;
            }

            bool flag = (m_eFlags & PrivilegesFlags.Bit9) == PrivilegesFlags.Bit9;
            if (m_oRemoteDocument != null && flag)
            {
                flag = m_oRemoteDocument.FlagFillFormFields;
            }

            DigitalSignatureType eDigitalSignatureType = m_eDigitalSignatureType;
            if (eDigitalSignatureType != DigitalSignatureType.None && eDigitalSignatureType != DigitalSignatureType.DigitalSignature && eDigitalSignatureType != DigitalSignatureType.CertDocMDPFillFormFields && eDigitalSignatureType != DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
            {
                flag = false;
            }

            return flag;
        }
    }

    /// <summary>
    /// Same as FlagFillFormFields except that the DMS edit check is skipped.
    /// </summary>
    public bool FlagFillFormFieldsNoDMS
    {
        get
        {
            if (IsBusy)
            {
                return false;
            }

            bool flag = (m_eFlags & PrivilegesFlags.Bit9) == PrivilegesFlags.Bit9;
            if (m_oRemoteDocument != null && flag)
            {
                flag = m_oRemoteDocument.FlagFillFormFields;
            }

            DigitalSignatureType eDigitalSignatureType = m_eDigitalSignatureType;
            if (eDigitalSignatureType != DigitalSignatureType.None && eDigitalSignatureType != DigitalSignatureType.DigitalSignature && eDigitalSignatureType != DigitalSignatureType.CertDocMDPFillFormFields && eDigitalSignatureType != DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
            {
                flag = false;
            }

            return flag;
        }
    }

    /// <summary>
    /// With no package and no remote document this is true, so in CanFillFormFields the commenting
    /// route then depends only on commenting.
    /// </summary>
    private bool FlagFillFormFieldsRemoteCheck
    {
        get
        {
            if (IsBusy)
            {
                return false;
            }

            if (IsPackageItem)
            {
                return PackageFlags.FlagFillFormFieldsRemoteCheck;
            }

            return m_oRemoteDocument?.FlagFillFormFields ?? true;
        }
    }

    /// <summary>
    /// Like FlagCopyFrom, this ignores busy state, view mode, the package and any signature.
    /// </summary>
    public bool FlagCopyFromWAccess
    {
        get
        {
            bool flag = (m_eFlags & PrivilegesFlags.Bit10) == PrivilegesFlags.Bit10;
            if (m_oRemoteDocument != null && flag)
            {
                flag = m_oRemoteDocument.FlagCopyFromWAccess;
            }

            return flag;
        }
    }

    public bool FlagAssembleDoc => GetFlagAssembleDoc();

    /// <summary>
    /// View mode always blocks assembly, unlike GetFlagModifyDoc where it depends on pCheckReader.
    /// The signature handling matches GetFlagModifyDoc with pCheckSignature true.
    /// </summary>
    public bool GetFlagAssembleDoc(bool pBypassAllowEdits = false)
    {
        if (!FlagDMSCanEdit)
        {
            return false;
        }

        if (IsBusy)
        {
            return false;
        }

        bool packageAllows = !_isInViewMode && (!IsPackageItem || PackageFlags.FlagAssembleDoc);
        bool allowed = !_isInViewMode && (m_eFlags & PrivilegesFlags.Bit11) == PrivilegesFlags.Bit11;
        if (m_oRemoteDocument != null && allowed)
        {
            allowed = !_isInViewMode && m_oRemoteDocument.FlagAssembleDoc;
        }

        DigitalSignatureType eDigitalSignatureType = m_eDigitalSignatureType;
        if (eDigitalSignatureType != DigitalSignatureType.None)
        {
            if (eDigitalSignatureType == DigitalSignatureType.DigitalSignature)
            {
                if (pBypassAllowEdits || !APreferences.Keg.AllowEditsToSignedFiles)
                {
                    allowed = false;
                }
            }
            else
            {
                allowed = false;
            }
        }

        return allowed && packageAllows;
    }

    public bool FlagAssembleDocNoDMS
    {
        get
        {
            if (IsBusy)
            {
                return false;
            }

            bool packageAllows = !_isInViewMode && (!IsPackageItem || PackageFlags.FlagAssembleDoc);
            bool allowed = !_isInViewMode && (m_eFlags & PrivilegesFlags.Bit11) == PrivilegesFlags.Bit11;
            if (m_oRemoteDocument != null && allowed)
            {
                allowed = !_isInViewMode && m_oRemoteDocument.FlagAssembleDoc;
            }

            DigitalSignatureType eDigitalSignatureType = m_eDigitalSignatureType;
            if (eDigitalSignatureType != DigitalSignatureType.None)
            {
                if (eDigitalSignatureType == DigitalSignatureType.DigitalSignature)
                {
                    // Returning here directly gives the same false result that setting allowed
                    // would.
                    if (!APreferences.Keg.AllowEditsToSignedFiles)
                    {
                        return false;
                    }
                }
                else
                {
                    allowed = false;
                }
            }

            return allowed && packageAllows;
        }
    }

    /// <summary>
    /// Busy state and view mode are not checked here; CanPrintHigh adds the FlagPrintDoc
    /// requirement, which does check busy state.
    /// </summary>
    public bool FlagPrintDocHigh
    {
        get
        {
            bool packageAllows = !IsPackageItem || PackageFlags.FlagPrintDocHigh;
            bool allowed = (m_eFlags & PrivilegesFlags.Bit12) == PrivilegesFlags.Bit12;
            if (m_oRemoteDocument != null && allowed)
            {
                allowed = m_oRemoteDocument.FlagPrintDocHigh;
            }

            return allowed && packageAllows;
        }
    }

    /// <summary>
    /// True when there is no document or no DMS document, so only a DMS-backed document can be
    /// blocked by this check.
    /// </summary>
    public bool FlagDMSCanEdit => m_oDoc?.DMSDocument?.CanEdit(false) ?? true;
}
