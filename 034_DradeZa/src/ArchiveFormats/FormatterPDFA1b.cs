/*
 * Checks a loaded PDF document against PDF/A-1b rules and rewrites it toward conformance,
 * reporting every finding as a tree of message items. Validate runs a fixed sequence of read-only
 * checks over the trailer, metadata, streams, cross-reference entries, attachments, actions,
 * layers, page content, annotations and resources. Format runs matching repair steps in a similar
 * order and finally sets the PDF/A output intent. Each step gathers its findings into a local list
 * and returns either null or one group item holding them, which AddMessage appends to the shared
 * message list that both entry points clear and return. Page and appearance scans are handed the
 * shared character tracker that the later font checks read, so the content passes must run before
 * the resource pass.
 */
namespace DradeZa.ArchiveFormats
{
    /// <summary>
    /// The formatter keeps two pieces of state across calls: the message list handed back by
    /// Validate and Format, and the character tracker. Finish must be the last call, because it
    /// clears the document reference and the message list that every other public member uses.
    /// </summary>
    public class FormatterPDFA1b : AFormatter
    {
        /// <summary>
        /// Findings for the current Validate or Format run. The list is cleared at the start of
        /// each run and returned to the caller by reference. The modification-date handler also
        /// appends to it, so items can arrive after Format has already returned.
        /// </summary>
        private System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> m_oMessageList;
        /// <summary>
        /// Character usage per font. The outer key is the font's cross-reference index, and the
        /// resource passes look fonts given inline rather than by reference up under -1. The inner
        /// key is an integer per character. Every content cleanse object is handed this dictionary,
        /// and the font passes read from it to decide whether any tracked character was visible.
        /// Only Format clears it, so Validate also sees entries left from earlier runs.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, DradeZa.Fonts.TextData.PDFTextData.CharTrackItem>> m_oCharTracker;

        public FormatterPDFA1b(Document pDocument) : base(pDocument)
        {
            // Both collections are created once here and reused for the life of the formatter, not
            // rebuilt per run.
            m_oMessageList = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            m_oCharTracker = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, DradeZa.Fonts.TextData.PDFTextData.CharTrackItem>>();
        }

        /// <summary>
        /// Detaches from the document's modification-date event, drops the document, and empties
        /// and discards the message list. Validate and Format dereference these fields, so the
        /// formatter cannot be used again after this call.
        /// </summary>
        public override void Finish()
        {
            // The null check lets Finish run even when the document reference is already gone.
            if (m_oDocument != null)
            {
                // A new delegate over the same target and method compares equal to the one added
                // in Format, so the subscription is found and removed. If none was ever added, the
                // removal does nothing.
                m_oDocument.Documents.OnDocModDateUpdate -= new HandlerDocument(Documents_OnDocModDateUpdate);
            }
            m_oDocument = null;
            // The list is cleared before the field is nulled, which also empties the list object
            // that earlier callers may still hold from Validate or Format.
            m_oMessageList.Clear();
            m_oMessageList = null;
        }

        /// <summary>
        /// Single entry point for adding to the run's message list. Null is ignored, which lets
        /// every step return null when it found nothing.
        /// </summary>
        private void AddMessage(DradeZa.Dependencies.IMessageItem pFormatterMessage)
        {
            if (pFormatterMessage != null)
            {
                m_oMessageList.Add(pFormatterMessage);
            }
        }

        /// <summary>
        /// Part and Conformance together identify the target level. FormatDocumentInfo passes both
        /// to SetPDFAMetadata, as the strings "1" and "B".
        /// </summary>
        public override int Part { get { return 1; } }

        /// <summary>
        /// Conformance letter for this formatter, used alongside Part.
        /// </summary>
        public override string Conformance { get { return "B"; } }

        /// <summary>
        /// Reports PDF/A-1b problems without repairing the document. Remote documents end the run
        /// with a single error. Otherwise each check appends at most one item, usually a group
        /// whose children are the individual findings, so the returned list holds top-level
        /// categories rather than every finding directly.
        /// </summary>
        public override System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> Validate()
        {
            // Only the message list is reset here; the character tracker keeps whatever earlier
            // runs recorded.
            m_oMessageList.Clear();
            // Remote documents are rejected before any other inspection, so the returned list then
            // holds exactly this one error.
            if (m_oDocument.IsRemote)
            {
                AddMessage(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrPDFAErrorCanNotConvertRemoteDocs));
                return m_oMessageList;
            }
            // Only the file stream wrapper exposes an offset, and other stream types skip this
            // check. A positive offset means bytes come before the header, which is reported as an
            // informational message rather than an error.
            PDFFileStreamWrapper fileStream = m_oDocument.Stream as PDFFileStreamWrapper;
            if (fileStream != null && fileStream.Offset > 0)
            {
                AddMessage(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrPDFHeaderIsNotAtStart));
            }
            // A missing trailer ID is only informational. An encryption dictionary is an error,
            // because Format removes the security instead.
            if (m_oDocument.Trailer.ID == null)
            {
                AddMessage(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrPDFDoesNotHaveAnID));
            }
            if (m_oDocument.Trailer.Encryption != null)
            {
                AddMessage(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrPDFContainsDocumentSecurity));
            }
            // ValidateDocumentInfo runs first, so metadata findings lead the list.
            AddMessage(ValidateDocumentInfo());
            AddMessage(ValidateStreams());
            AddMessage(ValidateIndirectReferences());
            // Attachments are counted from two sources: file attachment annotations on every page,
            // and the catalog's own attachment list, which may be null. Example: two annotation
            // attachments plus one catalog attachment give a single error reporting 3.
            int embeddedFileCount = GetAnnotationFileAttachments().Count;
            if (m_oDocument.DocCatalog.FileAttachments != null)
            {
                embeddedFileCount += m_oDocument.DocCatalog.FileAttachments.Count;
            }
            if (embeddedFileCount > 0)
            {
                AddMessage(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFContainsEmbeddedFiles, embeddedFileCount)));
            }
            // The remaining checks do not depend on each other, except through the character
            // tracker. ValidatePageContent and ValidateAnnotations hand it to their cleanse
            // objects before ValidateResources reads it for the font checks.
            AddMessage(ValidateDocumentActions());
            AddMessage(ValidateDocumentLayers());
            AddMessage(ValidatePageContent());
            AddMessage(ValidateAnnotations());
            AddMessage(ValidateResources());
            return m_oMessageList;
        }

        /// <summary>
        /// Repairs the document in place and returns the messages describing what changed or could
        /// not be fixed. A failure in any step skips all later steps, including setting the output
        /// intent, and is reported as one error. Messages gathered before the failure stay in the
        /// list.
        /// </summary>
        public override System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> Format()
        {
            try
            {
                m_oMessageList.Clear();
                // Both the message list and the character tracker start empty. Font repairs in
                // FormatResources therefore see only the usage recorded by this run's page and
                // annotation passes.
                m_oCharTracker.Clear();
                if (m_oDocument.IsRemote)
                {
                    AddMessage(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrPDFAErrorCanNotConvertRemoteDocs));
                    return m_oMessageList;
                }
                // Encryption is handled first, so later steps work on the document after its
                // security has been reset. The call passes RC4, two empty strings and the listed
                // privilege flags, and the run then records a warning that security was removed.
                if (m_oDocument.Trailer.Encryption != null)
                {
                    m_oDocument.SetSecurityPrivilegeFlags(DradeZa.Security.EncryptionLevelEnum.RC4, string.Empty, string.Empty,
                        DradeZa.Security.PrivilegesFlags.Bit3 | DradeZa.Security.PrivilegesFlags.Bit4 | DradeZa.Security.PrivilegesFlags.Bit5 | DradeZa.Security.PrivilegesFlags.Bit6 |
                        DradeZa.Security.PrivilegesFlags._Reserved7 | DradeZa.Security.PrivilegesFlags._Reserved8 | DradeZa.Security.PrivilegesFlags.Bit9 | DradeZa.Security.PrivilegesFlags.Bit10 |
                        DradeZa.Security.PrivilegesFlags.Bit11 | DradeZa.Security.PrivilegesFlags.Bit12 | DradeZa.Security.PrivilegesFlags._Reserved13to32);
                    AddMessage(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, DradeZa.Properties.Resources.StrPDFContainsSecurityRemoved));
                }
                // Removing before adding keeps exactly one subscription, even when Format is
                // called repeatedly on the same formatter. Removing a handler that is absent does
                // nothing.
                m_oDocument.Documents.OnDocModDateUpdate -= new HandlerDocument(Documents_OnDocModDateUpdate);
                m_oDocument.Documents.OnDocModDateUpdate += new HandlerDocument(Documents_OnDocModDateUpdate);
                // Streams are repaired before anything else reads them, so later passes see
                // corrected lengths and filters.
                AddMessage(FormatStreams());
                AddMessage(FormatIndirectReferences());
                AddMessage(FormatFileAttachments());
                AddMessage(FormatDocumentActions());
                AddMessage(FormatDocumentLayers());
                // Page content comes before annotations, and both scans are handed the character
                // tracker that FormatResources reads last.
                AddMessage(FormatPageContent());
                // Forces a full garbage collection between the page and annotation passes, so
                // objects the page pass left unreachable are reclaimed before the annotation pass
                // allocates its own.
                System.GC.Collect();
                AddMessage(FormatAnnotations());
                AddMessage(FormatResources());
                // Reached only if every earlier step returned without throwing.
                m_oDocument.DocCatalog.SetOutputIntentPDFA();
            }
            catch (System.Exception ex)
            {
                // ToString includes the exception type and stack trace, not just the message text.
                AddMessage(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, ex.ToString()));
            }
            return m_oMessageList;
        }

        /// <summary>
        /// Event handler for modification-date updates. It acts only when the event's document is
        /// the same object this formatter works on, so other documents raising the event are
        /// ignored. Its result goes into the current message list, which Format may already have
        /// returned to its caller.
        /// </summary>
        private void Documents_OnDocModDateUpdate(Document pDocument)
        {
            if (object.ReferenceEquals(m_oDocument, pDocument))
            {
                AddMessage(FormatDocumentInfo());
            }
        }

        /// <summary>
        /// Collects every file attachment annotation across all pages. Each page's annotations are
        /// loaded first, so that the collection that includes remote annotations is filled. The
        /// result is always a new list, empty when there are none.
        /// </summary>
        private System.Collections.Generic.List<DradeZa.Annotations.AnnotationFileAttachment> GetAnnotationFileAttachments()
        {
            System.Collections.Generic.List<DradeZa.Annotations.AnnotationFileAttachment> attachments = new System.Collections.Generic.List<DradeZa.Annotations.AnnotationFileAttachment>();
            foreach (Page page in m_oDocument.DocCatalog.Pages)
            {
                page.Annotations.Load(false, true);
                foreach (DradeZa.Annotations.Annotation annotation in page.Annotations.AnnotationsWithRemote)
                {
                    DradeZa.Annotations.AnnotationFileAttachment attachment = annotation as DradeZa.Annotations.AnnotationFileAttachment;
                    if (attachment != null)
                    {
                        attachments.Add(attachment);
                    }
                }
            }
            return attachments;
        }

        /// <summary>
        /// Checks every stream object reached from the cross-reference list for three things: a
        /// Length that matches its data, keys that point to external files, and LZW compression.
        /// Findings cite the entry's index. An exception ends the whole loop and becomes one more
        /// finding, so streams after the failing one go unchecked.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem ValidateStreams()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> streamMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                foreach (DradeZa.PDFTypes.PDFXRef xref in m_oDocument.XRefData)
                {
                    // Every cross-reference entry is visited regardless of its item type; only
                    // null slots are skipped here.
                    if (xref == null)
                    {
                        continue;
                    }
                    // GetXRefItem resolves the entry to its object. Anything that is not a stream
                    // is skipped.
                    DradeZa.PDFTypes.PDFStream stream = m_oDocument.GetXRefItem(xref) as DradeZa.PDFTypes.PDFStream;
                    if (stream == null)
                    {
                        continue;
                    }
                    // A stream without Length gets one finding and skips the length comparison,
                    // but the external-file and LZW checks below still run.
                    if (!stream.ContainsKey("Length"))
                    {
                        streamMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrSyntaxProblemStreamDict, xref.Index)));
                    }
                    else
                    {
                        // The declared Length is resolved through GetXRefItem because it may be an
                        // indirect reference. If the value is not a number, the cast yields null
                        // and the member access throws into the catch below.
                        int declaredLength = (m_oDocument.GetXRefItem(stream["Length"]) as DradeZa.PDFTypes.PDFNumber).ValueInt;
                        int actualLength = (int)stream.DataBlock.Length;
                        // The last two bytes are read only when they exist, so empty or one-byte
                        // data cannot index out of range. A missing byte counts as zero, which is
                        // neither a line feed nor a carriage return.
                        byte lastByte = actualLength > 0 ? stream.DataBlock[actualLength - 1] : (byte)0;
                        byte secondLastByte = actualLength > 1 ? stream.DataBlock[actualLength - 2] : (byte)0;
                        bool endsWithEol = lastByte == 10 || lastByte == 13;
                        // End-of-line bytes counted into the data are tolerated: one extra byte if
                        // the data ends with 10 or 13, or two extra if both final bytes are such
                        // markers. Example: Length 100 with 101 bytes ending in 10 passes; 102
                        // bytes ending 13,10 passes; 102 bytes ending 65,10 is reported, as is any
                        // data shorter than declared.
                        bool differsOnlyByEol = (declaredLength + 1 == actualLength && endsWithEol)
                            || (declaredLength + 2 == actualLength && endsWithEol && (secondLastByte == 10 || secondLastByte == 13));
                        // Any other difference, larger or smaller, is an error citing the
                        // cross-reference index.
                        if (declaredLength != actualLength && !differsOnlyByEol)
                        {
                            streamMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrSyntaxProblemStreamDictLength, xref.Index)));
                        }
                    }
                    // Each of these keys makes the stream refer to data in an external file, and
                    // one finding is reported per stream whichever key is present.
                    if (stream.ContainsKey("F") || stream.ContainsKey("FFilter") || stream.ContainsKey("FDecodeParams"))
                    {
                        streamMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrSyntaxProblemStreamDictExternalRefernce, xref.Index)));
                    }
                    // HasLZW receives the document so it can resolve the stream's filter entries.
                    if (stream.HasLZW(m_oDocument))
                    {
                        streamMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrLZWCompressionUsed, xref.Index)));
                    }
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("ValidateStreams:", ex.Message);
                streamMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorValidatingStreams + ex.Message));
            }
            // Findings are wrapped in one error group whose title carries the count. When there
            // are none, null tells AddMessage to add nothing.
            if (streamMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFStreamErrors, streamMessages.Count));
                group.AddRange(streamMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Looks for actions that PDF/A-1b disallows. The open action and hyperlink click actions
        /// are judged by CheckBadAction, and every outline item is walked without being changed.
        /// Any additional-actions dictionary on the catalog, a page or an annotation produces a
        /// single error at the end, however many there are.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem ValidateDocumentActions()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> actionMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                // Starts from the catalog's flag and is ORed with every page and annotation flag,
                // so one true value anywhere produces the error.
                bool hasAdditionalActions = m_oDocument.DocCatalog.HasAA;
                if (CheckBadAction(m_oDocument.DocCatalog.TriggerDocument.ActionOpen))
                {
                    actionMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrInvalidOpenAction));
                }
                foreach (Page page in m_oDocument.DocCatalog.Pages)
                {
                    hasAdditionalActions |= page.HasAA;
                    // Annotations are loaded here, so this check does not depend on
                    // GetAnnotationFileAttachments having run first.
                    page.Annotations.Load(false, true);
                    foreach (DradeZa.Annotations.Annotation annotation in page.Annotations.AnnotationsWithRemote)
                    {
                        hasAdditionalActions |= annotation.HasAA;
                        // Only hyperlink annotations are reported for bad click actions; other
                        // annotation types with such actions are not reported by this check. The
                        // page number shown is the zero-based index plus one.
                        if (annotation.ActionClick != null && CheckBadAction(annotation.ActionClick) && annotation is DradeZa.Annotations.AnnotationHyperlink)
                        {
                            actionMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrHyperLinkNotValid, annotation.ActionClick.TextBaseType, page.Index + 1)));
                        }
                    }
                }
                // Top-level outline items are visited through their Next siblings, and
                // ProcessOutline then descends into each item's children.
                DradeZa.Outlines.Outline outline = m_oDocument.DocCatalog.Outline;
                if (outline != null)
                {
                    // A null First means an empty outline, so nothing is visited.
                    DradeZa.Outlines.OutlineItem item = outline.First;
                    while (item != null)
                    {
                        ProcessOutline(item, actionMessages, false);
                        item = item.Next;
                    }
                }
                if (hasAdditionalActions)
                {
                    actionMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrDocumentContainsAA));
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("ValidateDocumentActions:", ex.Message);
                actionMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorValidatingPageContents + ex.Message));
            }
            if (actionMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrActionsIssues, actionMessages.Count));
                group.AddRange(actionMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Only the four page-navigation named actions count as allowed; every other name returns
        /// false.
        /// </summary>
        private static bool IsPDFANamedAction(DradeZa.Actions.ActionNamed.ActionNamedEnu pName)
        {
            switch (pName)
            {
                case DradeZa.Actions.ActionNamed.ActionNamedEnu.NextPage:
                case DradeZa.Actions.ActionNamed.ActionNamedEnu.PrevPage:
                case DradeZa.Actions.ActionNamed.ActionNamedEnu.FirstPage:
                case DradeZa.Actions.ActionNamed.ActionNamedEnu.LastPage:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true if the action or any action in its Next chain is disallowed. A Named action
        /// must use one of the four navigation names, and Destination, GoTo, Thread, URI and GoToR
        /// are accepted; any other type is rejected. An accepted action passes the decision to the
        /// next one in the chain, so the first rejected action decides. Example: GoTo followed by a
        /// JavaScript action returns true, while GoTo followed by URI returns false. Null, and the
        /// end of the chain, return false.
        /// </summary>
        private bool CheckBadAction(DradeZa.Actions.AAction pAction)
        {
            if (pAction == null)
            {
                return false;
            }
            switch (pAction.TextBaseType)
            {
                case "Named":
                    // The branch is chosen by the type string alone, and the cast relies on a
                    // Named type string always coming with an ActionNamed instance.
                    if (!IsPDFANamedAction((pAction as DradeZa.Actions.ActionNamed).Name))
                    {
                        return true;
                    }
                    break;
                case "Destination":
                case "GoTo":
                case "Thread":
                case "URI":
                case "GoToR":
                    break;
                default:
                    return true;
            }
            // Each chained action adds one level of recursion.
            if (pAction.Next != null)
            {
                return CheckBadAction(pAction.Next);
            }
            return false;
        }

        /// <summary>
        /// Checks one outline item's action, then recurses into its children depth first, so every
        /// descendant is visited. With pFix false only warnings are added. With pFix true the
        /// disallowed action is also removed, and the warning, built before the action is cleared,
        /// can still name its type.
        /// </summary>
        private void ProcessOutline(DradeZa.Outlines.OutlineItem pItem, System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> pMessageList, bool pFix)
        {
            // The action is checked only when present, although CheckBadAction would also return
            // false for null.
            if (pItem.Action != null && CheckBadAction(pItem.Action))
            {
                if (pFix)
                {
                    pMessageList.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFAOutlineActionRemoved, pItem.Action.TextBaseType)));
                    pItem.Action = null;
                }
                else
                {
                    pMessageList.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFAOutlineActionInvalid, pItem.Action.TextBaseType)));
                }
            }
            // Children are walked through First and Next, and the recursion depth equals the
            // nesting depth of the outline.
            DradeZa.Outlines.OutlineItem child = pItem.First;
            while (child != null)
            {
                ProcessOutline(child, pMessageList, pFix);
                child = child.Next;
            }
        }

        /// <summary>
        /// Any optional content properties in the catalog count as layers and produce one error;
        /// the individual layers are not counted.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem ValidateDocumentLayers()
        {
            if (m_oDocument.DocCatalog.OCProperties != null)
            {
                return DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrLayersUsed);
            }
            return null;
        }

        /// <summary>
        /// Scans each page's content with the PDF/A cleanse and reports six kinds of counts per
        /// page. The cleanse runs through RunProcessBegin with the identity matrix and false, while
        /// Format uses RunProcess(true). Each cleanse is handed the shared character tracker used
        /// later by the font checks.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem ValidatePageContent()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> pageMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                foreach (Page page in m_oDocument.DocCatalog.Pages)
                {
                    // Resources are loaded first. The cleanse then receives the page, its content
                    // stream list, the shared tracker, -1 and null, the same arguments the repair
                    // pass uses.
                    page.LoadResources();
                    DradeZa.PDFGraphics.Cleanse.PDFContentCleansePDFA cleanse = new DradeZa.PDFGraphics.Cleanse.PDFContentCleansePDFA(page, page.ContentStreamList, m_oCharTracker, -1, null);
                    cleanse.RunProcessBegin(Mirilix.Core.Graphics.BBMatrix.Identity, false);
                    // Page.Index is zero-based and the messages show a one-based number. Each
                    // counter above zero adds its own message, so one page can contribute up to
                    // six.
                    int pageNumber = page.Index + 1;
                    if (cleanse.ColorCleanseCount > 0)
                    {
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPageColorIssues, pageNumber, cleanse.ColorCleanseCount)));
                    }
                    if (cleanse.OptionalContentCount > 0)
                    {
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPageOptionalContentIssues, pageNumber, cleanse.OptionalContentCount)));
                    }
                    if (cleanse.InLineImageSCCount > 0)
                    {
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrInlineImageColorIssues, pageNumber, cleanse.InLineImageSCCount)));
                    }
                    if (cleanse.InLineImageIntepolationCount > 0)
                    {
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrInlineImageInterpolationIssues, pageNumber, cleanse.InLineImageIntepolationCount)));
                    }
                    if (cleanse.ShadingCount > 0)
                    {
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPageShaderErrors, pageNumber, cleanse.ShadingCount)));
                    }
                    if (cleanse.UnsupportedShadingCount > 0)
                    {
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPageUnsupportedShaderErrors, pageNumber, cleanse.UnsupportedShadingCount)));
                    }
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("ValidatePageContent:", ex.Message);
                pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorValidatingPageContents + ex.Message));
            }
            // The group's title carries the number of messages, not the number of pages.
            if (pageMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFPageContents, pageMessages.Count));
                group.AddRange(pageMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Reports annotation and popup problems page by page. Redactions and unknown subtypes are
        /// reported only as unsupported, and 3D annotations only as delete-only. All other
        /// annotations have their normal appearance scanned, and their flags, opacity and
        /// appearance complexity checked. After all pages, the form's NeedAppearances flag is
        /// checked once.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem ValidateAnnotations()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> annotationMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                foreach (Page page in m_oDocument.DocCatalog.Pages)
                {
                    page.Annotations.Load(false, true);
                    foreach (DradeZa.Annotations.Annotation annotation in page.Annotations.AnnotationsWithRemote)
                    {
                        // The number comes from the annotation's own Page, as the zero-based index
                        // plus one.
                        int pageNumber = annotation.Page.Index + 1;
                        string annotationName = DradeZa.Properties.Resources.StrAnnotation;
                        // The markup cast is kept for the opacity check further down.
                        DradeZa.Annotations.AnnotationMarkup markup = annotation as DradeZa.Annotations.AnnotationMarkup;
                        if (markup != null)
                        {
                            // A markup annotation is named in messages by whatever Subject it
                            // carries. Otherwise it is named as a hyperlink, a form field, or a
                            // generic annotation.
                            annotationName = markup.Subject;
                        }
                        else if (annotation is DradeZa.Annotations.AnnotationHyperlink)
                        {
                            annotationName = DradeZa.Properties.Resources.StrHyperlink;
                        }
                        else if (annotation is DradeZa.Annotations.AnnotationWidget)
                        {
                            annotationName = DradeZa.Properties.Resources.StrFormField;
                        }

                        // Redactions and unknown subtypes get one unsupported message and skip
                        // every other check, as 3D annotations do with their delete-only message.
                        if (annotation is DradeZa.Annotations.AnnotationRedact || !DradeZa.Annotations.Annotation.IsKnownSubtype(annotation))
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationNotSupported, annotationName, pageNumber)));
                        }
                        else if (annotation is DradeZa.Annotations.Annotation3D)
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationNotSupportedDeleteOnly, annotationName, pageNumber)));
                        }
                        else
                        {
                            // An appearance counts as complex when the normal appearance has On or
                            // Off states, or when any down or rollover appearance exists.
                            // FormatAnnotations simplifies the same cases.
                            if (annotation.HasAPStreams("N", "On") || annotation.HasAPStreams("N", "Off") || annotation.HasAPStreams("D", "*") || annotation.HasAPStreams("R", "*"))
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationComplexAppearance, annotationName, pageNumber)));
                            }
                            // The normal appearance is scanned with a null state argument, whereas
                            // FormatAnnotations asks for the On state.
                            FormObject appearance = new FormObject((DocObject)annotation, annotation.GetAPStream("N", null));
                            DradeZa.PDFGraphics.Cleanse.PDFContentCleansePDFA cleanse = new DradeZa.PDFGraphics.Cleanse.PDFContentCleansePDFA(appearance, appearance.StreamList, m_oCharTracker, -1, null);
                            cleanse.RunProcessBegin(Mirilix.Core.Graphics.BBMatrix.Identity, false);
                            if (cleanse.ColorCleanseCount > 0)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationColorIssues, annotationName, pageNumber, cleanse.ColorCleanseCount)));
                            }
                            // Optional content is reported when the appearance stream uses it, or
                            // when the annotation dictionary has an OC entry. In the second case
                            // the count shown comes from the stream and may be zero.
                            if (cleanse.OptionalContentCount > 0 || annotation.Dict.ContainsKey("OC"))
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationOptionalContentIssues, annotationName, pageNumber, cleanse.OptionalContentCount)));
                            }
                            if (cleanse.InLineImageSCCount > 0)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationInlineImageColorIssues, annotationName, pageNumber, cleanse.InLineImageSCCount)));
                            }
                            // These types still get every other check in this branch, so one such
                            // annotation can produce several messages, including this unsupported
                            // one.
                            if (annotation is DradeZa.Annotations.AnnotationCaret || annotation is DradeZa.Annotations.AnnotationMeasureCount || annotation is DradeZa.Annotations.AnnotationMeasureDiameter
                                || annotation is DradeZa.Annotations.AnnotationMeasureRadius || annotation is DradeZa.Annotations.AnnotationPolyBase || annotation is DradeZa.Annotations.AnnotationSound
                                || annotation is DradeZa.Annotations.AnnotationMovie)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationNotSupported, annotationName, pageNumber)));
                            }
                            // Each disallowed flag state is reported on its own: Hidden, Invisible
                            // or NoView set, or Print cleared.
                            if (annotation.HiddenFlag)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationHasInvalidFlags, annotationName, pageNumber, "Hidden", DradeZa.Properties.Resources.StrOn)));
                            }
                            if (annotation.InvisibleFlag)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationHasInvalidFlags, annotationName, pageNumber, "Invisible", DradeZa.Properties.Resources.StrOn)));
                            }
                            if (annotation.NoViewFlag)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationHasInvalidFlags, annotationName, pageNumber, "NoView", DradeZa.Properties.Resources.StrOn)));
                            }
                            // Print is the one flag that must be set, so it is reported when it is
                            // off.
                            if (!annotation.Print)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationHasInvalidFlags, annotationName, pageNumber, "Print", DradeZa.Properties.Resources.StrOff)));
                            }
                            // Only markup annotations carry the opacity tested here, and any value
                            // below 1 is reported.
                            if (markup != null && markup.Opacity < 1f)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationOpacityLessThanOne, annotationName, pageNumber)));
                            }
                        }
                    }
                    // Popups get only the four flag checks and are named generically.
                    foreach (DradeZa.Annotations.Annotation popup in page.Annotations.PopupsWithRemote)
                    {
                        int pageNumber = popup.Page.Index + 1;
                        string popupName = DradeZa.Properties.Resources.StrPopup;
                        if (popup.HiddenFlag)
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationHasInvalidFlags, popupName, pageNumber, "Hidden", DradeZa.Properties.Resources.StrOn)));
                        }
                        if (popup.InvisibleFlag)
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationHasInvalidFlags, popupName, pageNumber, "Invisible", DradeZa.Properties.Resources.StrOn)));
                        }
                        if (popup.NoViewFlag)
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationHasInvalidFlags, popupName, pageNumber, "NoView", DradeZa.Properties.Resources.StrOn)));
                        }
                        if (!popup.Print)
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationHasInvalidFlags, popupName, pageNumber, "Print", DradeZa.Properties.Resources.StrOff)));
                        }
                    }
                }
                // NeedAppearances is checked once per document, after all pages.
                if (m_oDocument.DocCatalog.AcroForm != null && m_oDocument.DocCatalog.AcroForm.NeedAppearances)
                {
                    annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrFormFieldHasANeedAppearancesFlagOn));
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("ValidateAnnotations:", ex.Message);
                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorValidatingAnnotations + ex.Message));
            }
            if (annotationMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationIssues, annotationMessages.Count));
                group.AddRange(annotationMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Checks every in-use object that owns a Resources dictionary. Graphics states are checked
        /// for blend mode, opacity and rendering intent; fonts for embedding and related problems;
        /// XObjects for OPI, transparency groups, optional content, image properties and PostScript
        /// forms. Each category's findings are wrapped in their own group, and those groups go into
        /// one top-level group. Messages cite the index of the owning object, not of the resource
        /// itself.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem ValidateResources()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> resourceMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            // One list per category. resourceMessages collects the category groups plus any
            // exception message.
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> graphicStateMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> xObjectMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> fontMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            // Indexes of fonts already checked, so a font shared by many resource dictionaries is
            // reported once. Fonts given inline have no index and are checked every time they
            // appear.
            System.Collections.Generic.HashSet<int> checkedFonts = new System.Collections.Generic.HashSet<int>();
            try
            {
                foreach (DradeZa.PDFTypes.PDFXRef xref in m_oDocument.XRefData)
                {
                    // 'n' marks in-use entries in a PDF cross-reference table; free entries and
                    // null slots are skipped.
                    if (xref == null || xref.ItemType != 'n')
                    {
                        continue;
                    }
                    DradeZa.PDFTypes.PDFDictionary owner = m_oDocument.GetXRefItem(xref) as DradeZa.PDFTypes.PDFDictionary;
                    if (owner == null || !owner.ContainsKey("Resources"))
                    {
                        continue;
                    }
                    // The Resources value may be an indirect reference, so it is resolved first. A
                    // result that is not a dictionary skips the owner.
                    DradeZa.PDFTypes.PDFDictionary resources = m_oDocument.GetXRefItem(owner["Resources"]) as DradeZa.PDFTypes.PDFDictionary;
                    if (resources == null)
                    {
                        continue;
                    }

                    // A resource dictionary shared by several owners is examined once per owner.
                    // Its graphics state and XObject findings therefore repeat under each owner's
                    // index.
                    if (resources.ContainsKey("ExtGState"))
                    {
                        DradeZa.PDFTypes.PDFDictionary graphicStates = m_oDocument.GetXRefItem(resources["ExtGState"]) as DradeZa.PDFTypes.PDFDictionary;
                        // The key names are copied into a list before the loop, the same pattern
                        // the repair pass uses while it removes entries.
                        foreach (string stateName in new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>)graphicStates.GetKeys()))
                        {
                            DradeZa.PDFTypes.PDFDictionary graphicState = m_oDocument.GetXRefItem(graphicStates[stateName]) as DradeZa.PDFTypes.PDFDictionary;
                            if (graphicState == null)
                            {
                                continue;
                            }
                            // Each entry is resolved only when present and kept only if it has the
                            // expected type. A wrong type becomes null and that check is skipped.
                            DradeZa.PDFTypes.PDFName blendMode = graphicState.ContainsKey("BM") ? m_oDocument.GetXRefItem(graphicState["BM"]) as DradeZa.PDFTypes.PDFName : null;
                            DradeZa.PDFTypes.PDFNumber fillOpacity = graphicState.ContainsKey("ca") ? m_oDocument.GetXRefItem(graphicState["ca"]) as DradeZa.PDFTypes.PDFNumber : null;
                            DradeZa.PDFTypes.PDFNumber strokeOpacity = graphicState.ContainsKey("CA") ? m_oDocument.GetXRefItem(graphicState["CA"]) as DradeZa.PDFTypes.PDFNumber : null;
                            DradeZa.PDFTypes.PDFName renderingIntent = graphicState.ContainsKey("RI") ? m_oDocument.GetXRefItem(graphicState["RI"]) as DradeZa.PDFTypes.PDFName : null;
                            // Normal and Compatible are the only blend modes accepted; any other
                            // name is reported with the owner's index.
                            if (blendMode != null && blendMode.Value != "Normal" && blendMode.Value != "Compatible")
                            {
                                graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAllBlendModesPDFA, blendMode.Value, xref.Index)));
                            }
                            // Fill opacity (ca) and stroke opacity (CA) are checked separately;
                            // exactly 1 passes and any lower value is reported.
                            if (fillOpacity != null && fillOpacity.ValueFloat < 1f)
                            {
                                graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAllFillOpacityPDFA, fillOpacity.ValueFloat, xref.Index)));
                            }
                            if (strokeOpacity != null && strokeOpacity.ValueFloat < 1f)
                            {
                                graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAllStrokeOpacityPDFA, strokeOpacity.ValueFloat, xref.Index)));
                            }
                            if (renderingIntent != null)
                            {
                                string intent = renderingIntent.Value;
                                // The four standard rendering intents pass. Anything else is
                                // reported as a warning rather than an error.
                                if (intent != "AbsoluteColorimetric" && intent != "RelativeColorimetric" && intent != "Saturation" && intent != "Perceptual")
                                {
                                    graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrRenderingIntentUnknown, renderingIntent.Value, xref.Index)));
                                }
                            }
                        }
                    }

                    if (resources.ContainsKey("Font"))
                    {
                        DradeZa.PDFTypes.PDFDictionary fonts = m_oDocument.GetXRefItem(resources["Font"]) as DradeZa.PDFTypes.PDFDictionary;
                        foreach (string fontName in new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>)fonts.GetKeys()))
                        {
                            // The Type1, TrueType and Type0 branches set this to true, and it is
                            // cleared once the font turns out to be embedded. Other subtypes never
                            // set it, so they never get the not-embedded error.
                            bool notEmbedded = false;
                            DradeZa.PDFTypes.PDFObject fontObject = fonts[fontName];
                            DradeZa.PDFTypes.PDFXRefPtr fontPtr = fontObject as DradeZa.PDFTypes.PDFXRefPtr;
                            // -1 stands for a font given inline rather than by reference. Such
                            // fonts bypass deduplication and all share the tracker key -1.
                            int fontIndex = -1;
                            if (fontPtr != null)
                            {
                                fontIndex = fontPtr.Index;
                                if (checkedFonts.Contains(fontIndex))
                                {
                                    continue;
                                }
                                checkedFonts.Add(fontIndex);
                            }
                            // True only if the tracker has an entry for this font and no item in
                            // it is visible. An entry with no items also counts as all invisible.
                            // If there is no entry at all, the result is false and an empty
                            // placeholder is used. Example: three tracked characters all with
                            // Visible false give true; one visible character gives false.
                            bool allCharsInvisible = false;
                            System.Collections.Generic.Dictionary<int, DradeZa.Fonts.TextData.PDFTextData.CharTrackItem> charTrack;
                            if (m_oCharTracker.TryGetValue(fontIndex, out charTrack))
                            {
                                allCharsInvisible = true;
                                foreach (DradeZa.Fonts.TextData.PDFTextData.CharTrackItem trackItem in charTrack.Values)
                                {
                                    if (trackItem.Visible)
                                    {
                                        allCharsInvisible = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                charTrack = new System.Collections.Generic.Dictionary<int, DradeZa.Fonts.TextData.PDFTextData.CharTrackItem>();
                            }
                            DradeZa.PDFTypes.PDFDictionary fontDict = m_oDocument.GetXRefItem(fontObject) as DradeZa.PDFTypes.PDFDictionary;
                            if (fontDict != null)
                            {
                                // Subtype is read directly without resolving a reference, while
                                // BaseFont is resolved. A missing or non-name Subtype skips every
                                // subtype check.
                                DradeZa.PDFTypes.PDFName subtype = fontDict["Subtype"] as DradeZa.PDFTypes.PDFName;
                                DradeZa.PDFTypes.PDFName baseFont = m_oDocument.GetXRefItem(fontDict["BaseFont"]) as DradeZa.PDFTypes.PDFName;
                                if (subtype != null)
                                {
                                    switch (subtype.Value)
                                    {
                                        // For Type1 and TrueType, the processor's Missing flag
                                        // decides embedding: notEmbedded ends up true exactly when
                                        // that flag is set. Every other flag adds its own error,
                                        // so one font can produce several.
                                        case "Type1":
                                        {
                                            notEmbedded = true;
                                            DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType type1Errors;
                                            DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.ValidateFontForPDFA(DradeZa.Dependencies.PDFFactory.Worker.GetFontServiceProvider(), m_oDocument, fontDict, charTrack, allCharsInvisible, out type1Errors);
                                            // Each test masks a single flag, so a combined result
                                            // is reported flag by flag.
                                            if ((type1Errors & DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType.Missing) != DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType.Missing)
                                            {
                                                notEmbedded = false;
                                            }
                                            if ((type1Errors & DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType.WidthsMismatch) == DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType.WidthsMismatch)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateCharWidthsNoMatch, xref.Index)));
                                            }
                                            if ((type1Errors & DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType.CharSetMissingOrIncomplete) == DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType.CharSetMissingOrIncomplete)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateMissingCharSet, xref.Index)));
                                            }
                                            if ((type1Errors & DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType.MissingGlyphs) == DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontValidateErrorType.MissingGlyphs)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateMissingGlyphs, xref.Index)));
                                            }
                                            break;
                                        }
                                        case "TrueType":
                                        {
                                            notEmbedded = true;
                                            DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType trueTypeErrors;
                                            // Besides widths and glyphs, TrueType fonts are also
                                            // checked for a font match, licensing, encoding and
                                            // multiple symbol cmaps.
                                            DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.ValidateFontForPDFA(DradeZa.Dependencies.PDFFactory.Worker.GetFontServiceProvider(), m_oDocument, fontDict, charTrack, allCharsInvisible, out trueTypeErrors);
                                            if ((trueTypeErrors & DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.Missing) != DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.Missing)
                                            {
                                                notEmbedded = false;
                                            }
                                            if ((trueTypeErrors & DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.NoMatch) == DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.NoMatch)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateNoMatch, xref.Index)));
                                            }
                                            if ((trueTypeErrors & DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.Licensing) == DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.Licensing)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateEmbeddingRestrictions, xref.Index)));
                                            }
                                            if ((trueTypeErrors & DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.WidthsMismatch) == DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.WidthsMismatch)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateCharWidthsNoMatch, xref.Index)));
                                            }
                                            if ((trueTypeErrors & DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.EncodingIncorrect) == DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.EncodingIncorrect)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateNonCompliantEncoding, xref.Index)));
                                            }
                                            if ((trueTypeErrors & DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.GlyphsMissing) == DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.GlyphsMissing)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateMissingGlyphs, xref.Index)));
                                            }
                                            if ((trueTypeErrors & DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.MultipleSymbolCMAPs) == DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontValidateErrorType.MultipleSymbolCMAPs)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateSymbolMultipleCMap, xref.Index)));
                                            }
                                            break;
                                        }
                                        case "Type0":
                                        {
                                            notEmbedded = true;
                                            // Only the first descendant font is examined, resolved
                                            // through the DescendantFonts array.
                                            DradeZa.PDFTypes.PDFDictionary descendantFont = m_oDocument.GetXRefItem((m_oDocument.GetXRefItem(fontDict["DescendantFonts"]) as DradeZa.PDFTypes.PDFArray)[0]) as DradeZa.PDFTypes.PDFDictionary;
                                            // A subset font name starts with a six-letter tag
                                            // followed by '+', so a plus sign at index 6 marks a
                                            // subset. A subset is treated as needing a CIDSet
                                            // unless its descriptor supplies one. A name without
                                            // such a tag leaves the flag false.
                                            bool missingCIDSet = baseFont.Value.IndexOf('+') == 6;
                                            DradeZa.PDFTypes.PDFDictionary fontDescriptor = m_oDocument.GetXRefItem(descendantFont["FontDescriptor"]) as DradeZa.PDFTypes.PDFDictionary;
                                            if (fontDescriptor != null)
                                            {
                                                // Any of the three font file keys in the
                                                // descendant's descriptor counts as embedded. A
                                                // missing descriptor leaves notEmbedded true.
                                                if (fontDescriptor.ContainsKey("FontFile") || fontDescriptor.ContainsKey("FontFile2") || fontDescriptor.ContainsKey("FontFile3"))
                                                {
                                                    notEmbedded = false;
                                                }
                                                if (fontDescriptor.ContainsKey("CIDSet"))
                                                {
                                                    missingCIDSet = false;
                                                }
                                            }
                                            bool missingCIDToGIDMap = false;
                                            DradeZa.PDFTypes.PDFName descendantSubtype = m_oDocument.GetXRefItem(descendantFont["Subtype"]) as DradeZa.PDFTypes.PDFName;
                                            // Only CIDFontType2 descendants need a CIDToGIDMap
                                            // entry; other descendant types never set this flag.
                                            if (descendantSubtype != null && descendantSubtype.Value == "CIDFontType2" && !descendantFont.ContainsKey("CIDToGIDMap"))
                                            {
                                                missingCIDToGIDMap = true;
                                            }
                                            if (missingCIDSet)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateMissingCIDSet, xref.Index)));
                                            }
                                            if (missingCIDToGIDMap)
                                            {
                                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontValidateMissingCIDToGIDMap, xref.Index)));
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            // The not-embedded error comes after any subtype-specific findings for
                            // the same font.
                            if (notEmbedded)
                            {
                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAFontNotEmbedded, xref.Index)));
                            }
                        }
                    }

                    // XObject entries that do not resolve to a dictionary are skipped. The first
                    // three checks apply to any dictionary; the rest apply only to streams.
                    if (resources.ContainsKey("XObject"))
                    {
                        DradeZa.PDFTypes.PDFDictionary xObjects = m_oDocument.GetXRefItem(resources["XObject"]) as DradeZa.PDFTypes.PDFDictionary;
                        // Keys are copied into a list first, as in the other resource loops.
                        foreach (string xObjectName in new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>)xObjects.GetKeys()))
                        {
                            DradeZa.PDFTypes.PDFDictionary xObject = m_oDocument.GetXRefItem(xObjects[xObjectName]) as DradeZa.PDFTypes.PDFDictionary;
                            if (xObject == null)
                            {
                                continue;
                            }
                            if (xObject.ContainsKey("OPI"))
                            {
                                xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAXObjectOPIObjectRemove, xref.Index)));
                            }
                            if (xObject.ContainsKey("Group"))
                            {
                                xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAXObjectTransparencyGroup, xref.Index)));
                            }
                            if (xObject.ContainsKey("OC"))
                            {
                                xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAXObjectOptionalContentIssues, xref.Index)));
                            }
                            DradeZa.PDFTypes.PDFStream xObjectStream = xObject as DradeZa.PDFTypes.PDFStream;
                            if (xObjectStream == null)
                            {
                                continue;
                            }
                            // Subtype is read without resolving and cast to a name, and only Image
                            // and Form are examined further.
                            string xObjectSubtype = (xObjectStream["Subtype"] as DradeZa.PDFTypes.PDFName).Value;
                            if (xObjectSubtype == "Image")
                            {
                                // ValidateIntent is called with false here, and with true in the
                                // repair pass. A message is added only when the Intent entry is a
                                // direct name.
                                if (!DradeZa.PDFGraphics.PDFImage.ValidateIntent(m_oDocument, xObjectStream, false))
                                {
                                    DradeZa.PDFTypes.PDFName intent = xObjectStream["Intent"] as DradeZa.PDFTypes.PDFName;
                                    if (intent != null)
                                    {
                                        xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAImageRenderIntentInvalid, intent, xObjectStream.PDFXRefPtrRoot.Index)));
                                    }
                                }
                                if (xObjectStream.ContainsKey("SMask"))
                                {
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAImageHasSMask, xObjectStream.PDFXRefPtrRoot.Index)));
                                }
                                // A colour space that is not RGB is reported by name.
                                DradeZa.PDFGraphics.ColorSpace.AColorSpace colorSpace = DradeZa.PDFGraphics.PDFImage.GetColorSpace(m_oDocument, xObjectStream);
                                if (!DradeZa.PDFGraphics.ColorSpace.AColorSpace.IsRGB(colorSpace))
                                {
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAImageColorSpaceNotRGB, colorSpace.Name, xObjectStream.PDFXRefPtrRoot.Index)));
                                }
                                int bitsPerComponent = DradeZa.PDFGraphics.PDFImage.GetBitsPerComponent(m_oDocument, xObjectStream, default(int?));
                                // This message fires for any non-RGB colour space and for more
                                // than 8 bits per component, so a non-RGB image gets both this and
                                // the colour space message. Example: an 8-bit RGB image passes,
                                // while a 16-bit RGB image gets only this one.
                                if (!DradeZa.PDFGraphics.ColorSpace.AColorSpace.IsRGB(colorSpace) || bitsPerComponent > 8)
                                {
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAImageComponentBitDepthTooHigh, bitsPerComponent.ToString(), xObjectStream.PDFXRefPtrRoot.Index)));
                                }
                            }
                            else if (xObjectSubtype == "Form")
                            {
                                // A Form XObject whose Subtype2 is PS is reported as embedded
                                // PostScript. Subtype2 is read only after checking that it is
                                // present.
                                if (xObjectStream.ContainsKey("Subtype2") && (xObjectStream["Subtype2"] as DradeZa.PDFTypes.PDFName).Value == "PS")
                                {
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFContainsEmbeddedPostscript, xObjectStream.PDFXRefPtrRoot.Index)));
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception ends the scan, and its message goes into resourceMessages ahead of
                // the category groups added below.
                DradeZa.Util.PDFUtil.Report.Msg("ValidateResources:", ex.Message);
                resourceMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorValidatingResources + ex.Message));
            }
            // Each category becomes a subgroup only when it has findings.
            if (graphicStateMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem graphicStateGroup = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrGraphicStateResourceIssues, graphicStateMessages.Count));
                graphicStateGroup.AddRange(graphicStateMessages);
                resourceMessages.Add(graphicStateGroup);
            }
            if (xObjectMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem xObjectGroup = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFXObjectResourceIssues, xObjectMessages.Count));
                xObjectGroup.AddRange(xObjectMessages);
                resourceMessages.Add(xObjectGroup);
            }
            if (fontMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem fontGroup = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrFontIssues, fontMessages.Count));
                fontGroup.AddRange(fontMessages);
                resourceMessages.Add(fontGroup);
            }
            // Of all the groups built in this class, only this top-level resource group has Expand
            // called on it.
            if (resourceMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrResourceIssues, resourceMessages.Count));
                group.AddRange(resourceMessages);
                group.Expand();
                return group;
            }
            return null;
        }

        /// <summary>
        /// Reads the first line at each in-use entry's recorded offset. That line must be exactly
        /// an object header of three space-separated parts: an object number, a generation number
        /// and the word obj. Example: "12 0 obj" passes, while "12 0 obj&lt;&lt;" and "12  0 obj"
        /// (two spaces, four parts) fail. Entries with negative positions are not read.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem ValidateIndirectReferences()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> referenceMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                foreach (DradeZa.PDFTypes.PDFXRef xref in m_oDocument.XRefData)
                {
                    if (xref == null || xref.ItemType != 'n')
                    {
                        continue;
                    }
                    // Position 0 is included, so an entry at offset zero is checked against
                    // whatever line begins the stream. FormatIndirectReferences marks such entries
                    // deleted.
                    if (xref.Position > -1L)
                    {
                        // The shared document stream is moved for each read and is not restored
                        // afterwards.
                        m_oDocument.Stream.Position = xref.Position;
                        // StringSplitOptions.None keeps empty parts, so a doubled space changes
                        // the part count and fails the check.
                        string[] headerParts = DradeZa.PDFTypes.PDFObject.ReadLine(m_oDocument.Stream).Split(new char[] { ' ' }, System.StringSplitOptions.None);
                        int objectNumber;
                        int generationNumber;
                        if (headerParts.Length != 3 || !int.TryParse(headerParts[0], out objectNumber) || !int.TryParse(headerParts[1], out generationNumber) || headerParts[2] != "obj")
                        {
                            referenceMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrObjIndexHeaderInvalid, xref.Index.ToString())));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("ValidateIndirectReferences:", ex.Message);
                referenceMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorValidatingIndirectRefs + ex.Message));
            }
            if (referenceMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFIndirectRefErrors, referenceMessages.Count));
                group.AddRange(referenceMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Compares the XMP metadata with the document information dictionary field by field, and
        /// each mismatch adds an informational message to one group. Each XMP value comes from the
        /// first node matching its path. When the metadata string is missing or empty every node
        /// stays null, so most Info values then count as mismatches and the required dates always
        /// do. An exception returns a single error instead of the group.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem ValidateDocumentInfo()
        {
            try
            {
                System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> infoMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
                Mirilix.Core.Utilities.RDF.RDFNode xmpTitle = null;
                Mirilix.Core.Utilities.RDF.RDFNode xmpCreator = null;
                Mirilix.Core.Utilities.RDF.RDFNode xmpDescription = null;
                Mirilix.Core.Utilities.RDF.RDFNode xmpSubject = null;
                Mirilix.Core.Utilities.RDF.RDFNode xmpProducer = null;
                Mirilix.Core.Utilities.RDF.RDFNode xmpCreateDate = null;
                Mirilix.Core.Utilities.RDF.RDFNode xmpCreatorTool = null;
                Mirilix.Core.Utilities.RDF.RDFNode xmpModifyDate = null;
                Mirilix.Core.Utilities.RDF.RDFNode xmpMetadataDate = null;
                // The XMP metadata is taken as a string, and ParseDom builds the tree searched by
                // path below.
                string metadata = m_oDocument.Metadata;
                if (!string.IsNullOrEmpty(metadata))
                {
                    Mirilix.Core.Utilities.RDF.RDFReader reader = new Mirilix.Core.Utilities.RDF.RDFReader(metadata);
                    Mirilix.Core.Utilities.RDF.RDFDocument rdfDocument = reader.ParseDom();
                    xmpTitle = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/dc:title/rdf:Alt/rdf:li");
                    xmpCreator = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/dc:creator/rdf:Seq/rdf:li");
                    xmpDescription = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/dc:description/rdf:Alt/rdf:li");
                    xmpSubject = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/dc:subject/rdf:Bag/rdf:li");
                    xmpProducer = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/pdf:Producer");
                    xmpCreateDate = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/xmp:CreateDate");
                    xmpCreatorTool = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/xmp:CreatorTool");
                    xmpModifyDate = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/xmp:ModifyDate");
                    xmpMetadataDate = rdfDocument.RDFMain.GetFirstNodeOrAttrib("x:xmpmeta/rdf:RDF/rdf:Description/xmp:MetadataDate");
                    // If MetadataDate is missing it falls back to ModifyDate, so both later date
                    // checks compare the same node against the Info modification date.
                    if (xmpMetadataDate == null)
                    {
                        xmpMetadataDate = xmpModifyDate;
                    }
                }
                string title = m_oDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Title);
                string author = m_oDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Author);
                string subject = m_oDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Subject);
                string keywords = m_oDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Keywords);
                string producer = m_oDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Producer);
                string creator = m_oDocument.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Creator);
                DradeZa.PDFTypes.Extended.PDFDate creationDate = m_oDocument.DocumentInfo.CreationDate;
                DradeZa.PDFTypes.Extended.PDFDate modifyDate = m_oDocument.DocumentInfo.ModifyDate;
                // The pairs compared are dc:creator with Author, dc:description with Subject,
                // dc:title with Title, dc:subject with Keywords, pdf:Producer with Producer, and
                // xmp:CreatorTool with Creator.
                if (!Match(xmpCreator, author))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataAuthorMismatch));
                }
                if (!Match(xmpDescription, subject))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataSubjectMismatch));
                }
                if (!Match(xmpTitle, title))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataTitleMismatch));
                }
                if (!Match(xmpSubject, keywords))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataKeywordsMismatch));
                }
                if (!Match(xmpProducer, producer))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataProducerMismatch));
                }
                // Creator uses the overload that still accepts the pair when only one side has a
                // value and that value is UnknownApplication.
                if (!Match(xmpCreatorTool, creator, "UnknownApplication"))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataCreatorMismatch));
                }
                // The creation date is optional, so both sides missing counts as a match. The
                // modification date and metadata date are required.
                if (!Match(xmpCreateDate, creationDate, true))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataCreateDateMismatch));
                }
                if (!Match(xmpModifyDate, modifyDate, false))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataModifyDateMismatch));
                }
                if (!Match(xmpMetadataDate, modifyDate, false))
                {
                    infoMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Message, DradeZa.Properties.Resources.StrMetadataDateMismatch));
                }
                if (infoMessages.Count > 0)
                {
                    // The group is typed as an error, although each child is an informational
                    // message.
                    DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrPDFDocumentInfoMismatch);
                    group.AddRange(infoMessages);
                    return group;
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("DocumentPropertiesMetadata", ex.Message);
                return DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrValidatingPDFDocInfo + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Compares one XMP node with one Info string. Both absent is a match, and exactly one
        /// absent is not. A node with null text matches an empty Info string. Otherwise
        /// string.Compare must return 0, which is case-sensitive and uses the current culture.
        /// Example: "Report" against "report" is a mismatch.
        /// </summary>
        private bool Match(Mirilix.Core.Utilities.RDF.RDFNode pXmpNode, string pDocInfo)
        {
            if (pXmpNode == null && pDocInfo == null)
            {
                return true;
            }
            if (pXmpNode == null || pDocInfo == null)
            {
                return false;
            }
            if (pXmpNode.Text == null && string.IsNullOrEmpty(pDocInfo))
            {
                return true;
            }
            return string.Compare(pXmpNode.Text, pDocInfo) == 0;
        }

        /// <summary>
        /// Works like the two-argument Match, except when only one side exists: the pair then still
        /// matches if that side equals pDefaultValueAllowed. Example: an XMP node with text
        /// UnknownApplication and no Info Creator matches, as does an Info Creator of
        /// UnknownApplication with no XMP node. Any other lone value fails.
        /// </summary>
        private bool Match(Mirilix.Core.Utilities.RDF.RDFNode pXmpNode, string pDocInfo, string pDefaultValueAllowed)
        {
            if (pXmpNode == null && pDocInfo == null)
            {
                return true;
            }
            if (pXmpNode == null || pDocInfo == null)
            {
                if (pXmpNode != null)
                {
                    return string.Compare(pXmpNode.Text, pDefaultValueAllowed) == 0;
                }
                return pDocInfo != null && string.Compare(pDefaultValueAllowed, pDocInfo) == 0;
            }
            if (pXmpNode.Text == null && string.IsNullOrEmpty(pDocInfo))
            {
                return true;
            }
            return string.Compare(pXmpNode.Text, pDocInfo) == 0;
        }

        /// <summary>
        /// Compares an XMP date node with an Info date. With pOptional, both absent is a match.
        /// Otherwise a missing node, empty node text or missing Info date fails. The node text is
        /// parsed with DateTime.TryParse, and on failure the value stays DateTime.MinValue.
        /// CompareTo then compares ticks only, ignoring DateTimeKind.
        /// </summary>
        private bool Match(Mirilix.Core.Utilities.RDF.RDFNode pXmpNode, DradeZa.PDFTypes.Extended.PDFDate pDate, bool pOptional)
        {
            if (pOptional && pXmpNode == null && pDate == null)
            {
                return true;
            }
            // When the date is optional but only the Info date exists, the missing node still
            // fails the comparison here.
            if (pXmpNode == null || string.IsNullOrEmpty(pXmpNode.Text))
            {
                return false;
            }
            if (pDate == null)
            {
                return false;
            }
            System.DateTime xmpDate;
            System.DateTime.TryParse(pXmpNode.Text, out xmpDate);
            return pDate.DateTime.CompareTo(xmpDate) == 0;
        }

        /// <summary>
        /// Brings document info and XMP metadata into line for PDF/A. It runs only through the
        /// modification-date handler, not directly from Format. The standard text entries go
        /// through GetInfoChecked, the creation date is stored again in UTC, and SetPDFAMetadata
        /// receives the part and conformance strings. An exception returns a single error.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatDocumentInfo()
        {
            try
            {
                // The results of GetInfoChecked are not used; only its side effects on each of the
                // six entries matter here.
                m_oDocument.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Title);
                m_oDocument.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Author);
                m_oDocument.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Subject);
                m_oDocument.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Keywords);
                m_oDocument.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Producer);
                m_oDocument.DocumentInfo.GetInfoChecked(DocumentInfo.DocumentInfoStandardEnu.Creator);
                DradeZa.PDFTypes.Extended.PDFDate creationDate = m_oDocument.DocumentInfo.CreationDate;
                if (creationDate != null)
                {
                    // The stored creation date is replaced by its UTC form. A missing creation
                    // date is left missing.
                    m_oDocument.DocumentInfo.SetCreateDate(creationDate.DateTime.ToUniversalTime());
                }
                if (m_oDocument.DocumentInfo.ModifyDate == null)
                {
                    new DradeZa.PDFTypes.Extended.PDFDate(System.DateTime.Now);
                }
                // Part.ToString gives "1" and Conformance gives "B".
                m_oDocument.DocCatalog.SetPDFAMetadata(Part.ToString(), Conformance);
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("DocumentPropertiesMetadata", ex.Message);
                return DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrValidatingPDFDocInfo + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Repairs each stream object found through the cross-reference list. It renames a SubType
        /// key, rebuilds missing or mismatched lengths, deletes streams that point to external
        /// files, and re-encodes LZW data with Flate. Nothing is reported per stream. Only an
        /// exception produces a message, and it also ends the loop.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatStreams()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> streamMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                System.Collections.Generic.List<DradeZa.PDFTypes.PDFXRef> xrefs = m_oDocument.XRefData;
                // The live list is indexed on each pass and its Count is read again, so entries
                // added while editing are visited too.
                for (int xrefIndex = 0; xrefIndex < xrefs.Count; xrefIndex++)
                {
                    DradeZa.PDFTypes.PDFXRef xref = xrefs[xrefIndex];
                    if (xref == null)
                    {
                        continue;
                    }
                    DradeZa.PDFTypes.PDFStream stream = m_oDocument.GetXRefItem(xref) as DradeZa.PDFTypes.PDFStream;
                    if (stream == null)
                    {
                        continue;
                    }
                    // A stream is renamed only when it has SubType and lacks Subtype; if both
                    // exist, SubType stays. Edit is called before the change, the pattern this
                    // class follows before every mutation.
                    if (stream.ContainsKey("SubType") && !stream.ContainsKey("Subtype"))
                    {
                        m_oDocument.Edit((DradeZa.PDFTypes.PDFDictionary)stream);
                        stream["Subtype"] = stream["SubType"];
                        stream.Remove("SubType");
                    }
                    // A missing Length goes to CheckRebuildLength, and a mismatched one goes to
                    // RebuildLength below.
                    if (!stream.ContainsKey("Length"))
                    {
                        stream.CheckRebuildLength(m_oDocument);
                    }
                    else
                    {
                        int declaredLength = (m_oDocument.GetXRefItem(stream["Length"]) as DradeZa.PDFTypes.PDFNumber).ValueInt;
                        int actualLength = (int)stream.DataBlock.Length;
                        byte lastByte = actualLength > 0 ? stream.DataBlock[actualLength - 1] : (byte)0;
                        byte secondLastByte = actualLength > 1 ? stream.DataBlock[actualLength - 2] : (byte)0;
                        bool endsWithEol = lastByte == 10 || lastByte == 13;
                        // The tolerance matches ValidateStreams: one or two trailing end-of-line
                        // bytes beyond the declared length are accepted. Streams that pass
                        // validation are therefore not rebuilt here.
                        bool differsOnlyByEol = (declaredLength + 1 == actualLength && endsWithEol)
                            || (declaredLength + 2 == actualLength && endsWithEol && (secondLastByte == 10 || secondLastByte == 13));
                        if (declaredLength != actualLength && !differsOnlyByEol)
                        {
                            stream.RebuildLength(m_oDocument);
                        }
                    }
                    if (stream.ContainsKey("F") || stream.ContainsKey("FFilter") || stream.ContainsKey("FDecodeParams"))
                    {
                        m_oDocument.Delete(stream.PDFXRefPtr);
                    }
                    // The data is decompressed first, while the stream still names its LZW filter.
                    // SetFilter then switches the filter to Flate, and the decompressed data is
                    // compressed back into the stream.
                    if (stream.HasLZW(m_oDocument))
                    {
                        System.IO.Stream decompressed = stream.DeCompress((IXRefPtrResolver)m_oDocument);
                        m_oDocument.Edit((DradeZa.PDFTypes.PDFDictionary)stream);
                        stream.SetFilter(DradeZa.PDFTypes.PDFStream.FilterEnum.FLATE_FULLNAME, null);
                        stream.Compress(m_oDocument, decompressed);
                    }
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("ValidateStreams:", ex.Message);
                streamMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorFormattingStreams + ex.Message));
            }
            if (streamMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFStreamErrors, streamMessages.Count));
                group.AddRange(streamMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Marks in-use cross-reference entries whose recorded position is zero as deleted. Nothing
        /// is reported per entry, so a group appears only if an exception occurred.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatIndirectReferences()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> referenceMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                foreach (DradeZa.PDFTypes.PDFXRef xref in m_oDocument.XRefData)
                {
                    if (xref == null || xref.ItemType != 'n')
                    {
                        continue;
                    }
                    // A zero offset is treated as unusable, and the entry is marked deleted rather
                    // than relocated.
                    if (xref.Position == 0L)
                    {
                        xref.MarkDeleted();
                    }
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("FormatIndirectReferences:", ex.Message);
                referenceMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorFormatIndirectRefs + ex.Message));
            }
            if (referenceMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFIndirectRefErrors, referenceMessages.Count));
                group.AddRange(referenceMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Removes all embedded files unless a preference keeps them. The count covers catalog
        /// attachments and file attachment annotations. With PDFAEmbeddedFiles nonzero nothing is
        /// deleted and one error reports the count; otherwise each deletion is recorded as a
        /// warning inside a warning group.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatFileAttachments()
        {
            try
            {
                System.Collections.Generic.List<FileAttachment> fileAttachments = m_oDocument.DocCatalog.FileAttachments;
                // GetAnnotationFileAttachments loads each page's annotations again before
                // collecting them.
                System.Collections.Generic.List<DradeZa.Annotations.AnnotationFileAttachment> annotationAttachments = GetAnnotationFileAttachments();
                // A null catalog list counts as zero attachments.
                int attachmentCount = (fileAttachments == null ? 0 : fileAttachments.Count) + (annotationAttachments == null ? 0 : annotationAttachments.Count);
                if (attachmentCount > 0)
                {
                    // Any nonzero value of this preference leaves the attachments in place; only
                    // zero allows deletion.
                    if (APreferences.Keg.PDFAEmbeddedFiles != 0)
                    {
                        return DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFContainsEmbeddedFiles, attachmentCount));
                    }
                    System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> deletedMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
                    if (fileAttachments != null)
                    {
                        // Walking from the end keeps the remaining indexes valid if a delete
                        // shrinks this same list. The warning is created before the delete, so the
                        // file name is read while the attachment still exists.
                        for (int index = fileAttachments.Count - 1; index >= 0; index--)
                        {
                            deletedMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrFileAttachmentDeleted, fileAttachments[index].FileName)));
                            m_oDocument.DocCatalog.DeleteFileAttachment(fileAttachments[index]);
                        }
                    }
                    if (annotationAttachments != null)
                    {
                        for (int index = annotationAttachments.Count - 1; index >= 0; index--)
                        {
                            deletedMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrAnnotationFileAttachmentDeleted, annotationAttachments[index].FileAttachment.FileName)));
                            // The annotation is deleted from its own page's collection, again
                            // after its warning has been built.
                            annotationAttachments[index].Page.Annotations.Delete((DradeZa.Annotations.Annotation)annotationAttachments[index], false);
                        }
                    }
                    if (deletedMessages.Count > 0)
                    {
                        // The group's count is the number of deleted items from both sources
                        // together.
                        DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrFileAttachmentsDeleted, deletedMessages.Count));
                        group.AddRange(deletedMessages);
                        return group;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("FormatingFileAttachments:", ex.Message);
                return DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorFormattingFileAttachments + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Removes disallowed actions. Additional-actions dictionaries are cleared on the catalog,
        /// every page and every annotation, and a disallowed open action is deleted. Click actions
        /// are judged by a stricter rule than CheckBadAction, and outline actions go through
        /// ProcessOutline with fixing enabled. The document's JavaScript context is removed at the
        /// end. The group is a warning unless an exception occurred.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatDocumentActions()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> actionMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            bool hasError = false;
            try
            {
                // Starts as the catalog's flag and becomes true when any page or annotation had
                // additional actions, so one warning covers them all.
                bool removedAdditionalActions = m_oDocument.DocCatalog.HasAA;
                if (removedAdditionalActions)
                {
                    m_oDocument.DocCatalog.AAClear();
                }
                // CheckBadAction returns false for a missing open action, so nothing is deleted in
                // that case.
                if (CheckBadAction(m_oDocument.DocCatalog.TriggerDocument.ActionOpen))
                {
                    m_oDocument.DocCatalog.DeleteOpenAction(true);
                }
                foreach (Page page in m_oDocument.DocCatalog.Pages)
                {
                    // Page-level additional actions are cleared as each page is reached.
                    if (page.HasAA)
                    {
                        page.AAClear();
                        removedAdditionalActions = true;
                    }
                    page.Annotations.Load(false, true);
                    // A copy of the collection is iterated, because hyperlink annotations may be
                    // deleted inside the loop, which would otherwise change the collection being
                    // enumerated.
                    foreach (DradeZa.Annotations.Annotation annotation in new System.Collections.Generic.List<DradeZa.Annotations.Annotation>(page.Annotations.AnnotationsWithRemote))
                    {
                        if (annotation.HasAA)
                        {
                            annotation.AAClear();
                            removedAdditionalActions = true;
                        }
                        if (annotation.ActionClick == null)
                        {
                            continue;
                        }
                        bool invalidAction = false;
                        string actionType = annotation.ActionClick.TextBaseType;
                        // This rule is stricter than CheckBadAction: only Destination, GoTo,
                        // Thread and the four navigation names pass. URI and GoToR click actions
                        // therefore count as invalid here, and only the first action is checked,
                        // not its Next chain.
                        if (actionType != "Destination" && actionType != "GoTo" && actionType != "Thread")
                        {
                            if (actionType == "Named")
                            {
                                if (!IsPDFANamedAction((annotation.ActionClick as DradeZa.Actions.ActionNamed).Name))
                                {
                                    invalidAction = true;
                                }
                            }
                            else
                            {
                                invalidAction = true;
                            }
                        }
                        if (invalidAction)
                        {
                            // A hyperlink with an invalid action is deleted entirely and reported.
                            // For other annotations only the click action is dropped, without a
                            // message.
                            if (annotation is DradeZa.Annotations.AnnotationHyperlink)
                            {
                                annotation.Page.Annotations.Delete(annotation, false);
                                // The deleted annotation object still supplies its action type and
                                // page for the message.
                                actionMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrHyperLinkRemoved, annotation.ActionClick.TextBaseType, page.Index + 1)));
                            }
                            else
                            {
                                // Clearing the action keeps the annotation itself on the page.
                                annotation.ActionClick = null;
                            }
                        }
                    }
                }
                DradeZa.Outlines.Outline outline = m_oDocument.DocCatalog.Outline;
                if (outline != null)
                {
                    DradeZa.Outlines.OutlineItem item = outline.First;
                    while (item != null)
                    {
                        ProcessOutline(item, actionMessages, true);
                        item = item.Next;
                    }
                }
                if (removedAdditionalActions)
                {
                    actionMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, DradeZa.Properties.Resources.StrDocumentAARemoved));
                }
                // Runs once after all actions have been handled, whether or not any were found.
                m_oDocument.RemoveJavaScriptContext();
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("FormatDocumentActions:", ex.Message);
                actionMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorValidatingPageContents + ex.Message));
                // Only an exception makes the group an error; removals alone give a warning group.
                hasError = true;
            }
            if (actionMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(hasError ? DradeZa.Dependencies.FormatterMessageType.Error : DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrActionsDeleted, actionMessages.Count));
                group.AddRange(actionMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Removes the catalog's optional content properties and reports this as a warning. Nothing
        /// is done when there are none.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatDocumentLayers()
        {
            if (m_oDocument.DocCatalog.OCProperties != null)
            {
                m_oDocument.DocCatalog.RemoveOCProperties();
                return DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, DradeZa.Properties.Resources.StrLayersFlattened);
            }
            return null;
        }

        /// <summary>
        /// Rewrites each page's content through the PDF/A cleanse, which is handed the shared
        /// tracker. Removed optional content is reported as a warning. Shading counts are errors
        /// and make the whole group an error. Colour and inline image counts are not reported here.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatPageContent()
        {
            bool hasError = false;
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> pageMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                foreach (Page page in m_oDocument.DocCatalog.Pages)
                {
                    // The page is loaded with LoadPage(-1) before the cleanse is built, whereas
                    // ValidatePageContent only loads resources.
                    page.LoadPage(-1);
                    DradeZa.PDFGraphics.Cleanse.PDFContentCleansePDFA cleanse = new DradeZa.PDFGraphics.Cleanse.PDFContentCleansePDFA(page, page.ContentStreamList, m_oCharTracker, -1, null);
                    // Unlike ValidatePageContent, the cleanse runs through RunProcess with true.
                    cleanse.RunProcess(true);
                    if (cleanse.OptionalContentCount > 0)
                    {
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPageOptionalContentRemoved, page.Index + 1)));
                    }
                    if (cleanse.ShadingCount > 0)
                    {
                        hasError = true;
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPageShaderErrors, page.Index + 1, cleanse.ShadingCount)));
                    }
                    if (cleanse.UnsupportedShadingCount > 0)
                    {
                        hasError = true;
                        pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPageUnsupportedShaderErrors, page.Index + 1, cleanse.UnsupportedShadingCount)));
                    }
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("FormatPageContent:", ex.Message);
                pageMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorFormatingPageContents + ex.Message));
            }
            if (pageMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(hasError ? DradeZa.Dependencies.FormatterMessageType.Error : DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFPageContents, pageMessages.Count));
                group.AddRange(pageMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Fixes annotations page by page according to user preferences. Unsupported kinds are
        /// deleted, reported, or marked for flattening. Supported ones get appearance streams built
        /// or simplified, their normal appearance cleansed, optional content and opacity removed,
        /// and their flags reset to visible and printable. Popups only get their flags reset.
        /// Finally, NeedAppearances is turned off.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatAnnotations()
        {
            bool hasError = false;
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> annotationMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            try
            {
                foreach (Page page in m_oDocument.DocCatalog.Pages)
                {
                    // Reset for each page. Set by flattenable types or by a non-Normal blend mode
                    // on that page.
                    bool flattenPage = false;
                    page.Annotations.Load(false, true);
                    // A copy is iterated because annotations are deleted from the page inside the
                    // loop.
                    foreach (DradeZa.Annotations.Annotation annotation in new System.Collections.Generic.List<DradeZa.Annotations.Annotation>(page.Annotations.AnnotationsWithRemote))
                    {
                        // Annotation resources are loaded before names are chosen and appearances
                        // are read.
                        annotation.ProcessLoadResources();
                        int pageNumber = annotation.Page.Index + 1;
                        string annotationName = DradeZa.Properties.Resources.StrAnnotation;
                        DradeZa.Annotations.AnnotationMarkup markup = annotation as DradeZa.Annotations.AnnotationMarkup;
                        if (markup != null)
                        {
                            annotationName = markup.Subject;
                        }
                        else if (annotation is DradeZa.Annotations.AnnotationHyperlink)
                        {
                            annotationName = DradeZa.Properties.Resources.StrHyperlink;
                        }
                        else if (annotation is DradeZa.Annotations.AnnotationWidget)
                        {
                            annotationName = DradeZa.Properties.Resources.StrFormField;
                        }
                        else if (annotation is DradeZa.Annotations.Annotation3D)
                        {
                            annotationName = DradeZa.Properties.Resources.Str3DContent;
                        }

                        // Sound and movie annotations are media, while caret, measurement and
                        // polygon types are flattenable. These sets decide the branch below.
                        bool isMedia = annotation is DradeZa.Annotations.AnnotationSound || annotation is DradeZa.Annotations.AnnotationMovie;
                        bool isFlattenable = annotation is DradeZa.Annotations.AnnotationCaret || annotation is DradeZa.Annotations.AnnotationMeasureCount || annotation is DradeZa.Annotations.AnnotationMeasureDiameter
                            || annotation is DradeZa.Annotations.AnnotationMeasureRadius || annotation is DradeZa.Annotations.AnnotationPolyBase;
                        bool isKnownSubtype = DradeZa.Annotations.Annotation.IsKnownSubtype(annotation);
                        // Media, 3D, flattenable, redaction and unknown subtypes enter this
                        // branch. What happens to them depends on preferences, checked in the
                        // order below.
                        if (isMedia || annotation is DradeZa.Annotations.Annotation3D || isFlattenable || annotation is DradeZa.Annotations.AnnotationRedact || !isKnownSubtype)
                        {
                            // 3D content follows its own preference: 0 deletes it with a warning.
                            // Any other value leaves it in place and records an error saying
                            // deletion is required.
                            if (annotation is DradeZa.Annotations.Annotation3D)
                            {
                                if (APreferences.Keg.PDFA3DContent == 0)
                                {
                                    annotation.Page.Annotations.Delete(annotation, false);
                                    annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrAnnotationNotSupportedDeleted, annotationName, pageNumber)));
                                    continue;
                                }
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationDeleteRequired, annotationName, pageNumber)));
                                hasError = true;
                                continue;
                            }
                            // Preference value 1 deletes every remaining unsupported kind, and
                            // value 2 leaves them and records an error. With any other value,
                            // media and unknown subtypes are still deleted, while flattenable
                            // types and redactions continue below.
                            if (APreferences.Keg.PDFAUnsuportedAnnotations == 1)
                            {
                                annotation.Page.Annotations.Delete(annotation, false);
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrAnnotationNotSupportedDeleted, annotationName, pageNumber)));
                                continue;
                            }
                            if (APreferences.Keg.PDFAUnsuportedAnnotations == 2)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationNotSupported, annotationName, pageNumber)));
                                hasError = true;
                                continue;
                            }
                            if (isMedia || !isKnownSubtype)
                            {
                                annotation.Page.Annotations.Delete(annotation, false);
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrAnnotationNotSupportedDeleted, annotationName, pageNumber)));
                                continue;
                            }
                        }
                        // Flattenable types are flattened only when the preference is 0. Any other
                        // value that reaches this point leaves them unflattened and adds no
                        // message.
                        if (isFlattenable && APreferences.Keg.PDFAUnsuportedAnnotations == 0)
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrAnnotationNotSupportedFlattened, annotationName, pageNumber)));
                            flattenPage = true;
                        }
                        DradeZa.Annotations.AnnotationShapeBase shape = annotation as DradeZa.Annotations.AnnotationShapeBase;
                        DradeZa.Annotations.AnnotationInk ink = annotation as DradeZa.Annotations.AnnotationInk;
                        DradeZa.Annotations.AnnotationLine line = annotation as DradeZa.Annotations.AnnotationLine;
                        // A shape, ink or line annotation with a blend mode other than Normal also
                        // marks the page for flattening, without a message.
                        if ((shape != null && shape.BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                            || (ink != null && ink.BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                            || (line != null && line.BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal))
                        {
                            flattenPage = true;
                        }
                        // Redactions are never changed. They record an error, which makes the
                        // group an error and stops page flattening for the rest of the pass.
                        if (annotation is DradeZa.Annotations.AnnotationRedact)
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrAnnotationDeleteRequired, annotationName, pageNumber)));
                            hasError = true;
                            continue;
                        }
                        // An annotation without any appearance stream gets one built by Rebuild,
                        // after Edit.
                        if (!annotation.HasAPStreams("*", "*"))
                        {
                            annotation.Edit();
                            annotation.Rebuild();
                        }
                        // Same complexity test as ValidateAnnotations. When it holds,
                        // SimplifyAPStreams is called before the appearance is cleansed.
                        if (annotation.HasAPStreams("N", "On") || annotation.HasAPStreams("N", "Off") || annotation.HasAPStreams("D", "*") || annotation.HasAPStreams("R", "*"))
                        {
                            annotation.SimplifyAPStreams();
                        }
                        // The normal appearance for the On state is cleansed with RunProcess(true)
                        // and the shared character tracker, as in the page pass.
                        FormObject appearance = new FormObject((DocObject)annotation, annotation.GetAPStream("N", "On"));
                        DradeZa.PDFGraphics.Cleanse.PDFContentCleansePDFA cleanse = new DradeZa.PDFGraphics.Cleanse.PDFContentCleansePDFA(appearance, appearance.StreamList, m_oCharTracker, -1, null);
                        cleanse.RunProcess(true);
                        if (cleanse.OptionalContentCount > 0)
                        {
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrAnnotationOptionalContentIssues, annotationName, pageNumber, cleanse.OptionalContentCount)));
                        }
                        // The annotation's own OC entry is removed. The message repeats the stream
                        // count, which can be zero here.
                        if (annotation.Dict.ContainsKey("OC"))
                        {
                            m_oDocument.Edit(annotation.Dict.PDFXRefPtrRoot);
                            annotation.Dict.Remove("OC");
                            annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrAnnotationOptionalContentIssues, annotationName, pageNumber, cleanse.OptionalContentCount)));
                        }
                        // All four flags are reset together, and then F is rewritten from the
                        // combined Flags value, so the stored entry matches the new state.
                        if (annotation.HiddenFlag || annotation.InvisibleFlag || annotation.NoViewFlag || !annotation.Print)
                        {
                            annotation.HiddenFlag = false;
                            annotation.InvisibleFlag = false;
                            annotation.NoViewFlag = false;
                            annotation.Print = true;
                            m_oDocument.Edit(annotation.Dict.PDFXRefPtrRoot);
                            annotation.Dict["F"] = new DradeZa.PDFTypes.PDFNumberInt((int)annotation.Flags);
                        }
                        // Opacity is forced to 1, both on the object and in the CA entry. With
                        // PDFATransparence equal to 1 this is reported as an error; otherwise no
                        // message is added.
                        if (markup != null && markup.Opacity < 1f)
                        {
                            m_oDocument.Edit(annotation.Dict.PDFXRefPtrRoot);
                            markup.Opacity = 1f;
                            annotation.Dict["CA"] = new DradeZa.PDFTypes.PDFNumberFloat(1f);
                            if (APreferences.Keg.PDFATransparence == 1)
                            {
                                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAAnnotationHasTransparency, annotationName, pageNumber)));
                                hasError = true;
                            }
                        }
                        // FillOpacity and BM are removed without a message.
                        if (annotation.Dict.ContainsKey("FillOpacity") || annotation.Dict.ContainsKey("BM"))
                        {
                            m_oDocument.Edit(annotation.Dict.PDFXRefPtrRoot);
                            annotation.Dict.Remove("FillOpacity");
                            annotation.Dict.Remove("BM");
                        }
                    }
                    // Popups are handled after all of the page's annotations, and their flags are
                    // fixed the same way.
                    foreach (DradeZa.Annotations.Annotation popup in page.Annotations.PopupsWithRemote)
                    {
                        if (popup.HiddenFlag || popup.InvisibleFlag || popup.NoViewFlag || !popup.Print)
                        {
                            popup.HiddenFlag = false;
                            popup.InvisibleFlag = false;
                            popup.NoViewFlag = false;
                            popup.Print = true;
                            m_oDocument.Edit(popup.Dict.PDFXRefPtrRoot);
                            popup.Dict["F"] = new DradeZa.PDFTypes.PDFNumberInt((int)popup.Flags);
                        }
                    }
                    // hasError builds up across pages, so once any error is recorded, no later
                    // page is flattened. Flattening runs twice: first prepending the PDFAPrepend
                    // markup set, then appending the PDFA set.
                    if (!hasError && flattenPage)
                    {
                        // The options are built for the document collection, and the two passes
                        // differ only in append type and markup set.
                        FlattenMarkupOptions flattenOptions = new FlattenMarkupOptions(m_oDocument.Documents, false, false);
                        flattenOptions.MarkupAppendType = AppendType.Prepend;
                        flattenOptions.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.PDFAPrepend;
                        page.FlattenMarkups(flattenOptions, false, -1, false, (string)null);
                        flattenOptions.MarkupAppendType = AppendType.Append;
                        flattenOptions.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.PDFA;
                        page.FlattenMarkups(flattenOptions, false, -1, false, (string)null);
                    }
                }
                // NeedAppearances is switched off once, after all pages.
                if (m_oDocument.DocCatalog.AcroForm != null && m_oDocument.DocCatalog.AcroForm.NeedAppearances)
                {
                    m_oDocument.DocCatalog.AcroForm.NeedAppearances = false;
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("FormatingAnnotation:", ex.Message);
                annotationMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorFormattingAnnotations + ex.Message));
                hasError = true;
            }
            if (annotationMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(hasError ? DradeZa.Dependencies.FormatterMessageType.Error : DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrAnnotationIssues, annotationMessages.Count));
                group.AddRange(annotationMessages);
                return group;
            }
            return null;
        }

        /// <summary>
        /// Repairs every in-use object's resource dictionary, following the same structure as
        /// ValidateResources. Graphics state entries are removed, fonts are handed to the PDF/A
        /// font processors, XObject entries are removed and images are converted. Each category
        /// group is an error only if one of its fixes failed or was reported as an error.
        /// </summary>
        private DradeZa.Dependencies.IMessageItem FormatResources()
        {
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> resourceMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> graphicStateMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> xObjectMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem> fontMessages = new System.Collections.Generic.List<DradeZa.Dependencies.IMessageItem>();
            bool graphicStateError = false;
            bool xObjectError = false;
            bool fontError = false;
            System.Collections.Generic.HashSet<int> processedFonts = new System.Collections.Generic.HashSet<int>();
            try
            {
                // A copy of the cross-reference list is iterated, because editing and image
                // conversion may add entries to the live list.
                foreach (DradeZa.PDFTypes.PDFXRef xref in new System.Collections.Generic.List<DradeZa.PDFTypes.PDFXRef>(m_oDocument.XRefData))
                {
                    if (xref == null || xref.ItemType != 'n')
                    {
                        continue;
                    }
                    DradeZa.PDFTypes.PDFDictionary owner = m_oDocument.GetXRefItem(xref) as DradeZa.PDFTypes.PDFDictionary;
                    if (owner == null || !owner.ContainsKey("Resources"))
                    {
                        continue;
                    }
                    DradeZa.PDFTypes.PDFDictionary resources = m_oDocument.GetXRefItem(owner["Resources"]) as DradeZa.PDFTypes.PDFDictionary;
                    if (resources == null)
                    {
                        continue;
                    }

                    if (resources.ContainsKey("ExtGState"))
                    {
                        DradeZa.PDFTypes.PDFDictionary graphicStates = m_oDocument.GetXRefItem(resources["ExtGState"]) as DradeZa.PDFTypes.PDFDictionary;
                        foreach (string stateName in new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>)graphicStates.GetKeys()))
                        {
                            DradeZa.PDFTypes.PDFDictionary graphicState = m_oDocument.GetXRefItem(graphicStates[stateName]) as DradeZa.PDFTypes.PDFDictionary;
                            if (graphicState == null)
                            {
                                continue;
                            }
                            DradeZa.PDFTypes.PDFName blendMode = graphicState.ContainsKey("BM") ? m_oDocument.GetXRefItem(graphicState["BM"]) as DradeZa.PDFTypes.PDFName : null;
                            DradeZa.PDFTypes.PDFNumber fillOpacity = graphicState.ContainsKey("ca") ? m_oDocument.GetXRefItem(graphicState["ca"]) as DradeZa.PDFTypes.PDFNumber : null;
                            DradeZa.PDFTypes.PDFNumber strokeOpacity = graphicState.ContainsKey("CA") ? m_oDocument.GetXRefItem(graphicState["CA"]) as DradeZa.PDFTypes.PDFNumber : null;
                            DradeZa.PDFTypes.PDFName renderingIntent = graphicState.ContainsKey("RI") ? m_oDocument.GetXRefItem(graphicState["RI"]) as DradeZa.PDFTypes.PDFName : null;
                            // Each disallowed entry is removed after Edit. PDFATransparence equal
                            // to 1 turns the removal into an error; any other value makes it a
                            // warning.
                            if (blendMode != null && blendMode.Value != "Normal" && blendMode.Value != "Compatible")
                            {
                                m_oDocument.Edit(graphicState.PDFXRefPtrRoot);
                                graphicState.Remove("BM");
                                if (APreferences.Keg.PDFATransparence == 1)
                                {
                                    graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrBlendModesRemoved, blendMode.Value, xref.Index)));
                                    graphicStateError = true;
                                }
                                else
                                {
                                    graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrBlendModesRemoved, blendMode.Value, xref.Index)));
                                }
                            }
                            if (fillOpacity != null && fillOpacity.ValueFloat < 1f)
                            {
                                m_oDocument.Edit(graphicState.PDFXRefPtrRoot);
                                graphicState.Remove("ca");
                                if (APreferences.Keg.PDFATransparence == 1)
                                {
                                    graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrFillOpacityRemoved, fillOpacity.ValueFloat, xref.Index)));
                                    graphicStateError = true;
                                }
                                else
                                {
                                    graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrFillOpacityRemoved, fillOpacity.ValueFloat, xref.Index)));
                                }
                            }
                            if (strokeOpacity != null && strokeOpacity.ValueFloat < 1f)
                            {
                                m_oDocument.Edit(graphicState.PDFXRefPtrRoot);
                                graphicState.Remove("CA");
                                if (APreferences.Keg.PDFATransparence == 1)
                                {
                                    graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrStrokeOpacityRemoved, strokeOpacity.ValueFloat, xref.Index)));
                                    graphicStateError = true;
                                }
                                else
                                {
                                    graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrStrokeOpacityRemoved, strokeOpacity.ValueFloat, xref.Index)));
                                }
                            }
                            // The transfer function entries TR and TR2 are removed without a
                            // message.
                            if (graphicState.ContainsKey("TR"))
                            {
                                m_oDocument.Edit(graphicState.PDFXRefPtrRoot);
                                graphicState.Remove("TR");
                            }
                            if (graphicState.ContainsKey("TR2"))
                            {
                                m_oDocument.Edit(graphicState.PDFXRefPtrRoot);
                                graphicState.Remove("TR2");
                            }
                            if (renderingIntent != null)
                            {
                                string intent = renderingIntent.Value;
                                // An unknown rendering intent is removed with a warning, whatever
                                // the preference.
                                if (intent != "AbsoluteColorimetric" && intent != "RelativeColorimetric" && intent != "Saturation" && intent != "Perceptual")
                                {
                                    m_oDocument.Edit(graphicState.PDFXRefPtrRoot);
                                    graphicState.Remove("RI");
                                    graphicStateMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrRenderingIntentUnknownAndRemoved, renderingIntent.Value, xref.Index)));
                                }
                            }
                        }
                    }

                    if (resources.ContainsKey("Font"))
                    {
                        // Fonts are deduplicated by index through processedFonts, exactly as the
                        // validation pass does with checkedFonts.
                        DradeZa.PDFTypes.PDFDictionary fonts = m_oDocument.GetXRefItem(resources["Font"]) as DradeZa.PDFTypes.PDFDictionary;
                        foreach (string fontName in new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>)fonts.GetKeys()))
                        {
                            DradeZa.PDFTypes.PDFObject fontObject = fonts[fontName];
                            DradeZa.PDFTypes.PDFXRefPtr fontPtr = fontObject as DradeZa.PDFTypes.PDFXRefPtr;
                            int fontIndex = -1;
                            if (fontPtr != null)
                            {
                                fontIndex = fontPtr.Index;
                                if (processedFonts.Contains(fontIndex))
                                {
                                    continue;
                                }
                                processedFonts.Add(fontIndex);
                            }
                            // Computed the same way as in ValidateResources, and passed to the
                            // processor together with the character track.
                            bool allCharsInvisible = false;
                            System.Collections.Generic.Dictionary<int, DradeZa.Fonts.TextData.PDFTextData.CharTrackItem> charTrack;
                            if (m_oCharTracker.TryGetValue(fontIndex, out charTrack))
                            {
                                allCharsInvisible = true;
                                foreach (DradeZa.Fonts.TextData.PDFTextData.CharTrackItem trackItem in charTrack.Values)
                                {
                                    if (trackItem.Visible)
                                    {
                                        allCharsInvisible = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                charTrack = new System.Collections.Generic.Dictionary<int, DradeZa.Fonts.TextData.PDFTextData.CharTrackItem>();
                            }
                            // fontEmbedded is set by the processor. cannotEmbed separates fonts
                            // that could not be embedded from fonts that could not be repaired,
                            // which decides the message text.
                            bool fontEmbedded = false;
                            bool cannotEmbed = false;
                            bool fontFailed = false;
                            string failureReason = string.Empty;
                            DradeZa.PDFTypes.PDFDictionary fontDict = m_oDocument.GetXRefItem(fontObject) as DradeZa.PDFTypes.PDFDictionary;
                            if (fontDict != null)
                            {
                                DradeZa.PDFTypes.PDFName baseFont = m_oDocument.GetXRefItem(fontDict["BaseFont"]) as DradeZa.PDFTypes.PDFName;
                                DradeZa.PDFTypes.PDFName subtype = fontDict["Subtype"] as DradeZa.PDFTypes.PDFName;
                                DradeZa.PDFTypes.PDFDictionary fontDescriptor = null;
                                if (subtype != null)
                                {
                                    switch (subtype.Value)
                                    {
                                        case "Type1":
                                        {
                                            // A descriptor lacking Type gets Type FontDescriptor
                                            // added before the font is processed. All three
                                            // branches apply the same fix.
                                            fontDescriptor = m_oDocument.GetXRefItem(fontDict["FontDescriptor"]) as DradeZa.PDFTypes.PDFDictionary;
                                            if (fontDescriptor != null && !fontDescriptor.ContainsKey("Type"))
                                            {
                                                m_oDocument.Edit(fontDescriptor);
                                                fontDescriptor["Type"] = new DradeZa.PDFTypes.PDFName("FontDescriptor", false);
                                            }
                                            DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontFormatErrorType type1Error;
                                            DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.FormatFontForPDFA(DradeZa.Dependencies.PDFFactory.Worker.GetFontServiceProvider(), m_oDocument, fontDict, charTrack, allCharsInvisible, out fontEmbedded, out type1Error);
                                            // Error values not listed here leave fontFailed false,
                                            // so the font counts as repaired.
                                            switch (type1Error)
                                            {
                                                case DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontFormatErrorType.Missing:
                                                    fontFailed = true;
                                                    cannotEmbed = true;
                                                    failureReason = DradeZa.Properties.Resources.StrPDFAFontCannotEmbedNonstandardType1;
                                                    break;
                                                case DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontFormatErrorType.CharSetMissingOrIncomplete:
                                                    fontFailed = true;
                                                    failureReason = DradeZa.Properties.Resources.StrPDFAFontCannotCreateCharSet;
                                                    break;
                                                case DradeZa.Fonts.ArchiveFormats.Type1PDFAProcessor.PDFAFontFormatErrorType.MissingGlyphs:
                                                    fontFailed = true;
                                                    failureReason = string.Format(DradeZa.Properties.Resources.StrPDFAFontMissingGlyphs, baseFont.Value);
                                                    break;
                                            }
                                            break;
                                        }
                                        case "TrueType":
                                        {
                                            fontDescriptor = m_oDocument.GetXRefItem(fontDict["FontDescriptor"]) as DradeZa.PDFTypes.PDFDictionary;
                                            if (fontDescriptor != null && !fontDescriptor.ContainsKey("Type"))
                                            {
                                                m_oDocument.Edit(fontDescriptor);
                                                fontDescriptor["Type"] = new DradeZa.PDFTypes.PDFName("FontDescriptor", false);
                                            }
                                            DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontFormatErrorType trueTypeError;
                                            DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.FormatFontForPDFA(DradeZa.Dependencies.PDFFactory.Worker.GetFontServiceProvider(), m_oDocument, fontDict, charTrack, allCharsInvisible, out fontEmbedded, out trueTypeError);
                                            switch (trueTypeError)
                                            {
                                                // Licensing and NoMatch mean the font could not be
                                                // embedded, while EncodingIncorrect and
                                                // GlyphsMissing mean it could not be repaired.
                                                case DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontFormatErrorType.Licensing:
                                                    fontFailed = true;
                                                    cannotEmbed = true;
                                                    failureReason = string.Format(DradeZa.Properties.Resources.StrPDFAContainsFontEmbeddingRestrictions, baseFont.Value);
                                                    break;
                                                case DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontFormatErrorType.NoMatch:
                                                    fontFailed = true;
                                                    cannotEmbed = true;
                                                    failureReason = string.Format(DradeZa.Properties.Resources.StrPDFAFontCouldNotFindMatch, baseFont.Value);
                                                    break;
                                                case DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontFormatErrorType.EncodingIncorrect:
                                                    fontFailed = true;
                                                    failureReason = string.Format(DradeZa.Properties.Resources.StrPDFAFontContainsNonCompliantEncoding, baseFont.Value);
                                                    break;
                                                case DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor.PDFAFontFormatErrorType.GlyphsMissing:
                                                    fontFailed = true;
                                                    failureReason = string.Format(DradeZa.Properties.Resources.StrPDFAFontMissingGlyphs, baseFont.Value);
                                                    break;
                                            }
                                            break;
                                        }
                                        case "Type0":
                                        {
                                            fontDescriptor = m_oDocument.GetXRefItem(fontDict["FontDescriptor"]) as DradeZa.PDFTypes.PDFDictionary;
                                            if (fontDescriptor != null && !fontDescriptor.ContainsKey("Type"))
                                            {
                                                m_oDocument.Edit(fontDescriptor);
                                                fontDescriptor["Type"] = new DradeZa.PDFTypes.PDFName("FontDescriptor", false);
                                            }
                                            // For Type0 the descriptor that matters is the
                                            // descendant's, so the first lookup is replaced. Both
                                            // descriptors get a Type entry if it is missing.
                                            DradeZa.PDFTypes.PDFDictionary descendantFont = m_oDocument.GetXRefItem((m_oDocument.GetXRefItem(fontDict["DescendantFonts"]) as DradeZa.PDFTypes.PDFArray)[0]) as DradeZa.PDFTypes.PDFDictionary;
                                            fontDescriptor = m_oDocument.GetXRefItem(descendantFont["FontDescriptor"]) as DradeZa.PDFTypes.PDFDictionary;
                                            bool notEmbedded = true;
                                            // Same subset-name test as in ValidateResources.
                                            bool missingCIDSet = baseFont.Value.IndexOf('+') == 6;
                                            if (fontDescriptor != null)
                                            {
                                                if (!fontDescriptor.ContainsKey("Type"))
                                                {
                                                    m_oDocument.Edit(fontDescriptor);
                                                    fontDescriptor["Type"] = new DradeZa.PDFTypes.PDFName("FontDescriptor", false);
                                                }
                                                if (fontDescriptor.ContainsKey("FontFile") || fontDescriptor.ContainsKey("FontFile2") || fontDescriptor.ContainsKey("FontFile3"))
                                                {
                                                    notEmbedded = false;
                                                }
                                                if (fontDescriptor.ContainsKey("CIDSet"))
                                                {
                                                    missingCIDSet = false;
                                                }
                                            }
                                            bool missingCIDToGIDMap = false;
                                            DradeZa.PDFTypes.PDFName descendantSubtype = m_oDocument.GetXRefItem(descendantFont["Subtype"]) as DradeZa.PDFTypes.PDFName;
                                            if (descendantSubtype != null && descendantSubtype.Value == "CIDFontType2" && !descendantFont.ContainsKey("CIDToGIDMap"))
                                            {
                                                missingCIDToGIDMap = true;
                                            }
                                            // Each later check overwrites failureReason, so when
                                            // several fail, the message names the last one. The
                                            // order of priority is CIDToGIDMap, then CIDSet, then
                                            // embedding. cannotEmbed stays set once embedding has
                                            // failed.
                                            if (notEmbedded)
                                            {
                                                fontFailed = true;
                                                cannotEmbed = true;
                                                failureReason = DradeZa.Properties.Resources.StrPDFAFontCannotEmbedCID;
                                            }
                                            if (missingCIDSet)
                                            {
                                                fontFailed = true;
                                                failureReason = DradeZa.Properties.Resources.StrPDFAFontCannotCreateCIDSet;
                                            }
                                            if (missingCIDToGIDMap)
                                            {
                                                fontFailed = true;
                                                failureReason = DradeZa.Properties.Resources.StrPDFAFontCannotCreateCIDToGIDMap;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            // An embedded font gives a warning and a failure gives an error, and
                            // the same font can produce both.
                            if (fontEmbedded)
                            {
                                fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFAFontEmbedded, xref.Index)));
                            }
                            if (fontFailed)
                            {
                                fontError = true;
                                if (cannotEmbed)
                                {
                                    // The message joins the base text, a colon and the reason, and
                                    // the owner's index is filled into the result.
                                    fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFACouldNotEmbedFont + DradeZa.Properties.Resources.StrColon + " " + failureReason, xref.Index)));
                                }
                                else
                                {
                                    fontMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFACouldNotRepairFont + DradeZa.Properties.Resources.StrColon + " " + failureReason, xref.Index)));
                                }
                            }
                        }
                    }

                    if (resources.ContainsKey("XObject"))
                    {
                        DradeZa.PDFTypes.PDFDictionary xObjects = m_oDocument.GetXRefItem(resources["XObject"]) as DradeZa.PDFTypes.PDFDictionary;
                        foreach (string xObjectName in new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>)xObjects.GetKeys()))
                        {
                            DradeZa.PDFTypes.PDFDictionary xObject = m_oDocument.GetXRefItem(xObjects[xObjectName]) as DradeZa.PDFTypes.PDFDictionary;
                            if (xObject == null)
                            {
                                continue;
                            }
                            // OPI is removed with a warning. Group and OC are also removed, and
                            // are reported as errors only when PDFATransparence is 1.
                            if (xObject.ContainsKey("OPI"))
                            {
                                m_oDocument.Edit(xObject);
                                xObject.Remove("OPI");
                                xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFAXObjectOPIObjectRemoved, xref.Index)));
                            }
                            if (xObject.ContainsKey("Group"))
                            {
                                m_oDocument.Edit(xObject);
                                xObject.Remove("Group");
                                if (APreferences.Keg.PDFATransparence == 1)
                                {
                                    xObjectError = true;
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAXObjectTransparencyGroupRemoved, xref.Index)));
                                }
                                else
                                {
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFAXObjectTransparencyGroupRemoved, xref.Index)));
                                }
                            }
                            if (xObject.ContainsKey("OC"))
                            {
                                m_oDocument.Edit(xObject);
                                xObject.Remove("OC");
                                if (APreferences.Keg.PDFATransparence == 1)
                                {
                                    xObjectError = true;
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFAXObjectOptionalContentRemoved, xref.Index)));
                                }
                                else
                                {
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFAXObjectOptionalContentRemoved, xref.Index)));
                                }
                            }
                            // Metadata, Interpolate and Alternates are removed without a message.
                            if (xObject.ContainsKey("Metadata"))
                            {
                                m_oDocument.Edit(xObject);
                                xObject.Remove("Metadata");
                            }
                            if (xObject.ContainsKey("Interpolate"))
                            {
                                m_oDocument.Edit(xObject);
                                xObject.Remove("Interpolate");
                            }
                            if (xObject.ContainsKey("Alternates"))
                            {
                                m_oDocument.Edit(xObject);
                                xObject.Remove("Alternates");
                            }
                            DradeZa.PDFTypes.PDFStream xObjectStream = xObject as DradeZa.PDFTypes.PDFStream;
                            if (xObjectStream == null)
                            {
                                continue;
                            }
                            string xObjectSubtype = (xObjectStream["Subtype"] as DradeZa.PDFTypes.PDFName).Value;
                            if (xObjectSubtype == "Image")
                            {
                                // ValidateIntent is called with true here, and the soft mask is
                                // removed from every image before the colour check.
                                DradeZa.PDFGraphics.PDFImage.ValidateIntent(m_oDocument, xObjectStream, true);
                                DradeZa.PDFGraphics.PDFImage.RemoveSMask(m_oDocument, xObjectStream);
                                DradeZa.PDFGraphics.ColorSpace.AColorSpace colorSpace = DradeZa.PDFGraphics.PDFImage.GetColorSpace(m_oDocument, xObjectStream);
                                int bitsPerComponent = DradeZa.PDFGraphics.PDFImage.GetBitsPerComponent(m_oDocument, xObjectStream, default(int?));
                                // An image that is not RGB or has more than 8 bits per component
                                // is decoded to a bitmap and written back with SetImage in the
                                // same image type. It is then reported as converted, using the
                                // original colour space name.
                                if (!DradeZa.PDFGraphics.ColorSpace.AColorSpace.IsRGB(colorSpace) || bitsPerComponent > 8)
                                {
                                    // A new bitmap builder is created for each converted image.
                                    DradeZa.PDFGraphics.PDFImage image = new DradeZa.PDFGraphics.PDFImage(m_oDocument, xObjectStream);
                                    DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmapBuilder bitmapBuilder = new DradeZa.PDFGraphics.Rendering.PDFBitmapBuilder();
                                    DradeZa.PDFGraphics.Rendering.PDFBitmap bitmap = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IBuilderExtensions.GetImage(bitmapBuilder, image, false);
                                    image.SetImage(bitmap, (DradeZa.PDFTypes.PDFName)null, image.ImageType, false);
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFAImageColorSpaceNotRGBConverted, colorSpace.Name, xObjectStream.PDFXRefPtrRoot.Index)));
                                }
                            }
                            else if (xObjectSubtype == "Form")
                            {
                                // PostScript forms are reported as errors but are left in place.
                                if (xObjectStream.ContainsKey("Subtype2") && (xObjectStream["Subtype2"] as DradeZa.PDFTypes.PDFName).Value == "PS")
                                {
                                    xObjectMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, string.Format(DradeZa.Properties.Resources.StrPDFContainsEmbeddedPostscript, xObjectStream.PDFXRefPtrRoot.Index)));
                                    xObjectError = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Msg("FormatResources:", ex.Message);
                resourceMessages.Add(DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(DradeZa.Dependencies.FormatterMessageType.Error, DradeZa.Properties.Resources.StrErrorValidatingResources + ex.Message));
            }
            if (graphicStateMessages.Count > 0)
            {
                // Each category group's type follows its own error flag.
                DradeZa.Dependencies.IMessageItem graphicStateGroup = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(graphicStateError ? DradeZa.Dependencies.FormatterMessageType.Error : DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrGraphicStateResourceIssues, graphicStateMessages.Count));
                graphicStateGroup.AddRange(graphicStateMessages);
                resourceMessages.Add(graphicStateGroup);
            }
            if (xObjectMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem xObjectGroup = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(xObjectError ? DradeZa.Dependencies.FormatterMessageType.Error : DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrPDFXObjectResourceIssues, xObjectMessages.Count));
                xObjectGroup.AddRange(xObjectMessages);
                resourceMessages.Add(xObjectGroup);
            }
            if (fontMessages.Count > 0)
            {
                DradeZa.Dependencies.IMessageItem fontGroup = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(fontError ? DradeZa.Dependencies.FormatterMessageType.Error : DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrFontIssues, fontMessages.Count));
                fontGroup.AddRange(fontMessages);
                resourceMessages.Add(fontGroup);
            }
            if (resourceMessages.Count > 0)
            {
                // The top group's type depends only on the graphics state and XObject errors. Font
                // errors make only the font subgroup an error.
                DradeZa.Dependencies.IMessageItem group = DradeZa.Dependencies.PDFFactory.Worker.CreateMessageItem(graphicStateError | xObjectError ? DradeZa.Dependencies.FormatterMessageType.Error : DradeZa.Dependencies.FormatterMessageType.Warning, string.Format(DradeZa.Properties.Resources.StrResourceIssues, resourceMessages.Count));
                group.AddRange(resourceMessages);
                group.Expand();
                return group;
            }
            return null;
        }
    }
}
