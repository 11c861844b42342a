/*
 * A legend-cell style toolbar component. It calls the base with only the source and edit path,
 * then stores seven separate paths for font size, alignment, bold, italic, underline,
 * strike-through and margin. It also keeps the transaction manager.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LegendCellStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public LegendCellStyleDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string fontSizePath, string alignmentPath,
            string isBoldPath, string isItalicPath, string isUnderlinePath, string isStrikeThroughPath,
            string marginPath, ITransactionManager transactionManager) 
            : base(sourceObject, canEditPath: canEditPath)
        {
            // Each path is stored exactly as passed, with no checks for null or empty values. An
            // error in a path only shows up in the code that later reads these properties.
            FontSizePath = fontSizePath;
            AlignmentPath = alignmentPath;
            IsBoldPath = isBoldPath;
            IsItalicPath = isItalicPath;
            IsUnderlinePath = isUnderlinePath;
            IsStrikeThroughPath = isStrikeThroughPath;
            MarginPath = marginPath;
            TransactionManager = transactionManager;
        }

        public string FontSizePath { get; }
        public string AlignmentPath { get; }
        public string IsBoldPath { get; }
        public string IsItalicPath { get; }
        public string IsUnderlinePath { get; }
        public string IsStrikeThroughPath { get; }
        public string MarginPath { get; }
        public ITransactionManager TransactionManager { get; }
    }
}
