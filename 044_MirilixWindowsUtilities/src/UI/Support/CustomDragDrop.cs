/*
 * Imitates drag and drop inside one UserControl using that control's own mouse events instead of a
 * system drag. DoDragDrop starts a drag and raises DragEnter at once. Each MouseMove during the
 * drag then raises DragOver inside the client area, or a single DragLeave on leaving it, with
 * DragEnter raised again on return. The next MouseUp raises DragDrop and ends the drag. Every
 * event arg carries the same DataObject and effect, with the pointer's screen position.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI.Support
{
    public class CustomDragDrop
    {
        /// <summary>
        /// Switching to another control unbinds the old one first. UnbindEvents runs before the
        /// field changes, so it removes the handlers from the old control. Null is allowed and
        /// leaves nothing bound.
        /// </summary>
        public UserControl TargetControl
        {
            get { return _targetControl; }
            set
            {
                if (_targetControl != null)
                {
                    UnbindEvents();
                }

                _targetControl = value;

                if (_targetControl != null)
                {
                    BindEvents();
                }
            }
        }

        /// <summary>
        /// _firedLeave marks that DragLeave was raised and not yet followed by DragEnter, so each
        /// exit and each re-entry is reported once.
        /// </summary>
        private bool _firedLeave;
        private bool _currentlyDragging;
        private DataObject _dataObject;
        private DragDropEffects _effect;
        private UserControl _targetControl;

        public event DragEventHandler DragEnter;
        public event DragEventHandler DragOver;
        public event DragEventHandler DragDrop;
        public event System.EventHandler DragLeave;

        public CustomDragDrop(UserControl pUserControl)
        {
            TargetControl = pUserControl;
        }

        private void BindEvents()
        {
            TargetControl.MouseUp += TargetControlOnMouseUp;
            TargetControl.MouseMove += TargetControlOnMouseMove;
        }

        private void UnbindEvents()
        {
            TargetControl.MouseUp -= TargetControlOnMouseUp;
            TargetControl.MouseMove -= TargetControlOnMouseMove;
        }

        /// <summary>
        /// Returns at once without waiting for the drop; the data is wrapped in a new DataObject,
        /// with key state 1 and allowed effects All.
        /// </summary>
        public void DoDragDrop(object pData, DragDropEffects pDragEffects)
        {
            _currentlyDragging = true;
            _firedLeave = false;
            _dataObject = new DataObject(pData);
            _effect = pDragEffects;

            OnDragEnter(new DragEventArgs(_dataObject, 1, Control.MousePosition.X, Control.MousePosition.Y, DragDropEffects.All, _effect));
        }

        private void TargetControlOnMouseUp(object pSender, MouseEventArgs pMouseEventArgs)
        {
            // DragDrop is raised wherever the pointer is on release, inside or outside the
            // control.
            if (_currentlyDragging)
            {
                _currentlyDragging = false;

                OnDragDrop(new DragEventArgs(_dataObject, 1, Control.MousePosition.X, Control.MousePosition.Y, DragDropEffects.All, _effect));
            }
        }

        private void TargetControlOnMouseMove(object pSender, MouseEventArgs pMouseEventArgs)
        {
            if (_currentlyDragging)
            {
                // ClientRectangle is in client coordinates, matching the mouse event's X and Y.
                if (TargetControl.ClientRectangle.Contains(pMouseEventArgs.X, pMouseEventArgs.Y))
                {
                    if (_firedLeave)
                    {
                        OnDragEnter(new DragEventArgs(_dataObject, 1, Control.MousePosition.X, Control.MousePosition.Y, DragDropEffects.All, _effect));
                        _firedLeave = false;
                    }

                    OnDragOver(new DragEventArgs(_dataObject, 1, Control.MousePosition.X, Control.MousePosition.Y, DragDropEffects.All, _effect));
                }
                else
                {
                    if (!_firedLeave)
                    {
                        OnDragLeave(System.EventArgs.Empty);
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

        protected virtual void OnDragLeave(System.EventArgs pEventArgs)
        {
            if (DragLeave != null)
            {
                DragLeave(this, pEventArgs);
            }
        }
    }
}
