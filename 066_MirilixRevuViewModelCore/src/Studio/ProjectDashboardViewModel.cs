/*
 * Presents a Studio project as a dashboard document tab. It forwards the refresh, sync and
 * settings commands from the project view model and wraps its invite command. It also lazily
 * builds a child-tab list, a documents tab and a navigation view over them. Navigation is built
 * from Items, and Items is built from Documents, so the first read of Navigation creates all
 * three. Project rename, refresh and online events become property and command-state
 * notifications. The navigation selection is saved to Preferences.StartingTabKey, which
 * CreateNavigation reads to choose the starting tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio;

using EventArgs = System.EventArgs;
using IDocumentTabViewModel = Mirilix.Revu.ViewModel.Core.Interfaces.IDocumentTabViewModel;

public class ProjectDashboardViewModel : StudioItemViewModel, IDocumentTabViewModel
{
    /// <summary>
    /// Backing caches for the lazy Items, Documents and Navigation getters; each stays null until
    /// its getter first runs.
    /// </summary>
    private IEnumerable<IDashboardChildTabViewModel> items;
    private DocumentTabViewModel documents;
    private NavigationViewModel navigation;

    public ProjectDashboardViewModel(IStudioProjectViewModel pProjectViewModel, IProjectSettings pPreferences)
    {
        // Both arguments are required, since most later code dereferences ProjectViewModel and
        // Preferences without null checks.
        ProjectViewModel = pProjectViewModel ?? throw new ArgumentNullException(nameof(pProjectViewModel));
        Preferences = pPreferences ?? throw new ArgumentNullException(nameof(pPreferences));

        Project = ProjectViewModel.Project;
        ProjectViewModel.NameChanged += OnProjectNameChanged;

        //Studio is not yet supporting Drawings, Issues, or Markups.
        Preferences.IsDrawingsEnabled = false;
        Preferences.IsIssuesEnabled = false;
        Preferences.IsMarkupsEnabled = false;

        // The wrapper delegates Execute and CanExecute to the project's invite command;
        // OnRefreshExecuted and OnOnlineChanged raise CanExecuteChanged on it.
        InviteCommand = new RelayCommand<object>(ProjectViewModel.InviteAttendeesCommand.Execute, ProjectViewModel.InviteAttendeesCommand.CanExecute);
        RefreshCommand = ProjectViewModel.RefreshProjectCommand;
        SyncCommand = ProjectViewModel.SyncProjectFilesCommand;
        ShowProjectPropertiesCommand = pProjectViewModel.LaunchSettingsCommand;
        ShareLinkCommand = new RelayCommand<object>(x => DialogService.ShowAlert("TODO", "TODO: Share project link.", AlertButtons.Ok, AlertIcons.Information));
        ProjectViewModel.RefreshExecuted += OnRefreshExecuted;

        Project.OnlineChanged += OnOnlineChanged;
    }

    public IBBCommand InviteCommand { get; }

    public ICommand RefreshCommand { get; }

    public ICommand SyncCommand { get; }

    public ICommand ShowProjectPropertiesCommand { get; }

    public IBBCommand ShareLinkCommand { get; }

    public IStudioProjectViewModel ProjectViewModel { get; }

    public IStudioProject Project { get; }

    public IProjectSettings Preferences { get; }

    /// <summary>
    /// Falls back to fixed placeholder text when the project or its info is null; Header returns
    /// this same value.
    /// </summary>
    public override string Name => ProjectViewModel.Project?.Info?.Name ?? "Mock Project";

    //IDocumentTabViewModel Implementation, CS is dumb and requires further 
    //implementation details to determine what is an override vs. an implementation.
    string IDocumentTabViewModel.Header => Name;
    /// <summary>
    /// Shows the project id after a localized label, or "N/A" when Project, Info or Id is null.
    /// </summary>
    string IDocumentTabViewModel.ToolTip => $"{CoreLoc.Translated.StrProjectIdColon} {ProjectViewModel.Project?.Info?.Id?.Value ?? "N/A"}";

    string IDocumentTabViewModel.Icon => CoreLoc.Const.StrStudioProjectImage;

    /// <summary>
    /// Read through the class type this is null, while code using the IDocumentTabViewModel
    /// interface gets the constant image string above.
    /// </summary>
    public override INotifyTask<string> Icon => null;

    /// <summary>
    /// Built once on first read and cached; CreateItems reads Documents, so this also creates the
    /// documents tab.
    /// </summary>
    public virtual IEnumerable<IDashboardChildTabViewModel> Items => items ?? (items = CreateItems());

    public DocumentTabViewModel Documents => documents ?? (documents = CreateDocuments());

    public NavigationViewModel Navigation => navigation ?? (navigation = CreateNavigation());

    /// <summary>
    /// An unknown key leaves the current selection unchanged; reading Navigation may build it
    /// first.
    /// </summary>
    public void ShowTab(TabItemKeys key)
    {
        IDashboardChildTabViewModel newTab = Navigation.Items.FirstOrDefault(x => x.Key == key);
        if (newTab != null)
        {
            Navigation.SelectedItem = newTab;
        }
    }

    protected virtual IEnumerable<IDashboardChildTabViewModel> CreateItems()
    {
        return new List<IDashboardChildTabViewModel>
        {
            Documents,
        };
    }

    protected virtual DocumentTabViewModel CreateDocuments()
    {
        var docVM = new DocumentTabViewModel(ProjectViewModel, Preferences)
        {
            Parent = this,
        };
        // Opened events from the documents tab switch the navigation to the tab that owns the
        // opened item.
        docVM.Opened += OnItemOpened;
        return docVM;
    }

    protected virtual NavigationViewModel CreateNavigation()
    {
        var nav = new NavigationViewModel(Preferences?.NavigationPreferences)
        {
            Items = Items,
            LaunchSettingsCommand = ShowProjectPropertiesCommand,
        };

        // Subscribing before setting SelectedItem means that if the navigation raises
        // SelectionChanged for the initial selection, it is saved to Preferences and sent to
        // analytics.
        nav.SelectionChanged += OnNavigationSelectionChanged;
        // Restores the saved tab; a StartingTabKey that matches no item falls back to the
        // documents tab.
        nav.SelectedItem = Items.FirstOrDefault(x => x.Key == Preferences.StartingTabKey) ?? Documents;
        return nav;
    }

    protected virtual void OnItemOpened(object sender, StudioItemEventArgs e)
    {
        // Uses the source when it is itself a child tab, otherwise its nearest
        // IDashboardChildTabViewModel ancestor; a tab not in the navigation leaves the selection
        // as it is.
        IDashboardChildTabViewModel itemTab = (e.Source as IDashboardChildTabViewModel) ?? e.Source.FindAncestor<IDashboardChildTabViewModel>();
        if (Navigation.Items.Contains(itemTab))
        {
            Navigation.SelectedItem = itemTab;
        }
    }

    private void OnRefreshExecuted(object sender, EventArgs e)
    {
        // We need to invoke this so CommandRequerySuggested event fires on the main thread,
        // because this updates the WPF layout, which can only be done on the main thread.
        MainThreadInvoker.BeginInvoke(() => InviteCommand.RaiseCanExecuteChanged());
        // Header is raised under the name "Header", which nameof yields for the interface member,
        // alongside Name.
        RaisePropertyChanged(nameof(Name));
        RaisePropertyChanged(nameof(IDocumentTabViewModel.Header));
    }

    private void OnProjectNameChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(Name));
        RaisePropertyChanged(nameof(IDocumentTabViewModel.Header));
    }

    private void OnOnlineChanged(object sender, EventArgs e)
    {
        MainThreadInvoker.BeginInvoke(() => InviteCommand.RaiseCanExecuteChanged());
    }

    private void OnNavigationSelectionChanged(object sender, EventArgs e)
    {
        if (sender is NavigationViewModel nav)
        {
            // Saving the key here is what lets CreateNavigation reopen the same tab when a
            // dashboard is next built with these preferences.
            Preferences.StartingTabKey = nav.SelectedItem.Key;
            ProjectViewModel.AnalyticsData.DashboardTabActivated(nav.SelectedItem.Key);
        }
    }

    void IDocumentTabViewModel.OnTabOpened()
    {
        // Marks the dashboard as shown on the project view model; OnTabClosed reverses it.
        ProjectViewModel?.SetDashboardActivated();
    }

    void IDocumentTabViewModel.OnTabClosed()
    {
        ProjectViewModel?.SetDashboardDeactivated();
    }
}
