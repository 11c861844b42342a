using System.Collections.Generic;
using Mirilix.Core.Framework.Common;
using Mirilix.Core.Framework.Common.Interaction.PDFTool;
using Mirilix.Core.PDF.API.Annotation;
using Mirilix.Core.PDF.API.Geometry;
using Mirilix.Core.PDF.API.View;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.ViewModes;
using Mirilix.Revu.Model.PDF.Core.Annotations;
using Mirilix.Types.Revu.Core.Annotations;
using Mirilix.Revu.Model.PDF.Core.Documents;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.DocumentViewers;
using Mirilix.Revu.ViewModel.Core.Tools;
using Mirilix.Core.PDF.Native.Internal.Annotation;
using Mirilix.Revu.Model.PDF.Core.Annotations.DataRecords;
using Mirilix.Revu.ViewModel.Core.DynamicPanels;

namespace Mirilix.Core.Framework.Support.Annotations
{
	/// <summary>
	/// Callback for markup list changes; pSilent, pCancelled and pRemoteLoading let handlers tell
	/// quiet, aborted or remotely loaded changes from ordinary ones.
	/// </summary>
	public delegate void AnnotationListHandler(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading);

	/// <summary>
	/// Kind of change carried by a markup event; UpdateParent is separate from Update so parent
	/// changes can be handled on their own.
	/// </summary>
	public enum AnnEventEnum { Add, Update, UpdateParent, Delete };
}
