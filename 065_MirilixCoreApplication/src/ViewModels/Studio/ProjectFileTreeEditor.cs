using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The project file tree's clipboard: the files and folders copied or cut, pasted into a folder on the server
    /// (a copy, or a move for cut items, which then leave the clipboard).
    /// </summary>
    public class ProjectFileTreeEditor
    {
        private readonly IStudioLogger _logger;
        private readonly IStudioDialogService _dialogService;
        private readonly List<IProjectItemNode> _items = new List<IProjectItemNode>();
        private bool _isCut;

        public ProjectFileTreeEditor(IStudioLogger pLogger, IStudioDialogService pDialogService)
        {
            _logger = pLogger;
            _dialogService = pDialogService;
        }

        public bool HasItems => _items.Count > 0;

        public void Copy(IEnumerable<IProjectItemNode> pItems)
        {
            SetItems(pItems, false);
        }

        public void Cut(IEnumerable<IProjectItemNode> pItems)
        {
            SetItems(pItems, true);
        }

        /// <summary>
        /// Pastes the items into the folder, then runs the refresh; a folder is not pasted into itself.
        /// </summary>
        public async Task Paste(ProjectFolderNode pDestination, Func<Task> pRefresh, StudioProgressViewModel pProgress)
        {
            if (pDestination?.ProjectFolder == null || _items.Count == 0)
            {
                return;
            }

            int destinationId = pDestination.ProjectFolder.Info.Id.Value;
            foreach (IProjectItemNode item in _items.ToList())
            {
                if (pProgress != null && pProgress.CancellationTokenSource.IsCancellationRequested)
                {
                    break;
                }

                StudioProjectItemId itemId;
                string itemName;
                if (item is IProjectFileNode fileNode)
                {
                    itemId = fileNode.ProjectFile.Info.Id;
                    itemName = fileNode.ProjectFile.Info.Name;
                }
                else if (item is ProjectFolderNode folderNode && folderNode.ProjectFolder.Info.Id.Value != destinationId)
                {
                    itemId = folderNode.ProjectFolder.Info.Id;
                    itemName = folderNode.ProjectFolder.Info.Name;
                }
                else
                {
                    continue;
                }

                pProgress?.Message((_isCut ? CoreLoc.Translated.StrMovingX : CoreLoc.Translated.StrCopyingDot3X) + " " + itemName);
                try
                {
                    if (_isCut)
                    {
                        await pDestination.ProjectFolder.Move(itemId, new MoveProjectSubtreeDto { DestinationFolderID = destinationId, NewItemName = itemName });
                        _items.Remove(item);
                    }
                    else
                    {
                        await pDestination.ProjectFolder.Copy(itemId, new RenameProjectFileDto { DestinationFolderID = destinationId, NewFileName = itemName });
                    }
                }
                catch (StudioException ex)
                {
                    _logger?.ErrorException("Exception pasting " + itemName + " in the studio project.", ex);
                    await _dialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                }
            }

            if (pRefresh != null)
            {
                await pRefresh();
            }
        }

        /// <summary>
        /// A deleted file or folder leaves the clipboard.
        /// </summary>
        public Task FileDeleted(IProjectItemNode pItem)
        {
            if (pItem != null)
            {
                _items.RemoveAll(item => item == pItem || item.Id == pItem.Id && item.GetType() == pItem.GetType());
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The project is closed: nothing is left to paste.
        /// </summary>
        public Task Finished()
        {
            _items.Clear();
            return Task.CompletedTask;
        }

        private void SetItems(IEnumerable<IProjectItemNode> pItems, bool pIsCut)
        {
            _items.Clear();
            if (pItems != null)
            {
                _items.AddRange(pItems.Where(item => item != null));
            }
            _isCut = pIsCut;
        }
    }
}
