/*
 * Keeps ActiveToolbar in step with what the user is working on: the active presentation context,
 * its selected annotations and the current interaction. The constructor subscribes to change
 * events on the context model, the interaction manager, the annotation settings and, when
 * available, the annotation type dispatcher, and each handler asks the factory for a fresh
 * toolbar. While one of the keys in _interactionsWithToolbars is current, the toolbar built for
 * that interaction stays, and selection and context changes do not replace it. Assigning
 * ActiveToolbar disables and disposes the toolbar it replaces.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar
{
	public class DynamicPropertiesToolbarViewModel : WeakPropertyChangedNotifier
	{
		private readonly IRevuContextModel _revuContext;
		private readonly IInteractionManager _interactionManager;
		private readonly IDynamicPropertiesToolbarFactory _toolbarFactory;
		private IPresentationContextModel _activeContext;
		private IInteraction _activeInteraction;
		private IDynamicPropertiesToolbar _activeToolbar;
		/// <summary>
		/// Keys of the interactions that own the toolbar while they are current; see
		/// DoesInteractionHaveToolbar.
		/// </summary>
		private readonly string[] _interactionsWithToolbars;

		public DynamicPropertiesToolbarViewModel(
			IRevuContextModel revuContext,
			IInteractionManager interactionManager,
			IDynamicPropertiesToolbarFactory toolbarFactory,
			IAnnotationSettings annotationSettings)
		{
			_revuContext = revuContext;
			_interactionManager = interactionManager;
			_toolbarFactory = toolbarFactory;
			_interactionsWithToolbars = new[]
			{
				InteractionKeys.MeasurePolygonCutout,
				InteractionKeys.MeasureEllipseCutout,
				InteractionKeys.EraseInk
			};
			// Runs while _activeInteraction is still null, so the first toolbar is always built
			// from the active object, even if one of the listed interactions is already current.
			UpdateActiveContext(_revuContext.ActivePresentationContextModel);

			_revuContext.PropertyChanged += (sender, args) =>
			{
				if (Equals(args.PropertyName, "ActivePresentationContextModel"))
				{
					UpdateActiveContext(_revuContext.ActivePresentationContextModel);
				}
			};
			_interactionManager.PropertyChanged += (sender, args) =>
			{
				if (Equals(args.PropertyName, "CurrentInteraction"))
				{
					UpdateActiveInteraction(_interactionManager.CurrentInteraction);
				}
			};
			// The dispatcher is subscribed only if Documents and DocumentModelServices exist when
			// the view model is constructed.
			if (_revuContext?.Documents?.DocumentModelServices != null)
			{
				_revuContext.Documents.DocumentModelServices.EventDispatcher.OnAnnotationTypeChanged += annotationModel =>
				{
					if (!DoesInteractionHaveToolbar(_activeInteraction))
					{
						ReloadToolbar();
					}
				};
			}
			_activeInteraction = _interactionManager.CurrentInteraction;

			// Passing the same context removes and re-adds the same handlers, so they are not
			// attached twice, and then rebuilds the toolbar.
			annotationSettings.PropertyChanged += (sender, args) =>
				UpdateActiveContext(_activeContext);
		}

		public IDynamicPropertiesToolbar ActiveToolbar
		{
			get => _activeToolbar;
			// Uses reference equality: if the factory returns the same instance, nothing is
			// disabled or disposed and no change is raised. A null old toolbar fails both type
			// checks and is skipped.
			private set
			{
				if (!ReferenceEquals(_activeToolbar, value))
				{
					DisableToolbar(_activeToolbar);
					DisposeToolbar(_activeToolbar);

					_activeToolbar = value;
					RaisePropertyChanged(nameof(ActiveToolbar));
				}
			}
		}

		private void DisableToolbar(IDynamicPropertiesToolbar pToolbar)
		{
			// Only the multi-select toolbar is disabled before it is disposed.
			if (pToolbar is MultiSelectAnnotationDynamicPropertiesToolbar multiLayerToolbar)
				multiLayerToolbar.Disable();
		}

		private void DisposeToolbar(IDynamicPropertiesToolbar pToolbar)
		{
			if (pToolbar is IDisposable disposableToolbar)
				disposableToolbar.Dispose();
		}

		private void UpdateActiveContext(IPresentationContextModel newActiveDocumentContext)
		{
			// Detaches from the outgoing document context so it can no longer trigger rebuilds.
			// Contexts that are not document contexts were never subscribed.
			if (_activeContext != null && _activeContext is IDocumentContextModel context)
			{
				context.ActiveAnnotations.AnnotationsWithGroups.CollectionChanged -= ActiveAnnotationsOnCollectionChanged;
				context.PropertyChanged -= ActiveDocumentOnPropertyChanged;
			}

			_activeContext = newActiveDocumentContext;

			if (_activeContext != null && _activeContext is IDocumentContextModel newContext)
			{
				newContext.ActiveAnnotations.AnnotationsWithGroups.CollectionChanged += ActiveAnnotationsOnCollectionChanged;
				newContext.PropertyChanged += ActiveDocumentOnPropertyChanged;
			}
			// Even when the context is unchanged, the toolbar is rebuilt unless a listed
			// interaction owns it.
			if (!DoesInteractionHaveToolbar(_activeInteraction))
			{
				ActiveToolbar = _toolbarFactory.Create(FindActiveObject());
			}
		}

		/// <summary>
		/// Traced cases: EraseInk to MeasurePolygonCutout builds that interaction's toolbar.
		/// EraseInk to an unlisted key rebuilds from the active object. Between two unlisted keys,
		/// nothing changes.
		/// </summary>
		private void UpdateActiveInteraction(IInteraction interaction)
		{
			var hadToolbar = DoesInteractionHaveToolbar(_activeInteraction);
			_activeInteraction = interaction;

			if (DoesInteractionHaveToolbar(interaction))
			{
				ActiveToolbar = _toolbarFactory.Create(_activeInteraction);
			}
			else if (hadToolbar)
			{
				ActiveToolbar = _toolbarFactory.Create(FindActiveObject());
			}
		}

		private bool DoesInteractionHaveToolbar(IInteraction interaction)
		{
			// A null interaction counts as having no toolbar of its own.
			return interaction != null &&
				   _interactionsWithToolbars.Contains(interaction.Key);
		}

		private void ActiveDocumentOnPropertyChanged(object o, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (!DoesInteractionHaveToolbar(_activeInteraction))
			{
				// Only these three property names trigger a rebuild. All others are ignored.
				switch (propertyChangedEventArgs.PropertyName)
				{
					case "ActiveAnnotations":
					case "PrimaryActiveAnnotation":
					case "DocumentModel":
						ActiveToolbar = _toolbarFactory.Create(FindActiveObject());
						break;
				}
			}
		}

		private void ActiveAnnotationsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			if (!DoesInteractionHaveToolbar(_activeInteraction))
			{
				// Move, which only reorders items, does not trigger a rebuild.
				switch (notifyCollectionChangedEventArgs.Action)
				{
					case NotifyCollectionChangedAction.Add:
					case NotifyCollectionChangedAction.Remove:
					case NotifyCollectionChangedAction.Replace:
					case NotifyCollectionChangedAction.Reset:
						ActiveToolbar = _toolbarFactory.Create(FindActiveObject());
						break;
				}
			}
		}

		private object FindActiveObject()
		{
			// For a non-document context, the context itself, which may be null, goes to the
			// factory.
			object activeObject = _activeContext;

			if (_activeContext is IDocumentContextModel documentContext)
			{
				// While calibrating, the document toolbar is shown even with markups selected.
				// A missing CurrentInteraction counts as not calibrating.
				if (documentContext.ActiveAnnotations.Count > 0
					&& 
					!"Calibrate".Equals(_interactionManager.CurrentInteraction?.Key))
					activeObject = documentContext.ActiveAnnotations.AnnotationsWithGroups;
			}
			return activeObject;
		}

		/// <summary>
		/// Unlike the event handlers, this does not check the current interaction, so it also
		/// replaces a toolbar built for a listed interaction.
		/// </summary>
		public void ReloadToolbar()
		{
			ActiveToolbar = _toolbarFactory.Create(FindActiveObject());
		}
	}
}
