/*
 * Declares the editor's routed commands as static singletons owned by this class, so menus,
 * toolbars and command bindings can refer to the same instances. A RoutedCommand does nothing by
 * itself. Executing one routes an event up the element tree until a CommandBinding handles it, and
 * with no handler it reports that it cannot execute. Each field is created once by the static
 * initializers when the class is first used, and its property returns that same object every time.
 */
using System.Windows.Input;

namespace Mirilix.Stamp.StampEditor2
{
    public static class CustomCommands
    {
        /// <summary>
        /// The string becomes the command's Name and CustomCommands becomes its OwnerType. No input
        /// gestures are attached here, so no key triggers these commands unless an input binding is
        /// added for them.
        /// </summary>
        private static RoutedCommand m_cExportToImageCommand = new RoutedCommand("Export To Image", typeof(CustomCommands));
        public static RoutedCommand ExportToImageCommand { get { return m_cExportToImageCommand; } }

        private static RoutedCommand m_cResetViewCommand = new RoutedCommand("Reset Canvas View", typeof(CustomCommands));
        public static RoutedCommand ResetViewCommand { get { return m_cResetViewCommand; } }

        /// <summary>
        /// Send-to-back and bring-to-front are separate command objects, so each one needs its own
        /// CommandBinding and its own CanExecute logic.
        /// </summary>
        private static RoutedCommand m_cSendToBackCommand = new RoutedCommand("SendToBack", typeof(CustomCommands));
        public static RoutedCommand SendToBackCommand { get { return m_cSendToBackCommand; } }

        private static RoutedCommand m_cBringToFrontCommand = new RoutedCommand("BringToFront", typeof(CustomCommands));
        public static RoutedCommand BringToFrontCommand { get { return m_cBringToFrontCommand; } }

        /// <summary>
        /// Each mode command from here on is a distinct object. A handler that tells them apart
        /// compares them by reference; two commands with equal-looking names are still different
        /// commands.
        /// </summary>
        private static RoutedCommand m_cSelectModeCommand = new RoutedCommand("SelectMode", typeof(CustomCommands));
        public static RoutedCommand SelectModeCommand { get { return m_cSelectModeCommand; } }

        private static RoutedCommand m_cPanModeCommand = new RoutedCommand("PanMode", typeof(CustomCommands));
        public static RoutedCommand PanModeCommand { get { return m_cPanModeCommand; } }

        private static RoutedCommand m_cRectangleModeCommand = new RoutedCommand("RectangleMode", typeof(CustomCommands));
        public static RoutedCommand RectangleModeCommand { get { return m_cRectangleModeCommand; } }

        private static RoutedCommand m_cEllipseModeCommand = new RoutedCommand("EllipseMode", typeof(CustomCommands));
        public static RoutedCommand EllipseModeCommand { get { return m_cEllipseModeCommand; } }

        private static RoutedCommand m_cTextBoxModeCommand = new RoutedCommand("TextBoxMode", typeof(CustomCommands));
        public static RoutedCommand TextBoxModeCommand { get { return m_cTextBoxModeCommand; } }

        private static RoutedCommand m_cImageModeCommand = new RoutedCommand("ImageMode", typeof(CustomCommands));
        public static RoutedCommand ImageModeCommand { get { return m_cImageModeCommand; } }

        private static RoutedCommand m_cPolygonModeCommand = new RoutedCommand("PolygonMode", typeof(CustomCommands));
        public static RoutedCommand PolygonModeCommand { get { return m_cPolygonModeCommand; } }

        private static RoutedCommand m_cPolylineModeCommand = new RoutedCommand("PolylineMode", typeof(CustomCommands));
        public static RoutedCommand PolylineModeCommand { get { return m_cPolylineModeCommand; } }

        private static RoutedCommand m_cCurveModeCommand = new RoutedCommand("CurveMode", typeof(CustomCommands));
        public static RoutedCommand CurveModeCommand { get { return m_cCurveModeCommand; } }

        private static RoutedCommand m_cLineModeCommand = new RoutedCommand("LineMode", typeof(CustomCommands));
        public static RoutedCommand LineModeCommand { get { return m_cLineModeCommand; } }

        /// <summary>
        /// Pen and eraser follow the same pattern: a private field created once and a read-only
        /// property that returns that same field.
        /// </summary>
        private static RoutedCommand m_cPenModeCommand = new RoutedCommand("PenMode", typeof(CustomCommands));
        public static RoutedCommand PenModeCommand { get { return m_cPenModeCommand; } }

        private static RoutedCommand m_cEraserModeCommand = new RoutedCommand("EraserMode", typeof(CustomCommands));
        public static RoutedCommand EraserModeCommand { get { return m_cEraserModeCommand; } }
    }
}
