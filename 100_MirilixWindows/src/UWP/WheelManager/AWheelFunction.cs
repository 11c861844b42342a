/*
 * Base for radial controller behaviours. It keeps the active dock tab, the default rotation
 * resolution, the owning form, and whether the dial is on screen, where it is, and whether it has
 * control. The screen-contact and control events keep that state current and convert the contact's
 * double position and bounds to float. The button, rotation, paint, refresh and exit hooks do
 * nothing here and are for subclasses to override, and subclasses set the controller's options in
 * their own constructors.
 */
using System.Drawing;
using System.Windows.Forms;
using global::Windows.UI.Input;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.Dock;
using Mirilix.Core.Graphics;
using Mirilix.Windows.View;

namespace Mirilix.Windows.UWP.WheelManager
{
    public class AWheelFunction
    {
        protected const double HIGH_RES = 2;

        protected DockTab _activeTab;
        protected double _defaultResolution;
        protected bool _onScreen;
        /// <summary>
        /// Starts true, so a new function assumes it has control until ControlLost clears the flag;
        /// ControlAcquired sets it back.
        /// </summary>
        protected bool _hasControl = true;
        protected BBPointF _screenPos;
        protected BBRectangleF _screenBounds;
        protected Form _form;

        /// <summary>
        /// Virtual so a subclass can return false; the base allows syncing in every case.
        /// </summary>
        public virtual bool SyncAllowed
        {
            get { return true; }
        }

        protected AWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds, double defaultResolution)
        {
            _onScreen = onScreen;
            _screenPos = screenPos;
            _screenBounds = screenBounds;
            // The form is looked up once here from the application's main control, so it is the
            // form that control belonged to at construction time.
            _form = Revu.Application.RevuControl.FindForm();
            _defaultResolution = defaultResolution;
        }

        public virtual void RefreshDisplay()
        {

        }

        public virtual void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {

        }

        public virtual void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {

        }

        /// <summary>
        /// Marks the dial as on screen and stores the contact position and bounds, each cast from
        /// double to float.
        /// </summary>
        public virtual void ScreenContactStarted(RadialController sender, RadialControllerScreenContactStartedEventArgs args, Point screenPoint)
        {
            _onScreen = true;
            _screenPos = new BBPointF((float)args.Contact.Position.X, (float)args.Contact.Position.Y);
            var bounds = args.Contact.Bounds;
            _screenBounds = new BBRectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        }

        /// <summary>
        /// Updates position and bounds as the dial moves but leaves _onScreen alone, relying on
        /// ScreenContactStarted or ControlAcquired to have set it.
        /// </summary>
        public virtual void ScreenContactContinued(RadialController sender, RadialControllerScreenContactContinuedEventArgs args)
        {
            _screenPos = new BBPointF((float)args.Contact.Position.X, (float)args.Contact.Position.Y);
            var bounds = args.Contact.Bounds;
            _screenBounds = new BBRectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        }

        public virtual void ScreenContactEnded(RadialController sender, object args)
        {
            _onScreen = false;
        }

        public virtual void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {

        }

        public virtual void Exit()
        {

        }

        public virtual void ControlAcquired(RadialController sender, RadialControllerControlAcquiredEventArgs args)
        {
            _hasControl = true;
            // When the event carries a contact, the dial counts as on screen and its position and
            // bounds are stored; otherwise _onScreen and the previous position and bounds are left
            // as they were.
            if (args.Contact != null)
            {
                _onScreen = true;
                _screenPos = new BBPointF((float)args.Contact.Position.X, (float)args.Contact.Position.Y);
                var bounds = args.Contact.Bounds;
                _screenBounds = new BBRectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            }
        }

        /// <summary>
        /// Losing control also counts as leaving the screen, so both flags are cleared.
        /// </summary>
        public virtual void ControlLost(RadialController sender, object args)
        {
            _onScreen = false;
            _hasControl = false;
        }
    }
}
