using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FParsec;

namespace Mirilix.Core.XFA.PictureClause
{
	using static AST;

	/// <summary>
	/// Functionality for initially trying to translate picture clauses that can't be parsed for some reason
	/// into well-known .NET format strings and picture clause strings.
	/// </summary>
	public static class TranslatePredefined
	{
		#region Predefined Picture Clause Translation
		/// <summary>
		/// Translate a global token to its LDML format equivalent.
		/// </summary>
		/// <param name="gt">The token</param>
		/// <returns>The LDML format token equivalent.</returns>
		public static string translateGlobalToken(globalToken gt)
		{
			// Any global token that is neither literal nor non-literal becomes "?".
			return gt.IsLiteral ? "*" : (gt.IsNonLiteral ? "+" : "?");
		}

		/// <summary>
		/// Translate a common token to its LDML format equivalent.
		/// </summary>
		/// <param name="ct">The token</param>
		/// <returns>The LDML format token equivalent.</returns>
		public static string translateCommonToken(commonToken ct)
		{
			if (ct.IsGlobalToken)
				return translateGlobalToken(((commonToken.GlobalToken)ct).item);
			else if (ct.IsLITERAL)
				return ((commonToken.LITERAL)ct).item;
			else // IsCOMMENT
				return "'" + ((commonToken.COMMENT)ct).item + "'";
		}

		/// <summary>
		/// Translate a time token to its LDML format equivalent.
		/// </summary>
		/// <param name="tt">The token</param>
		/// <returns>The LDML format token equivalent.</returns>
		public static string translateTimeToken(timeToken tt)
		{
			// Case matters in this mapping. For example, Hour maps to "h" while Upper12Hour maps
			// to "K", and Minute maps to "M" in time patterns. The same letter can mean something
			// else in date patterns, so the date and time sections must stay separate.
			if (tt.IsHour)
				return "h";
			else if (tt.IsHourPad0)
				return "hh";
			else if (tt.Is12Hour)
				return "k";
			else if (tt.Is12HourPad0)
				return "kk";
			else if (tt.Is24Hour)
				return "H";
			else if (tt.Is24HourPad0)
				return "HH";
			else if (tt.IsUpper12Hour)
				return "K";
			else if (tt.IsUpper12HourPad0)
				return "KK";
			else if (tt.IsMinute)
				return "M";
			else if (tt.IsMinutePad0)
				return "MM";
			else if (tt.IsSecond)
				return "S";
			else if (tt.IsSecondPad0)
				return "SS";
			else if (tt.IsMillisecond)
				return "FFF";
			else if (tt.IsAm_pm)
				return "A";
			else if (tt.IsZone)
				return "Z";
			else if (tt.IsHh_mm)
				return "z";
			else if (tt.IsZoneParts)
				return "zz";
			else // IsCommonToken
				return translateCommonToken(((timeToken.TIME_COMMON_TOKEN)tt).item);
		}

		/// <summary>
		/// Translate a date token to its LDML format equivalent.
		/// </summary>
		/// <param name="dt">The token</param>
		/// <returns>The LDML format token equivalent.</returns>
		public static string translateDateToken(dateToken dt)
		{
			if(dt.IsDay)
				return "D";
			else if (dt.IsDayPad0)
				return "DD";
			else if (dt.IsDayOfYear)
				return "J";
			else if (dt.IsDayOfYearPad0)
				return "JJJ";
			else if (dt.IsMonth)
				return "M";
			else if(dt.IsMonthPad0)
				return "MM";
			else if (dt.IsMonthAbrev)
				return "MMM";
			else if (dt.IsMonthFull)
				return "MMMM";
			else if (dt.IsDayOfWeek)
				return "E";
			else if (dt.IsDayOfWeekAbrev)
				return "EEE";
			else if (dt.IsDayOfWeekFull)
				return "EEEE";
			else if (dt.IsDayOfWeekNumFmt)
				return "e";
			else if (dt.IsEra)
				return "G";
			else if (dt.IsLast2YearsOfCentury)
				return "YY";
			else if (dt.IsFullYear)
				return "YYYY";
			else if (dt.IsWeekOfMonth)
				return "w";
			else if (dt.IsWeekOfMonthPad0)
				return "WW";
			else // IsCommonToken
				return translateCommonToken(((dateToken.DATE_COMMON_TOKEN)dt).item);
		}

		/// <summary>
		/// Translate a numeric token to its LDML format equivalent.
		/// </summary>
		/// <param name="nt">The token</param>
		/// <returns>The LDML format token equivalent.</returns>
		public static string translateNumericToken(numToken nt)
		{
			// Digit0 is emitted as "8" and Digit9 as "9". The currency, credit and debit tokens
			// map to one- or two-character forms, where the doubled or uppercase form is the
			// strict or required variant.
			if (nt.IsDigit0)
				return "8";
			else if (nt.IsDigit9)
				return "9";
			else if (nt.IsDigitOptional)
				return "z";
			else if (nt.IsDigitReq)
				return "Z";
			else if (nt.IsDigitOptBeforeSign)
				return "S";
			else if (nt.IsDigitOptAfterSign)
				return "s";
			else if (nt.IsExponent)
				return "E";
			else if (nt.IsCurrency)
				return "$";
			else if (nt.IsCurrencyStrict)
				return "$$";
			else if (nt.IsCredit)
				return "CR";
			else if (nt.IsCreditOptional)
				return "cr";
			else if (nt.IsDebit)
				return "DB";
			else if (nt.IsDebitOptional)
				return "db";
			else if (nt.IsBracketStart)
				return "(";
			else if (nt.IsBracketEnd)
				return ")";
			else if (nt.IsPeriod)
				return ".";
			else if (nt.IsVPos)
				return "V";
			else if (nt.IsVPosOptional)
				return "v";
			else if (nt.IsGroupSeperator)
				return ",";
			else if (nt.IsPercent)
				return "%";
			else // IsCommonToken
				return translateCommonToken(((numToken.NUM_COMMON_TOKEN)nt).item);
		}

		/// <summary>
		/// Translate a text token to its LDML format equivalent.
		/// </summary>
		/// <param name="tt">The token</param>
		/// <returns>The LDML format token equivalent.</returns>
		public static string translateTextToken(textToken tt)
		{
			// In text patterns, Numeric emits "0" and NumericOptional emits "9".
			if (tt.IsAlpha)
				return "A";
			else if (tt.IsAlphaNum)
				return "X";
			else if(tt.IsOlphaNumExt)
				return "O";
			else if (tt.IsNumeric)
				return "0";
			else if (tt.IsNumericOptional)
				return "9";
			else // IsCommonToken
				return translateCommonToken(((textToken.TEXT_COMMON_TOKEN)tt).item);
		}

		/// <summary>
		/// Translate a date picture clause to its LDML format equivalent.
		/// </summary>
		/// <param name="dpc">The date picture clause.</param>
		/// <returns>The LDML format string equivalent.</returns>
		public static string translateDate(FSharpList<dateToken> dpc)
		{
			// The tokens are concatenated in order with no separators. An empty list yields an
			// empty string, which leaves an empty section body.
			return dpc.Aggregate<dateToken, string>(String.Empty, (state, token) => String.Format("{0}{1}", state, translateDateToken(token)));
		}

		/// <summary>
		/// Translate a time picture clause to its LDML format equivalent.
		/// </summary>
		/// <param name="tpc">The time picture clause.</param>
		/// <returns>The LDML format string equivalent.</returns>
		public static string translateTime(FSharpList<timeToken> tpc)
		{
			return tpc.Aggregate<timeToken, string>(String.Empty, (state, token) => String.Format("{0}{1}", state, translateTimeToken(token)));
		}

		/// <summary>
		/// Translate a simple picture clause (like a date or textual picture clause) to its 
		/// LDML format equivalent.
		/// </summary>
		/// <param name="spc">The simple picture clause.</param>
		/// <returns>The LDML format string equivalent.</returns>
		public static string translateSimplePictureClause(simplePictureClause spc)
		{
			if (spc.IsDatePictureClause)
				return translateDate(((simplePictureClause.DatePictureClause) spc).item);
			else if(spc.IsTimePictureClause)
				return translateTime(((simplePictureClause.TimePictureClause) spc).item);
			else if (spc.IsNumericPictureClause)
			{
				FSharpList<numToken> t = ((simplePictureClause.NumericPictureClause) spc).item;
				return t.Aggregate<numToken, string>(String.Empty, (state, token)
					=> String.Format("{0}{1}", state, translateNumericToken(token)));
			}
			else if (spc.IsTextPictureClause)
			{
				FSharpList<textToken> t = ((simplePictureClause.TextPictureClause) spc).item;
				return t.Aggregate<textToken, string>(String.Empty, (state, token)
					=> String.Format("{0}{1}", state, translateTextToken(token)));
			}
			else if (spc.IsNullPictureClause)
			{
				FSharpList<numToken> t = ((simplePictureClause.NullPictureClause) spc).item;
				return t.Aggregate<numToken, string>(String.Empty, (state, token)
					=> String.Format("{0}{1}", state, translateNumericToken(token)));
			}
			else // IsZeroPictureClause
			{
				FSharpList<numToken> t = ((simplePictureClause.ZeroPictureClause)spc).item;
				return t.Aggregate<numToken, string>(String.Empty, (state, token)
					=> String.Format("{0}{1}", state, translateNumericToken(token)));
			}
		}

		/// <summary>
		/// Translate a predefined clause to its LDML format equivalent.
		/// </summary>
		/// <param name="pdpc">The predefined picture clause.</param>
		/// <param name="locale">The desired locale.</param>
		/// <param name="localeMap">The collective knowledge of how patterns from THAT locale are encoded. It 
		/// then becomes a problem of turning one ICU string format into another ICU string format.</param>
		/// <returns>The LDML format string equivalent.</returns>
		/// <exception cref="NotSupportedException">The clause combines a date and a time.</exception>
		public static string translatePredefinedClause(predefinedPictureClause pdpc,
			string locale,
			Dictionary<string, Dictionary<string, string>> localeMap)
			{
			// The lookup falls back per key rather than per locale. A locale that is present but
			// lacks a given key still gets that key from LocaleInfo.DEFAULT_LOCALE_INFO. An
			// unknown locale uses the defaults for every key.
			bool localeExists = localeMap.TryGetValue(locale, out var localeStore);

			// Only single-part kinds are handled here; combined date-and-time kinds reach the
			// final throw. Callers split those into a date part and a time part and call this
			// method once for each part. DateTimeMed reads the DATE_MED entry and TimeDateMed
			// reads the TIME_MED entry, so each yields one part only.
			if (pdpc.IsDateShort)
				return localeExists && localeStore.ContainsKey("DATE_SHORT") ? 
					localeStore["DATE_SHORT"] : LocaleInfo.DEFAULT_LOCALE_INFO["DATE_SHORT"];
			else if (pdpc.IsDateMedium)
				return localeExists && localeStore.ContainsKey("DATE_MED") ? 
					localeStore["DATE_MED"] : LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"];
			else if (pdpc.IsDateLong)
				return localeExists && localeStore.ContainsKey("DATE_LONG") ? 
					localeStore["DATE_LONG"] : LocaleInfo.DEFAULT_LOCALE_INFO["DATE_LONG"];
			else if (pdpc.IsDateFull)
				return localeExists && localeStore.ContainsKey("DATE_FULL") ? 
					localeStore["DATE_FULL"] : LocaleInfo.DEFAULT_LOCALE_INFO["DATE_FULL"];
			else if (pdpc.IsDateTimeMed)
				return localeExists && localeStore.ContainsKey("DATE_MED") ? 
					localeStore["DATE_MED"] : LocaleInfo.DEFAULT_LOCALE_INFO["DATE_MED"];
			else if (pdpc.IsTimeShort)
				return localeExists && localeStore.ContainsKey("TIME_SHORT") ? 
					localeStore["TIME_SHORT"] : LocaleInfo.DEFAULT_LOCALE_INFO["TIME_SHORT"];
			else if (pdpc.IsTimeMedium)
				return localeExists && localeStore.ContainsKey("TIME_MED") ? 
					localeStore["TIME_MED"] : LocaleInfo.DEFAULT_LOCALE_INFO["TIME_MED"];
			else if (pdpc.IsTimeLong)
				return localeExists && localeStore.ContainsKey("TIME_LONG") ? 
					localeStore["TIME_LONG"] : LocaleInfo.DEFAULT_LOCALE_INFO["TIME_LONG"];
			else if (pdpc.IsTimeFull)
				return localeExists && localeStore.ContainsKey("TIME_FULL") ? 
					localeStore["TIME_FULL"] : LocaleInfo.DEFAULT_LOCALE_INFO["TIME_FULL"];
			else if (pdpc.IsTimeDateMed)
				return localeExists && localeStore.ContainsKey("TIME_MED") ? 
					localeStore["TIME_MED"] : LocaleInfo.DEFAULT_LOCALE_INFO["TIME_MED"];
			else if (pdpc.IsNumPattInteger)
				return localeExists && localeStore.ContainsKey("NUM_PAT_INTEGER") ? 
					localeStore["NUM_PAT_INTEGER"] : LocaleInfo.DEFAULT_LOCALE_INFO["NUM_PAT_INTEGER"];
			else if (pdpc.IsNumPattDecimal)
				return localeExists && localeStore.ContainsKey("NUM_PAT_NUMERIC") ? 
					localeStore["NUM_PAT_NUMERIC"] : LocaleInfo.DEFAULT_LOCALE_INFO["NUM_PAT_NUMERIC"];
			else if (pdpc.IsNumPattCurrency)
				return localeExists && localeStore.ContainsKey("NUM_PAT_CURRENCY") ? 
					localeStore["NUM_PAT_CURRENCY"] : LocaleInfo.DEFAULT_LOCALE_INFO["NUM_PAT_CURRENCY"];
			else if (pdpc.IsNumPattPercent)
				return localeExists && localeStore.ContainsKey("NUM_PAT_PERCENT") ? localeStore["NUM_PAT_PERCENT"] :
					LocaleInfo.DEFAULT_LOCALE_INFO["NUM_PAT_PERCENT"];
			else
				throw new NotSupportedException();
		}

		/// <summary>
		/// Translate a locale-specific predefined clause to its LDML format equivalent.
		/// </summary>
		/// <param name="lpc">The locale-specific predefined picture clause.</param>
		/// <param name="locale">The desired locale.</param>
		/// <param name="localeMap">The collective knowledge of how patterns from THAT locale are encoded. It 
		/// then becomes a problem of turning one ICU string format into another ICU string format.</param>
		/// <returns>The LDML format string equivalent.</returns>
		internal static string translateLocalePredefinedClause(localeSpecificPictureClause lpc, string locale,
			Dictionary<string, Dictionary<string, string>> localeMap)
		{
			var tuple = ((localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)lpc);
			string s = tuple.item2;
			locale = s;
			predefinedPictureClause pdpc = tuple.item1;

			// The locale name s is written into each category's parentheses, and the pattern body
			// goes in braces. Doubled braces in the format string produce literal braces. For
			// example, s "fr_FR" with body "DD/MM/YYYY" gives "date(fr_FR){DD/MM/YYYY}".
			if (pdpc.IsDateShort || pdpc.IsDateMedium || pdpc.IsDateLong || pdpc.IsDateFull || pdpc.IsDateTimeMed)
				return String.Format("date({0}){{{1}}}", s, translatePredefinedClause(pdpc, locale, localeMap));
			else if (pdpc.IsTimeShort || pdpc.IsTimeMedium || pdpc.IsTimeLong || pdpc.IsTimeFull || pdpc.IsTimeDateMed)
				return String.Format("time({0}){{{1}}}", s, translatePredefinedClause(pdpc, locale, localeMap));
			else if (pdpc.IsDateTimeShort)
				return String.Format("date({0}){{{1}}} time({0}){{{2}}}", s,
					translatePredefinedClause(predefinedPictureClause.DateShort, locale, localeMap),
					translatePredefinedClause(predefinedPictureClause.TimeShort, locale, localeMap));
			else if (pdpc.IsDateTimeMedium)
				return String.Format("date({0}){{{1}}} time({0}){{{2}}}", s,
					translatePredefinedClause(predefinedPictureClause.DateMedium, locale, localeMap),
					translatePredefinedClause(predefinedPictureClause.TimeMedium, locale, localeMap));
			else if (pdpc.IsDateTimeLong)
				return String.Format("date({0}){{{1}}} time({0}){{{2}}}", s,
					translatePredefinedClause(predefinedPictureClause.DateLong, locale, localeMap),
					translatePredefinedClause(predefinedPictureClause.TimeLong, locale, localeMap));
			else if (pdpc.IsDateTimeFull)
				return String.Format("date({0}){{{1}}} time({0}){{{2}}}", s,
					translatePredefinedClause(predefinedPictureClause.DateFull, locale, localeMap),
					translatePredefinedClause(predefinedPictureClause.TimeFull, locale, localeMap));
			else if (pdpc.IsDateTimeDefault)
				return String.Format("date({0}){{{1}}} time({0}){{{2}}}", s,
					translatePredefinedClause(predefinedPictureClause.DateMedium, locale, localeMap),
					translatePredefinedClause(predefinedPictureClause.TimeMedium, locale, localeMap));
			else // numeric patterns
				return String.Format("num({0}){{{1}}}", s, translatePredefinedClause(pdpc, locale, localeMap));
		}

		/// <summary>
		/// Translate local clause to its LDML format equivalent.
		/// </summary>
		/// <param name="lpc">The locale-specific picture clause.</param>
		/// <param name="locale">The desired locale.</param>
		/// <param name="localeMap">The collective knowledge of how patterns from THAT locale are encoded. It 
		/// then becomes a problem of turning one ICU string format into another ICU string format.</param>
		/// <returns>The LDML format string equivalent.</returns>
		public static string translateLocaleClause(localeSpecificPictureClause lpc, string locale, Dictionary<string, Dictionary<string, string>> localeMap)
		{
			// Predefined clauses carry the pair as (clause, locale). Simple clauses carry it as
			// (locale, clause), which is why the items are read in the opposite order below.
			if(lpc.IsLocaleSpecificPredefinedPictureClause)
			{
				return translateLocalePredefinedClause(lpc, locale, localeMap);
			}

			// Past this point the clause is assumed to be a LocaleSpecificSimplePictureClause. Any
			// other kind would fail this cast.
			var tuple2 = ((localeSpecificPictureClause.LocaleSpecificSimplePictureClause)lpc);
			string sc = tuple2.item1;
			simplePictureClause spc = tuple2.item2;

			if (spc.IsDatePictureClause)
				return String.Format("date({0}){{{1}}}", sc, translateSimplePictureClause(spc));
			else if (spc.IsTimePictureClause)
				return String.Format("time({0}){{{1}}}", sc, translateSimplePictureClause(spc));
			else if (spc.IsNumericPictureClause)
				return String.Format("num({0}){{{1}}}", sc, translateSimplePictureClause(spc));
			else if (spc.IsTextPictureClause)
				return String.Format("text({0}){{{1}}}", sc, translateSimplePictureClause(spc));
			else if (spc.IsNullPictureClause)
				return String.Format("null({0}){{{1}}}", sc, translateSimplePictureClause(spc));
			else // IsZeroPictureClause
				return String.Format("zero({0}){{{1}}}", sc, translateSimplePictureClause(spc));
		}

		/// <summary>
		/// Handles translation of special compound clauses.  In this case, handles versions that require the locale.
		/// </summary>
		/// <param name="pdpc">The clause to translate.</param>
		/// <param name="locale">The desired locale.</param>
		/// <param name="localeMap">The collective knowledge of how patterns from THAT locale are encoded. It 
		/// then becomes a problem of turning one ICU string format into another ICU string format.</param>
		/// <returns>The translated clause.</returns>
		public static string translateLocaleCompoundClause(simpleLocaleSpecificCompoundPictureClause pdpc, string locale,
			Dictionary<string, Dictionary<string, string>> localeMap)
		{
			simpleLocaleSpecificCompoundPictureClause tlpc = pdpc;

			// Comments are quoted again with single quotes so the reparse treats them as literal
			// text. Literals are emitted bare.
			if (tlpc is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)
				return "'" + ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)tlpc).item + "'";
			else if (tlpc is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
				return ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)tlpc).item;
			else
				return translateLocaleClause(
					((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)tlpc).item,
					locale, localeMap);
		}

		/// <summary>
		/// Handles translation of special compound clauses.  In this case, handles versions that don't require the locale.
		/// </summary>
		/// <param name="cdc">The clause to translate.</param>
		/// <returns>The translated clause.</returns>
		public static string translateCompoundClause<a, b>(simpleCompoundPictureClause cdc, a locale, b localeMap)
		{
			simpleCompoundPictureClause tcdc = cdc;

			if (tcdc is simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)
				return "'" + ((simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)tcdc).item + "'";
			else if (tcdc is simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)
				return ((simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)tcdc).item;

			simpleCompoundPictureClausePart clause = ((simpleCompoundPictureClause.SimpleCompoundPictureClause)tcdc).item;

			// A compound part is either a time part or a date part; anything that is not a time
			// part is cast as a date part.
			if (clause is simpleCompoundPictureClausePart.TimeCompoundPictureClause)
				return "time{" + translateTime(((simpleCompoundPictureClausePart.TimeCompoundPictureClause)clause).item) + "}";
			else
				return "date{" + translateDate(((simpleCompoundPictureClausePart.DateCompoundPictureClause)clause).item) + "}";
		}

		/// <summary>
		/// Translate an alternate predefined clause to its LDML format equivalent.
		/// </summary>
		/// <param name="pdpc">The alternative.</param>
		/// <param name="locale">The desired locale.</param>
		/// <param name="localeMap">The collective knowledge of how patterns from THAT locale are encoded. It 
		/// then becomes a problem of turning one ICU string format into another ICU string format.</param>
		/// <returns>The LDML format string equivalent.</returns>
		internal static string translateAlternatePredefinedClause(simpleAlternatePictureClause pdpc,
			string locale,
			Dictionary<string, Dictionary<string, string>> localeMap)
		{
			// This cast assumes the caller has already checked
			// IsSimpleAlternatePredefinedPictureClause.
			simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause pd =
				((simpleAlternatePictureClause.SimpleAlternatePredefinedPictureClause)pdpc);

			predefinedPictureClause ppc = pd.item;

			// This does the same category split as translateLocalePredefinedClause, but without a
			// locale name in parentheses. The output looks like "date{...}" or "date{...}
			// time{...}".
			if (ppc.IsDateShort || ppc.IsDateMedium || ppc.IsDateLong || ppc.IsDateFull || ppc.IsDateTimeMed)
				return String.Format("date{{{0}}}", translatePredefinedClause(ppc, locale, localeMap));
			else if (ppc.IsTimeShort || ppc.IsTimeMedium || ppc.IsTimeLong || ppc.IsTimeFull || ppc.IsTimeDateMed)
				return String.Format("time{{{0}}}", translatePredefinedClause(ppc, locale, localeMap));
			else if (ppc.IsDateTimeShort)
				return "date{" + translatePredefinedClause(predefinedPictureClause.DateShort, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeShort, locale, localeMap) + "}";
			else if (ppc.IsDateTimeMedium)
				return "date{" + translatePredefinedClause(predefinedPictureClause.DateMedium, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeMedium, locale, localeMap) + "}";
			else if (ppc.IsDateTimeLong)
				return "date{" + translatePredefinedClause(predefinedPictureClause.DateLong, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeLong, locale, localeMap) + "}";
			else if (ppc.IsDateTimeFull)
				return "date{" + translatePredefinedClause(predefinedPictureClause.DateFull, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeFull, locale, localeMap) + "}";
			else if (ppc.IsDateTimeDefault)
				return "date{" + translatePredefinedClause(predefinedPictureClause.DateMedium, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeMedium, locale, localeMap) + "}";
			else // numeric patterns
				return String.Format("num{{{0}}}", translatePredefinedClause(ppc, locale, localeMap));
		}

		/// <summary>
		/// Translate an alternative picture clause.
		/// </summary>
		/// <param name="pdpc">The clause to translate.</param>
		/// <param name="locale">The desired locale.</param>
		/// <param name="localeMap">The collective knowledge of how patterns from THAT locale are encoded. It 
		/// then becomes a problem of turning one ICU string format into another ICU string format.</param>
		/// <returns>The LDML format string equivalent.</returns>
		public static string translateAlternateClause(simpleAlternatePictureClause pdpc,
			string locale,
			Dictionary<string, Dictionary<string, string>> localeMap)
		{
			// Each alternative keeps its own category prefix, so the joined "a|b" string reparses
			// with the right kind for every branch.
			if (pdpc.IsSimpleAlternatePictureClause)
			{
				simplePictureClause spc = ((simpleAlternatePictureClause.SimpleAlternatePictureClause)pdpc).item;

				if (spc.IsDatePictureClause)
					return String.Format("date{{{0}}}", translateSimplePictureClause(spc));
				else if (spc.IsTimePictureClause)
					return String.Format("time{{{0}}}", translateSimplePictureClause(spc));
				else if (spc.IsNumericPictureClause)
					return String.Format("num{{{0}}}", translateSimplePictureClause(spc));
				else if (spc.IsTextPictureClause)
					return String.Format("text{{{0}}}", translateSimplePictureClause(spc));
				else if (spc.IsNullPictureClause)
					return String.Format("null{{{0}}}", translateSimplePictureClause(spc));
				else // IsZeroPictureClause
					return String.Format("zero{{{0}}}", translateSimplePictureClause(spc));
			}
			else if (pdpc.IsSimpleAlternateCompoundPictureClause)
			{
				FSharpList<simpleCompoundPictureClause> entries =
					((simpleAlternatePictureClause.SimpleAlternateCompoundPictureClause)pdpc).item;

				// Compound parts are joined with no separator. Literals and quoted comments
				// between the date and time sections supply any spacing themselves. The locale
				// arguments are passed through, but translateCompoundClause does not read them.
				return entries.Aggregate<simpleCompoundPictureClause, string>(String.Empty, (state, token)
					=> String.Format("{0}{1}", state, translateCompoundClause(token, locale, localeMap)));
			}
			else if (pdpc.IsSimpleAlternatePredefinedPictureClause)
			{
				return translateAlternatePredefinedClause(pdpc, locale, localeMap);
			}
			else // IsSimpleAlternateLocaleSpecificPictureClause
			{
				localeSpecificPictureClause clause =
					((simpleAlternatePictureClause.SimpleAlternateLocaleSpecificPictureClause)pdpc).item;

				return translateLocaleClause(clause, locale, localeMap);
			}
		}

		/// <summary>
		/// Translate a predefined clause using the predefined translation rules.
		/// </summary>
		/// <param name="pc">The clause.</param>
		/// <param name="locale">The desired locale.</param>
		/// <param name="localeMap">The collective knowledge of how patterns from THAT locale are encoded. It 
		/// then becomes a problem of turning one ICU string format into another ICU string format.</param>
		/// <returns>The translated clause.</returns>
		internal static pictureClause translatePredefinedClausePredefined(pictureClause pc, string locale,
			Dictionary<string, Dictionary<string, string>> localeMap)
		{
			var pdpc = ((pictureClause.PredefinedPictureClause)pc);

			var ppc = pdpc.item;

			// Combined date-and-time kinds are rebuilt as two sections, "date{...} time{...}", and
			// the result is parsed again. DateTimeDefault uses the medium date and medium time
			// patterns. Every other kind goes straight to translatePredefinedClause, so it must be
			// a single-part kind.
			if (ppc.IsDateTimeShort)
				return Parser.test(Parser.pictureClause,
					"date{" + translatePredefinedClause(predefinedPictureClause.DateShort, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeShort, locale, localeMap) + "}");
			else if (ppc.IsDateTimeMedium)
				return Parser.test(Parser.pictureClause,
					"date{" + translatePredefinedClause(predefinedPictureClause.DateMedium, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeMedium, locale, localeMap) + "}");
			else if (ppc.IsDateTimeLong)
				return Parser.test(Parser.pictureClause,
					"date{" + translatePredefinedClause(predefinedPictureClause.DateLong, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeLong, locale, localeMap) + "}");
			else if (ppc.IsDateTimeFull)
				return Parser.test(Parser.pictureClause,
					"date{" + translatePredefinedClause(predefinedPictureClause.DateFull, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeFull, locale, localeMap) + "}");
			else if (ppc.IsDateTimeDefault)
				return Parser.test(Parser.pictureClause,
					"date{" + translatePredefinedClause(predefinedPictureClause.DateMedium, locale, localeMap)
					+ "} time{" + translatePredefinedClause(predefinedPictureClause.TimeMedium, locale, localeMap) + "}");
			else
				return Parser.test(Parser.pictureClause, translatePredefinedClause(ppc, locale, localeMap));
		}

		/// <summary>
		/// Handles translation attempts on a passed clause.
		/// </summary>
		/// <param name="pc">The clause.</param>
		/// <param name="locale">The desired locale.</param>
		/// <param name="localeMap">The collective knowledge of how patterns from THAT locale are encoded. It 
		/// then becomes a problem of turning one ICU string format into another ICU string format.</param>
		/// <returns>The translated clause.</returns>
		public static pictureClause translateClause(pictureClause pc, string locale,
			Dictionary<string, Dictionary<string, string>> localeMap)
		{
			if (pc.IsPredefinedPictureClause)
			{
				return translatePredefinedClausePredefined(pc, locale, localeMap);
			}
			else if (pc.IsLocaleSpecificCompoundPictureClause)
			{
				var lspc = ((pictureClause.LocaleSpecificCompoundPictureClause)pc);

				var patternDecomp = lspc.item;

				// Each locale-specific compound piece is translated in order and the pieces are
				// concatenated, and the whole string is then parsed once. A piece that fails to
				// translate stops the entire clause from being built.
				return Parser.test(
					Parser.pictureClause,
					patternDecomp.Aggregate<simpleLocaleSpecificCompoundPictureClause, string>(
						String.Empty,
						(state, token) => String.Format("{0}{1}", state, translateLocaleCompoundClause(token, locale, localeMap))));
			}
			else if (pc.IsAlternatePictureClause)
			{
				var pdpc = ((pictureClause.AlternatePictureClause)pc);

				FSharpList<simpleAlternatePictureClause> entries = pdpc.item;

				string alternatePattern = entries.Aggregate<simpleAlternatePictureClause, string>(String.Empty, (state, token)
					=> String.Format("{0}|{1}", state, translateAlternateClause(token, locale, localeMap)));

				// Each alternative is prefixed with "|" during the fold, so the leading bar is
				// stripped before parsing. For example, entries translating to "date{D}" and
				// "num{9}" fold to "|date{D}|num{9}" and are parsed as "date{D}|num{9}". An empty
				// list folds to the empty string, and that is parsed as is.
				return Parser.test(Parser.pictureClause, alternatePattern.StartsWith("|") ?
					alternatePattern.Substring(1) : alternatePattern);
			}
			else
			{
				// Clauses that are not predefined, locale-specific compound, or alternate are
				// returned unchanged, with no translation or reparse.
				return pc;
			}
		}
		#endregion
	}
}
