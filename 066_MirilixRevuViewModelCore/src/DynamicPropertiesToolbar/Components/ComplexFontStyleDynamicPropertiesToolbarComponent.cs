/*
 * Describes the full text-format control. It extends the simple font style with paths for
 * horizontal and vertical alignment, superscript, subscript, line spacing and margin, plus a
 * rich-text flag, a transaction manager and a transaction source. The constructor hands the bold,
 * italic, underline and strike-through paths and canEditSource to the base and stores everything
 * else here. Two flags let a caller turn off the vertical alignment part and the line spacing and
 * margin part; both are on by default.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class ComplexFontStyleDynamicPropertiesToolbarComponent : SimpleFontStyleDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// Callers that pass arguments by position must keep this parameter order, which puts the
        /// superscript path before the subscript path, the reverse of the property order below.
        /// </summary>
        public  ComplexFontStyleDynamicPropertiesToolbarComponent(object sourceObject,
                                                         string canEditPath,
                                                         string isBoldPath,
                                                         string isItalicsPath,
                                                         string isUnderlinedPath,
                                                         string isStrikeThroughPath,
                                                         string selectedHorizontalAlignmentPath,
                                                         string selectedVerticalAlignmentPath,
                                                         string isSuperScriptPath,
                                                         string isSubScriptPath,
                                                         string lineSpacingPath,
                                                         string marginPath,
                                                         bool isRichText,
                                                         object canEditSource, 
                                                         ITransactionManager transactionManager,
                                                         object transactionSource, 
                                                         bool enableVerticalAlignment = true, 
                                                         bool enableLineSpacingAndMargins= true)
            : base(sourceObject, canEditPath, isBoldPath, isItalicsPath, isUnderlinedPath, isStrikeThroughPath, canEditSource, null)
        {
            SelectedHorizontalAlignmentPath = selectedHorizontalAlignmentPath;
            SelectedVerticalAlignmentPath = selectedVerticalAlignmentPath;
            IsSubScriptPath = isSubScriptPath;
            IsSuperScriptPath = isSuperScriptPath;
            LineSpacingPath = lineSpacingPath;
            MarginPath = marginPath;
            IsRichText = isRichText;
            EnableVerticalAlignment = enableVerticalAlignment;
            // The transaction manager is kept only in this class; the base constructor gets null
            // as its last argument.
            TransactionManager = transactionManager;
            TransactionSource = transactionSource;
            EnableLineSpacingAndMargins = enableLineSpacingAndMargins;
        }

        public string SelectedHorizontalAlignmentPath { get; }
        public string SelectedVerticalAlignmentPath { get; }
        public string IsSubScriptPath { get; }
        public string IsSuperScriptPath { get; }
        public string LineSpacingPath { get; }
        public string MarginPath { get; }
        public bool EnableVerticalAlignment { get; }
        public bool EnableLineSpacingAndMargins { get; }

        /// <summary>
        /// IsRichText is stored only here, because the base constructor is not given it.
        /// </summary>
        public bool IsRichText { get; }

        public ITransactionManager TransactionManager { get; }

        public object TransactionSource { get; }
    }
}
