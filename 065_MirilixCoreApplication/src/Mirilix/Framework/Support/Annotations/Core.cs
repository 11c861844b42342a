/*
 * Annotation change kinds, plus a callback that delivers annotation event items, text and status
 * flags.
 */
using System.Collections.Generic;

namespace Mirilix.Framework.Support.Annotations
{
    public enum AnnEventEnum
    {
        Add,
        Update,
        UpdateParent,
        Delete
    };

    public delegate void AnnotationListHandler(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading);
}
