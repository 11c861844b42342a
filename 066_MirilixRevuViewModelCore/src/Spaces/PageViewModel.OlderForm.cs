/*
 * Wraps a page model as the top of a space tree: its title comes from the page model and its
 * children are one SpaceViewModel per space, built once in the constructor.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;

using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Spaces
{
	public class PageViewModel : ViewModel, ISpaceTreeNode
	{
		public PageViewModel(IPageModel pPageModel)
		{
			_pageModel = pPageModel;

			ChildrenList = RebuildChildrenList();
		}

		public string Title => _pageModel.SpaceTitle;

		/// <summary>
		/// The setter raises the notification for Children, since that public property exposes this
		/// list.
		/// </summary>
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
		/// Takes a snapshot of the page's spaces; later model changes do not reach this list.
		/// </summary>
		private List<SpaceViewModel> RebuildChildrenList()
		{
			var children = new List<SpaceViewModel>();

			foreach (var spaceModel in _pageModel.Spaces)
			{
				children.Add(new SpaceViewModel(spaceModel));
			}

			return children;
		}

		public IReadOnlyList<ISpaceTreeNode> Children => ChildrenList;
		public readonly IPageModel _pageModel;

		private List<SpaceViewModel> _children;
	}
}
