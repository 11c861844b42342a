/*
 * Base behaviour for a RadialController function, holding the state that all wheel functions
 * share: whether the device is on screen, its last contact position and bounds, and whether the
 * app holds control of the controller. The screen-contact and control events keep that state
 * current, and the button, rotation, paint and exit hooks do nothing here, so subclasses override
 * only what they need. The containing form is looked up once, at construction.
 */
using System.Windows.Forms;

using Windows.Foundation;
using Windows.UI.Input;

using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.Windows.Wheel
{
	public class AWheelFunction
	{
		public virtual bool SyncAllowed { get { return true; } }

		protected const double HIGH_RES = 2.0;


		protected DockTab _activeTab;
        protected double _defaultResolution;
        /// <summary>
        /// _hasControl starts true, so a function created before any ControlAcquired event treats
        /// control as already held.
        /// </summary>
        protected bool _onScreen, _hasControl = true;
        protected BBPointF _screenPos;
        protected BBRectangleF _screenBounds;
        protected Form _form;

		/// <summary>
		/// Stores the initial contact state passed in by the creator, and resolves _form as the
		/// Windows Forms form that contains the application's parent window.
		/// </summary>
		protected AWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution)
        {
            _onScreen = onScreen;
			_screenPos = screenPos;
			_screenBounds = screenBounds;
            _form = ((Control)Redline.Core.ParentWindow).FindForm();
			_defaultResolution = defaultResolution;
		}

        // Called To Refresh the View of the Wheel after syncing.
        public virtual void RefreshDisplay() { }

        public virtual void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args) { }
        public virtual void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args) { }
        /// <summary>
        /// Windows.Foundation reports contact data as doubles, and it is narrowed here to the
        /// float-based BB types, so tiny precision loss is possible on large coordinates.
        /// </summary>
        public virtual void ScreenContactStarted(RadialController sender, RadialControllerScreenContactStartedEventArgs args, System.Drawing.Point screenPoint)
        {
            _onScreen = true;
            _screenPos = new BBPointF((float)args.Contact.Position.X, (float)args.Contact.Position.Y);
            var rect = args.Contact.Bounds;
            _screenBounds = new BBRectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }
        /// <summary>
        /// Only position and bounds are refreshed; _onScreen is left as set by ScreenContactStarted
        /// or ControlAcquired.
        /// </summary>
        public virtual void ScreenContactContinued(RadialController sender, RadialControllerScreenContactContinuedEventArgs args)
        {
            _screenPos = new BBPointF((float)args.Contact.Position.X, (float)args.Contact.Position.Y);
            var rect = args.Contact.Bounds;
            _screenBounds = new BBRectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }
        /// <summary>
        /// Position and bounds keep their last values after contact ends, so readers must check
        /// _onScreen before trusting them.
        /// </summary>
        public virtual void ScreenContactEnded(RadialController sender, object args)
        {
            _onScreen = false;
        }

        public virtual void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics) { }

        public virtual void Exit() { }

        /// <summary>
        /// args.Contact is null when control is acquired without the device on the screen, and then
        /// _onScreen and the stored position are left unchanged.
        /// </summary>
        public virtual void ControlAcquired(RadialController sender, RadialControllerControlAcquiredEventArgs args)
        {
            _hasControl = true;
            if(args.Contact != null)
            {
                _onScreen = true;
                _screenPos = new BBPointF((float)args.Contact.Position.X, (float)args.Contact.Position.Y);
                var rect = args.Contact.Bounds;
                _screenBounds = new BBRectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
            }
        }

        /// <summary>
        /// Losing control clears both flags together, because a function without control cannot be
        /// receiving on-screen contact.
        /// </summary>
        public virtual void ControlLost(RadialController sender, object args)
        {
            _onScreen = false;
            _hasControl = false;
        }
    }
}
