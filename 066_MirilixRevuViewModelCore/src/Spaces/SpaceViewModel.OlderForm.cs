/*
 * Wraps a space model as a tree node, and constructing one recursively builds view models for the
 * whole subtree beneath it. Title edits write straight through to the model.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;

using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Spaces
{
	public class SpaceViewModel : ViewModel, ISpaceTreeNode
	{
		public SpaceViewModel(ISpaceModel pSpaceModel)
		{
			_spaceModel = pSpaceModel;

			ChildrenList = BuildChildrenList();
		}

		public string Title
		{
			get => _spaceModel.Title;
			set
			{
				// Compares against the model's current title, so a change made directly in the
				// model still counts as the baseline.
				if (_spaceModel.Title != value)
				{
					_spaceModel.Title = value;
					RaisePropertyChanged(nameof(Title));
				}
			}
		}

		private List<SpaceViewModel> ChildrenList
		{
			get => _children;

			set
			{
				if (_children != value)
				{
					_children = value;
					RaisePropertyChanged(nameof(Children));
				}
			}
		}

		/// <summary>
		/// Each child's constructor builds its own children, so recursion depth equals the nesting
		/// depth of the spaces.
		/// </summary>
		private List<SpaceViewModel> BuildChildrenList()
		{
			var children = new List<SpaceViewModel>();

			foreach (var spaceModel in _spaceModel.Children)
			{
				children.Add(new SpaceViewModel(spaceModel));
			}

			return children;
		}

		public IReadOnlyList<ISpaceTreeNode> Children => ChildrenList;
		public readonly ISpaceModel _spaceModel;

		private List<SpaceViewModel> _children;
	}
}
