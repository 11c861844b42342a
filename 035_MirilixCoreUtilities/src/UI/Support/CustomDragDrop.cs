using System;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Support
{
    /// <summary>
    /// Implements custom drag-and-drop features
    /// </summary>
    public class CustomDragDrop
    {
        private bool _firedLeave;
        private bool _currentlyDragging;
        private DataObject _dataObject;
        private DragDropEffects _effect;
        private UserControl _targetControl;

        /// <summary>
        /// Usercontrol this DragDrop is tied to
        /// </summary>
        public UserControl TargetControl
        {
            get { return _targetControl; }
            // Handlers are moved from the old control to the new one, so a control never receives
            // events twice; null just detaches.
            set
            {
                if (_targetControl != null)
                    UnbindEvents();

                _targetControl = value;

                if (_targetControl != null)
                    BindEvents();
            }
        }

        public event DragEventHandler DragEnter;
        public event DragEventHandler DragOver;
        public event DragEventHandler DragDrop;
        public event EventHandler DragLeave;

        public CustomDragDrop(UserControl pUserControl)
        {
            TargetControl = pUserControl;
        }

        /// <summary>
        /// Binds the mouse events that trigger everything
        /// </summary>
        private void BindEvents()
        {
            TargetControl.MouseUp += TargetControlOnMouseUp;
            TargetControl.MouseMove += TargetControlOnMouseMove;
        }

        /// <summary>
        /// Unbinds events on target control. Because we don't want this firing off while they've moved off of it.
        /// </summary>
        private void UnbindEvents()
        {
            TargetControl.MouseUp -= TargetControlOnMouseUp;
            TargetControl.MouseMove -= TargetControlOnMouseMove;
        }

        /// <summary>
        /// This executes the drag/drop action.
        /// Note that this will be paused while processing events, so mouse-up on target results in a pause here.
        /// </summary>
        /// <param name="pData">Data to transport</param>
        /// <param name="pDragEffects">Effects to apply on move</param>
        public void DoDragDrop(object pData, DragDropEffects pDragEffects)
        {
            _currentlyDragging = true;
            _firedLeave = false;
            // Every event in one drag shares this data object and effect; calling this again
            // starts a new drag.
            _dataObject = new DataObject(pData);
            _effect = pDragEffects;

            // DragEnter event should fire first, since we can't depend on the mouse movement events. Also grants an opportunity to cancel before we get to moving it.
            OnDragEnter(new DragEventArgs(_dataObject, 1, Control.MousePosition.X, Control.MousePosition.Y,
                                          DragDropEffects.All, _effect));
        }

        /// <summary>
        /// Mouse-up on target control, implies DragDrop
        /// </summary>
        private void TargetControlOnMouseUp(object pSender, MouseEventArgs pMouseEventArgs)
        {
            if (_currentlyDragging)
            {
                // The flag is cleared before the drop is raised, so a handler that starts a new
                // drag is not undone afterwards.
                _currentlyDragging = false;
                OnDragDrop(new DragEventArgs(_dataObject, 1, Control.MousePosition.X, Control.MousePosition.Y, DragDropEffects.All,
                                             _effect));
            }
        }

        /// <summary>
        /// Mouse-move, tracks the drag entering, moving over and leaving the target control
        /// </summary>
        private void TargetControlOnMouseMove(object pSender, MouseEventArgs pMouseEventArgs)
        {
            if (_currentlyDragging)
            {
                // ClientRectangle is in client coordinates, the same as the mouse arguments.
                if (TargetControl.ClientRectangle.Contains(pMouseEventArgs.X, pMouseEventArgs.Y))
                {
                    // We're somewhere we can drop the item, check if we need to fire the DragEnter event
                    if (_firedLeave)
                    {
                        OnDragEnter(new DragEventArgs(_dataObject, 1, Control.MousePosition.X, Control.MousePosition.Y,
                                                      DragDropEffects.All, _effect));

                        _firedLeave = false;
                    }

                    OnDragOver(new DragEventArgs(_dataObject, 1, Control.MousePosition.X, Control.MousePosition.Y,
                                                 DragDropEffects.All, _effect));
                }
                else
                {
                    // They aren't somewhere we can drop the item, so fire the DragLeave event
                    if (!_firedLeave)
                    {
                        OnDragLeave(EventArgs.Empty);
                        _firedLeave = true;
                    }
                }
            }
        }

        protected virtual void OnDragEnter(DragEventArgs pEventArgs)
        {
            if (DragEnter != null)
            {
                DragEnter(this, pEventArgs);
            }
        }

        protected virtual void OnDragOver(DragEventArgs pEventArgs)
        {
            if (DragOver != null)
            {
                DragOver(this, pEventArgs);
            }
        }

        protected virtual void OnDragDrop(DragEventArgs pEventArgs)
        {
            if (DragDrop != null)
            {
                DragDrop(this, pEventArgs);
            }
        }

        protected virtual void OnDragLeave(EventArgs pEventArgs)
        {
            if (DragLeave != null)
            {
                DragLeave(this, pEventArgs);
            }
        }
    }
}
