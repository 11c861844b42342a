/*
 * Imitates drag-and-drop within one UserControl using plain mouse events rather than the system
 * drag loop. DoDragDrop stores the data and effect and raises DragEnter. While dragging, each
 * mouse move raises DragOver inside the client area, a single DragLeave on leaving it and
 * DragEnter again on coming back. The next mouse-up ends the drag and raises DragDrop. Every event
 * carries the stored data and effect, screen coordinates from Control.MousePosition, and this
 * object as sender.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Support
{
    public class CustomDragDrop
    {
        #region Fields

        /// <summary>
        /// True from a DragLeave until the pointer comes back inside, so DragLeave fires once per
        /// exit and DragEnter once per re-entry.
        /// </summary>
        private bool _firedLeave;
        /// <summary>
        /// Set by DoDragDrop and cleared by the next mouse-up. Both mouse handlers ignore events
        /// while it is false.
        /// </summary>
        private bool _currentlyDragging;
        private DataObject _dataObject;
        private DragDropEffects _effect;
        private UserControl _targetControl;

        #endregion

        #region Properties

        /// <summary>
        /// Assigning a new control first unbinds the handlers from the old one, so the old control
        /// no longer drives the drag. Assigning null leaves nothing bound.
        /// </summary>
        public UserControl TargetControl
        {
            get
            {
                return this._targetControl;
            }
            set
            {
                if (this._targetControl != null)
                {
                    // Must run before the field changes, because UnbindEvents reads TargetControl
                    // to find the control to detach from.
                    UnbindEvents();
                }

                this._targetControl = value;

                if (this._targetControl != null)
                {
                    BindEvents();
                }
            }
        }

        #endregion

        #region EventHandlers

        public event DragEventHandler DragEnter;
        public event DragEventHandler DragOver;
        public event DragEventHandler DragDrop;
        public event EventHandler DragLeave;

        #endregion

        #region Constructors

        public CustomDragDrop(UserControl pUserControl)
        {
            TargetControl = pUserControl;
        }

        #endregion

        #region Methods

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
        /// Only starts tracking and raises the first DragEnter. The drop itself comes from the
        /// target control's next MouseUp.
        /// </summary>
        public void DoDragDrop(object pData, DragDropEffects pDragEffects)
        {
            this._currentlyDragging = true;
            this._firedLeave = false;
            this._dataObject = new DataObject(pData);
            this._effect = pDragEffects;

            OnDragEnter(new DragEventArgs(
                data: this._dataObject,
                keyState: 1,
                x: Control.MousePosition.X,
                y: Control.MousePosition.Y,
                allowedEffect: DragDropEffects.Scroll | DragDropEffects.Move | DragDropEffects.Copy,
                effect: this._effect));
        }

        private void TargetControlOnMouseUp(object pSender, MouseEventArgs pMouseEventArgs)
        {
            if (!_currentlyDragging)
                return;

            // Cleared before raising DragDrop, so a handler that calls DoDragDrop starts a drag
            // that this method does not end.
            this._currentlyDragging = false;

            // Raised wherever the pointer is, even after a DragLeave, and _firedLeave is left as
            // it was.
            OnDragDrop(new DragEventArgs(
                data: this._dataObject,
                keyState: 1,
                x: Control.MousePosition.X,
                y: Control.MousePosition.Y,
                allowedEffect: DragDropEffects.Scroll | DragDropEffects.Move | DragDropEffects.Copy,
                effect: this._effect));
        }

        private void TargetControlOnMouseMove(object pSender, MouseEventArgs pMouseEventArgs)
        {
            if (!this._currentlyDragging)
                return;

            // ClientRectangle is in client coordinates, which matches the mouse event's X and Y.
            if (TargetControl.ClientRectangle.Contains(pMouseEventArgs.X, pMouseEventArgs.Y))
            {
                // Reached only after a leave, so the DragEnter raised by DoDragDrop is not
                // repeated while the pointer stays inside.
                if (this._firedLeave)
                {
                    //this is a fire on entering the rectangle
                    OnDragEnter(new DragEventArgs(
                        data: this._dataObject,
                        keyState: 1,
                        x: Control.MousePosition.X,
                        y: Control.MousePosition.Y,
                        allowedEffect: DragDropEffects.Scroll | DragDropEffects.Move | DragDropEffects.Copy,
                        effect: this._effect));

                    this._firedLeave = false;
                }

                OnDragOver(new DragEventArgs(
                    data: this._dataObject,
                    keyState: 1,
                    x: Control.MousePosition.X,
                    y: Control.MousePosition.Y,
                    allowedEffect: DragDropEffects.Scroll | DragDropEffects.Move | DragDropEffects.Copy,
                    effect: this._effect));

                return;
            }

            // Example: the pointer exits, DragLeave fires and the flag is set. Further moves
            // outside raise nothing until the pointer comes back in.
            if (!this._firedLeave)
            {
                //this is a fire on leaving the rectangle
                OnDragLeave(EventArgs.Empty);
                this._firedLeave = true;
            }
        }

        /// <summary>
        /// Each On* method raises its event only when handlers are attached, and subclasses can
        /// override these methods to intercept the event.
        /// </summary>
        protected virtual void OnDragEnter(DragEventArgs pEventArgs)
        {
            if (DragEnter != null)
                DragEnter(this, pEventArgs);
        }

        protected virtual void OnDragOver(DragEventArgs pEventArgs)
        {
            if (DragOver != null)
                DragOver(this, pEventArgs);
        }

        protected virtual void OnDragDrop(DragEventArgs pEventArgs)
        {
            if (DragDrop != null)
                DragDrop(this, pEventArgs);
        }

        protected virtual void OnDragLeave(EventArgs pEventArgs)
        {
            if (DragLeave != null)
                DragLeave(this, pEventArgs);
        }

        #endregion
    }
}
