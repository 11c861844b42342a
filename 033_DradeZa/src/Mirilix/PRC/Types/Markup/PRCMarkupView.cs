using System.Collections.Generic;
using Mirilix.IO;
using Mirilix.PRC.Types.Graphics;
using Mirilix.PRC.Types.Misc;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Surface;

namespace Mirilix.PRC.Types.Markup
{
    /// <summary>
    /// PRCMarkupView (shape) is derived from PRCMarkupItem. A mark-up view is used to
    /// re-create a specific type of orientation of a document, encapsulating data to support
    /// such behavior by means of a surface plane to define where the normal is directed, a 
    /// camera position, and sets of referenced objects that are filtered differently, i.e., 
    /// shown or hidden, for the view to be re-generated in different applications. As with 
    /// the mark-up items and leaders, they are possible to move and modify, and will retain
    /// their links and references on re-calculating their point coordinates. It is used for 
    /// 3D PDF.
    /// </summary>
    public class PRCMarkupView
        : PRCDataType
    {
        #region Properties
        /// <summary>
        /// PRCContentPRCBaseWithGraphics.
        /// </summary>
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
        {
            get;
            private set;
        }

        /// <summary>
        /// Number of annotations linked to the view, for the picture to be "rebound" to re-creare
        /// the same view state.
        /// </summary>
        public uint AnnotationCount
        {
            get;
            private set;
        }

        /// <summary>
        /// References to the annotations (markup items).
        /// </summary>
        public PRCReferenceOnPRCBase[] AnnotationIds
        {
            get;
            private set;
        }

        /// <summary>
        /// Surface plane used to define the normal direction.
        /// </summary>
        public PRCSurfacePlane AnnotationPlane
        {
            get;
            private set;
        }


        /// <summary>
        /// TRUE if scene display parameters encoded, FALSE otherwise.
        /// </summary>
        public bool HasSceneDisplayParameters
        {
            get;
            private set;
        }

        /// <summary>
        /// Scene display parameter. Encodes the camera and lighting information.
        /// </summary>
        public PRCSceneDisplayParameters SceneDisplayParameters
        {
            get;
            private set;
        }


        /// <summary>
        /// TRUE if the view is 2D annotation view.
        /// </summary>
        public bool IsAnnotationView
        {
            get;
            private set;
        }


        /// <summary>
        /// TRUE if the view is the Default view from the SceneDisplayParameters.
        /// </summary>
        public bool IsDefaultView
        {
            get;
            private set;
        }


        /// <summary>
        /// TRUE if the view has camera direction information, but no camera position. The Plane
        /// contained in the SceneDisplayParameters only provides the direction and not the position.
        /// </summary>
        public bool IsDirectionOnly
        {
            get;
            private set;
        }


        /// <summary>
        /// Number of PRCBase items linked to this view.
        /// </summary>
        public uint LinkedItemCount
        {
            get;
            private set;
        }


        /// <summary>
        /// The items linked to the view.
        /// </summary>
        public PRCReferenceOnPRCBase[] LinkedItemIds
        {
            get;
            private set;
        }


        /// <summary>
        /// Display filter count.
        /// </summary>
        public uint DisplayFilterCount
        {
            get;
            private set;
        }


        /// <summary>
        /// Display filters applied to (sub)items of listed items (does not apply to annotation items).
        /// </summary>
        public PRCFilter[] DisplayFilters
        {
            get;
            private set;
        }       



        /// <summary>
        /// PRCUserData.
        /// </summary>
        public PRCUserData UserData
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiate new PRCMarkupView object.
        /// </summary>
        public PRCMarkupView()
            : base(501, true)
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

        /// <summary>
        /// Read a PRCMarkupView object from a PRC file.
        /// </summary>
        /// <returns>PRCmarkupView, NULL if reading unseccessful.</returns>
        internal static PRCMarkupView Read(Mirilix.IO.PRCReader pReader)
        {
            uint tMarkupItemType = pReader.ReadUnsignedInteger("MKP_View");
            if(tMarkupItemType != PRC_TYPE_MARKUP_VIEW)
                return null;
           
            pReader.Indent("MarkupView");

            PRCMarkupView oPRCMarkupView = new PRCMarkupView();

            oPRCMarkupView.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(pReader, oPRCMarkupView.IsReferenceable, oPRCMarkupView);
            oPRCMarkupView.AnnotationCount = pReader.ReadUnsignedInteger("AnnotationCount");
            List<PRCReferenceOnPRCBase> annotationIds = new List<PRCReferenceOnPRCBase>();
            for(uint i = 0; i < oPRCMarkupView.AnnotationCount; ++i)
                annotationIds.Add(PRCReferenceOnPRCBase.Read(pReader, true));
            oPRCMarkupView.AnnotationIds = annotationIds.ToArray();
            oPRCMarkupView.AnnotationPlane = PRCSurfacePlane.Read(pReader, true);

            oPRCMarkupView.HasSceneDisplayParameters = pReader.ReadBoolean("HasSceneDisplayParameters");
            if(oPRCMarkupView.HasSceneDisplayParameters)
                oPRCMarkupView.SceneDisplayParameters = PRCSceneDisplayParameters.Read(pReader, true);
            
            if((pReader.CurrentFileStructure.FileStructureHeader.AuthoringVersion == 7094 && oPRCMarkupView.HasSceneDisplayParameters)
                || pReader.CurrentFileStructure.FileStructureHeader.AuthoringVersion > 7094)
            {
                oPRCMarkupView.IsAnnotationView = pReader.ReadBoolean("IsAnnotationView");
                oPRCMarkupView.IsDefaultView = pReader.ReadBoolean("IsDefaultView");
                oPRCMarkupView.IsDirectionOnly = pReader.ReadBoolean("IsDirectionOnly");
                oPRCMarkupView.LinkedItemCount = pReader.ReadUnsignedInteger("LinkedItemsCount");
                List<PRCReferenceOnPRCBase> linkedItemIds = new List<PRCReferenceOnPRCBase>();
                for(uint i = 0; i < oPRCMarkupView.LinkedItemCount; ++i)
                    linkedItemIds.Add(PRCReferenceOnPRCBase.Read(pReader, true));
                oPRCMarkupView.LinkedItemIds = linkedItemIds.ToArray();

                oPRCMarkupView.DisplayFilterCount = pReader.ReadUnsignedInteger("DisplayFilterCount");
                List<PRCFilter> displayFilters = new List<PRCFilter>();
                for(uint i = 0; i < oPRCMarkupView.DisplayFilterCount; ++i)
                    displayFilters.Add(PRCFilter.Read(pReader));
                oPRCMarkupView.DisplayFilters = displayFilters.ToArray();
            }
            oPRCMarkupView.UserData = PRCUserData.Read(pReader);

            pReader.Dedent("MarkupView");

            return oPRCMarkupView;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Write a PRCMarkupView object to a PRC file.
        /// </summary>
        /// <param name="pWriter">Instance of the PRCWriter class to where to write to.</param>
        internal void Write(Mirilix.IO.PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(PRC_TYPE_MARKUP_VIEW);
            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(AnnotationCount);
            foreach(PRCReferenceOnPRCBase pRef in AnnotationIds)
            {
                pRef.Write(pWriter);
            }
            AnnotationPlane.Write(pWriter);
            pWriter.Write(HasSceneDisplayParameters);
            if(HasSceneDisplayParameters)
                SceneDisplayParameters.Write(pWriter);
            if(LinkedItemIds != null)
            {
                pWriter.Write(IsAnnotationView);
                pWriter.Write(IsDefaultView);
                pWriter.Write(IsDirectionOnly);
                pWriter.WriteUnsignedInteger(LinkedItemCount);
                foreach(PRCReferenceOnPRCBase pRef in LinkedItemIds)
                {
                    pRef.Write(pWriter);
                }
                pWriter.WriteUnsignedInteger(DisplayFilterCount);
                foreach(PRCFilter filter in DisplayFilters)
                {
                    filter.Write(pWriter);
                }
            }
            UserData.Write(pWriter);
        }

        #endregion
    }

    #region Templates
    /**
    * <summary>
    * PRCMarkupView (shape) is derived from PRCMarkupItem. A mark-up view is used to
    * re-create a specific type of orientation of a document, encapsulating data to support
    * such behavior by means of a surface plane to define where the normal is directed, a
    * camera position, and sets of referenced objects that are filtered differently, i.e.,
    * shown or hidden, for the view to be re-generated in different applications. As with
    * the mark-up items and leaders, they are possible to move and modify, and will retain
    * their links and references on re-calculating their point coordinates. It is used for
    * 3D PDF.
    * </summary>
    **/
    #endregion
}
