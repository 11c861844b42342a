/*
 * Markup view with type code 501. It holds annotation references, an annotation plane, optional
 * scene display parameters, and a further block of view flags, linked items and display filters
 * whose presence depends on the file's authoring version. Read returns null when the code differs
 * and otherwise reads all parts between Indent and Dedent. Write emits the same order and decides
 * on the versioned block by whether LinkedItemIds is set, which after Read holds only when that
 * block was read.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
	#region Using directives
	using System;
	using System.Collections.Generic;

	using Mirilix.Core.NORTEVEX.PRC.Types;
	using Mirilix.Core.NORTEVEX.PRC.Types.ASM;
	using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
	using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
	using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
    #endregion
	
	/// <summary>
	/// Defines the PRCMarkupView.
	/// </summary>
	public class PRCMarkupView : PRCDataType
	{
		#region Properties
		public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; private set; }

		public uint AnnotationCount { get; private set; }

		public PRCReferenceOnPRCBase[] AnnotationIds { get; private set; }

		public PRCSurfacePlane AnnotationPlane { get; private set; }

		public Boolean HasSceneDisplayParameters { get; private set; }

		public PRCSceneDisplayParameters SceneDisplayParameters { get; private set; }

		public Boolean IsAnnotationView { get; private set; }

		public Boolean IsDefaultView { get; private set; }

		public Boolean IsDirectionOnly { get; private set; }

		public uint LinkedItemCount { get; private set; }

		public PRCReferenceOnPRCBase[] LinkedItemIds { get; private set; }

		public uint DisplayFilterCount { get; private set; }

		public PRCFilter[] DisplayFilters { get; private set; }

		public PRCUserData UserData { get; private set; }
		#endregion

		#region Base Class
		#region Constructor
		public PRCMarkupView()
			: base(501u, true)
		{
			this.ContentPRCBaseWithGraphics = null;
			this.AnnotationCount = 0u;
			this.AnnotationIds = null;
			this.AnnotationPlane = null;
			this.HasSceneDisplayParameters = false;
			this.SceneDisplayParameters = null;
			this.IsAnnotationView = false;
			this.IsDefaultView = false;
			this.IsDirectionOnly = false;
			this.LinkedItemCount = 0u;
			this.LinkedItemIds = null;
			this.DisplayFilterCount = 0u;
			this.DisplayFilters = null;
			this.UserData = null;
		}
		#endregion

		#region Methods
		#region Internal Methods
		internal static PRCMarkupView Read(PRCReader prcReader)
		{
			// The code is consumed even when it does not match, so the caller's stream has already
			// moved on when null comes back.
			if (prcReader.ReadUnsignedInteger("MKP_View") != 501u)
				return null;

			prcReader.Indent("MarkupView");
			PRCMarkupView prcMarkupView = new PRCMarkupView();
			// This type uses the content block with graphics rather than the plain content block
			// the graphics types use.
			prcMarkupView.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, prcMarkupView.IsReferenceable, prcMarkupView);
			prcMarkupView.AnnotationCount = prcReader.ReadUnsignedInteger("AnnotationCount");
			List<PRCReferenceOnPRCBase> annotationIds = new List<PRCReferenceOnPRCBase>();
			for (uint i = 0u; i < prcMarkupView.AnnotationCount; i++)
				annotationIds.Add(PRCReferenceOnPRCBase.Read(prcReader, true));
			prcMarkupView.AnnotationIds = annotationIds.ToArray();
			// The annotation plane is read unconditionally, with the same true argument the scene
			// parameters use for their clipping planes.
			prcMarkupView.AnnotationPlane = PRCSurfacePlane.Read(prcReader, true);
			prcMarkupView.HasSceneDisplayParameters = prcReader.ReadBoolean("HasSceneDisplayParameters");
			if (prcMarkupView.HasSceneDisplayParameters)
			{
				prcMarkupView.SceneDisplayParameters = PRCSceneDisplayParameters.Read(prcReader, true);
			}
			// The extra block is read when the authoring version is above 7094, or when it equals
			// 7094 and scene display parameters were present. At 7093 the block is never read; at
			// 7094 without scene parameters it is skipped; at 7095 it is read either way.
			if ((prcReader.CurrentFileStructure.FileStructureHeader.AuthoringVersion == 7094u && prcMarkupView.HasSceneDisplayParameters) || (prcReader.CurrentFileStructure.FileStructureHeader.AuthoringVersion > 7094u))
			{
				prcMarkupView.IsAnnotationView = prcReader.ReadBoolean("IsAnnotationView");
				prcMarkupView.IsDefaultView = prcReader.ReadBoolean("IsDefaultView");
				prcMarkupView.IsDirectionOnly = prcReader.ReadBoolean("IsDirectionOnly");
				// Each count precedes its list, and each list becomes an empty array when its
				// count is 0.
				prcMarkupView.LinkedItemCount = prcReader.ReadUnsignedInteger("LinkedItemsCount");
				List<PRCReferenceOnPRCBase> linkedItemIds = new List<PRCReferenceOnPRCBase>();
				for (uint i = 0u; i < prcMarkupView.LinkedItemCount; i++)
					linkedItemIds.Add(PRCReferenceOnPRCBase.Read(prcReader, true));
				prcMarkupView.LinkedItemIds = linkedItemIds.ToArray();
				prcMarkupView.DisplayFilterCount = prcReader.ReadUnsignedInteger("DisplayFilterCount");
				List<PRCFilter> displayFilters = new List<PRCFilter>();
				for (uint i = 0u; i < prcMarkupView.DisplayFilterCount; i++)
					displayFilters.Add(PRCFilter.Read(prcReader));
				prcMarkupView.DisplayFilters = displayFilters.ToArray();
			}
			// User data closes the entry and is read regardless of version.
			prcMarkupView.UserData = PRCUserData.Read(prcReader);

			prcReader.Dedent("MarkupView");

			return prcMarkupView;
		}

		/// <summary>
		/// Write calls into AnnotationIds, AnnotationPlane and UserData without null checks, and
		/// into SceneDisplayParameters when its flag is true, so these must be set. An instance
		/// from Read supplies them.
		/// </summary>
		internal void Write(PRCWriter pWriter)
		{
			pWriter.WriteUnsignedInteger(501u);
			this.ContentPRCBaseWithGraphics.Write(pWriter, this.IsReferenceable);
			pWriter.WriteUnsignedInteger(this.AnnotationCount);
			foreach (PRCReferenceOnPRCBase annotationId in this.AnnotationIds)
				annotationId.Write(pWriter);
			this.AnnotationPlane.Write(pWriter);
			pWriter.WriteBoolean(this.HasSceneDisplayParameters);
			if (this.HasSceneDisplayParameters)
				this.SceneDisplayParameters.Write(pWriter);
			// For an instance from Read, LinkedItemIds is non-null only when the version branch
			// ran, because the constructor sets it to null and only that branch assigns it. This
			// keeps the written layout in step with the one that was read.
			if (this.LinkedItemIds != null)
			{
				pWriter.WriteBoolean(this.IsAnnotationView);
				pWriter.WriteBoolean(this.IsDefaultView);
				pWriter.WriteBoolean(this.IsDirectionOnly);
				pWriter.WriteUnsignedInteger(this.LinkedItemCount);
				foreach (PRCReferenceOnPRCBase linkedItemsId in this.LinkedItemIds)
					linkedItemsId.Write(pWriter);
				pWriter.WriteUnsignedInteger(this.DisplayFilterCount);
				foreach (PRCFilter displayFilter in this.DisplayFilters)
					displayFilter.Write(pWriter);
			}
			this.UserData.Write(pWriter);
		}
		#endregion
		#endregion
		#endregion
	}
}
