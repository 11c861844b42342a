/*
 * Builds a tree of view models over a grouped set of PDF markups on one page. A group is built in
 * one of two ways. From a nesting node, each child node becomes either the page's markup model,
 * found by key, or a nested group. From a flat group-parent annotation, the parent's own model
 * comes first, followed by its group children. ResyncModel compares the current children with the
 * source structure and rebuilds only when they differ. Setters open an edit cycle on the
 * document's batch manager through StartEdit, then close it through EndEdit, or through CancelEdit
 * on failure. Group-wide values are read from the first leaf markup of the root group.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    using PDF = DradeZa;

    public class PDFAnnotationGroupModel : BasePDFModel, IAnnotationGroupModel
    {
        /// <summary>
        /// Null for a top-level group made by the internal constructor. The private constructor
        /// sets it for nested groups, and IsGroupChild and GroupParentMarkupRoot depend on it.
        /// </summary>
        private IAnnotationGroupModel _parent = null;
        /// <summary>
        /// Order matters: GroupParentMarkup always reads index 0, so most members need at least one
        /// entry here. Dispose sets this to null.
        /// </summary>
        private RangeObservableCollection<IAnnotationMarkupModel> _children = new RangeObservableCollection<IAnnotationMarkupModel>();

        internal PDFAnnotationGroupModel(PDFAnnotationMarkupModel pAnnotationMarkupModel, PDF.Annotations.GroupNestingNode pGroupNestedNode)
        {
            // Page must be assigned before resyncing, because FindAnnotationModel and
            // BatchDataManager resolve through it.
            Page = pAnnotationMarkupModel.Page;
            ResyncModel(pAnnotationMarkupModel, pGroupNestedNode);
        }

        /// <summary>
        /// Used only by the nesting-node RebuildModel for child nodes that carry no markup. The new
        /// group rebuilds directly, without a structure check.
        /// </summary>
        private PDFAnnotationGroupModel(PDFAnnotationGroupModel pParent, PDFPageModel pPage, PDF.Annotations.GroupNestingNode pGroupNestedNode)
        {
            _parent = pParent;
            Page = pPage;
            RebuildModel(pGroupNestedNode);
        }

        /// <summary>
        /// Once both references are cleared, CheckStructure reports a mismatch, and only the flat
        /// RebuildModel creates a fresh children list.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _parent = null;
            _children = null;
        }

        /// <summary>
        /// Resolved through Page on every access rather than cached.
        /// </summary>
        protected IBatchDataManager BatchDataManager => Page.DocumentModel.DocumentsCollection.DocumentModelServices.BatchDataManager;

        /// <summary>
        /// The batch is begun on every call. Edit on the group parent markup's annotation runs only
        /// when SuspendPropertyChanged(null) returns true. Each StartEdit must therefore be paired
        /// with exactly one EndEdit or CancelEdit, which ends or cancels that batch. A null message
        /// falls back to the localized edit-markups text.
        /// </summary>
        internal virtual void StartEdit(string pEditMessage = null, [CallerMemberName] string pPropertyName = null)
        {
            BatchDataManager.Begin(Page.DocumentModel, pEditMessage ?? CoreLoc.Translated.StrEditMarkups);
            if (SuspendPropertyChanged(null))
                ((GroupParentMarkup as PDFAnnotationMarkupModel).AnnotationMarkup as PDF.Annotations.Annotation).Edit();
        }

        /// <summary>
        /// When the resume check passes, the annotation is rebuilt, change notifications are
        /// raised, and the view is refreshed for data and appearance. The batch is ended in every
        /// case.
        /// </summary>
        internal virtual void EndEdit([CallerMemberName] string pPropertyName = null)
        {
            if (ResumePropertyChangedCheck(null))
            {
                ((GroupParentMarkup as PDFAnnotationMarkupModel).AnnotationMarkup as PDF.Annotations.Annotation).Rebuild();
                ResumeAndNotifyPropertyChanged(null);
                Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
            }
            BatchDataManager.End(Page.DocumentModel);
        }

        /// <summary>
        /// Mirrors EndEdit's rebuild and refresh, then reports the exception silently and cancels
        /// the batch instead of ending it. The exception is not rethrown, so callers continue
        /// normally.
        /// </summary>
        internal virtual void CancelEdit(Exception e, [CallerMemberName] string pPropertyName = null)
        {
            if (ResumePropertyChangedCheck(null))
            {
                ((GroupParentMarkup as PDFAnnotationMarkupModel).AnnotationMarkup as PDF.Annotations.Annotation).Rebuild();
                ResumeAndNotifyPropertyChanged(null);
                Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
            }
            PDFUtil.Report.ErrSilent(e);
            BatchDataManager.Cancel(Page.DocumentModel);
        }
        public IAnnotationGroupModel GroupParent => _parent;

        public IReadOnlyList<IAnnotationMarkupModel> Children => _children;

        /// <summary>
        /// Flattens nested groups depth first, in child order, into a new list on each read. For
        /// example, children [A, group(B, C), D] give [A, B, C, D].
        /// </summary>
        public IReadOnlyList<IAnnotationMarkupModel> ChildrenLeafNodesMarkupOnly
        {
            get
            {
                List<IAnnotationMarkupModel> list = new List<IAnnotationMarkupModel>();
                foreach (var markup in _children)
                {
                    if (markup is IAnnotationGroupModel)
                        list.AddRange((markup as IAnnotationGroupModel).ChildrenLeafNodesMarkupOnly);
                    else
                        list.Add(markup);
                }
                return list;
            }
        }

        /// <summary>
        /// Follows index 0 down through nested group models until a non-group markup is reached.
        /// That markup is the one whose annotation StartEdit and EndEdit edit and rebuild.
        /// </summary>
        public IAnnotationMarkupModel GroupParentMarkup
        {
            get
            {
                var parent = _children[0];
                if (parent is PDFAnnotationGroupModel)
                    return (parent as PDFAnnotationGroupModel).GroupParentMarkup;
                else
                    return parent;
            }
        }

        /// <summary>
        /// Climbs the _parent chain to the top-level group and returns that group's first leaf. The
        /// cast assumes every parent is a PDFAnnotationGroupModel.
        /// </summary>
        public IAnnotationMarkupModel GroupParentMarkupRoot
        {
            get
            {
                if (_parent == null)
                    return GroupParentMarkup;
                return (_parent as PDFAnnotationGroupModel).GroupParentMarkupRoot;
            }
        }

        public PDFPageModel Page { get; private set; }

        public string Key => GroupParentMarkup.Key;

        /// <summary>
        /// The nesting node's subject takes precedence over the annotation's own subject, matching
        /// the setter below.
        /// </summary>
        public string Subject
        {
            get
            {
                var pdfAnnot = (GroupParentMarkup as PDFAnnotationMarkupModel).AnnotationMarkup;
                if (pdfAnnot.GroupNesting != null)
                    return pdfAnnot.GroupNesting.NodeSubject;
                return GroupParentMarkup.Subject;
            }
            set
            {
                var pdfAnnot = (GroupParentMarkup as PDFAnnotationMarkupModel).AnnotationMarkup;
                // Compares against the subject that gets changed: the nesting node subject when
                // there is one, else the annotation's own subject.
                if (pdfAnnot != null && (pdfAnnot.GroupNesting != null ? pdfAnnot.GroupNesting.NodeSubject : pdfAnnot.Subject) != value)
                {
                    try
                    {
                        StartEdit(null, nameof(Subject));
                        if (pdfAnnot.GroupNesting != null)
                            pdfAnnot.GroupNesting.NodeSubject = value;
                        else
                            pdfAnnot.Subject = value;

                        // For measure-count annotations, the subject is also copied to the
                        // annotation itself. It is copied to each group child as well, with each
                        // child wrapped in its own Edit and Rebuild.
                        if (pdfAnnot is PDF.Annotations.AnnotationMeasureCount measureCount)
                        {
                            measureCount.Subject = value;
                            foreach (var child in measureCount.GetGroupChildren())
                            {
                                child.Edit();
                                child.Subject = value;
                                child.Rebuild();
                            }
                        }
                        // Reached only on success; an exception skips it and cancels the batch in
                        // the catch block.
                        EndEdit(nameof(Subject));
                    }
                    catch (Exception e)
                    {
                        CancelEdit(e, nameof(Subject));
                    }
                }
            }
        }

        /// <summary>
        /// Taken from the root group's leaf markup, so nested groups report the same value as their
        /// top-level group.
        /// </summary>
        public bool IsEditable => GroupParentMarkupRoot.IsEditable;

        public bool IsCreatedByMe => GroupParentMarkupRoot.IsCreatedByMe;

        public ILayerModel Layer
        {
            get => GroupParentMarkupRoot.Layer;
            // The layer goes to every leaf markup of the group reached through GroupParent of the
            // root's group-parent markup. Markups that are not PDFAnnotationModel are skipped.
            set
            {
                // Returning before StartEdit avoids opening an empty batch when the layer is
                // unchanged.
                if (GroupParentMarkupRoot.Layer == value)
                    return;
                StartEdit(CoreLoc.Translated.StrSetMarkupLayer, nameof(IAnnotationModel.Layer));
                try
                {
                    foreach (var markup in GroupParentMarkupRoot.GroupParent.ChildrenLeafNodesMarkupOnly)
                        (markup as PDFAnnotationModel)?.SetAnnotationLayer(value);

                }
                catch (Exception e)
                {
                    // A cancel closes the batch, so EndEdit below is skipped.
                    CancelEdit(e, nameof(IAnnotationModel.Layer));
                    return;
                }
                EndEdit(nameof(IAnnotationModel.Layer));
            }
        }

        /// <summary>
        /// True for every group model, including nested ones. IsGroupChild separates nested groups
        /// from top-level ones.
        /// </summary>
        public bool IsGroupParent => true;

        public bool IsGroupChild => _parent != null;

        /// <summary>
        /// The lookup goes by key on this group's page. A miss or a non-markup model yields null,
        /// and RebuildModel adds that null as a child.
        /// </summary>
        private PDFAnnotationMarkupModel FindAnnotationModel(PDF.Annotations.AnnotationMarkup pMarkup)
        {
            return Page.Annotations.Find(pMarkup.Key) as PDFAnnotationMarkupModel;
        }

        /// <summary>
        /// Returns true only when a rebuild happened. A nesting node takes precedence. The flat
        /// path applies only to a top-level group whose markup is a group parent; any other case
        /// changes nothing and returns false.
        /// </summary>
        internal bool ResyncModel(PDFAnnotationMarkupModel pAnnotationMarkup, PDF.Annotations.GroupNestingNode pGroupNestedNode)
        {
            if (pGroupNestedNode != null)
            {
                if (CheckStructure(pGroupNestedNode))
                    return false;
                return RebuildModel(pGroupNestedNode);
            }
            if (_parent == null && pAnnotationMarkup.IsGroupParent)
            {
                if (CheckStructure(pAnnotationMarkup))
                    return false;
                return RebuildModel(pAnnotationMarkup);
            }
            return false;
        }

        /// <summary>
        /// Returns true when the tree already matches. Child counts must be equal, with a null node
        /// or null child list counting as zero. Each leaf's key must equal the key of the node
        /// markup at the same index, and nested groups are checked recursively. For example,
        /// children [A, group] match nodes [A, node(...)] only if the group also matches the inner
        /// node.
        /// </summary>
        private bool CheckStructure(PDF.Annotations.GroupNestingNode pGroupNestedNode)
        {
            if (_children == null)
                return false;
            if ((pGroupNestedNode?.ChildNodes?.Count ?? 0) != _children.Count)
                return false;
            for (int i = 0; i < _children.Count; i++)
            {
                var markupModel = _children[i] as PDFAnnotationMarkupModel;
                var groupModel = _children[i] as PDFAnnotationGroupModel;
                if (markupModel != null)
                {
                    if (markupModel.Key != pGroupNestedNode?.ChildNodes[i]?.Markup?.Key)
                        return false;
                }
                if (groupModel != null)
                {
                    if (!groupModel.CheckStructure(pGroupNestedNode?.ChildNodes[i]))
                        return false;
                }
            }
            return true;
        }


        /// <summary>
        /// The expected layout is the parent followed by its group children in order. For example,
        /// parent P with group children X and Y must give [P, X, Y], a count of 3. Null group
        /// children expect a count of zero.
        /// </summary>
        private bool CheckStructure(PDFAnnotationMarkupModel pAnnotationMarkupModel)
        {
            if (_children == null)
                return false;
            var childBoxes = pAnnotationMarkupModel.AnnotationMarkup.GetGroupChildren();
            if ((childBoxes != null ? childBoxes.Count + 1 : 0) != _children.Count)
                return false;
            if (_children[0].Key != pAnnotationMarkupModel.Key)
                return false;
            for (int i = 1; i < _children.Count; i++)
            {
                if (_children[i].Key != childBoxes?[i - 1].Key)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds only when the node has child nodes, yet returns true either way. Notifications
        /// are suspended during the clear and the adds, and resumed in the finally block even if a
        /// lookup throws.
        /// </summary>
        private bool RebuildModel(PDF.Annotations.GroupNestingNode pGroupNestedNode)
        {
            if (pGroupNestedNode?.ChildNodes != null)
            {
                try
                {
                    _children.SuspendNotification();
                    _children.Clear();
                    foreach (var pGroupNestedNodeChildNode in pGroupNestedNode.ChildNodes)
                    {
                        if (pGroupNestedNodeChildNode.Markup != null)
                            _children.Add(FindAnnotationModel(pGroupNestedNodeChildNode.Markup));
                        else
                            _children.Add(new PDFAnnotationGroupModel(this, Page, pGroupNestedNodeChildNode));
                    }
                }
                finally
                {
                    _children.ResumeNotification();
                    NotifyPropertyChanged();
                }
            }
            return true;
        }
        /// <summary>
        /// Creates a new list if Dispose cleared it. The parent's own model goes first and each
        /// group child follows, found on the page by key. The finally block resumes notifications
        /// even on failure.
        /// </summary>
        private bool RebuildModel(PDFAnnotationMarkupModel pAnnotationMarkupModel)
        {
            try
            {
                if (_children == null)
                    _children = new RangeObservableCollection<IAnnotationMarkupModel>();
                _children.SuspendNotification();
                _children.Clear();
                _children.Add(pAnnotationMarkupModel);
                var childBoxes = pAnnotationMarkupModel.AnnotationMarkup.GetGroupChildren();
                foreach (var box in childBoxes)
                    _children.Add(FindAnnotationModel(box));
            }
            finally
            {
                _children.ResumeNotification();
                NotifyPropertyChanged();
            }
            return true;
        }
        public AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Group;
    }
}
