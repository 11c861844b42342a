/*
 * Defines what a property panel exposes about its active annotation: update calls with and without
 * focus, focus and refresh calls, and flags for loading, visibility and focus stealing.
 */
using Mirilix.Windows.Properties;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    public interface IAnnotationPropertyPanel
    {
        Annotation ActiveAnnotation { get; }
        void UpdateAnnotation();
        void UpdateAnnotationNoFocus();
        bool IsLoading { get; }
        bool PreventFocusStealing { get; }
        bool Visible { get; }
        void FocusDocumentCanvas();
        void RefreshDisplay();
    }
}
