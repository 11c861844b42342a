using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Types.Graphics;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.ASM;

namespace Mirilix.NORTEVEX.PRC.Types.Markup
{
    /// <summary>
    /// Markup view.
    /// </summary>
    public class PRCMarkupView : PRCDataType
    {
        #region Properties

        private PRCContentPRCBaseWithGraphics m_oContentPRCBaseWithGraphics;

        /// <summary>
        /// Content.
        /// </summary>
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
        {
            get { return m_oContentPRCBaseWithGraphics; }
            private set { m_oContentPRCBaseWithGraphics = value; }
        }

        private uint m_uiAnnotationCount;
        
        /// <summary>
        /// The annotation count.
        /// </summary>
        public uint AnnotationCount
        {
            get { return m_uiAnnotationCount; }
            private set { m_uiAnnotationCount= value; }
        }

        private PRCReferenceOnPRCBase[] m_AnnotationIds;
        
        /// <summary>
        /// The annotations to display.
        /// </summary>
        public PRCReferenceOnPRCBase[] AnnotationIds
        {
            get { return m_AnnotationIds; }
            private set { m_AnnotationIds= value; }
        }

        private PRCSurfacePlane m_AnnotationPlane;
        
        /// <summary>
        /// The plane on which the annotations are drawn.
        /// </summary>
        public PRCSurfacePlane AnnotationPlane
        {
            get { return m_AnnotationPlane; }
            private set { m_AnnotationPlane= value; }
        }

        private bool m_bHasSceneDisplayParameters;
        
        /// <summary>
        /// Indicates that the markup view also contains a PRCSceneDisplayParameters object.
        /// </summary>
        public bool HasSceneDisplayParameters
        {
            get { return m_bHasSceneDisplayParameters; }
            private set { m_bHasSceneDisplayParameters= value; }
        }

        private PRCSceneDisplayParameters m_SceneDisplayParameters;
        
        /// <summary>
        /// The scene display parameters.
        /// </summary>
        public PRCSceneDisplayParameters SceneDisplayParameters
        {
            get { return m_SceneDisplayParameters; }
            private set { m_SceneDisplayParameters= value; }
        }

        private bool m_bIsAnnotationView;

        /// <summary>
        /// Indicates that this view needs to display the annotations
        /// </summary>
        public bool IsAnnotationView
        {
            get { return m_bIsAnnotationView; }
            private set { m_bIsAnnotationView = value; }
        }

        private bool m_bIsDefaultView;

        /// <summary>
        /// Indicates that this view needs to display the linkedit items
        /// </summary>
        public bool IsDefaultView
        {
            get { return m_bIsDefaultView; }
            private set { m_bIsDefaultView = value; }
        }

        private bool m_bIsDirectionOnly;

        /// <summary>
        /// Indicates that this view only defines the camera direction 
        /// </summary>
        public bool IsDirectionOnly
        {
            get { return m_bIsDirectionOnly; }
            private set { m_bIsDirectionOnly = value; }
        }

        private uint m_uiLinkedItemCount;
        
        /// <summary>
        /// Number of <see cref="LinkedItemIds"/> (read only).
        /// </summary>
        public uint LinkedItemCount
        {
            get { return m_uiLinkedItemCount; }
            private set { m_uiLinkedItemCount= value; }
        }

        private PRCReferenceOnPRCBase[] m_LinkedItemIds;
        
        /// <summary>
        /// The linked items.
        /// </summary>
        public PRCReferenceOnPRCBase[] LinkedItemIds
        {
            get { return m_LinkedItemIds; }
            private set { m_LinkedItemIds= value; }
        }

        private uint m_uiDisplayFilterCount;
        
        /// <summary>
        /// Number of <see cref="DisplayFilters"/> (read only).
        /// </summary>
        public uint DisplayFilterCount
        {
            get { return m_uiDisplayFilterCount; }
            private set { m_uiDisplayFilterCount= value; }
        }

        private PRCFilter[] m_DisplayFilters;
        
        /// <summary>
        /// The filters, for now always a PRCOptionalStateDisplayFilter.
        /// </summary>
        public PRCFilter[] DisplayFilters
        {
            get { return m_DisplayFilters; }
            private set { m_DisplayFilters= value; }
        }

        private PRCUserData m_oUserData;

        /// <summary>
        /// Optional user data.
        /// </summary>
        public PRCUserData UserData
        {
            get { return m_oUserData; }
            private set { m_oUserData = value; }
        }

        #endregion Properties

        #region Construction / Destruction

        /// <summary>
        /// Optional constructor.
        /// </summary>
        public PRCMarkupView()
            :
                base((uint)PRC_TYPE_MARKUP_MarkupView, true)
        {
            ContentPRCBaseWithGraphics = null;
            AnnotationCount = 0;
            AnnotationIds = null;
            AnnotationPlane = null;
            HasSceneDisplayParameters = false;
            SceneDisplayParameters = null;
            IsAnnotationView = false;
            IsDefaultView = false;
            IsDirectionOnly = false;
            LinkedItemCount = 0;
            LinkedItemIds = null;
            DisplayFilterCount = 0;
            DisplayFilters = null;
            UserData = null;
        }
        #endregion Construction / Destruction

        #region Public Methods

        /// <summary>
        /// Reads a PRCMarkupView from a PRC file.
        /// </summary>
        /// <param name="prcReader"></param>
        /// <returns>
        /// <para>null if the type does not match (result of PRCReader::ReadUnsignedInteger).</para>
        /// </returns>
        internal static PRCMarkupView Read(PRCReader prcReader)
        {
            // Unsigned Integer             : type
            // PRCContentPRCBaseWithGraphics: ContentPRCBaseWithGraphics
            // Unsigned Integer             : AnnotationCount
            // PRCReferenceOnPRCBase        : AnnotationIds[AnnotationCount]
            // PRCSurfacePlane              : AnnotationPlane
            // Boolean                      : HasSceneDisplayParameters
            // if(HasSceneDisplayParameters)
            //      PRCSceneDisplayParameters   : SceneDisplayParameters
            // endif
            // Boolean  : IsAnnotationView
            // Boolean  : IsDefaultView
            // Boolean  : IsDirectionOnly
            // if(isAnnotationView)
            //  Unsigned Integer            :LinkedItemsCount
            //  PRCReferenceOnPRCBase[]     :LinkedItemsIds
            // endif
            // Unsigned Integer             : DisplayFilterCount
            // PRCFilter[] - see above for variants.    : DisplayFilters
            // PRCUserData                  : UserData

            if (prcReader.ReadUnsignedInteger("MKP_View") != PRC_TYPE_MARKUP_MarkupView)
                return null;

            prcReader.Indent("MarkupView");

            // Unlike the other markup readers, the object is created after Indent and
            // FileStructure is never assigned here.
            PRCMarkupView tMarkupView = new PRCMarkupView();
            tMarkupView.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, tMarkupView.IsReferenceable, tMarkupView);

            //uint32_t iAnnotationCount
            tMarkupView.AnnotationCount = prcReader.ReadUnsignedInteger("AnnotationCount");

            //PRCReferenceOnPRCBase  : apAnnotationIDs[iAnnotationCount]
            List<PRCReferenceOnPRCBase> tAnnotationIds = new List<PRCReferenceOnPRCBase>();
            // Zero annotations gives an empty array, and the annotation plane follows directly.
            for (int i = 0; i < tMarkupView.AnnotationCount; i++)
            {
                tAnnotationIds.Add(PRCReferenceOnPRCBase.Read(prcReader, true));
            }
            tMarkupView.AnnotationIds = tAnnotationIds.ToArray();
            //PRCSurfacePlane                           : AnnotationPlane
            tMarkupView.AnnotationPlane = PRCSurfacePlane.Read(prcReader, true);
            //Boolean                                   : HasSceneDisplayParameters
            tMarkupView.HasSceneDisplayParameters = prcReader.ReadBoolean("HasSceneDisplayParameters");
            // The parameters are present in the stream only when the flag is true; otherwise
            // SceneDisplayParameters stays null.
            if (tMarkupView.HasSceneDisplayParameters == true)
            {
                //PRCSceneDisplayParameters                 : SceneDisplayParameters
                tMarkupView.SceneDisplayParameters = PRCSceneDisplayParameters.Read(prcReader, true);
            }

            // The view flags are present for authoring version 7094 only if scene display parameters exist,
            // and always for later versions:
            //      * Version 7094 introduced annotation views; such files store the scene display parameters
            //        but not the extra markup view data.
            //      * Version 8187 and above write annotation views without scene display parameters
            //        but with the extra markup view data.
            if (prcReader.CurrentFileStructure.FileStructureHeader.AuthoringVersion == 7094 && tMarkupView.HasSceneDisplayParameters ||
                prcReader.CurrentFileStructure.FileStructureHeader.AuthoringVersion > 7094)
            {
                // Boolean                      : IsAnnotationView
                tMarkupView.IsAnnotationView = prcReader.ReadBoolean("IsAnnotationView");
                // Boolean                      : IsDefaultView
                tMarkupView.IsDefaultView = prcReader.ReadBoolean("IsDefaultView");
                // Boolean                      : IsDirectionOnly
                tMarkupView.IsDirectionOnly = prcReader.ReadBoolean("IsDirectionOnly");

                // if(isAnnotationView)
                //  Unsigned Integer            :LinkedItemsCount
                tMarkupView.LinkedItemCount = prcReader.ReadUnsignedInteger("LinkedItemsCount");
                //  PRCReferenceOnPRCBase[]     :LinkedItemsIds
                List<PRCReferenceOnPRCBase> tLinkedItemIds = new List<PRCReferenceOnPRCBase>();

                // The linked items are read whenever the block is present, whatever the value of
                // IsAnnotationView.
                for (int i = 0; i < tMarkupView.LinkedItemCount; i++)
                {
                    tLinkedItemIds.Add(PRCReferenceOnPRCBase.Read(prcReader, true));
                }
                tMarkupView.LinkedItemIds = tLinkedItemIds.ToArray();
                // endif
                //Unsigned Integer                     :DisplayFilterCount
                tMarkupView.DisplayFilterCount = prcReader.ReadUnsignedInteger("DisplayFilterCount");
                //PRCFilter[] - see above for variants.    : DisplayFilters[]
                List<PRCFilter> tDisplayFilters = new List<PRCFilter>();

                for (uint i = 0; i < tMarkupView.DisplayFilterCount; i++)
                {
                    tDisplayFilters.Add(PRCFilter.Read(prcReader));
                }
                // When the block is skipped, LinkedItemIds and DisplayFilters stay null, and the
                // booleans stay false.
                tMarkupView.DisplayFilters = tDisplayFilters.ToArray();
            }
            //PRCUserData                   : UserData
            tMarkupView.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("MarkupView");

            return tMarkupView;
        }

        /// <summary>
        /// Write emits the version-dependent block only when Read consumed it, which is when
        /// LinkedItemIds and DisplayFilters are non-null.
        /// </summary>
        internal void Write(PRCWriter pPRCWriter)
        {
            //  Unsigned Integer            : Type
            pPRCWriter.WriteUnsignedInteger(PRC_TYPE_MARKUP_MarkupView);
            //  PRCContentPRCBaseWithGraphics   : ContentPRCBaseWithGraphics
            ContentPRCBaseWithGraphics.Write(pPRCWriter, IsReferenceable);
            //  Unsigned Integer            : AnnotationCount
            pPRCWriter.WriteUnsignedInteger(AnnotationCount);
            //  PRCReferenceOnPRCBase       : AnnotationIds[AnnotationCount]
            foreach (var annotationId in AnnotationIds)
            {
                annotationId.Write(pPRCWriter);
            }
            //  PRCSurfacePlane             : AnnotationPlane
            AnnotationPlane.Write(pPRCWriter);
            //  Boolean                     : HasSceneDisplayParameters
            pPRCWriter.WriteBoolean(HasSceneDisplayParameters);
            //  if(HasSceneDisplayParameters)
            if (HasSceneDisplayParameters)
            {
                //      PRCSceneDisplayParameters   : SceneDisplayParameters
                SceneDisplayParameters.Write(pPRCWriter);
                //  endif
            }

            if (LinkedItemIds != null)
            {
                //  Boolean                     : IsAnnotationView
                pPRCWriter.WriteBoolean(IsAnnotationView);
                //  Boolean                     : IsDefaultView
                pPRCWriter.WriteBoolean(IsDefaultView);
                //  Boolean                     : IsDirectionOnly
                pPRCWriter.WriteBoolean(IsDirectionOnly);
                //  if(isAnnotationView)
                //   Unsigned Integer           : LinkedItemsCount
                pPRCWriter.WriteUnsignedInteger(LinkedItemCount);
                //   PRCReferenceOnPRCBase[]    : LinkedItemsIds[LinkedItemsCount]
                foreach (var linkedItemsId in LinkedItemIds)
                {
                    linkedItemsId.Write(pPRCWriter);
                }
                //  endif
                //  Unsigned Integer            : DisplayFilterCount
                pPRCWriter.WriteUnsignedInteger(DisplayFilterCount);
                //  PRCFilter[]                 : DisplayFilters
                foreach (var displayFilter in DisplayFilters)
                {
                    displayFilter.Write(pPRCWriter);
                }
            }
            //  PRCUserData                 : UserData
            UserData.Write(pPRCWriter);
        }
        #endregion Public Methods
    }
}
