/*
 * Maps custom-column enums (checkmark state, default date style, number format and currency) to
 * localized display strings from CoreLoc.Translated. Each switch returns a translation for the
 * members it lists. Any other value falls back to the enum's own name via ToString, so an unlisted
 * member shows its identifier.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.CustomColumns;

using static Mirilix.Revu.Model.Core.CustomColumns.ACustomColumnNumeric;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public static class CustomColumnUIStringExtensions
    {
        public static string ToUIString(this CustomColumnCheckmark.CheckmarkValue pValue)
        {
            switch (pValue)
            {
                case CustomColumnCheckmark.CheckmarkValue.Checked:   return CoreLoc.Translated.STR_Checked;
                case CustomColumnCheckmark.CheckmarkValue.Unchecked: return CoreLoc.Translated.STR_Unchecked;
                default: return pValue.ToString();
            }
        }

        public static string ToUIString(this CustomColumnDate.DefaultStyle pValue)
        {
            switch (pValue)
            {
                case CustomColumnDate.DefaultStyle.None:    return CoreLoc.Translated.StrNone1;
                case CustomColumnDate.DefaultStyle.Current: return CoreLoc.Translated.StrCurrent;
                case CustomColumnDate.DefaultStyle.Custom:  return CoreLoc.Translated.StrCustom;
                // DateCreated has a caption here, but DateStyleConverter's lookup table has no
                // entry for it.
                case CustomColumnDate.DefaultStyle.DateCreated: return CoreLoc.Translated.StrDateCreated;
                default: return pValue.ToString();
            }
        }
        
        public static string ToUIString(this NumberFormat pValue)
        {
            switch (pValue)
            {
                case NumberFormat.Currency: return CoreLoc.Translated.StrNumericCurrency;
                // Normal uses the translation named StrCursorNormal.
                case NumberFormat.Normal:   return CoreLoc.Translated.StrCursorNormal;
                case NumberFormat.Percent:  return CoreLoc.Translated.StrNumericPercentage;
                case NumberFormat.Automatic: return CoreLoc.Translated.StrAutomatic;
                default: return pValue.ToString();
            }
        }

        /// <summary>
        /// CurrencyValueConverter builds its lookup keys from these captions, so two currencies
        /// with the same caption would make that table fail to initialize.
        /// </summary>
        public static string ToUIString(this Currency pValue)
        {
            switch (pValue)
            {
                case Currency.Deutschmark: return CoreLoc.Translated.StrCurrencyDeutschmark;
                case Currency.Dollar: return CoreLoc.Translated.StrCurrencyDollar;
                case Currency.Euro: return CoreLoc.Translated.StrCurrencyEuro;
                case Currency.Franc: return CoreLoc.Translated.StrCurrencyFranc;
                case Currency.Guilder: return CoreLoc.Translated.StrCurrencyGuilder;
                case Currency.Krona: return CoreLoc.Translated.StrCurrencyKrona;
                case Currency.Lira: return CoreLoc.Translated.StrCurrencyLira;
                case Currency.Peseta: return CoreLoc.Translated.StrCurrencyPeseta;
                case Currency.Pound: return CoreLoc.Translated.StrCurrencyPound;
                case Currency.Wan: return CoreLoc.Translated.StrCurrencyWan;
                case Currency.Yen: return CoreLoc.Translated.StrCurrencyYen;
                default: return pValue.ToString();
            }
        }
    }
}
