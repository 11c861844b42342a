/*
 * Wraps one space model as a node of the space tree, exposing its title for editing and its child
 * spaces as nested SpaceViewModel nodes. Construction recurses through every descendant, so one
 * call builds the full subtree. The list is not rebuilt when the model's children change later.
 */
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Spaces
{
    public class SpaceViewModel : ViewModel, ISpaceTreeNode
    {
        public readonly ISpaceModel _spaceModel;
        public SpaceViewModel(ISpaceModel pSpaceModel)
        {
            _spaceModel = pSpaceModel;
            ChildrenList = BuildChildrenList();
        }

        public string Title
        {
            get
            {
                return _spaceModel.Title;
            }
            set
            {
                // Writes straight through to the model and notifies only when the text differs.
                if(_spaceModel.Title != value)
                {
                    _spaceModel.Title = value;
                    RaisePropertyChanged(nameof(Title));
                }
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
                if(_children != value)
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
        private List<SpaceViewModel> BuildChildrenList()
        {
            var newSpaces = new List<SpaceViewModel>();

            // Each child's constructor repeats this loop for its own children, so depth is limited
            // only by the model.
            foreach(var space in _spaceModel.Children)
            {
                newSpaces.Add(new SpaceViewModel(space));
            }

            return newSpaces;
        }
    }
}
