/*
 * Describes a markup-list column whose data comes from a user-defined column item. Its identity is
 * a display order number. The constructor parses that number from a key such as "UserDefined7",
 * and SerializationKey rebuilds the same form from it; MarkupFilterInfo.Update uses this key to
 * match old and new column instances. Setting ColumnItem copies the name, type and type-specific
 * settings from the item, and a null item resets them to defaults.
 */
using System;
using DradeZa.Columns;

namespace Mirilix.Core.Application.MarkupList
{
    /// <summary>
    /// Class defining a column in the viewer's markup list that will contain data from Custom Columns.
    /// </summary>
    public class MarkupListUserDefinedColumnDefinition : MarkupListColumnDefinition
    {
        /// <summary>
        /// This prefix is used both to parse a display order out of a key and to build
        /// serialization keys.
        /// </summary>
        private const string UserDefinedKey = "UserDefined";

        #region Fields
        private BSIColumnItem.BSIColumnItemType _bsiColumnType;
        /// <summary>
        /// -1 is kept by the parameterless constructor, which gives the SerializationKey
        /// "UserDefined-1".
        /// </summary>
        private int _displayOrder = -1;
        private string _dateFormat;

        // Columns of type number might define a max or a min.
        private Decimal _max = Decimal.MaxValue;
        /// <summary>
        /// Both bounds start at the decimal extremes, the same values the null branch of ColumnItem
        /// restores.
        /// </summary>
        private Decimal _min = Decimal.MinValue;
        private bool _totals = false;
        private BSIColumnItemNumeric.BSIColumnItemNumberFormat _format;
        private BSIColumnItemNumeric.BSIColumnItemNumberCurrency _currency;
        private int _precision = 0;
        #endregion

        #region Constructors

        public MarkupListUserDefinedColumnDefinition()
        {
        }

        public MarkupListUserDefinedColumnDefinition(string pKey, double pWidth, bool pVisible)
        {
            // The text after the prefix is parsed as the order, so "UserDefined12" gives 12. The
            // prefix itself is not checked, a failed parse leaves 0, and a key no longer than the
            // prefix also gives 0. A null key throws here.
            if (pKey.Length > UserDefinedKey.Length)
                Int32.TryParse(pKey.Substring(UserDefinedKey.Length, pKey.Length - UserDefinedKey.Length), out _displayOrder);
            else
                _displayOrder = 0;

            // The key is stored as given, so a later DisplayOrder change alters SerializationKey
            // but not Key.
            Key = pKey;
            Width = pWidth;
            Visible = pVisible;
            Editable = true;
        }
        #endregion

        #region Properties

        /// <summary>
        ///  This number is used for unique serialization keys and column sort order.
        /// </summary>
        public int DisplayOrder
        {
            get => _displayOrder;
            set => _displayOrder = value;
        }

        public string DateFormat
        {
            get { return _dateFormat; }
            set { _dateFormat = value; }
        }

        public bool Totals
        {
            get { return _totals; }
            set { _totals = value; }
        }

        public BSIColumnItemNumeric.BSIColumnItemNumberFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }

        public BSIColumnItemNumeric.BSIColumnItemNumberCurrency Currency
        {
            get => _currency;
            set => _currency = value;
        }

        public int Precision
        {
            get { return _precision; }
            set { _precision = value; }
        }

        public Decimal Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public Decimal Min
        {
            get { return _min; }
            set { _min = value; }
        }

        /// <summary>
        /// Write-only. The subtype checks are separate ifs, so an item matching several types gets
        /// each set of values.
        /// </summary>
        public BSIColumnItem ColumnItem
        {
            set
            {
                if (value != null)
                {
                    BSIColumnType = value.Type;
                    ColumnType = ColumnTypeFromBSI(value.Type);
                    Text = value.Name;

                    DisplayOrder = value.DisplayOrder;

                    if (value is BSIColumnItemDate date)
                    {
                        DateFormat = date.Format;
                    }

                    if (value is BSIColumnItemNumeric numeric)
                    {
                        Totals = numeric.Totals;
                        Format = numeric.Format;
                        Currency = numeric.Currency;
                        Precision = numeric.Precision;
                    }

                    if (value is BSIColumnItemNumber number)
                    {
                        // If the number item has no max or min, the old bound stays rather than
                        // being reset.
                        if (number.HasMax)
                            Max = number.Max;

                        if (number.HasMin)
                            Min = number.Min;
                    }
                }

                else
                {
                    // A null item puts every field back to its default, including DisplayOrder -1.
                    BSIColumnType = BSIColumnItem.BSIColumnItemType.Text;
                    ColumnType = MarkupListColumnType.Text;
                    Text = "";
                    DisplayOrder = -1;
                    DateFormat = null;
                    Totals = false;
                    Format = BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal;
                    Currency = BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar;
                    Precision = 0;
                    Max = Decimal.MaxValue;
                    Min = Decimal.MinValue;
                }
            }
        }

        /// <summary>
        /// With no key set, as after the parameterless constructor, Key falls back to
        /// SerializationKey, so order 3 gives "UserDefined3".
        /// </summary>
        public override string Key
        {
            get { return base.Key ?? SerializationKey; }
            set => base.Key = value;
        }
        public override string SerializationKey => GetSerializationKey(_displayOrder);

        public override bool IsCustom => true;
        public BSIColumnItem.BSIColumnItemType BSIColumnType { get => _bsiColumnType; set => _bsiColumnType = value; }
        #endregion

        public static string GetSerializationKey(int pDisplayOrder)
        {
            // Prefix and number are joined with no separator: 1 gives "UserDefined1".
            return UserDefinedKey + pDisplayOrder;
        }

        /// <summary>
        /// Checkmark maps to CheckBox, and any type not listed falls back to Text.
        /// </summary>
        private static MarkupListColumnType ColumnTypeFromBSI(BSIColumnItem.BSIColumnItemType t)
        {
            switch (t)
            {
                case BSIColumnItem.BSIColumnItemType.Text:
                    return MarkupListColumnType.Text;

                case BSIColumnItem.BSIColumnItemType.Checkmark:
                    return MarkupListColumnType.CheckBox;

                case BSIColumnItem.BSIColumnItemType.Choice:
                    return MarkupListColumnType.Choice;

                case BSIColumnItem.BSIColumnItemType.Date:
                    return MarkupListColumnType.Date;

                case BSIColumnItem.BSIColumnItemType.Number:
                    return MarkupListColumnType.Number;

                default:
                    return MarkupListColumnType.Text;
            }
        }
    }
}
