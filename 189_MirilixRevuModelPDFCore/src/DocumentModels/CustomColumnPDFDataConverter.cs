/*
 * Turns custom column definitions into flat string dictionaries and back.
 * ConvertCustomColumnToData dispatches on the column's Type to one writer per kind.
 * ConvertDataToCustomColumn reads the shared Name, DisplayOrder and Subtype keys and dispatches on
 * Subtype to the matching reader, so each writer's Subtype text must match a reader's case label.
 * Number and Formula share ConvertCustomColumnNumericToData for Format, Precision, Totals and
 * Currency, and Choice flattens its items into numbered keys. Optional values are written only
 * when set, and readers infer their presence from whether the key exists.
 */
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using DradeZa.PDFTypes.Extended;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class CustomColumnPDFDataConverter
    {
        /// <summary>
        /// Returns null for any column type without a case here; each branch casts with as, so the
        /// column's Type has to agree with its runtime class.
        /// </summary>
        public Dictionary<string, string> ConvertCustomColumnToData(ICustomColumn pColumn)
        {
            switch (pColumn.Type)
            {
                case ColumnType.Text:
                    return ConvertCustomColumnTextToData(pColumn as CustomColumnText);

                case ColumnType.Checkmark:
                    return ConvertCustomColumnCheckmarkToData(pColumn as CustomColumnCheckmark);

                case ColumnType.Number:
                    return ConvertCustomColumnNumberToData(pColumn as CustomColumnNumber);

                case ColumnType.Date:
                    return ConvertCustomColumnDateToData(pColumn as CustomColumnDate);

                case ColumnType.Formula:
                    return ConvertCustomColumnFormulaToData(pColumn as CustomColumnFormula);

                case ColumnType.Choice:
                    return ConvertCustomColumnChoiceToData(pColumn as CustomColumnChoice);

                default:
                    return null;
            }
        }

        /// <summary>
        /// pOriginalIndex is not kept in the data; the caller supplies it and it is passed to every
        /// reader. Name, DisplayOrder and Subtype are required: a missing key throws
        /// KeyNotFoundException and a non-numeric DisplayOrder makes int.Parse throw
        /// FormatException.
        /// </summary>
        public ICustomColumn ConvertDataToCustomColumn(IReadOnlyDictionary<string, string> pData, int pOriginalIndex)
        {
            string name = pData["Name"];
            int displayOrder = int.Parse(pData["DisplayOrder"]);
            string subType = pData["Subtype"];


            switch (subType)
            {
                case "Text":
                    return ConvertDataToCustomColumnText(name, displayOrder, pOriginalIndex, pData);

                case "Checkmark":
                    return ConvertDataToCustomColumnCheckmark(name, displayOrder, pOriginalIndex, pData);

                case "Number":
                    return ConvertDataToCustomColumnNumber(name, displayOrder, pOriginalIndex, pData);

                case "Date":
                    return ConvertDataToCustomColumnDate(name, displayOrder, pOriginalIndex, pData);

                case "Formula":
                    return ConvertDataToCustomColumnFormula(name, displayOrder, pOriginalIndex, pData);

                case "Choice":
                    return ConvertDataToCustomColumnChoice(name, displayOrder, pOriginalIndex, pData);

                // An unrecognised Subtype yields null rather than an exception.
                default:
                    return null;
            }
        }



        #region Checkmark

        private Dictionary<string, string> ConvertCustomColumnCheckmarkToData(CustomColumnCheckmark pColumn)
        {
            // The default is stored as bool text, "True" when Checked and "False" for any other
            // value, and DisplayIndex is written under the DisplayOrder key that
            // ConvertDataToCustomColumn reads.
            return new Dictionary<string, string>
            {
                {"Name", pColumn.Name},
                {"Subtype", "Checkmark"},
                {"DefaultValue", (pColumn.DefaultValue == CustomColumnCheckmark.CheckmarkValue.Checked).ToString()},
                {"DisplayOrder", pColumn.DisplayIndex.ToString()}
            };
        }

        private ICustomColumn ConvertDataToCustomColumnCheckmark(string pName, int pDisplayIndex, int pOriginalIndex,
           IReadOnlyDictionary<string, string> pData)
        {
            CustomColumnCheckmark.CheckmarkValue defaultValue;
            // bool.Parse accepts the "True"/"False" text written above regardless of case; any
            // other text throws FormatException.
            if (bool.Parse(pData["DefaultValue"]))
                defaultValue = CustomColumnCheckmark.CheckmarkValue.Checked;
            else
                defaultValue = CustomColumnCheckmark.CheckmarkValue.Unchecked;

            // Like every reader here, marks the rebuilt column as Loaded.
            return new CustomColumnCheckmark(pName, pDisplayIndex, ColumnLoadStatus.Loaded, pOriginalIndex, defaultValue);
        }


        #endregion

        #region Text

        private Dictionary<string, string> ConvertCustomColumnTextToData(CustomColumnText pColumn)
        {
            // Multiline is written as bool text, while DefaultValue is written as-is and may be
            // null.
            return new Dictionary<string, string>
            {
                {"Name", pColumn.Name},
                {"Subtype", "Text"},
                {"DisplayOrder", pColumn.DisplayIndex.ToString()},
                {"DefaultValue", pColumn.DefaultValue},
                {"Multiline", pColumn.Multiline.ToString()}
            };
        }

        private ICustomColumn ConvertDataToCustomColumnText(string pName, int pDisplayIndex, int pOriginalIndex,
            IReadOnlyDictionary<string, string> pData)
        {
            string defaultValue;
            // DefaultValue is optional: a missing key and a null value both become an empty
            // string. Multiline is required.
            pData.TryGetValue("DefaultValue", out defaultValue);
            if (defaultValue == null)
            {
                defaultValue = string.Empty;
            }
            bool multiline = bool.Parse(pData["Multiline"]);

            return new CustomColumnText(pName, pDisplayIndex, ColumnLoadStatus.Loaded, pOriginalIndex, defaultValue,
                multiline);
        }

        #endregion

        #region Numeric

        /// <summary>
        /// Adds the fields shared by Number and Formula to the caller's dictionary. Currency is
        /// added only for the Currency format, so the readers fall back to Dollar when it is
        /// absent.
        /// </summary>
        private void ConvertCustomColumnNumericToData(ACustomColumnNumeric pColumn, IDictionary<string, string> pData)
        {
            pData.Add("Format", pColumn.Format.ToString());
            pData.Add("Precision", pColumn.Precision.ToString());
            pData.Add("Totals", pColumn.IncludeInTotals.ToString());

            if (pColumn.Format == ACustomColumnNumeric.NumberFormat.Currency)
            {
                pData.Add("Currency", pColumn.SelectedCurrency.ToString());
            }
        }

        #endregion

        #region Number

        private Dictionary<string, string> ConvertCustomColumnNumberToData(CustomColumnNumber pColumn)
        {
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                {"Name", pColumn.Name},
                {"Subtype", "Number"},
                {"DisplayOrder", pColumn.DisplayIndex.ToString()}
            };

            ConvertCustomColumnNumericToData(pColumn, data);

            // DefaultValue, Min and Max are written only when their Has flag is set. The reader
            // rebuilds each flag from whether the key exists; for example, data with Min but no
            // Max gives hasMin true and hasMax false, with max left at 0.
            if (pColumn.HasDefault)
            {
                data.Add("DefaultValue", pColumn.DefaultValue.ToString());
            }

            if (pColumn.HasMin)
            {
                data.Add("Min", pColumn.Min.ToString());
            }

            if (pColumn.HasMax)
            {
                data.Add("Max", pColumn.Max.ToString());
            }

            return data;
        }

        private ICustomColumn ConvertDataToCustomColumnNumber(string pName, int pDisplayIndex, int pOriginalIndex,
            IReadOnlyDictionary<string, string> pData)
        {
            // Format and Precision are required; Enum.Parse throws ArgumentException for a name
            // that is not in NumberFormat.
            ACustomColumnNumeric.NumberFormat format =
                (ACustomColumnNumeric.NumberFormat)
                    System.Enum.Parse(typeof(ACustomColumnNumeric.NumberFormat), pData["Format"]);
            int precision = int.Parse(pData["Precision"]);
            // A missing Currency means Dollar and a missing Totals means true, so data written
            // without these keys still loads.
            ACustomColumnNumeric.Currency currency = ACustomColumnNumeric.Currency.Dollar;
            if (pData.ContainsKey("Currency"))
            {
                currency =
                    (ACustomColumnNumeric.Currency)
                        System.Enum.Parse(typeof(ACustomColumnNumeric.Currency), pData["Currency"]);
            }

            var totals = true;
            if (pData.ContainsKey("Totals"))
            {
                totals = bool.Parse(pData["Totals"]);
            }

            var hasDefault = false;
            // The value stays 0 when the key is absent; hasDefault, not the value, tells the
            // column whether a default exists.
            var defaultValue = 0f;
            if (pData.ContainsKey("DefaultValue"))
            {
                hasDefault = true;
                defaultValue = float.Parse(pData["DefaultValue"]);
            }

            var hasMin = false;
            var min = 0f;
            if (pData.ContainsKey("Min"))
            {
                hasMin = true;
                min = float.Parse(pData["Min"]);
            }

            var hasMax = false;
            var max = 0f;
            if (pData.ContainsKey("Max"))
            {
                hasMax = true;
                max = float.Parse(pData["Max"]);
            }

            return new CustomColumnNumber(pName, pDisplayIndex, ColumnLoadStatus.Loaded, pOriginalIndex, format,
                precision, currency, totals, hasDefault, defaultValue, hasMin, min, hasMax, max);
        }


        #endregion

        #region Date

        private ICustomColumn ConvertDataToCustomColumnDate(string pName, int pDisplayIndex, int pOriginalIndex,
            IReadOnlyDictionary<string, string> pData)
        {
            // Format and DefaultStyle are required keys.
            string format = pData["Format"];
            CustomColumnDate.DefaultStyle defaultStyle =
                (CustomColumnDate.DefaultStyle)
                    System.Enum.Parse(typeof(CustomColumnDate.DefaultStyle), pData["DefaultStyle"]);

            // Without a DefaultValue key the date falls back to the current local time at load.
            // Only the Custom style writes that key, so every other style gets the load time.
            System.DateTime dateTime = System.DateTime.Now;

            if (pData.ContainsKey("DefaultValue"))
            {
                dateTime = DradeZa.Columns.BSIColumnItemDate.DecodeDate(pData["DefaultValue"]);
            }
            return new CustomColumnDate(pName, pDisplayIndex, ColumnLoadStatus.Loaded, pOriginalIndex, format,
                defaultStyle, dateTime);
        }

        private Dictionary<string, string> ConvertCustomColumnDateToData(CustomColumnDate pColumn)
        {
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                {"Name", pColumn.Name},
                {"Subtype", "Date"},
                {"DisplayOrder", pColumn.DisplayIndex.ToString()},
                {"Format", pColumn.Format},
                {"DefaultStyle", pColumn.SelectedDefaultStyle.ToString()}
            };

            if (pColumn.SelectedDefaultStyle == CustomColumnDate.DefaultStyle.Custom)
            {
                // Encoded with BSIColumnItemDate.EncodeDate, the counterpart of the DecodeDate
                // call used when reading.
                string dateString = DradeZa.Columns.BSIColumnItemDate.EncodeDate(pColumn.CustomDate);

                data.Add("DefaultValue", dateString);
            }

            return data;
        }

        #endregion

        #region Formula

        private ICustomColumn ConvertDataToCustomColumnFormula(string pName, int pDisplayIndex, int pOriginalIndex,
            IReadOnlyDictionary<string, string> pData)
        {
            ACustomColumnNumeric.NumberFormat format =
                (ACustomColumnNumeric.NumberFormat)
                    System.Enum.Parse(typeof(ACustomColumnNumeric.NumberFormat), pData["Format"]);
            int precision = int.Parse(pData["Precision"]);
            ACustomColumnNumeric.Currency currency = ACustomColumnNumeric.Currency.Dollar;
            if (pData.ContainsKey("Currency"))
            {
                currency =
                    (ACustomColumnNumeric.Currency)
                        System.Enum.Parse(typeof(ACustomColumnNumeric.Currency), pData["Currency"]);
            }

            var totals = true;
            if (pData.ContainsKey("Totals"))
            {
                totals = bool.Parse(pData["Totals"]);
            }

            // Expression is required; a missing key throws KeyNotFoundException.
            string expression = pData["Expression"];

            return new CustomColumnFormula(pName, pDisplayIndex, ColumnLoadStatus.Loaded, pOriginalIndex, format,
                precision, currency, totals, expression);
        }

        private Dictionary<string, string> ConvertCustomColumnFormulaToData(CustomColumnFormula pColumn)
        {
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                {"Name", pColumn.Name},
                {"Subtype", "Formula"},
                {"DisplayOrder", pColumn.DisplayIndex.ToString()}
            };

            // Formula reuses the numeric writer, so it carries a Totals key that Choice does not.
            ConvertCustomColumnNumericToData(pColumn, data);

            data.Add("Expression", pColumn.Expression);

            return data;
        }

        #endregion

        #region Choice

        private ICustomColumn ConvertDataToCustomColumnChoice(string pName, int pDisplayIndex, int pOriginalIndex,
            IReadOnlyDictionary<string, string> pData)
        {
            ACustomColumnNumeric.NumberFormat format =
                (ACustomColumnNumeric.NumberFormat)
                    System.Enum.Parse(typeof(ACustomColumnNumeric.NumberFormat), pData["Format"]);
            int precision = int.Parse(pData["Precision"]);
            ACustomColumnNumeric.Currency currency = ACustomColumnNumeric.Currency.Dollar;
            if (pData.ContainsKey("Currency"))
            {
                currency =
                    (ACustomColumnNumeric.Currency)
                        System.Enum.Parse(typeof(ACustomColumnNumeric.Currency), pData["Currency"]);
            }

            // Every item receives the column's precision. The Choice reader reads no Totals key.
            ChoiceItemCollection choiceItems = ConvertDataToChoiceItemList(pData, precision);

            // AllowCustom is required.
            bool allowCustom = bool.Parse(pData["AllowCustom"]);

            return new CustomColumnChoice(pName, pDisplayIndex, ColumnLoadStatus.Loaded, pOriginalIndex, format,
                precision, currency, choiceItems, allowCustom);
        }

        /// <summary>
        /// Reads ItemCount items from keys suffixed #0, #1 and so on. Item#i is required for each i
        /// below ItemCount, while Subject#i and Number#i are optional, falling back to an empty
        /// subject and no numeric value.
        /// </summary>
        private ChoiceItemCollection ConvertDataToChoiceItemList(IReadOnlyDictionary<string, string> pData,
            int pPrecision)
        {
            ChoiceItemCollection choiceItems = new ChoiceItemCollection();

            int itemCount = int.Parse(pData["ItemCount"]);

            string defaultValue;
            // DefaultValue holds the default item's text when that item has no subject; it may be
            // absent, which leaves null here.
            pData.TryGetValue("DefaultValue", out defaultValue);

            for (int i = 0; i < itemCount; i++)
            {
                var itemBase = "Item#" + i;
                string item = pData[itemBase];

                string subject;
                if (!pData.TryGetValue("Subject#" + i, out subject))
                {
                    subject = string.Empty;
                }

                bool hasNumberValue = false;
                float numberValue = 0f;
                string numberString;
                if (pData.TryGetValue("Number#" + i, out numberString))
                {
                    hasNumberValue = true;
                    numberValue = float.Parse(numberString);
                }

                // An item is default when its Default#i text equals its own text, or when its text
                // equals DefaultValue. For example, with Item#1 = "B" and DefaultValue = "B", item
                // 1 is default. Any item whose text equals DefaultValue is marked, so two items
                // with the same text would both be.
                bool defaultItem = false;
                string def;
                if (pData.TryGetValue("Default#" + i, out def) && def == item)
                {
                    defaultItem = true;
                }
                if (item == defaultValue)
                    defaultItem = true;

                choiceItems.Add(
                    new ChoiceItem(item, subject, hasNumberValue, numberValue, pPrecision, defaultItem));
            }
            return choiceItems;
        }

        private Dictionary<string, string> ConvertCustomColumnChoiceToData(CustomColumnChoice pColumn)
        {
            // Choice writes Format and Precision itself instead of using the numeric writer, so no
            // Totals key is written.
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                {"Name", pColumn.Name},
                {"Subtype", "Choice"},
                {"DisplayOrder", pColumn.DisplayIndex.ToString()},
                {"Format", pColumn.Format.ToString()},
                {"Precision", pColumn.Precision.ToString()},
                {"AllowCustom", pColumn.AllowCustomText.ToString()}
            };

            // Currency appears only for the Currency format; the reader defaults to Dollar
            // otherwise.
            if (pColumn.Format == CustomColumnChoice.NumberFormat.Currency)
                data.Add("Currency", pColumn.SelectedCurrency.ToString());

            ConvertChoiceItemsToData(pColumn.ChoiceItems, data);

            return data;
        }

        /// <summary>
        /// Writes the items in the numbered-key layout that ConvertDataToChoiceItemList reads back;
        /// index follows enumeration order, so items are restored in that order.
        /// </summary>
        private void ConvertChoiceItemsToData(ChoiceItemCollection pChoiceItems, IDictionary<string, string> pData)
        {
            pData.Add("ItemCount", pChoiceItems.Count.ToString());

            int index = 0;
            foreach (ChoiceItem item in pChoiceItems)
            {
                pData.Add("Item#" + index, item.Item);

                if (!string.IsNullOrEmpty(item.Subject))
                {
                    pData.Add("Subject#" + index, item.Subject);
                }

                if (item.HasNumericValue)
                {
                    pData.Add("Number#" + index, item.NumericValue.ToString());
                }

                // A default item with a subject is marked by its own Default#i key, and one
                // without a subject by the single DefaultValue key. A second default without a
                // subject would make Add throw ArgumentException, because DefaultValue already
                // exists.
                if (item.Default)
                {
                    if (!string.IsNullOrEmpty(item.Subject))
                    {
                        pData.Add("Default#" + index, item.Item);
                    }
                    else
                    {
                        pData.Add("DefaultValue", item.Item);
                    }

                }

                index++;
            }
        }

        #endregion
    }
}
