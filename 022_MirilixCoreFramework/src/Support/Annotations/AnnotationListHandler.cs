#region Using Directives

using System.Collections.Generic;

#endregion

namespace Mirilix.Core.Framework.Support.Annotations
{
	public enum AnnEventEnum
	{
		/// <summary>
		/// Style changes are reported as additions.
		/// </summary>
		Add,	//	Also useful for Style Changes (since that just has annotations to be added)
		Update,
        UpdateParent,
		Delete,
		Order,
		Attachment
	}

	/// <summary>
	/// Raised with the affected annotations; the flags tell handlers whether the change was silent,
	/// cancelled or loaded remotely.
	/// </summary>
	public delegate void AnnotationListHandler(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading);
}
