/*
 * Declares the callback for reporting a batch of annotation events, and the kinds of change each
 * event can be.
 */
using System.Collections.Generic;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Core.Framework.Support.Annotations
{
	public delegate void AnnotationListHandler(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading);

	public enum AnnEventEnum { Add, Update, UpdateParent, Delete };
}
