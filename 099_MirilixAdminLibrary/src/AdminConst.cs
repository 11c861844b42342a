/*
 * Holds registry key paths, shell verb key names, a setting name with its default, and Windows
 * shell change-notification values.
 */
using Mirilix.Admin.Library.Properties;
using Mirilix.Core.Utilities.Dependencies;
using System;

namespace Mirilix.Admin.Library
{
    public static partial class AdminConst // partial: src/AdminConst.cs of 017 holds the rest; the members both held are kept there once
    {

        public static readonly String REG_KEY_APPLICATIONS_REVU = @"Applications\Revu.exe\shell\Open\command";
        /// <summary>
        /// The product year is read once, when the class's static fields are initialized, so later
        /// brand changes do not alter this path.
        /// </summary>
        public static readonly String REVU_PBPDF_REG_KEY = $@"Software\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Revu";

        /// <summary>
        /// The {0} placeholder is left for callers to fill, for example with String.Format.
        /// </summary>
        public static readonly String REG_KEY_MIRILIX_BASE_MIP = @"Software\Mirilix Software\{0}\MIP";

        internal const String BREW_DELETESOURCEPSFILE = "DeleteSourcePs";

        internal const String BREW_DEFAULT_DELETESOURCEPSFILE = "0";

        internal const String REVU_SHELL_KEY = @"RedlinePDFfile";
        internal const String REVU_SHELL_FDF_KEY = @"RedlineFDFfile";

        /// <summary>
        /// These values match the Windows SHChangeNotify flags for signalling a file association
        /// change.
        /// </summary>
        internal const int SHCNE_ASSOCCHANGED = 0x08000000;
        internal const int SHCNF_IDLIST = 0x0000;

    }
}
