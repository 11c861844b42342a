/*
 * Presents a page as the root of a space tree: its title comes from the page model, and its
 * children are one SpaceViewModel per space, each of which builds its own subtree. The list is
 * built once, in the constructor, so spaces added to the model later do not appear.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Spaces
{
    public class PageViewModel : ViewModel, ISpaceTreeNode
    {
        public readonly IPageModel _pageModel;
        public PageViewModel(IPageModel pPageModel)
        {
            _pageModel = pPageModel;
            // Builds the whole tree below this page in one step, since each SpaceViewModel builds
            // its own children.
            ChildrenList = RebuildChildrenList();
        }
        public string Title
        {
            get
            {
                return _pageModel.SpaceTitle;
            }
        }
        private List<SpaceViewModel> _children;

        private List<SpaceViewModel> ChildrenList
        {
            get
            {
                return _children;
            }
            set
            {
                if (_children != value)
                {
                    _children = value;
                    // The backing list is private, so the notification names Children, the
                    // property that views read.
                    RaisePropertyChanged(nameof(Children));
                }
            }
        }

        public IReadOnlyList<ISpaceTreeNode> Children
        {
            get
            {
                return ChildrenList;
            }
        }
        private List<SpaceViewModel> RebuildChildrenList()
        {
            var newSpaces = new List<SpaceViewModel>();

            foreach(var space in _pageModel.Spaces)
            {
                newSpaces.Add(new SpaceViewModel(space));
            }

            return newSpaces;
        }
    }
}
