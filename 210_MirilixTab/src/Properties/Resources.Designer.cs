namespace Mirilix.Tab.Properties {

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class Resources {

    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if ((resourceMan == null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Tab.Properties.Resources", typeof(Resources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }

    internal static string DefaultCurrentDate {
        get => ResourceManager.GetString("DefaultCurrentDate", resourceCulture);
    }

    internal static string DefaultCurrentUser {
        get => ResourceManager.GetString("DefaultCurrentUser", resourceCulture);
    }

    internal static string DefaultNo {
        get => ResourceManager.GetString("DefaultNo", resourceCulture);
    }

    internal static string DefaultNone {
        get => ResourceManager.GetString("DefaultNone", resourceCulture);
    }

    internal static string DefaultYes {
        get => ResourceManager.GetString("DefaultYes", resourceCulture);
    }

    internal static string ErrTemplateCountNotBeFound {
        get => ResourceManager.GetString("ErrTemplateCountNotBeFound", resourceCulture);
    }

    internal static string MsgAreYouSureYouWantToDelete {
        get => ResourceManager.GetString("MsgAreYouSureYouWantToDelete", resourceCulture);
    }

    internal static string MsgCaptionName {
        get => ResourceManager.GetString("MsgCaptionName", resourceCulture);
    }

    internal static string MsgDoYouWantToSaveChanges {
        get => ResourceManager.GetString("MsgDoYouWantToSaveChanges", resourceCulture);
    }

    internal static string MsgTitleConfirmDelete {
        get => ResourceManager.GetString("MsgTitleConfirmDelete", resourceCulture);
    }

    internal static string MsgTitleEnterTemplateName {
        get => ResourceManager.GetString("MsgTitleEnterTemplateName", resourceCulture);
    }

    internal static string MsgTitleSave {
        get => ResourceManager.GetString("MsgTitleSave", resourceCulture);
    }

    internal static string PropertyYesLower {
        get => ResourceManager.GetString("PropertyYesLower", resourceCulture);
    }

    internal static string StrLevel {
        get => ResourceManager.GetString("StrLevel", resourceCulture);
    }

    internal static string SW_FILE_PROPERTIES_BLANK_NAME_ERROR {
        get => ResourceManager.GetString("SW_FILE_PROPERTIES_BLANK_NAME_ERROR", resourceCulture);
    }

    internal static string SW_FILE_PROPERTIES_FILE_EXISTS {
        get => ResourceManager.GetString("SW_FILE_PROPERTIES_FILE_EXISTS", resourceCulture);
    }

    internal static string SW_FILE_PROPERTIES_IMPORT_WARNING {
        get => ResourceManager.GetString("SW_FILE_PROPERTIES_IMPORT_WARNING", resourceCulture);
    }

    internal static string SW_FILE_PROPERTIES_INVALID_FILENAME {
        get => ResourceManager.GetString("SW_FILE_PROPERTIES_INVALID_FILENAME", resourceCulture);
    }

    internal static string SW_FILE_PROPERTIES_REQUIRED_FIELDS {
        get => ResourceManager.GetString("SW_FILE_PROPERTIES_REQUIRED_FIELDS", resourceCulture);
    }

    internal static string SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR {
        get => ResourceManager.GetString("SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR", resourceCulture);
    }

    internal static string ToolTipField {
        get => ResourceManager.GetString("ToolTipField", resourceCulture);
    }

    internal static string TypeDate {
        get => ResourceManager.GetString("TypeDate", resourceCulture);
    }

    internal static string TypeMultilineText {
        get => ResourceManager.GetString("TypeMultilineText", resourceCulture);
    }

    internal static string TypeNumber {
        get => ResourceManager.GetString("TypeNumber", resourceCulture);
    }

    internal static string TypeSeparator {
        get => ResourceManager.GetString("TypeSeparator", resourceCulture);
    }

    internal static string TypeText {
        get => ResourceManager.GetString("TypeText", resourceCulture);
    }

    internal static string TypeYesOrNo {
        get => ResourceManager.GetString("TypeYesOrNo", resourceCulture);
    }
}
}
