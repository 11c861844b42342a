/*
 * View model for one project's issues tab that tracks whether an update is running or available,
 * keeps a status label in step, and lazily builds the issue collection and its explorer. The
 * constructor subscribes to the project's online changes, the services updater and the issue
 * cache. Each of those handlers queues its work through MainThreadInvoker.BeginInvoke, so property
 * changes are raised there. A timer-driven cache update only marks an update as available, which
 * the refresh command applies later; cache updates from other origins are applied at once.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Issues;
using Mirilix.Revu.ViewModel.Core.Threading;

using Mirilix.Studio.Services;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
   /// <summary>
   /// A view model for the issues tab for a single project.
   /// </summary>
   public class IssuesTabViewModel : StudioItemViewModel, IDashboardChildTabViewModel, IIssuesActivityViewModel
   {
      #region Initializers

      /// <summary>
      /// Public cosntructor for the issues tab view model.
      /// </summary>
      /// <param name="pProjectViewModel">the project view model</param>
      /// <param name="pPreferences">the project settings</param>
      public IssuesTabViewModel(IStudioProjectViewModel pProjectViewModel, IProjectSettings pPreferences)
      {
         ProjectViewModel = pProjectViewModel ?? throw new ArgumentNullException(nameof(pProjectViewModel));
         // Preferences may be null; CreateExplorer then passes no explorer preferences.
         Preferences      = pPreferences;

         RefreshCommand = new RelayCommand<object>(OnRefreshExecute, OnRefreshCanExecute);

         var project = ProjectViewModel.Project;
         project.OnlineChanged += OnProjectOnlineChanged;

         _servicesUpdater = project.ServicesUpdater;
         _servicesUpdater.UpdateInitiated += OnServicesUpdateInitiated;
         _servicesUpdater.UpdateCompleted += OnServicesUpdateCompleted;

         _issueCache = project.IssueCache;
         _issueCache.UpdateCompleted += OnIssueCacheUpdateCompleted;

         _menuItemFactory = new IssuesMenuItemFactory(ProjectViewModel, this, RefreshCommand);

         _issues = new Lazy<IIssueCollectionViewModel>(CreateIssues);

         // Starts as updating only when an update is already running and it was requested rather
         // than started some other way, which matches OnServicesUpdateInitiated.
         _isUpdating = _servicesUpdater.IsUpdating && _servicesUpdater.LastInitiated.Origin.Type == UpdateOriginType.Request;
         // Computed last because CreateLabel reads IsUpdating and the updater's last update time.
         _label = CreateLabel();
      }

      #endregion

      #region Interface: IDashboardChildTabViewModel

      /// <inheritdoc />
      public TabItemKeys Key => TabItemKeys.Issues;

      #endregion

      #region Interface: IStudioItemViewModel

      /// <inheritdoc />
      public override string Name => CoreLoc.Translated.StrIssues;

      /// <inheritdoc />
      public override INotifyTask<string> Icon => _icon;
      private static INotifyTask<string> _icon = NotifyTask.FromResult("Resources/Studio/studio_issues<theme>.svg");

      #endregion

      #region Interface: IIssuesActivityView

      /// <inheritdoc />
      public virtual IssuesExplorerViewModel Explorer => _explorer ?? (_explorer = CreateExplorer());

      /// <inheritdoc />
      public IStudioProjectViewModel ProjectViewModel { get; }

      /// <inheritdoc />
      public IProjectSettings Preferences { get; }

      /// <inheritdoc />
      public IIssueCollectionViewModel Issues => _issues.Value;

      /// <inheritdoc />
      public IBBCommand RefreshCommand { get; }

      /// <inheritdoc />
      public bool IsOnline => ProjectViewModel.Project?.Online() ?? false;

      /// <inheritdoc />
      public bool IsSelected
      {
         get => _isSelected;
         set
         {
            if (_isSelected == value)
            {
               return;
            }

            _isSelected = value;
            RaisePropertyChanged(nameof(IsSelected));
         }
      }

      /// <inheritdoc/>
      public bool IsUpdating
      {
         get => _isUpdating;
         private set
         {
             if (_isUpdating != value)
             {
                _isUpdating = value;
                RaisePropertyChanged(nameof(IsUpdating));
                 // The label shows the updating text, so it is rebuilt.
                 OnIsUpdatingChanged();
            }
         }
      }

      /// <inheritdoc/>
      public bool IsUpdateAvailable
      {
         get
         {
            return _isUpdateAvailable;
         }
         private set
         {
            if (_isUpdateAvailable != value)
            {
               _isUpdateAvailable = value;
               RaisePropertyChanged(nameof(IsUpdateAvailable));
               // Rebuilds the label and re-queries the refresh command, whose can-execute depends
               // on this flag.
               OnIsUpdateAvailableChanged();
            }
         }
      }

      /// <inheritdoc />
      public string Label
      {
         get
         {
            return _label;
         }
         private set
         {
            if (_label != value)
            {
               _label = value;
               RaisePropertyChanged(nameof(Label));
            }
         }
      }

      #endregion

      #region Methods

      protected virtual IssuesExplorerViewModel CreateExplorer()
      {
         // Wraps the current Issues.Items in an already completed task, which also forces the
         // issue collection to be created.
         var explorer = new IssuesExplorerViewModel(Preferences?.IssuesExplorerPreferences, ProjectViewModel, this, _menuItemFactory) {
            Source = NotifyTask.Create(CreateExplorerItems())
         };

         return explorer;
      }

      private Task<System.Collections.Generic.IEnumerable<IStudioItemViewModel>> CreateExplorerItems()
      {
         return Task.FromResult((System.Collections.Generic.IEnumerable<IStudioItemViewModel>)Issues.Items);
      }

      private IIssueCollectionViewModel CreateIssues()
      {
         var issues = new IssueCollectionViewModel(ProjectViewModel.Project.IssueCache) {
            Parent = this,
         };
         issues.Opened += OnItemOpened;
         return issues;
      }

      protected virtual void OnItemOpened(object sender, StudioItemEventArgs e)
      {
         RaiseOpened(e);
      }

      #endregion

      #region Event Handlers

      private void OnIsUpdatingChanged()
      {
         Label = CreateLabel();
      }

      private void OnIsUpdateAvailableChanged()
      {
         Label = CreateLabel();

         RefreshCommand.RaiseCanExecuteChanged();
      }

      private void OnIsExportingChanged()
      {
         Label = CreateLabel();
      }

      private bool OnRefreshCanExecute(object obj)
      {
         // Refresh is possible while online, or while offline when an update is waiting to be
         // applied.
         return IsOnline || IsUpdateAvailable;
      }

      private void OnRefreshExecute(object obj)
      {
         // Repeated clicks while an update runs are ignored.
         if (IsUpdating)
         {
            return;
         }

         if (IsOnline)
         {
            // While online, a fresh update is requested with this tab as origin, and IsUpdating is
            // set at once without waiting for the updater's events.
            _servicesUpdater.RequestUpdate(this);
            IsUpdating = true;
         }
         else if (IsUpdateAvailable)
         {
            // While offline, the pending update is applied locally through Update.
            Update();
         }
      }

      private void Update()
      {
         // Cleared first so the label and the refresh command show that nothing is pending.
         IsUpdateAvailable = false;

         var timer = Stopwatch.StartNew();
         // Explorer refresh is deferred while the collection updates. With no explorer the using
         // statement receives null, which C# allows and ignores.
         using (_explorer?.DeferRefresh())
         {
            // An issue collection that was never created is skipped; it is built from the issue
            // cache when it is first used.
            if (_issues.IsValueCreated)
            {
               _issues.Value.Update();
            }
         }

         timer.Stop();
      }

      private string CreateLabel()
      {
         var lastUpdatedTime = _servicesUpdater.LastUpdated;
         // The last update time is turned into a UTC DateTime from its UTC ticks, converted to
         // local time, and formatted with the short date and time pattern "g" of the current
         // culture.
         var time            = new DateTime(lastUpdatedTime.UtcTicks, DateTimeKind.Utc);
         time = time.ToLocalTime();
         var lastUpdatedString = time.ToString("g");
         var label = string.Empty;
         // The updating text wins over the update-available text, and the last-updated time shows
         // only when neither applies.
         if (IsUpdating)
         {
            label = label + CoreLoc.Translated.StrUpdating;
         }
         else if (IsUpdateAvailable)
         {
            label = label + CoreLoc.Translated.StrUpdateAvailable;
         }
         else
         {
            label = label + CoreLoc.Translated.StrLastUpdatedColon + " " + lastUpdatedString;
         }

         return label;
      }

      private void OnProjectOnlineChanged(object sender, System.EventArgs e)
      {
         // Queued onto the main thread; the label, IsOnline and the refresh command's can-execute
         // all depend on the online state.
         MainThreadInvoker.BeginInvoke(() =>
         {
            Label = CreateLabel();

            RaisePropertyChanged(nameof(IsOnline));
            RefreshCommand.RaiseCanExecuteChanged();
         });
      }

      private void OnServicesUpdateInitiated(object sender, Mirilix.Studio.Services.UpdateInitiatedEventArgs e)
      {
         MainThreadInvoker.BeginInvoke(() => {
            // Only requested updates mark the tab as updating; an update started any other way
            // sets it to false.
            IsUpdating = e.Origin.Type == Mirilix.Studio.Services.UpdateOriginType.Request;
         });
      }

      private void OnServicesUpdateCompleted(object sender, Mirilix.Studio.Services.UpdateCompletedEventArgs e)
      {
         MainThreadInvoker.BeginInvoke(() => { 
            // Cleared whatever the update's result.
            IsUpdating = false; 
         });
      }

      private void OnIssueCacheUpdateCompleted(object sender, Mirilix.Studio.Services.UpdateCompletedEventArgs e)
      {
         // containsChanges is always true here, so a timer update always marks an update as
         // available and any other origin always applies it.
         var containsChanges = true;
         // Cache updates whose result is not Ok change nothing.
         if (e.Result != Mirilix.Studio.Services.UpdateResult.Ok)
         {
            return;
         }

         MainThreadInvoker.BeginInvoke(() => {
            // Non-timer results are applied right away, after which the explorer's filters, if the
            // explorer exists, are asked to update.
            if (e.Origin.Type == Mirilix.Studio.Services.UpdateOriginType.Timer)
            {
               IsUpdateAvailable |= containsChanges;
            }
            else
            {
               if (IsUpdateAvailable || containsChanges)
               {
                  Update();

                  _explorer?.Filters.UpdateFilters();
               }
            }
         });
      }

      #endregion

      #region Fields

      private readonly Lazy<IIssueCollectionViewModel>                   _issues;
      private readonly Mirilix.Studio.Services.IServicesUpdater          _servicesUpdater;
      private readonly Mirilix.Studio.Services.IssuesCache.IIssueCache   _issueCache;
      private readonly IIssuesMenuItemFactory                             _menuItemFactory;

      /// <summary>
      /// Set only by the Explorer getter.
      /// </summary>
      private IssuesExplorerViewModel _explorer;
      private bool                    _isSelected;
      private bool                    _isUpdating;
      private bool                    _isUpdateAvailable;
      private string                  _label;

      #endregion
   }
}
