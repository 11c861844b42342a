using System;

namespace Mirilix.Framework.Support.Annotations.RichText.TSF
{
    /// <summary>
    /// Provides Text Services Framework GUID declarations (msctf.h).
    /// </summary>
    public static class TextFrameworkDeclarations
    {
        /// <summary>
        /// Category of the keyboard text input processors.
        /// </summary>
        public static readonly Guid GUID_TFCAT_TIP_KEYBOARD = new Guid("34745C63-B2F0-4784-8B67-5E12C8701A31");

        /// <summary>
        /// Property that holds the display attribute of a composition range.
        /// </summary>
        public static readonly Guid GUID_PROP_ATTRIBUTE = new Guid("34B45670-7526-11D2-A147-00105A2799B5");

        /// <summary>
        /// ITextStoreACPServices, the only sink a text store accepts first.
        /// </summary>
        public const string IID_ITextStoreACPServices = "AA80E901-2021-11D2-93E0-0060B067B86E";

        /// <summary>
        /// ITfFnReconversion, the reconversion function of a function provider.
        /// </summary>
        public const string GUID_ATTR_TF_Reconversion = "4CEA93C0-0A58-11D3-8DF0-00105A2799B5";
    }
}
