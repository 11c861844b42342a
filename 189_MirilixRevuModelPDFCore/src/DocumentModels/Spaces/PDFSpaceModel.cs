/*
 * Models one space on a page, reading key, bounds, titles, color, opacity and selection from the
 * wrapped space object and holding a collection of child space models built from the space's own
 * enumeration. ReSyncModel swaps in a new space object and re-syncs the children under held
 * notifications, so child models are reused by key. Title, FillColor and FillOpacity writes each
 * run inside a batch space transaction on the owning page and rebuild the space, while Selected is
 * written directly. The comparer orders space models by title and supplies the sort order of the
 * spaces collection.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.Spaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Spaces
{
    public class PDFSpaceModel : BasePDFModel, ISpaceModel
    {
        private Space _space;
        private ISpacesCollection _children;

        public Space InternalSpace => _space;

        public PDFSpaceModel(Space pSpace, PDFPageModel pPageModel)
        {
            PageModel = pPageModel;

            // Children are first built from the space's enumeration, then ReSyncModel runs over
            // the same space, which matches those models by key and keeps them instead of creating
            // them again.
            _children = new PDFSpacesCollection(pSpace.ToList(), pPageModel);

            ReSyncModel(pSpace);
        }

        internal void ReSyncModel(Space pSpace)
        {
            try
            {
                // Notifications are held until both the swap and the child resync finish, and are
                // resumed in finally even if the resync throws.
                SuspendPropertyChanged();
                _space = pSpace;
                (_children as PDFSpacesCollection).ReSyncModel(pSpace);
            }
            finally
            {
                ResumeAndNotifyPropertyChanged();
            }
        }

        public string Key => _space.Key;

        internal PDFPageModel PageModel { get; }

        public BBRectangleF BBox => _space.BBox;

        public BBColor FillColor
        {
            get => _space.Color;
            set
            {
                // Unchanged colors skip the transaction and rebuild.
                if (_space.Color != value)
                {
                    try
                    {
                        SuspendPropertyChanged(nameof(FillColor));
                        _space.Page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);
                        _space.Color = value;
                        _space.Rebuild();
                    }
                    finally
                    {
                        // The batch is closed and the notification resumed in finally, so a
                        // failing rebuild still ends the batch.
                        _space.Page.EndBatchSpaceTransaction();
                        ResumeAndNotifyPropertyChanged(nameof(FillColor));
                    }
                }
            }

        }

        public string FullTitle => _space.FullTitle;

        public string FullTitleWithPage => _space.GetFullTitle(true);

        public float FillOpacity
        {
            get => _space.Opacity;
            set
            {
                // Exact float comparison: any difference, however small, starts a transaction.
                if (_space.Opacity != value)
                {
                    try
                    {
                        SuspendPropertyChanged(nameof(FillOpacity));
                        _space.Page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);
                        _space.Opacity = value;
                        _space.Rebuild();
                    }
                    finally
                    {
                        _space.Page.EndBatchSpaceTransaction();
                        ResumeAndNotifyPropertyChanged(nameof(FillOpacity));
                    }
                }
            }
        }

        //Interface revamp: Needed to allow for the same interface to be used between annotations and
        // document models
        public bool Selected
        {
            get => _space.Selected;
            set
            {
                // Unlike the other setters, selection is changed with no transaction or rebuild.
                if (_space.Selected != value)
                {
                    _space.Selected = value;
                    NotifyPropertyChanged(nameof(Selected));
                }
            }
        }

        public string Title
        {
            get => _space.Title;
            set
            {
                // The sorted spaces collection is configured to react to Title changes, so a
                // rename can move this model within it.
                if (_space.Title != value)
                {
                    try
                    {
                        SuspendPropertyChanged(nameof(Title));
                        _space.Page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);
                        _space.Title = value;
                        _space.Rebuild();
                    }
                    finally
                    {
                        _space.Page.EndBatchSpaceTransaction();
                        ResumeAndNotifyPropertyChanged(nameof(Title));
                    }
                }
            }
        }

        public IEnumerable<ISpaceModel> Children => _children;


    }

    class PDFSpaceModelComparer : Comparer<ISpaceModel>
    {
        /// <summary>
        /// Culture-aware comparison; string.Compare places a null title before any non-null title.
        /// </summary>
        public override int Compare(ISpaceModel x, ISpaceModel y)
        {
            return string.Compare(x.Title, y.Title, StringComparison.CurrentCulture);
        }
    }
}
