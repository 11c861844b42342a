/*
 * Mirrors the breadcrumb list of a DocumentBreadcrumbsViewModel for display and lets the view fold
 * the leading breadcrumbs into one overflow menu entry. When the document tab reports a collection
 * change, ResetItems is queued on the main thread and drops both collections. The next reads of
 * BreadcrumbItems and MenuItems then rebuild them lazily, with every breadcrumb shown and the menu
 * empty. ShiftItems repartitions the full source list on each call, measured against how many
 * breadcrumbs are shown at that moment.
 */
using System;
using System.Collections.ObjectModel;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Components
{
   using EventArgs = System.EventArgs;
   /// <summary>View model for displaying document breadcrumbs, with overflow items shown in a menu.</summary>
   public class DocumentBreadcrumbsDisplayViewModel : ViewModel, IBreadcrumbsViewViewModel
   {
      private RangeObservableCollection<IBreadcrumbViewModel> _breadcrumbItems;
      private ObservableCollection<IMenuItemViewModel> _menuItems;
      /// <summary>
      /// The source breadcrumbs; every rebuild walks its Items from index 0, so the displayed
      /// breadcrumbs are always a suffix of this list.
      /// </summary>
      private readonly DocumentBreadcrumbsViewModel _breadcrumbViewModel;

      public DocumentBreadcrumbsDisplayViewModel(IBreadcrumbsViewModel bcViewModel)
      {
         _breadcrumbViewModel = bcViewModel as DocumentBreadcrumbsViewModel;
         _breadcrumbViewModel.DocumentTab.CurrentCollectionChanged += OnDocumentTabCurrentCollectionChanged;
      }

      private void OnDocumentTabCurrentCollectionChanged(object sender, EventArgs e)
      {
         MainThreadInvoker.BeginInvoke(ResetItems);
      }

      /// <summary>
      /// Created on the first read after construction or a reset, and filled with every source
      /// item.
      /// </summary>
      public RangeObservableCollection<IBreadcrumbViewModel> BreadcrumbItems => _breadcrumbItems ?? (_breadcrumbItems = new RangeObservableCollection<IBreadcrumbViewModel>(_breadcrumbViewModel.Items));

      public ObservableCollection<IMenuItemViewModel> MenuItems => _menuItems ?? (_menuItems = new ObservableCollection<IMenuItemViewModel>());

      private void ResetItems()
      {
         _menuItems = null;
         _breadcrumbItems = null;
         RaisePropertyChanged(nameof(BreadcrumbItems));
         RaisePropertyChanged(nameof(MenuItems));
      }

      /// <summary>Moves items from the displayed breadcrumb's collection to the menuItems collection or back.</summary>
      /// <param name="itemsToMenu">Number of items to move to the menuItems.</param>
      /// <param name="itemsToBreadcrumbs">Number of items to return from the menuItems to the breadcrumbs collection.</param>
      public void ShiftItems(int itemsToMenu, int itemsToBreadcrumbs)
      {
         // Index of the first item that stays visible: the count already hidden, plus itemsToMenu,
         // minus itemsToBreadcrumbs. It must be computed before the Clear below because it reads
         // the current shown count. For example, 10 source items with 6 shown, itemsToMenu 2 and
         // itemsToBreadcrumbs 0 give 10 - 6 + 2 = 6, so items 0 to 5 go to the menu and 6 to 9
         // stay. A zero or negative result shows every item.
         var startForBreadcrumbs = _breadcrumbViewModel.Items.Count - BreadcrumbItems.Count + itemsToMenu - itemsToBreadcrumbs;

         var inMenuItems = new System.Collections.Generic.List<IMenuItemViewModel>();

         // The clear and rebuild run between SuspendNotification and ResumeNotification. The
         // finally block resumes and raises both property changes even if the rebuild throws.
         BreadcrumbItems.SuspendNotification();
         try
         {
            BreadcrumbItems.Clear();
            MenuItems.Clear();

            for (var i = 0; i < _breadcrumbViewModel.Items.Count; i++)
            {
               var item = _breadcrumbViewModel.Items[i];
               if (i < startForBreadcrumbs)
               {
                  inMenuItems.Add(new MenuItemViewModel(item.Command, item.Text, item.Icon));
               }
               else
               {
                  BreadcrumbItems.Add(item);
               }
            }

            if (inMenuItems.Count > 0)
            {
               // Reversed so the hidden item nearest the first visible breadcrumb comes first; no
               // menu entry is added when nothing is hidden.
               inMenuItems.Reverse();
               MenuItems.Add(new MenuItemViewModel(null, null, CoreLoc.Const.StrEllipsesImage, null, null, true, true, false, false, inMenuItems, null));
            }
         }
         finally
         {
            BreadcrumbItems.ResumeNotification();
            RaisePropertyChanged(nameof(BreadcrumbItems));
            RaisePropertyChanged(nameof(MenuItems));
         }
      }
   }
}
