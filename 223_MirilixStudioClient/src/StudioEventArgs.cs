/*
 * Event argument classes for session events about documents, downloads, markups, page positions
 * and 2D context in a 3D view. They carry document, annotation markup, 3D annotation and 3D view
 * objects along with plain values. Each class stores its constructor arguments in readonly fields
 * and exposes them through get-only properties. Objects and sequences are stored by reference, so
 * handlers share them with the code that raised the event.
 */
using System;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Carries the document that a session needs activated.
    /// </summary>
    public class SessionDocumentActivationRequiredEventArgs : EventArgs
    {
        private readonly Document document;

        public Document Document
        {
            get
            {
                return this.document;
            }
        }

        public SessionDocumentActivationRequiredEventArgs(Document document)
        {
            this.document = document;
        }
    }

    /// <summary>
    /// Carries the document whose dynamic content download completed.
    /// </summary>
    public class SessionDownloadDynamicContentCompletedEventArgs : EventArgs
    {
        private readonly Document document;
        
        public Document Document
        {
            get
            {
                return this.document;
            }
        }

        public SessionDownloadDynamicContentCompletedEventArgs(Document document)
        {
            this.document = document;
        }
    }

    /// <summary>
    /// Carries the int ID of the markup whose resource download finished; pairs with the started
    /// and progress args below.
    /// </summary>
    public class SessionDownloadMarkupResourceFinishedEventArgs : EventArgs
    {
        private readonly int markupId;

        public int MarkupID
        {
            get
            {
                return this.markupId;
            }
        }

        public SessionDownloadMarkupResourceFinishedEventArgs(int markupId)
        {
            this.markupId = markupId;
        }
    }
    /// <summary>
    /// Carries two paths for a deleted cache item, a project copy and a working copy. Both are
    /// stored as given, with no check on whether they exist.
    /// </summary>
    public class ProjectFileCacheItemDeletedEventArgs : EventArgs
    {
        private readonly string projectCopyPath;
        private readonly string workingCopyPath;
        
        public string ProjectCopyPath
        {
            get
            {
                return this.projectCopyPath;
            }
        }

        public string WorkingCopyPath
        {
            get
            {
                return this.workingCopyPath;
            }
        }

        public ProjectFileCacheItemDeletedEventArgs(string projectCopyPath,string workingCopyPath)
        {
            this.projectCopyPath = projectCopyPath;
            this.workingCopyPath = workingCopyPath;
        }
    }

    /// <summary>
    /// Derives directly from object rather than EventArgs, unlike the other classes here.
    /// </summary>
    public class SessionDownloadMarkupResourceStartedEventArgs
    {
        private readonly int markupId;
        public int MarkupID
        {
            get { return this.markupId; }
        }

        public SessionDownloadMarkupResourceStartedEventArgs(int markupId)
        {
            this.markupId = markupId;
        }
    }

    /// <summary>
    /// Progress is a float passed through unchanged; no range is enforced here.
    /// </summary>
    public class SessionDownloadResourceProgressUpdatedEventArgs : EventArgs
    {
        private readonly int markupID;
        private readonly float progress;

        public int MarkupID {get { return this.markupID; }}
        public float Progress {get { return this.progress; } }

        public SessionDownloadResourceProgressUpdatedEventArgs(int markupID, float progress)
        {
            this.markupID = markupID;
            this.progress = progress;
        }
    }

    /// <summary>
    /// Carries the updated markup object itself, not just its ID as the download args do.
    /// </summary>
    public class SessionMarkupUpdatedEventArgs : EventArgs
    {
        private readonly AnnotationMarkup markup;
        public AnnotationMarkup Markup
        {
            get
            {
                return this.markup;
            }
        }

        public SessionMarkupUpdatedEventArgs(AnnotationMarkup markup)
       {
           this.markup = markup;
       }
    }

    /// <summary>
    /// Pairs a 2D page position and a 3D position, both strings, with the following and activate
    /// flags and the target document. The flags are only stored; what they change is up to the
    /// handler.
    /// </summary>
    public class SessionPagePositionUpdatedEventArgs : EventArgs
    {
        private readonly string pagePosition;
        private readonly string threeDPosition;
        private readonly bool following;
        private readonly bool activate;
        private readonly Document document;

        public string PagePosition
        {
            get
            {
                return this.pagePosition;
            }
        }

        public string ThreeDPosition
        {
            get
            {
                return this.threeDPosition;
            }
        }

        public bool Following
        {
            get
            {
                return this.following;
            }
        }

        public bool Activate
        {
            get
            {
                return this.activate;
            }
        }

        public Document Document
        {
            get
            {
                return this.document;
            }
        }

        public SessionPagePositionUpdatedEventArgs(string pagePosition,string threeDPosition, bool following, bool activate, Document document)
        {
            this.pagePosition = pagePosition;
            this.threeDPosition = threeDPosition;
            this.following = following;
            this.activate = activate;
            this.document = document;
        }
    }

    /// <summary>
    /// AnyWorkDone is set by the caller separately from the sequence, so this class doesn't tie it
    /// to whether UpdateMarkups is empty.
    /// </summary>
    public class SessionProcessBatchMarkupsCompletedEventArgs : EventArgs
    {
        private readonly bool anyWorkDone;
        private readonly System.Collections.Generic.IEnumerable<AnnotationMarkup> updateMarkups;
        private readonly Document document;

        public bool AnyWorkDone
        {
            get
            {
                return this.anyWorkDone;
            }
        }

        public System.Collections.Generic.IEnumerable<AnnotationMarkup> UpdateMarkups
        {
            get
            {
                return updateMarkups;
            }
        }

        public Document Document
        {
            get
            {
                return this.document;
            }
        }

        public SessionProcessBatchMarkupsCompletedEventArgs(bool anyWorkDone, System.Collections.Generic.IEnumerable<AnnotationMarkup> updateMarkups, Document document)
        {
            this.anyWorkDone = anyWorkDone;
            this.updateMarkups = updateMarkups;
            this.document = document;
        }
    }

    /// <summary>
    /// Carries the document whose sequences finished downloading.
    /// </summary>
    public class SessionSequencesDownloadedEventArgs : EventArgs
    {
        private readonly Document document;

        public Document Document
        {
            get
            {
                return this.document;
            }
        }
        public SessionSequencesDownloadedEventArgs(Document document)
        {
            this.document = document;
        }
    }

    /// <summary>
    /// Carries whether 2D mode is shown, together with the document, 3D annotation and view it
    /// applies to. Any of these references may be null as far as this class is concerned.
    /// </summary>
    public class SessionUpdated2DContextIn3DViewEventArgs : EventArgs
    {
        private readonly bool show2DMode;
        private readonly Document doc;
        private readonly Annotation3D annotation3D;
        private readonly View3D view;

        public bool Show2DMode
        {
            get
            {
                return this.show2DMode;
            }
        }

        public Document Doc
        {
            get
            {
                return this.doc;
            }
        }

        public Annotation3D Annotation3D
        {
            get
            {
                return this.annotation3D;
            }
        }

        public View3D View
        {
            get
            {
                return this.view;
            }
        }

        public SessionUpdated2DContextIn3DViewEventArgs(bool show2DMode, Document doc, Annotation3D annotation3D, View3D view)
        {
            this.show2DMode = show2DMode;
            this.doc = doc;
            this.annotation3D = annotation3D;
            this.view = view;
        }
    }
}
