using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Logger;
using Mirilix.Stamp.StampElements;

namespace Mirilix.Stamp.StampEditor2
{
    /// <summary>
    /// The editor's main window: the stamp being edited is MainCanvas. With a stamp file on the
    /// command line (App.CommandLinePath) the window opens it.
    /// </summary>
    public partial class WindowStampEditor : Window
    {
        public static DiskLogger log = new DiskLogger();

        public WindowStampEditor()
        {
            InitializeComponent();
            if (!string.IsNullOrEmpty(App.CommandLinePath))
                MainCanvas.LoadFromFile(App.CommandLinePath);
        }

        /// <summary>
        /// Returns a copy of pElement at the same place; the caller adds it to the stamp.
        /// </summary>
        public StampElementData CloneControl(StampElementData pElement)
        {
            StampElementData oCopy = pElement.CreateNewInstance();
            StampElementData.CopyProperties(pElement, oCopy);
            Canvas.SetLeft(oCopy, Canvas.GetLeft(pElement));
            Canvas.SetTop(oCopy, Canvas.GetTop(pElement));
            return oCopy;
        }

        /// <summary>
        /// Leaves pen drawing: the stamp goes back to selecting elements.
        /// </summary>
        public void ResetDrawingMode()
        {
            if (MainCanvas.InkCanvasMain != null)
                MainCanvas.InkCanvasMain.EditingMode = InkCanvasEditingMode.None;
        }
    }
}
