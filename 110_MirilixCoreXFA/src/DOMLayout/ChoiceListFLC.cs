/*
 * Adapts a choice-list field for layout. It exposes up to two item lists from the field and the
 * commit, open and text-entry settings of the ChoiceList UI child. Its content box has a fixed
 * size of 12pt by 12pt.
 */
namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMHierarchy;
    using Mirilix.Core.XFA.Interfaces;
    using System.Collections.Generic;

    internal class ChoiceListFLC : FieldLayoutContent, Interfaces.IXFAChoiceListField
    {
        protected readonly ChoiceList _choiceListFDE;

        public ChoiceListFLC(Field pField) : base(pField)
        {
            _choiceListFDE = pField.Ui.OneOfChild as ChoiceList;
        }

        #region Interfaces.IXFALogicalWidgetBorderGeometry

        /// <summary>
        /// Content size stays at the 12pt minimums and does not depend on how many items are
        /// listed.
        /// </summary>
        public override Measurement ContentW => new Measurement(FIELD_MIN_WIDTH_PTS, MeasurementUnits.pt);
        public override Measurement ContentH => new Measurement(FIELD_MIN_HEIGHT_PTS, MeasurementUnits.pt);

        #endregion Interfaces.IXFALogicalWidgetBorderGeometry
        #region Interfaces.IXFAChoiceListFieldItem

        /// <summary>
        /// Returns the first Items element's list, or a new empty list when the field has no Items
        /// at all.
        /// </summary>
        public IReadOnlyList<string> FirstItemsList
        {
            get
            {
                IReadOnlyList<Items> items = _fieldFDE.Items;

                if (items != null && items.Count > 0)
                    return items[0].ItemList;

                return new List<string>();
            }
        }

        public IReadOnlyList<string> SecondItemsList
        {
            get
            {
                IReadOnlyList<Items> items = _fieldFDE.Items;

                // Needs at least two Items elements; with only one, this returns an empty list.
                if (items != null && items.Count > 1)
                    return items[1].ItemList;

                return new List<string>();
            }
        }

        public bool CommitOnSelect => _choiceListFDE.commitOn == CommitOn.select;
        public Open Open => _choiceListFDE.open;
        /// <summary>
        /// Text entry is on only when the textEntry attribute is the binary value 1.
        /// </summary>
        public bool AllowTextEntry => _choiceListFDE.textEntry == DOMConfig.BinaryValue._1;

        #endregion Interfaces.IXFAChoiceListFieldItem

        public override IBorder WidgetBorder => _choiceListFDE.Border;

        protected override float FIELD_MIN_HEIGHT_PTS => 12f;

        protected override float FIELD_MIN_WIDTH_PTS => 12f;

        public Interfaces.IXFAItemCollection XFAItemCollection
        {
            set => _fieldFDE.XFAItemCollection = value;
        }
    }
}
