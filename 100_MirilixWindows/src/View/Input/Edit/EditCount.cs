/*
 * Regroups pasted count annotations by space when the preference is on. The constructor subscribes
 * SplitCountBySpace to the document paste event. That handler takes the counts whose Space differs
 * from PreviousSpace, detaches them from their old group and merges them into the group of
 * existing counts that share their space, optional content group key and appearance string.
 * Members left behind in the old group are regrouped under a new parent afterwards.
 * UpdateCountTotal writes the group size, subject and PreviousSpace to each member, and
 * CompareSpaces reports whether a count or its group siblings sit in different spaces.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Security;
using DradeZa.Spaces;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    public class EditCount : EditPoly
    {
        /// <summary>
        /// Gets the Analytics provider.
        /// </summary>
        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();
        public EditCount(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            Redline.Core.Documents.OnAnnotationPaste += SplitCountBySpace;
        }

        protected void SplitCountBySpace(List<Annotation> pCountList)
        {
            if (!APreferences.Keg.SplitCountBySpace) { return; }

            DocumentContext oContext = Redline.Core.ActiveDocumentContext;
            if (oContext == null) { return; }
            // The whole paste is skipped if any pasted annotation is not a count, so mixed pastes
            // are never split.
            if(pCountList.Any(x => !(x is AnnotationMeasureCount))) { return; }

            try
            {
                // Opens a batch on the document. The finally block closes it and refreshes the
                // window on every exit, including the early return below when no count changed
                // space.
                BatchAnnotationManager.Begin(oContext.Document, CoreLoc.Translated.StrTransactionCountSplitBySpace, false, oContext.GetPagePosition());

                // Only counts that moved to a different space are processed. UpdateCountTotal
                // later sets PreviousSpace equal to Space, so these counts are not picked up
                // again.
                List<AnnotationMeasureCount> aCountList = pCountList.OfType<AnnotationMeasureCount>().Where(x => x.Space != x.PreviousSpace).ToList();
                if(!aCountList.Any()) { return; }

                List<IGrouping<Space, AnnotationMeasureCount>> aGroupsBySpace = aCountList.GroupBy(o => o.Space).ToList();
                List<AnnotationMeasureCount> aDocumentCountList = oContext.ActivePage.Annotations.AnnotationsWithRemote.OfType<AnnotationMeasureCount>().ToList();
                Dictionary<AnnotationMarkup, List<Annotation>> aDictCountListItem = new Dictionary<AnnotationMarkup, List<Annotation>>();
                foreach (IGrouping<Space, AnnotationMeasureCount> aSpaceGroup in aGroupsBySpace)
                {
                    // Determine the parent, if any
                    AnnotationMeasureCount pFirstCount = aSpaceGroup.First();
                    // The first count's parent stands for the old group of the whole space group.
                    AnnotationMeasureCount pFirstCountParent = pFirstCount.GetParent() as AnnotationMeasureCount;
                    if (pFirstCountParent != null)
                    {
                        List<AnnotationMeasureCount> aAllParentChildren = new List<AnnotationMeasureCount>() { pFirstCountParent };
                        aAllParentChildren.AddRange(pFirstCountParent.GetGroupChildren().OfType<AnnotationMeasureCount>());
                        // Members of the old group that are not in this space group are split by
                        // space. Each such subgroup is stored under the parent it will be
                        // regrouped to after the loop.
                        foreach (IGrouping<Space, AnnotationMeasureCount> aSpaceGrouping in aAllParentChildren.Except(aSpaceGroup).ToList().GroupBy(group => group.Space))
                        {
                            // If the list contains the AnnotationMeasureCount, use the AnnotationMeasureCount as the parent (new parent to drop the others to)
                            AnnotationMarkup pNewParent = ((!aSpaceGroup.Contains(pFirstCountParent)) && aSpaceGrouping.Contains(pFirstCountParent)) ? pFirstCountParent : aSpaceGrouping.FirstOrDefault();
                            // Example: parent P has children A, B and C, where A and B were pasted
                            // into space S2 and C stays in S1 with P. The leftover subgroup {P, C}
                            // keeps P as parent because P was not pasted; had P been pasted, C
                            // would become the new parent.
                            aDictCountListItem.Add(pNewParent, aSpaceGrouping.OfType<Annotation>().ToList());
                        }
                        // The old group is dissolved here, and its leftover members are regrouped
                        // from the dictionary after the loop.
                        pFirstCountParent.UngroupAnnotations();
                    }

                    // Find existing counts/children in the same space
                    List<AnnotationMeasureCount> aCountsWithDifferingSpace = aDocumentCountList
                        .Where(a => a.Space == pFirstCount.Space)
                        .Except(aSpaceGroup)
                        .ToList()
                        .Where(annMeasureCount => ((annMeasureCount.GetOptionalContentGroup() as DradeZa.OptionalContent.OCGroup)?.Key ==
                                                   (pFirstCount.GetOptionalContentGroup() as DradeZa.OptionalContent.OCGroup)?.Key) &&
                                                   (!annMeasureCount.Equals(pFirstCount) && 
                                                   (pFirstCount.AppearanceString == annMeasureCount.AppearanceString)) ).ToList();

                    // Each matching existing count brings its whole group, children and parent, so
                    // complete groups are merged; Distinct then drops repeats when several matches
                    // share a parent.
                    List<Annotation> aNewSpaceGroup = new List<Annotation>();
                    foreach (AnnotationMeasureCount pCountWithDifferingSpace in aCountsWithDifferingSpace)
                    {
                        pFirstCountParent = pCountWithDifferingSpace.GetParent() as AnnotationMeasureCount;
                        if (pFirstCountParent != null)
                        {
                            aNewSpaceGroup.AddRange(pFirstCountParent.GetGroupChildren());
                            aNewSpaceGroup.Add(pFirstCountParent);
                        }
                        else
                        {
                            aNewSpaceGroup.Add(pCountWithDifferingSpace);
                        }
                    }

                    // Add the counts which were originally without a space together with the parent
                    aNewSpaceGroup.AddRange(aSpaceGroup);
                    aNewSpaceGroup = aNewSpaceGroup.Distinct().ToList();

                    // The subject comes from the first matching existing count, or from the first
                    // pasted count when the space has no match yet.
                    UpdateCountTotal(aNewSpaceGroup, aCountsWithDifferingSpace.FirstOrDefault() ?? pFirstCount);
                    Annotation.GroupAnnotations(aNewSpaceGroup.ToList());

                    // The selection is replaced by the merged group, so after the loop only the
                    // last space group processed remains selected.
                    oContext.ActiveAnnotations.Clear();
                    oContext.ActiveAnnotations.AddRange(aNewSpaceGroup);

                    foreach (KeyValuePair<AnnotationMarkup, List<Annotation>> oEntry in aDictCountListItem)
                    {
                        oEntry.Value.RemoveAll(a => aNewSpaceGroup.Contains(a)); // Drop entries that are already part of the new space group
                    }
                }

                foreach (KeyValuePair<AnnotationMarkup, List<Annotation>> kv in aDictCountListItem)
                {
                    // Subgroups emptied because all their members joined a space group are
                    // skipped.
                    if (!kv.Value.Any()) { continue; }
                    // The key supplies the subject for the regrouped leftovers.
                    UpdateCountTotal(kv.Value, kv.Key);
                    Annotation.GroupAnnotations(kv.Value.ToList());
                }
            }
            finally
            {
                BatchAnnotationManager.End(oContext.Document);
                ((IRefreshView)Redline.Core).DoViewRefresh(oContext.Document, GraphicsUtil.RefreshFlags.RefreshWindow);
            }
        }

        /// <summary>
        /// Returns true when the count moved since PreviousSpace was last set, or when any other
        /// member of its group has a different Space; the group is the count itself when it is the
        /// parent, else its GroupParent. An ungrouped count that did not move returns false. The
        /// argument is cast to AnnotationMeasureCount, so it must be a count.
        /// </summary>
        protected bool CompareSpaces(AnnotationMarkup count)
        {
            Space spaceToCompare = count.Space;
            if (spaceToCompare != (count as AnnotationMeasureCount).PreviousSpace)
                return true;
            AnnotationMarkup parent;
            if (((Annotation)count).IsGroupedParent)
            {
                parent = count;
            }
            else
            {
                parent = count.GroupParent as AnnotationMarkup;
            }
            if (parent != null)
            {
                foreach (AnnotationMarkup item in parent.GetGroupChildren())
                {
                    if (!item.Equals(count) && spaceToCompare != item.Space)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Updates the count total for the group list.
        /// </summary>
        /// <param name="pGroupList">The group list.</param>
        protected void UpdateCountTotal(List<Annotation> pGroupList, AnnotationMarkup pSourceCount = null)
        {
            // Each element is cast to AnnotationMeasureCount, so the list must hold only counts.
            // Every member gets NumCounts equal to the list size, so three grouped counts each
            // show 3, and PreviousSpace set to Space.
            foreach (AnnotationMeasureCount count in pGroupList)
            {
                // Only a count standing alone is put into edit and rebuilt here.
                if (pGroupList.Count == 1)
                {
                    count.Edit();
                }
                count.NumCounts = pGroupList.Count;
                count.Merged = false;
                if (pSourceCount != null)
                {
                    // Without a source count the subject is left unchanged.
                    count.Subject = pSourceCount.Subject;
                }
                count.PreviousSpace = count.Space;
                if (pGroupList.Count == 1)
                {
                    count.Rebuild();
                }
            }
        }
    }
}
