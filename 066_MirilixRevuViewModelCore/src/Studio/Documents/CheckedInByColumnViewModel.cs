/*
 * Defines explorer column view models, each giving a column key, a localized header and a pair of
 * comparers for sorting items by that column. Every constructor creates one ascending comparer and
 * builds the descending one by wrapping that same instance in ReverseComparer, so both orders rest
 * on a single comparison. The two columns whose values come from file history mark themselves
 * asynchronous and return a task that can be awaited before the value is read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
   public class CheckedInByColumnViewModel : ExplorerColumnViewModel
   {
      public CheckedInByColumnViewModel()
      {
         var asc = new StudioItemCheckedInByComparer();
         AscendingComparer = asc;
         DescendingComparer = new ReverseComparer<IStudioItemViewModel>(asc);
      }

      public override ColumnKeys Key => ColumnKeys.CheckedInBy;
      public override string Header => CoreLoc.Translated.StrLastCheckedInBy;
      /// <summary>
      /// With IsAsyncValue true, LoadAsyncValue returns the history's TaskCompleted. It yields null
      /// for items that are not IFileViewModel or that have no History.
      /// </summary>
      public override bool IsAsyncValue => true;

      /// <summary>
      /// Get-only properties assigned once in the constructor, so each column instance owns its own
      /// comparer pair.
      /// </summary>
      protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
      protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }

      public override Task LoadAsyncValue(IStudioItemViewModel item)
      {
         return (item as IFileViewModel)?.History?.TaskCompleted;
      }
   }

   /// <summary>
   /// Keeps the base IsAsyncValue and LoadAsyncValue, unlike the checked-in column, and so loads no
   /// history task.
   /// </summary>
   public class CheckedOutByColumnViewModel : ExplorerColumnViewModel
   {
      public CheckedOutByColumnViewModel()
      {
         var asc = new StudioItemCheckedOutByComparer();
         AscendingComparer = asc;
         DescendingComparer = new ReverseComparer<IStudioItemViewModel>(asc);
      }

      public override ColumnKeys Key => ColumnKeys.CheckedOutBy;
      public override string Header => CoreLoc.Translated.StrCheckedOutBy;

      protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
      protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
   }

   public class DateCreatedColumnViewModel : ExplorerColumnViewModel
   {
      public DateCreatedColumnViewModel()
      {
         var asc = new StudioItemDateCreatedComparer();
         AscendingComparer = asc;
         DescendingComparer = new ReverseComparer<IStudioItemViewModel>(asc);
      }

      public override ColumnKeys Key => ColumnKeys.DateCreated;
      public override string Header => CoreLoc.Translated.StrDateCreated;

      protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
      protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
   }

   public class DateModifiedColumnViewModel : ExplorerColumnViewModel
   {
      public DateModifiedColumnViewModel()
      {
         var asc = new StudioItemDateModifiedComparer();
         AscendingComparer = asc;
         DescendingComparer = new ReverseComparer<IStudioItemViewModel>(asc);
      }

      public override ColumnKeys Key => ColumnKeys.DateModified;
      public override string Header => CoreLoc.Translated.StrDateModified;
      /// <summary>
      /// Uses the same history task as the checked-in column, including the null result for
      /// non-file items or a missing History.
      /// </summary>
      public override bool IsAsyncValue => true;

      protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
      protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }

      public override Task LoadAsyncValue(IStudioItemViewModel item)
      {
         return (item as IFileViewModel)?.History?.TaskCompleted;
      }
   }

   public class KindColumnViewModel : ExplorerColumnViewModel
   {
      public KindColumnViewModel()
      {
         var asc = new StudioItemKindComparer();
         AscendingComparer = asc;
         DescendingComparer = new ReverseComparer<IStudioItemViewModel>(asc);
      }

      /// <summary>
      /// The key is ColumnKeys.Type, while the comparer is StudioItemKindComparer and the header is
      /// StrType.
      /// </summary>
      public override ColumnKeys Key => ColumnKeys.Type;
      public override string Header => CoreLoc.Translated.StrType;

      protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
      protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
   }

   public class NameColumnViewModel : ExplorerColumnViewModel
   {
      public NameColumnViewModel()
      {
         var asc = new StudioItemNameComparer();
         AscendingComparer = asc;
         DescendingComparer = new ReverseComparer<IStudioItemViewModel>(asc);
      }

      public override ColumnKeys Key => ColumnKeys.Name;
      public override string Header => CoreLoc.Translated.StrName;
      /// <summary>
      /// The name column is the only one here that cannot be hidden.
      /// </summary>
      public override bool CanHide => false;

      protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
      protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
   }

   public class SizeColumnViewModel : ExplorerColumnViewModel
   {
      public SizeColumnViewModel()
      {
         var asc = new StudioItemSizeComparer();
         AscendingComparer = asc;
         DescendingComparer = new ReverseComparer<IStudioItemViewModel>(asc);
      }

      public override ColumnKeys Key => ColumnKeys.Size;
      public override string Header => CoreLoc.Translated.StrSize;

      protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
      protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
   }
}
