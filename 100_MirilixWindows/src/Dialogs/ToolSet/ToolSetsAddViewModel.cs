using System;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.Tabs.ToolChest2.BTA;
using SelviDex.Toolchest;
using DradeZa.Util;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The add tool set dialog: either a new tool set, named by its title, whose file is made
    /// beside the program's configuration, or an existing tool set file. Either one is added to
    /// the tool chest, shown or hidden. A cloud tool set, named by its title, is made in the
    /// signed-in account's tool set exchange.
    /// </summary>
    public class ToolSetsAddViewModel : WindowViewModel
    {
        private const string TOOLSET_EXTENSION = ".btx";

        private readonly ToolSetManager _toolSetManager;
        private readonly DockTabToolChestViewModel _toolChest;
        private string _toolSetTitle = string.Empty;
        private string _filePath = string.Empty;
        private bool _display = true;

        /// <summary>
        /// Set once a new set's file has been browsed for; after that the title no longer names
        /// the file.
        /// </summary>
        private bool _pathChosen;

        private ToolSetsAddViewModel(ToolSetManager pToolSetManager, bool pExisting)
        {
            _toolSetManager = pToolSetManager;
            _toolChest = pToolSetManager.DockTabToolChestViewModel;
            IsExisting = pExisting;
            BrowseCommand = new RelayCommand<object>(e => Browse());
        }

        /// <summary>
        /// The dialog for a new tool set, or for an existing one when pExisting is set; null when
        /// there is no tool chest to add to.
        /// </summary>
        public static ToolSetsAddViewModel Create(ToolSetManager pToolSetManager, bool pExisting)
        {
            if (pToolSetManager?.DockTabToolChestViewModel == null)
                return null;

            return new ToolSetsAddViewModel(pToolSetManager, pExisting);
        }

        /// <summary>
        /// The dialog for a new cloud tool set; null when there is no tool chest to add to, no
        /// account's tool set exchange, or no user config in it to list the set in.
        /// </summary>
        public static async Task<ToolSetsAddViewModel> CreateCloud(ToolSetManager pToolSetManager)
        {
            if (pToolSetManager?.DockTabToolChestViewModel == null || pToolSetManager.ToolSetExchange == null)
                return null;

            if (await pToolSetManager.ToolSetExchange.UserConfig() == null)
                return null;

            return new ToolSetsAddViewModel(pToolSetManager, false) { IsCloud = true };
        }

        public override string Title => CoreLoc.Translated.StrAddToolSet;

        /// <summary>Whether an existing tool set file is added rather than a new one made.</summary>
        public bool IsExisting { get; }

        /// <summary>Whether a new cloud tool set is made, kept in the account's tool set exchange rather than a file.</summary>
        public bool IsCloud { get; private set; }

        /// <summary>
        /// The new set's title. Until a file has been browsed for, the file is named from it
        /// (its invalid file name characters dropped) in the configuration folder.
        /// </summary>
        public string ToolSetTitle
        {
            get { return _toolSetTitle; }
            set
            {
                if (_toolSetTitle != value)
                {
                    _toolSetTitle = value ?? string.Empty;
                    RaisePropertyChanged(nameof(ToolSetTitle));
                    if (!IsExisting && !IsCloud && !_pathChosen)
                    {
                        FilePath = _toolSetTitle.Length == 0 ? string.Empty : Path.Combine(Revu.Application.ConfigurationPath, ToFileName(_toolSetTitle) + TOOLSET_EXTENSION);
                    }
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>The tool set file.</summary>
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value ?? string.Empty;
                    RaisePropertyChanged(nameof(FilePath));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>Whether the tool set is shown in the tool chest; a set not shown is added hidden.</summary>
        public bool Display
        {
            get { return _display; }
            set
            {
                if (_display != value)
                {
                    _display = value;
                    RaisePropertyChanged(nameof(Display));
                }
            }
        }

        public IBBCommand BrowseCommand { get; }

        private static string ToFileName(string pTitle)
        {
            string name = pTitle;
            char[] invalidChars = Path.GetInvalidFileNameChars();
            for (int index; (index = name.IndexOfAny(invalidChars)) >= 0;)
            {
                name = name.Remove(index, 1);
            }
            return name;
        }

        /// <summary>
        /// A new set's file is chosen with the save dialog, an existing one with the open dialog;
        /// both start in the configuration folder when no file is chosen yet.
        /// </summary>
        private void Browse()
        {
            var filter = FileDialogFilter.Create(CoreLoc.Translated.StrFilterMirilixToolSet);
            string startPath = FilePath.Length == 0 ? Revu.Application.ConfigurationPath : FilePath;

            if (IsExisting)
            {
                var openResult = DialogService.ShowOpenFile(Title, startPath, filter);
                if (openResult.Result == BBDialogResult.OK && openResult.Paths.Length > 0)
                {
                    FilePath = openResult.Paths[0];
                }
                return;
            }

            var saveResult = DialogService.ShowSaveFile(Title, startPath, filter);
            if (saveResult.Result == BBDialogResult.OK)
            {
                // The path is set before the title, so a title taken from the file name does not
                // rename the file again.
                _pathChosen = true;
                FilePath = saveResult.Path;
                if (ToolSetTitle.Length == 0)
                {
                    ToolSetTitle = Path.GetFileNameWithoutExtension(saveResult.Path);
                }
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            if (IsCloud)
                return ToolSetTitle.Length > 0;

            if (FilePath.Length == 0)
                return false;

            return IsExisting || ToolSetTitle.Length > 0;
        }

        /// <summary>
        /// A new set replaces a file at its path once the user agrees, so it starts empty, and is
        /// written before it is added. An existing file already in the tool chest is refused with a message.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (IsCloud)
            {
                _ = AddCloudToolSet(arg);
                return;
            }

            try
            {
                if (IsExisting)
                {
                    if (_toolChest.FindToolSetByPath(FilePath) != null)
                    {
                        _toolSetManager.MessageManager.DoErrorMessage(CoreLoc.Translated.StrToolSetAlreadyLoaded);
                        return;
                    }

                    if (!_toolChest.AddToolSet(!Display, FilePath, false, false, false, true))
                        return;
                }
                else
                {
                    if (File.Exists(FilePath))
                    {
                        var question = new MessageBoxViewModel(Title, CoreLoc.Translated.StrAreYouSureYouWantToOverwriteExistingToolSet,
                            AlertButtons.YesNo, AlertIcons.Question, false, default, BBDialogResult.No);
                        if (question.DialogService.ShowModal(question) != BBDialogResult.Yes)
                            return;

                        File.Delete(FilePath);
                    }

                    AToolSetModel toolSet = AToolSetFileSource.CreateToolSet(_toolSetManager, ToolSetTitle, FilePath, new ToolSetParams { Hidden = !Display });
                    toolSet.SaveToFile(false, false);
                    _toolChest.AddToolSet(toolSet);
                }
            }
            catch (IOException ex)
            {
                PDFUtil.Report.Err(ex);
                _toolSetManager.MessageManager.DoErrorMessage(ex.Message);
                return;
            }

            base.OnOkExecute(arg);
        }

        /// <summary>
        /// The cloud set gets a new document id: it is listed with its title in the account's user
        /// config, its document is created, and the config is committed. The set is then loaded
        /// from its document and added to the tool chest, and the dialog closes.
        /// </summary>
        private async Task AddCloudToolSet(object arg)
        {
            try
            {
                var exchange = _toolSetManager.ToolSetExchange;
                string id = Guid.NewGuid().ToString();
                var userConfig = await exchange.UserConfig();
                var configState = await userConfig.CurrentStateAsync();
                configState.AddToolSet(DocumentId.TryFromString(id), ToolSetTitle);
                await exchange.ToolSetCollection().Create(DocumentId.TryFromString(id), SelviDex.Toolchest.ToolSet.NewWithTitle(ToolSetTitle));
                await userConfig.CommitAsync(configState);

                var toolSet = new ToolSetModelBTA(_toolSetManager, ToolSetTitle, id, new ToolSetParams { Hidden = !Display });
                await toolSet.LoadFromFile(false);
                _toolChest.AddToolSet(toolSet);
            }
            catch (Exception ex)
            {
                ToolSetModelBTA.LogError("Could not create toolset", ex);
                _toolSetManager.MessageManager.DoErrorMessage(ex.Message);
                return;
            }

            base.OnOkExecute(arg);
        }
    }
}
