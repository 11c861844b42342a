/*
 * A hyperlink-style toolbar component. The constructor builds a fixed dropdown of five style
 * options and stores the paths for style, color and line weight. It also keeps a flag that says
 * whether to show an edit button and the transaction manager. The base gets no binding path here,
 * so the style path is kept separately.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class HyperlinkStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public HyperlinkStyleDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string stylePath,
            string colorPath, string lineWeightPath, bool showEditButton, ITransactionManager transactionManager)
            : base(sourceObject, canEditPath: canEditPath, tooltipText: CoreLoc.Translated.StrStyle)
        {
            // The order is None, Solid, Dashed, Underline, Fill, and each item pairs an enum value
            // with its localized label. A new array is created for each instance.
            Items = new DropDownItem<HyperlinkStyleEnum>[]
            {
                new DropDownItem<HyperlinkStyleEnum>(HyperlinkStyleEnum.None, CoreLoc.Translated.StrNone1),
                new DropDownItem<HyperlinkStyleEnum>(HyperlinkStyleEnum.Solid, CoreLoc.Translated.StrLineStyleSolid),
                new DropDownItem<HyperlinkStyleEnum>(HyperlinkStyleEnum.Dashed, CoreLoc.Translated.StrDashed),
                new DropDownItem<HyperlinkStyleEnum>(HyperlinkStyleEnum.Underline, CoreLoc.Translated.StrUnderline),
                new DropDownItem<HyperlinkStyleEnum>(HyperlinkStyleEnum.Fill, CoreLoc.Translated.StrFill),
            };

            // These are stored after the list is built; each stays unchanged for the lifetime of
            // the component.
            StylePath = stylePath;
            ColorPath = colorPath;
            LineWeightPath = lineWeightPath;
            ShowEditButton = showEditButton;
            TransactionManager = transactionManager;
        }

        public DropDownItem<HyperlinkStyleEnum>[] Items { get; }
        public string StylePath { get; }
        public string ColorPath { get; }
        public string LineWeightPath { get; }
        public ITransactionManager TransactionManager { get; }
        public bool ShowEditButton { get; }
    }
}
