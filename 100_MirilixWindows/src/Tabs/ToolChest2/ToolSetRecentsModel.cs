/*
 * Keeps a most-recent-first list of tool items for the recents tool set, with its size and
 * properties mode stored in user preferences. New items enter at the front through AddItem and
 * InsertItem. An item whose data equals one already listed moves the existing one to the front
 * instead. CheckMax then drops items from the end once the preferred maximum is passed. The
 * RecentsMax properties act like a radio group over one shared preference and trim the list on
 * change. ShowFlyout is re-raised whenever items are added or the chest's view width changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2.BTX;
using Mirilix.Windows.View.Input.Edit;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    using Redline = Mirilix.Framework.Redline;

    internal class ToolSetRecentsModel : ToolSetModelBTX
    {
        public const String RECENT_TOOLS_FILENAME = "Recent Tools";

        /// <summary>
        /// Passes the fixed file name and always shows the symbol. Items are reset and loading is
        /// marked complete before the view-width handler is attached, so ShowFlyout is re-raised on
        /// width changes from then on.
        /// </summary>
        public ToolSetRecentsModel(ToolSetManager pToolSetManager, String pTitle, Boolean pHidden,
            Boolean pCollapsed)
            : base(pToolSetManager, pTitle, RECENT_TOOLS_FILENAME, new ToolSetParams
                {Hidden = pHidden, Collapsed = pCollapsed, ViewSymbol = true})
        {
            ResetItemsCollections(null);
            LoadComplete();
            _toolSetManager.DockTabToolChestViewModel.PropertyChanged += DockTabToolChestViewModel_PropertyChanged;
        }

        /// <summary>
        /// The profile stores hidden and collapsed flags, so both are inverted into the visible and
        /// expanded states.
        /// </summary>
        public override void ApplyConfig(ToolSetProfileConfigItem toolSetProfileConfigItem)
        {
            ShowToolSet = !toolSetProfileConfigItem.Hidden;
            IsExpanded = !toolSetProfileConfigItem.Collapsed;
        }

        void DockTabToolChestViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ViewWidth")
            {
                RaisePropertyChanged("ShowFlyout");
            }
        }

        public override bool IsRecents => true;
        /// <summary>
        /// Always reports locked by the current user; assignments are ignored.
        /// </summary>
        public override bool IsLockedByMe { get => true; set { } }

        public override String IconImageName => "RecentTools";

        public override Boolean RecentsPropertiesMode
        {
            get => DradeZa.APreferences.Keg.ToolSetRecentsProperiesMode;
            set
            {
                if (DradeZa.APreferences.Keg.ToolSetRecentsProperiesMode != value)
                {
                    DradeZa.APreferences.Keg.ToolSetRecentsProperiesMode = value;
                    RaisePropertyChanged("RecentsPropertiesMode");
                }
            }
        }

        /// <summary>
        /// Shows the flyout when collapsed or when the icons would overflow, with each icon taking
        /// ImageSize plus 2. For example, with an ImageSize of 24 and 10 items the row needs 260,
        /// so a view width of 250 turns the flyout on.
        /// </summary>
        public override Boolean ShowFlyout =>
            !IsExpanded || (_toolSetItems.Count * (ImageSize + 2)) > ToolSetManager.DockTabToolChestViewModel.ViewWidth;

        internal override Boolean AddItem(AToolSetItemModel pToolSetItem)
        {
            var annotation = pToolSetItem.PrimaryAnnotation;
            var retVal = false;
            // Cloud9 markup is judged over the annotations of every part of the copied item, not
            // only the primary one.
            var isC9 = EditCloud9.IsCloud9Markup(pToolSetItem.CopyItem.CopyItemItems
                .ConvertAll(x => x.Annotation), Redline.Core.InputManager);

            // Copies with several parts that are not Cloud9 markup go in unchanged. Otherwise, in
            // properties mode, ink, line, shape, redact or Cloud9 items that are not BB images
            // switch to the properties display first. Every path inserts at the front, capped at
            // the preferred maximum.
            if (pToolSetItem.CopyItem.CopyItemItems.Count > 1 && !isC9)
            {
                retVal = InsertItem(0, pToolSetItem, true, DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents);
            }
            else
            {
                if (DradeZa.APreferences.Keg.ToolSetRecentsProperiesMode && ((annotation is AnnotationInk) ||
                                            (annotation is AnnotationLine) || (annotation is AnnotationShapeBase) ||
                                            (annotation is AnnotationRedact) || isC9) &&
                                            !(annotation is AnnotationBBImage))
                {
                    pToolSetItem.DisplayMode = ToolChestItemDisplayMode.properties;
                    retVal = InsertItem(0, pToolSetItem, true, DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents);
                }
                else
                {
                    retVal = InsertItem(0, pToolSetItem, true, DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents);
                }
            }

            // Raised after every insert, because the item count feeds ShowFlyout.
            RaisePropertyChanged("ShowFlyout");

            return retVal;
        }

        /// <summary>
        /// Returns true only when the item was new. With [A, B, C] and a new item whose data equals
        /// B's, the new item is disposed and B is removed and reinserted at index, giving [B, A, C]
        /// for index 0 and a result of false.
        /// </summary>
        private Boolean InsertItem(Int32 index, AToolSetItemModel pItem, Boolean pCheckIfExists, Int32 pMaxIcons)
        {
            var duplicateRemoved = false;

            lock (ToolSetItems)
            {
                if (pCheckIfExists)
                {
                    // Iterates a copy of the list; only the first item whose data matches is used.
                    foreach (var item in ToolSetItems.ToList())
                    {
                        if (item.CompareData(pItem))
                        {
                            pItem.DisposeItem();
                            pItem = item;
                            duplicateRemoved = true;
                            break;
                        }
                    }

                    if (duplicateRemoved)
                    {
                        ToolSetItems.Remove(pItem);
                    }
                }

                pItem.SetParent(this);

                // An index past the end is clamped so Insert appends instead of throwing.
                if (index > ToolSetItems.Count)
                {
                    index = ToolSetItems.Count;
                }

                ToolSetItems.Insert(index, pItem);
                // Trimming runs inside the same lock after insertion, so the new front item counts
                // toward the limit while removal starts from the oldest end.
                CheckMax(pMaxIcons);
            }


            return duplicateRemoved == false;
        }

        /// <summary>
        /// A limit of -1 means unlimited. Otherwise items are removed from the end and disposed
        /// until Count &lt;= pMaxIcons; a limit of 0 empties the list.
        /// </summary>
        internal void CheckMax(Int32 pMaxIcons)
        {
            lock (ToolSetItems)
            {
                // Items enter at index 0, so the end holds the oldest, which goes first.
                while (pMaxIcons != -1 && pMaxIcons < ToolSetItems.Count)
                {
                    var trimmed = ToolSetItems[ToolSetItems.Count - 1];
                    ToolSetItems.RemoveAt(ToolSetItems.Count - 1);
                    trimmed.DisposeItem();
                }
            }
        }

        /// <summary>
        /// The four RecentsMax properties act as a radio group over one preference. Setting one to
        /// true stores its value, notifies all four because each getter reads that same value, and
        /// trims the list. Setting false does nothing.
        /// </summary>
        public override Boolean RecentsMax12
        {
            get => DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents == 12;
            set
            {
                if (value)
                {
                    DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents = 12;
                    RaisePropertyChanged("RecentsMax12");
                    RaisePropertyChanged("RecentsMax18");
                    RaisePropertyChanged("RecentsMax24");
                    RaisePropertyChanged("RecentsMax30");
                    TrimToSize();
                }
            }
        }

        public override Boolean RecentsMax18
        {
            get => DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents == 18;
            set
            {
                if (value)
                {
                    DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents = 18;
                    RaisePropertyChanged("RecentsMax12");
                    RaisePropertyChanged("RecentsMax18");
                    RaisePropertyChanged("RecentsMax24");
                    RaisePropertyChanged("RecentsMax30");
                    TrimToSize();
                }
            }
        }

        public override Boolean RecentsMax24
        {
            get => DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents == 24;
            set
            {
                if (value)
                {
                    DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents = 24;
                    RaisePropertyChanged("RecentsMax12");
                    RaisePropertyChanged("RecentsMax18");
                    RaisePropertyChanged("RecentsMax24");
                    RaisePropertyChanged("RecentsMax30");
                    TrimToSize();
                }
            }
        }

        public override Boolean RecentsMax30
        {
            get => DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents == 30;
            set
            {
                if (value)
                {
                    DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents = 30;
                    RaisePropertyChanged("RecentsMax12");
                    RaisePropertyChanged("RecentsMax18");
                    RaisePropertyChanged("RecentsMax24");
                    RaisePropertyChanged("RecentsMax30");
                    TrimToSize();
                }
            }
        }

        /// <summary>
        /// Removes from the last index down while the index is at or above the maximum. With 20
        /// items and a maximum of 12, indices 19 through 12 go, leaving 12. Notifications are
        /// suspended for the batch and resumed in finally even when a removal throws, which is
        /// reported.
        /// </summary>
        private void TrimToSize()
        {
            try
            {
                _toolSetItems.SuspendNotification();
                for (Int32 i = _toolSetItems.Count - 1;
                     DradeZa.APreferences.Keg.ToolSetRecentsMaxRecents <= i;
                     i--)
                {
                    _toolSetItems.RemoveAt(i);
                }
            }
            catch (Exception Ex)
            {
                PDFUtil.Report.Err(Ex);
            }
            finally
            {
                _toolSetItems.ResumeNotification();
            }
        }
    }
}
