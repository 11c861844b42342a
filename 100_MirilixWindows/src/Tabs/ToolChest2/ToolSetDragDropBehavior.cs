/*
 * Attached behaviour that lets tiles in a toolset ItemsControl be reordered by dragging, or copied
 * into another toolset control. A left press records the tile under the mouse and the grab offset.
 * Once the mouse moves past the system drag distance, the selected tiles are gathered in index
 * order, a drag ghost is shown and DoDragDrop runs; it blocks until the drag ends, after which
 * scrolling, adorners and handlers are torn down. During the drag, drag-over draws an edge line on
 * the tile under the cursor, and feedback auto-scrolls the enclosing ScrollViewer near its top or
 * bottom. A drop then either moves items within the same toolset or inserts them into another one;
 * all of this state sits in static fields shared by every attached control.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.UI.WPF.Controls;
using Timer = System.Timers.Timer;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	public class ToolSetDragDropBehavior
	{
		/// <summary>
		/// Setting this to true on an ItemsControl, or on an element inside one, hooks the mouse
		/// and drag-enter handlers on that ItemsControl; false unhooks them.
		/// </summary>
		public static readonly DependencyProperty EnableDragReorderItemsProperty =
			DependencyProperty.RegisterAttached("EnableDragReorderItems", typeof(bool), typeof(ToolSetDragDropBehavior),
				new PropertyMetadata(false, OnDragReorderChanged));

		/// <summary>
		/// Offset of the press point from the pressed tile's top-left corner, handed to the drag
		/// ghost so it keeps the grab position under the pointer.
		/// </summary>
		private static Point _mouseDeltaPoint;
		/// <summary>
		/// Pressed tile and press position relative to the ItemsControl; it is non-null only
		/// between a press on a tile and either the release or the start of a drag.
		/// </summary>
		private static Tuple<FrameworkElement, Point> _mouseDownItem = null;

		/// <summary>
		/// Element currently carrying the edge marker; SetEdgeAdorner compares against it so it can
		/// reuse the marker instead of re-creating it.
		/// </summary>
		private static FrameworkElement _adornedItem = null;
		/// <summary>
		/// Control that currently shows the drag ghost and holds the drag-over and drop handlers;
		/// DragEnter compares against it to detect a drag entering a different control.
		/// </summary>
		private static ItemsControl _currentItemsControl;

		private static ItemsControlDragAdorner _dragAdorner = null;
		/// <summary>
		/// Created on first need during auto-scroll and discarded by StopScroll; its Elapsed event
		/// runs on a thread-pool thread.
		/// </summary>
		private static Timer _scrollTimer = null;
		private static ScrollDirection _scrollDirection = ScrollDirection.Stop;
		private static ScrollViewer _scrollViewer = null;

		/// <summary>
		/// Pixels moved per timer tick, equal to how deep the pointer sits inside the 60-unit band
		/// at the top or bottom of the viewer.
		/// </summary>
		private static int _scrollSpeed;

		#region Event Handlers

		public static bool GetEnableDragReorderItems(DependencyObject obj)
		{
			return (bool) obj.GetValue(EnableDragReorderItemsProperty);
		}

		public static void SetEnableDragReorderItems(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableDragReorderItemsProperty, value);
		}

		/// <summary>
		/// Works whether the property is set on the ItemsControl itself or on a descendant.
		/// Handlers are always removed before they are added, so setting true twice doesn't
		/// subscribe them twice.
		/// </summary>
		private static void OnDragReorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var itemsControl = d as FrameworkElement;
			if (!(itemsControl is ItemsControl))
				itemsControl = itemsControl.FindAncestor<ItemsControl>();

			if (itemsControl is ItemsControl)
			{
				itemsControl.AllowDrop = true;
				itemsControl.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
				itemsControl.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
				itemsControl.PreviewMouseMove -= OnPreviewMouseMove;
				itemsControl.DragEnter -= ItemsControl_DragEnter;

				if ((bool) e.NewValue)
				{
					itemsControl.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
					itemsControl.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
					itemsControl.PreviewMouseMove += OnPreviewMouseMove;
					itemsControl.DragEnter += ItemsControl_DragEnter;
				}
			}
		}

		/// <summary>
		/// Handles a drag entering a control other than the tracked one. The drag-over and drop
		/// handlers move to it and, for toolset targets, so does the drag ghost. Feedback handlers
		/// stay on the source because pDragFeedback is false here.
		/// </summary>
		private static void ItemsControl_DragEnter(object sender, DragEventArgs e)
		{
			var element = sender as FrameworkElement;
			if (!(element is ItemsControl))
				element = element.FindAncestor<ItemsControl>();

			if (element is ItemsControl itemsControl)
			{
				// early exit 
				// don't support drag-copy on recent toole
				if (itemsControl.DataContext is ToolSetRecentsModel)
					return;

				// we set drag/adorner in _currentItemsControl's own drag over handler
				if (_currentItemsControl == itemsControl)
					return;

				// The key matches the DataObject built in OnPreviewMouseMove, so drags from other
				// sources carry no such list and are ignored.
				var draggedItems = e.Data.GetData("DraggedItemsControlItems") as List<FrameworkElement>;
				if (draggedItems != null && draggedItems.Count > 0)
				{
					// only applied on AToolSetItemModel
					if (draggedItems[0].DataContext is not AToolSetItemModel)
						return;


					e.Handled = true;
					itemsControl.AllowDrop = true;

					// remove events/adorner on old current item control
					DetachDragDropEvents(_currentItemsControl, false);

					// set events on new coming item-control
					AttachDragDropEvents(itemsControl, false);

					// don't support drag-copy a toolbar to another toolbar
					if (itemsControl.DataContext is AToolSetModel)
					{
						// The old control's ghost is cleared before SetDraggedVisualAdorner, which
						// repoints _dragAdorner and _currentItemsControl to the new control.
						ClearDraggedVisualAdorner(_currentItemsControl);

						// set adorner on new item-control
						var mousePos = e.GetPosition(itemsControl);
						SetDraggedVisualAdorner(itemsControl, draggedItems, mousePos, _mouseDeltaPoint);
					}
				}
			}
		}

		private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var itemsControl = sender as ItemsControl;
			// Only controls bound to a collection that raises change notifications can start a
			// drag.
			if (itemsControl?.ItemsSource is INotifyCollectionChanged)
			{
				var mousePos = e.GetPosition(itemsControl);

				var itemSelected = GetItemAtPoint(itemsControl, mousePos);
				if (itemSelected != null)
				{
					Point itemPosition = itemSelected.TranslatePoint(new Point(0, 0), itemsControl);
					// Example: a press at (50, 30) on a tile whose top-left is at (40, 20) gives a
					// delta of (10, 10).
					_mouseDeltaPoint = new Point(mousePos.X - itemPosition.X, mousePos.Y - itemPosition.Y);

					_mouseDownItem = new Tuple<FrameworkElement, Point>(itemSelected, mousePos);
				}
			}
		}

		private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Clearing here means a press and release with no movement never starts a drag.
			_mouseDownItem = null;
		}

		private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			// kick in drag only when left button was pressed
			if (Mouse.LeftButton == MouseButtonState.Pressed)
			{
				var itemsControl = sender as ItemsControl;
				if (itemsControl != null)
				{
					var mouseDownItem = _mouseDownItem;
					if (mouseDownItem != null)
					{
						// Get the current mouse position
						var mousePoint = e.GetPosition(itemsControl);

						// if mouse has been dragged, start drag operation
						// see https://stackoverflow.com/questions/3563211/wpf-listbox-drag-and-drop-problem
						// why this wired drag sate could occur
						if (IsSignificantMouseMove(mouseDownItem.Item2, mousePoint))
						{
							// Stop any current drag operation
							_mouseDownItem = null;

							e.Handled = true;
							itemsControl.AllowDrop = true;
							// The source control also gets the feedback handler, which drives
							// auto-scroll.
							AttachDragDropEvents(itemsControl, true);

							var toolSet = itemsControl.DataContext as AToolSetModel;
							if (toolSet != null)
							{
								// Get the drag data.
								var draggedItems = GetDraggedItems(itemsControl, toolSet);

								// Initialize the drag & drop operation
								if (draggedItems?.Count > 0)
								{
									// Set the drag adorner and the cursor.
									SetDraggedVisualAdorner(itemsControl, draggedItems, mousePoint, _mouseDeltaPoint);
									var dragData = new DataObject("DraggedItemsControlItems", draggedItems);

									// Initialize the drag & drop operation
									DragDrop.DoDragDrop(itemsControl, dragData, DragDropEffects.Move);
								}
							}

							// Clean up after drag drop operation
							StopScroll();
							// _currentItemsControl may by now be another toolset's control that
							// the drag entered. The source's feedback handler is removed
							// separately below, because the detach only covers the current
							// control.
							ClearDraggedVisualAdorner(_currentItemsControl);
							ClearEdgeAdorner();
							DetachDragDropEvents(_currentItemsControl, true);
							itemsControl.PreviewGiveFeedback -= Drag_GiveFeedback;
						}
					}
				}
			}
		}

		#endregion

		#region "Drag Drop Methods"

		/// <summary>
		/// True when the pointer has moved further than the system minimum on either axis. Example:
		/// with a minimum of 4, a 5-unit horizontal move counts even with no vertical movement.
		/// </summary>
		private static bool IsSignificantMouseMove(Point initialPoint, Point currentPoint)
		{
			// Get the drag offset set in the optimal Windows settings
			return Math.Abs(initialPoint.X - currentPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
			       Math.Abs(initialPoint.Y - currentPoint.Y) > SystemParameters.MinimumVerticalDragDistance;
		}

		private static void AttachDragDropEvents(ItemsControl itemsControl, bool pDragFeedback)
		{
			if (itemsControl != null)
			{
				itemsControl.PreviewDragOver += OnDragOver;
				itemsControl.Drop += OnDrop;
				if (pDragFeedback)
					itemsControl.PreviewGiveFeedback += Drag_GiveFeedback;
			}
		}

		private static void DetachDragDropEvents(ItemsControl itemsControl, bool pDragFeedback)
		{
			if (itemsControl != null)
			{
				itemsControl.PreviewDragOver -= OnDragOver;
				itemsControl.Drop -= OnDrop;
				if (pDragFeedback)
					itemsControl.PreviewGiveFeedback -= Drag_GiveFeedback;
			}
		}

		private static List<FrameworkElement> GetDraggedItems(ItemsControl itemsControl, AToolSetModel toolSet)
		{
			var itemsControlItems = new List<FrameworkElement>();

			if (toolSet?.SelectedItems != null)
			{
				// order by toolset index instead of an arbitrarily selection
				// preventing rearrange a selected item
				foreach (var item in toolSet.SelectedItems.OrderBy(x => (x as AToolSetItemModel)?.Index ?? 0))
				{
					// Items with no generated container give null here and are skipped, so the
					// list can be shorter than the selection.
					FrameworkElement element = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
					var tile = element?.FindChild<NorraReletTile>();
					if (tile != null)
						itemsControlItems.Add(tile);
				}
			}

			return itemsControlItems;
		}

		/// <summary>
		/// The source toolset comes from the first dragged tile only. A drop on the same toolset
		/// reorders it in place; a drop on any other toolset copies the items into it.
		/// </summary>
		private static void OnDrop(object sender, DragEventArgs e)
		{
			if (sender is ItemsControl itemsControl)
			{
				try
				{
					var draggedItems = e.Data.GetData("DraggedItemsControlItems") as List<FrameworkElement>;
					if (draggedItems != null && draggedItems.Count > 0)
					{
						e.Handled = true;

						var draggedItem = draggedItems[0];

						// The item's DataContext
						var sourceItem = draggedItem.DataContext as AToolSetItemModel;
						if (sourceItem is not null)
						{
							var sourceToolSet = sourceItem.ToolSetModel;

							var sourceItemDataModels = GetSourceItems(draggedItems);

							// Get the target toolset of this dropping & its index to insert 
							var dropPoint = e.GetPosition(itemsControl);
							var targetToolSet = itemsControl.DataContext as AToolSetModel;

							// With no tile under or just above the drop point, items go to index
							// 0.
							var targetIndex = 0;
							var dropTargetItem = GetDropTargetItem(itemsControl, dropPoint, draggedItem);
							if (dropTargetItem != null)
								targetIndex = GetTargetIndex(targetToolSet, dropTargetItem, dropPoint, draggedItem, e, itemsControl);

							// Need to insert it.
							if (targetIndex >= 0)
							{
								if (sourceToolSet == targetToolSet)
								{
									MoveItems(sourceToolSet, sourceItemDataModels, targetIndex);
								}
								else // Copy the item
								{
									CopyItems(targetToolSet, sourceItemDataModels, targetIndex);
								}
							}
						}
					}
				}
				catch (Exception exception)
				{
					UtilitiesFactory.Worker.GetLogger().Err("ToolSetDrapDropBehavior::OnDrop", "Exception when dropping item", exception);
				}
			}
		}

		/// <summary>
		/// Keeps the order of draggedItems and leaves out elements whose DataContext is not a
		/// toolset item.
		/// </summary>
		private static List<AToolSetItemModel> GetSourceItems(List<FrameworkElement> draggedItems)
		{
			var itemsToDrop = new List<AToolSetItemModel>();
			foreach (var item in draggedItems)
			{
				if (item.DataContext is AToolSetItemModel itemModel)
					itemsToDrop.Add(itemModel);
			}

			return itemsToDrop;
		}

		// To find a fresh index to insert to correct the preview index
		// see https://stackoverflow.com/questions/8009017/asp-net-mvc-drag-drop-listview-to-reorder
		private static FrameworkElement GetDropTargetItem(ItemsControl itemsControl, Point dropPoint, FrameworkElement dragItem)
		{
			FrameworkElement dropTargetItem = GetItemAtPoint(itemsControl, dropPoint);
			if (dropTargetItem == null) // try to find upper row-item's again
			{
				// Retries a quarter of the dragged tile's height higher, to catch drops in the gap
				// below a row; a 40-high tile moves the probe up by 10.
				dropPoint.Y -= dragItem.ActualHeight / 4;
				dropTargetItem = GetItemAtPoint(itemsControl, dropPoint);
			}

			return dropTargetItem;
		}

		/// <summary>
		/// Starts from the target tile's index and adds one when the drop is past its horizontal
		/// middle in a wrap panel, or past its vertical middle otherwise, then clamps to 0..Count.
		/// Example: the right half of the tile at index 2 in a wrap panel gives 3. A tile not in
		/// this toolset gets -1 from IndexOf, which the clamp turns into 0.
		/// </summary>
		private static int GetTargetIndex(AToolSetModel toolSet, FrameworkElement dropTargetItem, Point dropPoint,
			FrameworkElement dragItem, DragEventArgs e, ItemsControl itemsControl)
		{
			var targetIndex = 0;

			if (dropTargetItem != null)
			{
				// Get the relative position of the drop in the drop target item
				var pointOnItem = e.GetPosition(dropTargetItem);

				// Get the index of the drop target item
				targetIndex = toolSet.ToolSetItems.IndexOf(dropTargetItem.DataContext as AToolSetItemModel);

				// Insert it at the correct position based on whether the drop is made to the left or right of the drop target item
				if (IsInWrapPanel(itemsControl, dropTargetItem))
				{
					if (pointOnItem.X > dropTargetItem.ActualWidth / 2)
					{
						targetIndex++;
					}
				}
				else
				{
					if (pointOnItem.Y > dropTargetItem.ActualHeight / 2)
					{
						targetIndex++;
					}
				}

				// Make sure drop target is within the collection
				targetIndex = Math.Min(Math.Max(targetIndex, 0), toolSet.ToolSetItems.Count);
			}
			else // if no target, start at the drag-item's index
			{
				if (dropPoint.Y < dragItem.ActualHeight)
				{
					// Empty space between items in first row
					targetIndex = 0;
				}
				else
				{
					// Empty space following last item (likely last row)
					targetIndex = toolSet.ToolSetItems.Count - 1;
				}
			}

			return targetIndex;
		}

		/// <summary>
		/// Moves each item in turn to targetIndex and advances the index after each move, so the
		/// group ends up contiguous and in order. Example: in A,B,C,D,E, moving A and B to 4 first
		/// moves A from 0 to 3 (B,C,D,A,E), then B from 0 to 3 (C,D,A,B,E).
		/// </summary>
		private static void MoveItems(AToolSetModel toolSet, List<AToolSetItemModel> sourceItems, int targetIndex)
		{
			// Dropping within the same collection
			foreach (var sourceItem in sourceItems)
			{
				var sourceIndex = toolSet.ToolSetItems.IndexOf(sourceItem);

				// Swap the items if they are not the same item
				// If a batch order (with continue) occurs, needed to adjust the target index 
				if (sourceIndex < targetIndex)
				{
					// Taking out an item that sits before the target shifts the later positions
					// down by one, so the target moves down with them.
					targetIndex--;
				}

				// An item that isn't found (-1), or that is already at the target, is not moved.
				if (sourceIndex >= 0 && sourceIndex != targetIndex)
				{
					toolSet.ToolSetItems.Move(sourceIndex, targetIndex);
					targetIndex++;
				}
			}
		}

		private static void CopyItems(AToolSetModel targetToolset, List<AToolSetItemModel> sourceItems, int targetIndex)
		{
			// Insertion into another toolset is delegated to the target toolset's manager view
			// model, with the same index and the source item models.
			targetToolset.ToolSetManager.DockTabToolChestViewModel.InsertIntoToolset(targetIndex, targetToolset, sourceItems);
		}

		/// <summary>
		/// Always reports Move and marks the event handled. It then updates the edge marker for the
		/// position and moves the drag ghost to the pointer.
		/// </summary>
		private static void OnDragOver(object sender, DragEventArgs e)
		{
			var itemsControl = sender as ItemsControl;
			if (itemsControl != null)
			{
				// Default to move cursor
				e.Effects = DragDropEffects.Move;
				e.Handled = true;

				// Update the drag adorner
				var dropPoint = e.GetPosition(itemsControl);
				var dragOverItem = GetItemAtPoint(itemsControl, dropPoint);

				if (dragOverItem == null)
				{
					HandleDragOverNoItem(itemsControl, e);
				}
				else
				{
					HandleDragOverItem(itemsControl, dragOverItem, e);
				}

				_dragAdorner?.SetDragPosition(e.GetPosition(itemsControl));
			}
		}

		/// <summary>
		/// Over empty space, marks the bottom edge of the last item's container when the pointer is
		/// below it; otherwise it removes the marker. Only containers that are Controls qualify.
		/// </summary>
		private static void HandleDragOverNoItem(ItemsControl itemsControl, DragEventArgs e)
		{
			var items = itemsControl?.ItemsSource?.Cast<object>()?.ToList();
			if (items != null)
			{
				var lastItem = items.LastOrDefault();
				if (itemsControl?.ItemContainerGenerator.ContainerFromItem(lastItem) is Control lastContainer)
				{
					var relativeY = e.GetPosition(lastContainer).Y;
					if (relativeY > lastContainer.ActualHeight)
					{
						// Dragged is beyond bottom edge.
						SetEdgeAdorner(lastContainer, ItemsControlItemDragEdgeAdorner.EdgeType.Bottom);
						return;
					}
				}

				ClearEdgeAdorner();
			}
		}

		private static void HandleDragOverItem(ItemsControl itemsControl, FrameworkElement dragOverItem, DragEventArgs e)
		{
			var isInWrapPanel = IsInWrapPanel(itemsControl, dragOverItem);
			var pointOnItem = e.GetPosition(dragOverItem);
			var edge = DetermineEdgeType(isInWrapPanel, pointOnItem, dragOverItem);

			// Update the edge adorner
			SetEdgeAdorner(dragOverItem, edge);
		}

		/// <summary>
		/// Wrap panels lay items out in rows, so the split is left and right; other panels split
		/// top and bottom. This matches the split in GetTargetIndex, so the marker agrees with
		/// where the drop lands. Example: a 100-wide tile in a wrap panel hovered at X=60 gets
		/// Right.
		/// </summary>
		private static ItemsControlItemDragEdgeAdorner.EdgeType DetermineEdgeType(bool isInWrapPanel, Point pointOnItem,
			FrameworkElement dragOverItem)
		{
			if (isInWrapPanel)
			{
				return (pointOnItem.X > dragOverItem.ActualWidth / 2)
					? ItemsControlItemDragEdgeAdorner.EdgeType.Right
					: ItemsControlItemDragEdgeAdorner.EdgeType.Left;
			}

			return (pointOnItem.Y > dragOverItem.ActualHeight / 2)
				? ItemsControlItemDragEdgeAdorner.EdgeType.Bottom
				: ItemsControlItemDragEdgeAdorner.EdgeType.Top;
		}

		// Gives feedback to the user as to the effects of the drop if released immediately.
		private static void Drag_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			var itemsControl = sender as ItemsControl;
			if (itemsControl != null)
			{
				// Runs repeatedly on the source control during the drag; the nearest ancestor
				// ScrollViewer is the one that auto-scrolls.
				var scrollViewer = itemsControl?.FindAncestor<ScrollViewer>();
				if (scrollViewer != null)
				{
					var mousePosition = MouseUtilities.GetMousePosition(scrollViewer);
					var direction = DetermineScrollDirection(scrollViewer, mousePosition);
					SetScrollSpeed(direction, scrollViewer);
				}
			}
		}

		/// <summary>
		/// Scrolls up when the pointer is within 60 units of the top and the viewer isn't already
		/// at the top. It scrolls down when the pointer is within 60 units of the bottom and more
		/// content remains. Example: Y=20 gives Up at 40 per tick; in a 300-high viewer, Y=280
		/// gives Down at 280-240=40.
		/// </summary>
		private static ScrollDirection DetermineScrollDirection(ScrollViewer scrollViewer, Point mousePosition)
		{
			if (mousePosition.Y < 60 && scrollViewer.VerticalOffset > 0)
			{
				_scrollSpeed = (int) (60 - mousePosition.Y);
				return ScrollDirection.Up;
			}

			if (mousePosition.Y > scrollViewer.ActualHeight - 60 && scrollViewer.ScrollableHeight > scrollViewer.VerticalOffset)
			{
				_scrollSpeed = (int) (mousePosition.Y - (scrollViewer.ActualHeight - 60));
				return ScrollDirection.Down;
			}

			return ScrollDirection.Stop;
		}

		/// <summary>
		/// A direction other than Stop starts a timer if none is running. Later calls only update
		/// the direction, speed and viewer, which the running timer reads on each tick.
		/// </summary>
		private static void SetScrollSpeed(ScrollDirection scroll, ScrollViewer scrollViewer)
		{
			_scrollDirection = scroll;

			if (_scrollDirection == ScrollDirection.Stop)
			{
				StopScroll();
			}
			else
			{
				_scrollViewer = scrollViewer;
				if (_scrollTimer == null)
				{
					_scrollTimer = new Timer {Interval = 100};
					_scrollTimer.Elapsed += ScrollTimer_Tick;
					_scrollTimer.Start();
				}
			}
		}

		/// <summary>
		/// Also runs after DoDragDrop returns and when the offset reaches either end of the scroll
		/// range.
		/// </summary>
		private static void StopScroll()
		{
			_scrollDirection = ScrollDirection.Stop;

			if (_scrollTimer != null)
			{
				_scrollTimer.Stop();
				_scrollTimer = null;
			}

			_scrollViewer = null;
		}

		private static void ScrollTimer_Tick(object sender, EventArgs e)
		{
			// Elapsed fires off the UI thread, so the scroll is marshalled to the viewer's
			// dispatcher. The null check is repeated inside because StopScroll may have cleared
			// the viewer before the queued action runs.
			_scrollViewer?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				if (_scrollViewer != null)
				{
					var verticalOffset = _scrollViewer.VerticalOffset;
					switch (_scrollDirection)
					{
						case ScrollDirection.Up:
							verticalOffset -= _scrollSpeed;
							break;
						case ScrollDirection.Down:
							verticalOffset += _scrollSpeed;
							break;
					}

					AdjustScrollOffset(verticalOffset);
				}
			}));
		}

		/// <summary>
		/// Offsets past either end snap to that end and stop the timer; offsets inside the range
		/// are applied directly.
		/// </summary>
		private static void AdjustScrollOffset(double offset)
		{
			if (offset < 0)
			{
				_scrollViewer.ScrollToTop();
				StopScroll();
			}
			else if (offset > _scrollViewer.ScrollableHeight)
			{
				_scrollViewer.ScrollToBottom();
				StopScroll();
			}
			else
			{
				_scrollViewer.ScrollToVerticalOffset(offset);
			}
		}

		/// <summary>
		/// Removes every adorner on the tracked element, not only edge markers.
		/// </summary>
		private static void ClearEdgeAdorner()
		{
			if (_adornedItem != null)
			{
				var adornerLayer = AdornerLayer.GetAdornerLayer(_adornedItem);
				if (adornerLayer != null)
				{
					var adorners = adornerLayer.GetAdorners(_adornedItem);
					if (adorners != null)
					{
						foreach (var adorner in adorners)
						{
							adornerLayer.Remove(adorner);
						}
					}
				}
			}
		}

		/// <summary>
		/// For the same element with an existing marker, only the edge is updated, which avoids
		/// re-creating the marker on every drag-over event. Otherwise the old marker is removed and
		/// a new one is added.
		/// </summary>
		private static void SetEdgeAdorner(FrameworkElement itemToAdorn, ItemsControlItemDragEdgeAdorner.EdgeType edge)
		{
			if (_adornedItem != null && _adornedItem == itemToAdorn)
			{
				var existingDragEdgeAdorner =
					GetExistingDragEdgeAdorner(AdornerLayer.GetAdornerLayer(_adornedItem));
				if (existingDragEdgeAdorner != null)
				{
					UpdateDragEdgeAdorner(existingDragEdgeAdorner, edge);
					return;
				}
			}

			ClearEdgeAdorner();
			AddNewEdgeAdorner(itemToAdorn, edge);
		}

		/// <summary>
		/// Returns the first edge marker on _adornedItem, or null when the layer or its adorners
		/// are missing.
		/// </summary>
		private static ItemsControlItemDragEdgeAdorner GetExistingDragEdgeAdorner(AdornerLayer adornerLayer)
		{
			if (adornerLayer != null)
			{
				var adorners = adornerLayer.GetAdorners(_adornedItem);
				if (adorners != null)
				{
					foreach (var adorner in adorners)
					{
						if (adorner is ItemsControlItemDragEdgeAdorner dragEdgeAdorner)
						{
							return dragEdgeAdorner;
						}
					}
				}
			}

			return null;
		}

		private static void UpdateDragEdgeAdorner(ItemsControlItemDragEdgeAdorner dragEdgeAdorner,
			ItemsControlItemDragEdgeAdorner.EdgeType edge)
		{
			// Redraws only when the edge actually changes.
			if (dragEdgeAdorner.Edge != edge)
			{
				dragEdgeAdorner.Edge = edge;
				dragEdgeAdorner.InvalidateVisual();
			}
		}

		private static void AddNewEdgeAdorner(FrameworkElement itemToAdorn, ItemsControlItemDragEdgeAdorner.EdgeType edge)
		{
			// Inside a tree view, the enclosing TreeViewItem is adorned instead of the tile, so
			// the line follows the TreeViewItem's bounds.
			var derivedContainer = itemToAdorn.FindAncestor<TreeViewItem>();
			if (derivedContainer != null)
				itemToAdorn = derivedContainer;

			var adornerLayer = AdornerLayer.GetAdornerLayer(itemToAdorn);
			if (adornerLayer != null)
			{
				adornerLayer.Add(new ItemsControlItemDragEdgeAdorner(itemToAdorn, edge));
				// Tracking changes only when an adorner layer exists; without one nothing is drawn
				// and the previous element stays tracked.
				_adornedItem = itemToAdorn;
			}
		}

		// Given a Point (pt) relative to the ItemsControl (the mouse position),
		// this method returns the item over which the Point lies,
		// or null if there is no item over the Point.
		internal static NorraReletTile GetItemAtPoint(ItemsControl itemsControl, Point pt)
		{
			if (itemsControl == null) return null;

			var toolS = typeof(NorraReletTile);
			// Probes leftward from the point in 10-unit steps until a tile is hit or X reaches 0,
			// so a point in the gap to the right of a tile still resolves to that tile. Example:
			// X=35 probes 35, 25, 15 and 5.
			for (var x = pt.X; x > 0; x -= 10)
			{
				// Translate the Point to be relative to the ItemsControl.
				var hitTestResults = VisualTreeHelper.HitTest(itemsControl, new Point(x, pt.Y));

				// Get element which was hit.
				var visualHit = hitTestResults?.VisualHit;
				if (visualHit != null)
				{
					var itemContainer = FindAncestorOfType<NorraReletTile>(visualHit, toolS);
					if (itemContainer != null)
						return itemContainer;
				}
			}

			return null;
		}

		/// <summary>
		/// Adds the drag ghost, with the grab offset, to the control's adorner layer at the
		/// pointer. The control becomes the current drag target even when it has no adorner layer.
		/// </summary>
		private static void SetDraggedVisualAdorner(ItemsControl itemsControl, List<FrameworkElement> items, Point mousePoint,
			Point mouseOffset)
		{
			// Set the visual clue shown when this ItemsControl is not the drag source.
			var itemsControlDragAdorner = new ItemsControlDragAdorner(itemsControl, items, mouseOffset);
			itemsControlDragAdorner.SetDragPosition(mousePoint);

			var adornerLayer = AdornerLayer.GetAdornerLayer(itemsControl);
			if (adornerLayer != null)
			{
				adornerLayer.Add(itemsControlDragAdorner);
				_dragAdorner = itemsControlDragAdorner;
			}

			// this is only for universal drop with other toolset with the same control-type, don't clear adorner if the drop is in same control
			_currentItemsControl = itemsControl;
		}

		/// <summary>
		/// Removes only ItemsControlDragAdorner instances, leaving edge markers, and forgets
		/// _dragAdorner whenever a control is passed.
		/// </summary>
		private static void ClearDraggedVisualAdorner(ItemsControl itemsControl)
		{
			if (itemsControl != null)
			{
				var adornerLayer = AdornerLayer.GetAdornerLayer(itemsControl);
				if (adornerLayer != null)
				{
					var adorners = adornerLayer.GetAdorners(itemsControl);
					if (adorners != null)
					{
						// Remove all ItemsControlDragAdorner from AdornerLayer.
						foreach (var adorner in adorners)
						{
							if (adorner is ItemsControlDragAdorner)
							{
								adornerLayer.Remove(adorner);
							}
						}
					}
				}

				_dragAdorner = null;
			}
		}

		private static NorraReletTile FindAncestorOfType<T>(DependencyObject obj, Type targetType) where T : class
		{
			// Matches on the exact runtime type, so subclasses of targetType are walked past; the
			// result is null once the walk passes the root.
			while (obj != null && obj.GetType() != targetType)
				obj = VisualTreeHelper.GetParent(obj);

			// convert TreeViewItem into NorraReletTile
			if (obj is TreeViewItem treeViewItem)
				obj = treeViewItem.FindChild<NorraReletTile>();

			return obj as NorraReletTile;
		}

		/// <summary>
		/// Walks up the visual tree from the item to the ItemsControl and returns true if a
		/// WrapPanel or VirtualizingWrapPanel lies between them. The walk also ends at the first
		/// parent that isn't a FrameworkElement.
		/// </summary>
		internal static bool IsInWrapPanel(ItemsControl itemsControl, FrameworkElement pItem)
		{
			if (itemsControl != null && pItem != null)
			{
				var item = pItem;
				while (item != null && item != itemsControl)
				{
					if (item is WrapPanel || item is VirtualizingWrapPanel)
						return true;

					item = VisualTreeHelper.GetParent(item) as FrameworkElement;
				}
			}

			return false;
		}

		#endregion

		private enum ScrollDirection
		{
			Up,
			Down,
			Stop
		}
	}
}
