/*
 * Groups the font controls into one composite, built in this order: a font picker, an optional
 * font size box and a font color picker. All three share the source object, the edit path and
 * canEditSource. isRichText reaches the picker and the size box but not the color picker. The list
 * is built once and holds two or three children.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CompositeFontStyleDynamicPropertiesToolbarComponent : BaseCompositeDynamicPropertiesToolbarComponent
    {
        public CompositeFontStyleDynamicPropertiesToolbarComponent(object sourceObject,
                                                                   string canEditPath,
                                                                   string selectedFontPath,
                                                                   string fontSizePath,
                                                                   string colorPath,
                                                                   object canEditSource,
                                                                   ITransactionManager transactionManager, 
                                                                   bool isRichText = false, 
                                                                   bool showFontSize = true,
                                                                   string[] isVisiblePath = null) : base(sourceObject)
        {
            var components = new List<BaseDynamicPropertiesToolbarComponent>();
            components.Add(new FontPickerDynamicPropertisToolbarComponent(sourceObject, selectedFontPath, canEditPath, CoreLoc.Translated.StrFont, isRichText, canEditSource));

            // When showFontSize is false the size box is skipped, so the list has two entries
            // instead of three.
            if (showFontSize)
            {
                components.Add(new FontSizeDynamicToolbarComponent(sourceObject, fontSizePath, canEditPath, CoreLoc.Translated.StrFontSize, isRichText, null, null, canEditSource));
            }

            // Font color never offers transparent and is tagged ColorSourceEnum.FontColor; it is
            // the only child given the transaction manager.
            components.Add(new ColorPickerDynamicPropertiesToolbarComponent(sourceObject, colorPath, canEditPath, CoreLoc.Translated.StrFontColor, canEditSource, transactionManager, false, ColorSourceEnum.FontColor));

            this.Components = components;
            // IsVisiblePath is only stored, since this class does not read it, and it stays null
            // when the caller does not supply it.
            IsVisiblePath = isVisiblePath;
        }
        public override IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public string[] IsVisiblePath { get; }
    }
}
