namespace Mirilix.Admin.Library.Properties
{
    /// <summary>
    ///    A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // 这个类是通过 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///    返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.Admin.Library.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///    使用此强类型资源类，为所有资源查找
        ///    重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        internal static byte[] CA_Intermediate
        {
            get
            {
                object obj = ResourceManager.GetObject("CA_Intermediate", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] CA_Root
        {
            get
            {
                object obj = ResourceManager.GetObject("CA_Root", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static string DefaultPrinterPageSize
        {
            get
            {
                return ResourceManager.GetString("DefaultPrinterPageSize", resourceCulture);
            }
        }

        internal static string ErrorAutoCADRestart
        {
            get
            {
                return ResourceManager.GetString("ErrorAutoCADRestart", resourceCulture);
            }
        }

        internal static string ErrorCopyFiles
        {
            get
            {
                return ResourceManager.GetString("ErrorCopyFiles", resourceCulture);
            }
        }

        internal static string ErrorCopyFilesTitle
        {
            get
            {
                return ResourceManager.GetString("ErrorCopyFilesTitle", resourceCulture);
            }
        }

        internal static string ErrorGeneralException
        {
            get
            {
                return ResourceManager.GetString("ErrorGeneralException", resourceCulture);
            }
        }

        internal static string ErrorSettingFolder
        {
            get
            {
                return ResourceManager.GetString("ErrorSettingFolder", resourceCulture);
            }
        }

        internal static string ErrorTitle
        {
            get
            {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }

        internal static string MSG_ERR_APPLICATION_OPEN
        {
            get
            {
                return ResourceManager.GetString("MSG_ERR_APPLICATION_OPEN", resourceCulture);
            }
        }

        internal static string MSG_ERR_REVU_OPEN
        {
            get
            {
                return ResourceManager.GetString("MSG_ERR_REVU_OPEN", resourceCulture);
            }
        }

        internal static string MSG_WARN_RESET_SETTINGS
        {
            get
            {
                return ResourceManager.GetString("MSG_WARN_RESET_SETTINGS", resourceCulture);
            }
        }
        
        internal static string MsgClosing
        {
            get
            {
                return ResourceManager.GetString("MsgClosing", resourceCulture);
            }
        }
        
        internal static string MsgErrorSettingContextMenuHandler
        {
            get
            {
                return ResourceManager.GetString("MsgErrorSettingContextMenuHandler", resourceCulture);
            }
        }
        
        internal static string MsgErrorSettingDefaultViewer
        {
            get
            {
                return ResourceManager.GetString("MsgErrorSettingDefaultViewer", resourceCulture);
            }
        }
        
        internal static string MsgUnregitered
        {
            get
            {
                return ResourceManager.GetString("MsgUnregitered", resourceCulture);
            }
        }
        
        internal static string ProcessCopyingFiles
        {
            get
            {
                return ResourceManager.GetString("ProcessCopyingFiles", resourceCulture);
            }
        }

        internal static string ProgressCopyAll
        {
            get
            {
                return ResourceManager.GetString("ProgressCopyAll", resourceCulture);
            }
        }

        internal static string ProgressCopyFiles
        {
            get
            {
                return ResourceManager.GetString("ProgressCopyFiles", resourceCulture);
            }
        }

        internal static string ProgressCopyPC3Files
        {
            get
            {
                return ResourceManager.GetString("ProgressCopyPC3Files", resourceCulture);
            }
        }

        internal static string QuestionApplyRevuVersion
        {
            get
            {
                return ResourceManager.GetString("QuestionApplyRevuVersion", resourceCulture);
            }
        }
        
        internal static string Str32bit
        {
            get
            {
                return ResourceManager.GetString("Str32bit", resourceCulture);
            }
        }
        
        internal static string StrApplicationDescriptionRevu
        {
            get
            {
                return ResourceManager.GetString("StrApplicationDescriptionRevu", resourceCulture);
            }
        }
        
        internal static string StrBaxTitle
        {
            get
            {
                return ResourceManager.GetString("StrBaxTitle", resourceCulture);
            }
        }
        
        internal static string StrBexTitle
        {
            get
            {
                return ResourceManager.GetString("StrBexTitle", resourceCulture);
            }
        }
        
        internal static string StrBfxTitle
        {
            get
            {
                return ResourceManager.GetString("StrBfxTitle", resourceCulture);
            }
        }
        
        internal static string StrBhxTitle
        {
            get
            {
                return ResourceManager.GetString("StrBhxTitle", resourceCulture);
            }
        }
        
        internal static string StrBlxTitle
        {
            get
            {
                return ResourceManager.GetString("StrBlxTitle", resourceCulture);
            }
        }
        
        internal static string StrBpxTitle
        {
            get
            {
                return ResourceManager.GetString("StrBpxTitle", resourceCulture);
            }
        }
        
        internal static string StrBtxTitle
        {
            get
            {
                return ResourceManager.GetString("StrBtxTitle", resourceCulture);
            }
        }
        
        internal static string StrColon
        {
            get
            {
                return ResourceManager.GetString("StrColon", resourceCulture);
            }
        }

        internal static string StrContactInformation
        {
            get
            {
                return ResourceManager.GetString("StrContactInformation", resourceCulture);
            }
        }
        
        internal static string StrDotStudioTitle
        {
            get
            {
                return ResourceManager.GetString("StrDotStudioTitle", resourceCulture);
            }
        }
        
        internal static string StrHelp
        {
            get
            {
                return ResourceManager.GetString("StrHelp", resourceCulture);
            }
        }
        
        internal static string StrImport
        {
            get
            {
                return ResourceManager.GetString("StrImport", resourceCulture);
            }
        }

        internal static string StrOperatingSystem
        {
            get
            {
                return ResourceManager.GetString("StrOperatingSystem", resourceCulture);
            }
        }

        internal static string StrPleaseDescribeYourProblemBelow
        {
            get
            {
                return ResourceManager.GetString("StrPleaseDescribeYourProblemBelow", resourceCulture);
            }
        }

        internal static string StrProduct
        {
            get
            {
                return ResourceManager.GetString("StrProduct", resourceCulture);
            }
        }

        internal static string StrRebuildMedia
        {
            get
            {
                return ResourceManager.GetString("StrRebuildMedia", resourceCulture);
            }
        }

        internal static string StrSerialNumber
        {
            get
            {
                return ResourceManager.GetString("StrSerialNumber", resourceCulture);
            }
        }
        
        internal static string StrShortcutDescRevu
        {
            get
            {
                return ResourceManager.GetString("StrShortcutDescRevu", resourceCulture);
            }
        }
        
        internal static string StrShortcutDescStapler
        {
            get
            {
                return ResourceManager.GetString("StrShortcutDescStapler", resourceCulture);
            }
        }
        
        internal static string StrShortcutNamePrinter
        {
            get
            {
                return ResourceManager.GetString("StrShortcutNamePrinter", resourceCulture);
            }
        }
        
        internal static string StrShortcutNameStapler
        {
            get
            {
                return ResourceManager.GetString("StrShortcutNameStapler", resourceCulture);
            }
        }
        
        internal static string StrShortcutSendToPrinter
        {
            get
            {
                return ResourceManager.GetString("StrShortcutSendToPrinter", resourceCulture);
            }
        }
        
        internal static string StrShortcutSendToStapler
        {
            get
            {
                return ResourceManager.GetString("StrShortcutSendToStapler", resourceCulture);
            }
        }

        internal static string StrVersion
        {
            get
            {
                return ResourceManager.GetString("StrVersion", resourceCulture);
            }
        }
        
        internal static string StrWinTenSetDefaultViewer
        {
            get
            {
                return ResourceManager.GetString("StrWinTenSetDefaultViewer", resourceCulture);
            }
        }
    }
}
