namespace Mirilix.Stamp.StampEditor2.resources
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class for looking up localized strings.
    /// </summary>
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class UIStrings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal UIStrings()
        {
        }

        /// <summary>
        /// Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    var manager = new ResourceManager("Mirilix.Stamp.StampEditor2.resources.UIStrings", typeof(UIStrings).Assembly);
                    resourceMan = manager;
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for all resource lookups through this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string About
        {
            get { return ResourceManager.GetString("About", resourceCulture); }
        }

        public static string Appearance
        {
            get { return ResourceManager.GetString("Appearance", resourceCulture); }
        }

        public static string BringToFront
        {
            get { return ResourceManager.GetString("BringToFront", resourceCulture); }
        }

        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        public static string Centimeters
        {
            get { return ResourceManager.GetString("Centimeters", resourceCulture); }
        }

        public static string Copy
        {
            get { return ResourceManager.GetString("Copy", resourceCulture); }
        }

        public static string Cut
        {
            get { return ResourceManager.GetString("Cut", resourceCulture); }
        }

        public static string Delete
        {
            get { return ResourceManager.GetString("Delete", resourceCulture); }
        }

        public static string DTD_Date
        {
            get { return ResourceManager.GetString("DTD_Date", resourceCulture); }
        }

        public static string DTD_Day
        {
            get { return ResourceManager.GetString("DTD_Day", resourceCulture); }
        }

        public static string DTD_File
        {
            get { return ResourceManager.GetString("DTD_File", resourceCulture); }
        }

        public static string DTD_Instructions
        {
            get { return ResourceManager.GetString("DTD_Instructions", resourceCulture); }
        }

        public static string DTD_Month
        {
            get { return ResourceManager.GetString("DTD_Month", resourceCulture); }
        }

        public static string DTD_Path
        {
            get { return ResourceManager.GetString("DTD_Path", resourceCulture); }
        }

        public static string DTD_Time
        {
            get { return ResourceManager.GetString("DTD_Time", resourceCulture); }
        }

        public static string DTD_Title
        {
            get { return ResourceManager.GetString("DTD_Title", resourceCulture); }
        }

        public static string DTD_User
        {
            get { return ResourceManager.GetString("DTD_User", resourceCulture); }
        }

        public static string DTD_Year
        {
            get { return ResourceManager.GetString("DTD_Year", resourceCulture); }
        }

        public static string Edit
        {
            get { return ResourceManager.GetString("Edit", resourceCulture); }
        }

        public static string ElementType
        {
            get { return ResourceManager.GetString("ElementType", resourceCulture); }
        }

        public static string Exit
        {
            get { return ResourceManager.GetString("Exit", resourceCulture); }
        }

        public static string ExportImage
        {
            get { return ResourceManager.GetString("ExportImage", resourceCulture); }
        }

        public static string File
        {
            get { return ResourceManager.GetString("File", resourceCulture); }
        }

        public static string Flatten
        {
            get { return ResourceManager.GetString("Flatten", resourceCulture); }
        }

        public static string GD_Title
        {
            get { return ResourceManager.GetString("GD_Title", resourceCulture); }
        }

        public static string GD_TT_Thumb
        {
            get { return ResourceManager.GetString("GD_TT_Thumb", resourceCulture); }
        }

        public static string GD_TTZoom
        {
            get { return ResourceManager.GetString("GD_TTZoom", resourceCulture); }
        }

        public static string Help
        {
            get { return ResourceManager.GetString("Help", resourceCulture); }
        }

        public static string Inches
        {
            get { return ResourceManager.GetString("Inches", resourceCulture); }
        }

        public static string Layout
        {
            get { return ResourceManager.GetString("Layout", resourceCulture); }
        }

        public static string LID_Browse
        {
            get { return ResourceManager.GetString("LID_Browse", resourceCulture); }
        }

        public static string LID_File
        {
            get { return ResourceManager.GetString("LID_File", resourceCulture); }
        }

        public static string LID_Image
        {
            get { return ResourceManager.GetString("LID_Image", resourceCulture); }
        }

        public static string LID_Rect
        {
            get { return ResourceManager.GetString("LID_Rect", resourceCulture); }
        }

        public static string LID_Stamp
        {
            get { return ResourceManager.GetString("LID_Stamp", resourceCulture); }
        }

        public static string LID_Step1
        {
            get { return ResourceManager.GetString("LID_Step1", resourceCulture); }
        }

        public static string LID_Step2
        {
            get { return ResourceManager.GetString("LID_Step2", resourceCulture); }
        }

        public static string LID_Title
        {
            get { return ResourceManager.GetString("LID_Title", resourceCulture); }
        }

        public static string New
        {
            get { return ResourceManager.GetString("New", resourceCulture); }
        }

        public static string OK
        {
            get { return ResourceManager.GetString("OK", resourceCulture); }
        }

        public static string Open
        {
            get { return ResourceManager.GetString("Open", resourceCulture); }
        }

        public static string Paste
        {
            get { return ResourceManager.GetString("Paste", resourceCulture); }
        }

        public static string Pixels
        {
            get { return ResourceManager.GetString("Pixels", resourceCulture); }
        }

        public static string PP_Aspect
        {
            get { return ResourceManager.GetString("PP_Aspect", resourceCulture); }
        }

        public static string PP_Author
        {
            get { return ResourceManager.GetString("PP_Author", resourceCulture); }
        }

        public static string PP_Background
        {
            get { return ResourceManager.GetString("PP_Background", resourceCulture); }
        }

        public static string PP_BlendMode
        {
            get { return ResourceManager.GetString("PP_BlendMode", resourceCulture); }
        }

        public static string PP_Color
        {
            get { return ResourceManager.GetString("PP_Color", resourceCulture); }
        }

        public static string PP_DynamicText
        {
            get { return ResourceManager.GetString("PP_DynamicText", resourceCulture); }
        }

        public static string PP_Fill
        {
            get { return ResourceManager.GetString("PP_Fill", resourceCulture); }
        }

        public static string PP_Font
        {
            get { return ResourceManager.GetString("PP_Font", resourceCulture); }
        }

        public static string PP_FontSize
        {
            get { return ResourceManager.GetString("PP_FontSize", resourceCulture); }
        }

        public static string PP_FontStyle
        {
            get { return ResourceManager.GetString("PP_FontStyle", resourceCulture); }
        }

        public static string PP_Gradients
        {
            get { return ResourceManager.GetString("PP_Gradients", resourceCulture); }
        }

        public static string PP_Height
        {
            get { return ResourceManager.GetString("PP_Height", resourceCulture); }
        }

        public static string PP_LineWidth
        {
            get { return ResourceManager.GetString("PP_LineWidth", resourceCulture); }
        }

        public static string PP_Mask
        {
            get { return ResourceManager.GetString("PP_Mask", resourceCulture); }
        }

        public static string PP_Name
        {
            get { return ResourceManager.GetString("PP_Name", resourceCulture); }
        }

        public static string PP_Opacity
        {
            get { return ResourceManager.GetString("PP_Opacity", resourceCulture); }
        }

        public static string PP_Resize
        {
            get { return ResourceManager.GetString("PP_Resize", resourceCulture); }
        }

        public static string PP_Rotation
        {
            get { return ResourceManager.GetString("PP_Rotation", resourceCulture); }
        }

        public static string PP_Text
        {
            get { return ResourceManager.GetString("PP_Text", resourceCulture); }
        }

        public static string PP_TextAlignment
        {
            get { return ResourceManager.GetString("PP_TextAlignment", resourceCulture); }
        }

        public static string PP_TextColor
        {
            get { return ResourceManager.GetString("PP_TextColor", resourceCulture); }
        }

        public static string PP_TextWrap
        {
            get { return ResourceManager.GetString("PP_TextWrap", resourceCulture); }
        }

        public static string PP_Units
        {
            get { return ResourceManager.GetString("PP_Units", resourceCulture); }
        }

        public static string PP_Width
        {
            get { return ResourceManager.GetString("PP_Width", resourceCulture); }
        }

        public static string Preview
        {
            get { return ResourceManager.GetString("Preview", resourceCulture); }
        }

        public static string Properties
        {
            get { return ResourceManager.GetString("Properties", resourceCulture); }
        }

        public static string Ready
        {
            get { return ResourceManager.GetString("Ready", resourceCulture); }
        }

        public static string Redo
        {
            get { return ResourceManager.GetString("Redo", resourceCulture); }
        }

        public static string ResetView
        {
            get { return ResourceManager.GetString("ResetView", resourceCulture); }
        }

        public static string Save
        {
            get { return ResourceManager.GetString("Save", resourceCulture); }
        }

        public static string SaveAs
        {
            get { return ResourceManager.GetString("SaveAs", resourceCulture); }
        }

        public static string SendToBack
        {
            get { return ResourceManager.GetString("SendToBack", resourceCulture); }
        }

        public static string TT_AlignCenter
        {
            get { return ResourceManager.GetString("TT_AlignCenter", resourceCulture); }
        }

        public static string TT_AlignJustify
        {
            get { return ResourceManager.GetString("TT_AlignJustify", resourceCulture); }
        }

        public static string TT_AlignLeft
        {
            get { return ResourceManager.GetString("TT_AlignLeft", resourceCulture); }
        }

        public static string TT_AlignRight
        {
            get { return ResourceManager.GetString("TT_AlignRight", resourceCulture); }
        }

        public static string TT_Bold
        {
            get { return ResourceManager.GetString("TT_Bold", resourceCulture); }
        }

        public static string TT_ChangeColor
        {
            get { return ResourceManager.GetString("TT_ChangeColor", resourceCulture); }
        }

        public static string TT_ChangeImage
        {
            get { return ResourceManager.GetString("TT_ChangeImage", resourceCulture); }
        }

        public static string TT_Copy
        {
            get { return ResourceManager.GetString("TT_Copy", resourceCulture); }
        }

        public static string TT_Curve
        {
            get { return ResourceManager.GetString("TT_Curve", resourceCulture); }
        }

        public static string TT_Cut
        {
            get { return ResourceManager.GetString("TT_Cut", resourceCulture); }
        }

        public static string TT_DefineGradient
        {
            get { return ResourceManager.GetString("TT_DefineGradient", resourceCulture); }
        }

        public static string TT_Delete
        {
            get { return ResourceManager.GetString("TT_Delete", resourceCulture); }
        }

        public static string TT_Ellipse
        {
            get { return ResourceManager.GetString("TT_Ellipse", resourceCulture); }
        }

        public static string TT_EndColor
        {
            get { return ResourceManager.GetString("TT_EndColor", resourceCulture); }
        }

        public static string TT_Eraser
        {
            get { return ResourceManager.GetString("TT_Eraser", resourceCulture); }
        }

        public static string TT_Image
        {
            get { return ResourceManager.GetString("TT_Image", resourceCulture); }
        }

        public static string TT_Italic
        {
            get { return ResourceManager.GetString("TT_Italic", resourceCulture); }
        }

        public static string TT_Line
        {
            get { return ResourceManager.GetString("TT_Line", resourceCulture); }
        }

        public static string TT_MaskTolerance
        {
            get { return ResourceManager.GetString("TT_MaskTolerance", resourceCulture); }
        }

        public static string TT_New
        {
            get { return ResourceManager.GetString("TT_New", resourceCulture); }
        }

        public static string TT_Open
        {
            get { return ResourceManager.GetString("TT_Open", resourceCulture); }
        }

        public static string TT_Pan
        {
            get { return ResourceManager.GetString("TT_Pan", resourceCulture); }
        }

        public static string TT_Paste
        {
            get { return ResourceManager.GetString("TT_Paste", resourceCulture); }
        }

        public static string TT_Pen
        {
            get { return ResourceManager.GetString("TT_Pen", resourceCulture); }
        }

        public static string TT_Polygon
        {
            get { return ResourceManager.GetString("TT_Polygon", resourceCulture); }
        }

        public static string TT_Polyline
        {
            get { return ResourceManager.GetString("TT_Polyline", resourceCulture); }
        }

        public static string TT_Rectangle
        {
            get { return ResourceManager.GetString("TT_Rectangle", resourceCulture); }
        }

        public static string TT_Redo
        {
            get { return ResourceManager.GetString("TT_Redo", resourceCulture); }
        }

        public static string TT_Save
        {
            get { return ResourceManager.GetString("TT_Save", resourceCulture); }
        }

        public static string TT_Select
        {
            get { return ResourceManager.GetString("TT_Select", resourceCulture); }
        }

        public static string TT_StartColor
        {
            get { return ResourceManager.GetString("TT_StartColor", resourceCulture); }
        }

        public static string TT_Textbox
        {
            get { return ResourceManager.GetString("TT_Textbox", resourceCulture); }
        }

        public static string TT_Underline
        {
            get { return ResourceManager.GetString("TT_Underline", resourceCulture); }
        }

        public static string TT_Undo
        {
            get { return ResourceManager.GetString("TT_Undo", resourceCulture); }
        }

        public static string TT_Zoom
        {
            get { return ResourceManager.GetString("TT_Zoom", resourceCulture); }
        }

        public static string Undo
        {
            get { return ResourceManager.GetString("Undo", resourceCulture); }
        }

        public static string View
        {
            get { return ResourceManager.GetString("View", resourceCulture); }
        }
    }
}
