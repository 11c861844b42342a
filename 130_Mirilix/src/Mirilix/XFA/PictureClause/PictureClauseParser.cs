/*
 * Wraps a parsed picture clause, a culture, a table of mappings and an optional time-zone ID, and
 * passes them to formatter, parser and validator routines. Each conversion or validation method
 * reads these shared fields, picks a time zone, calls one routine, and returns a fallback value
 * instead of an error when a FormatException is caught; any other exception is rethrown with
 * `throw;`. ParsePictureClause exposes the clause itself, and GetFormatString translates it to a
 * format string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirilix.XFA.PictureClause;
using FParsec;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause
{
	[Serializable]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public class PictureClauseParser
	{
		/// <summary>
		/// Culture name passed unchanged to every formatting and parsing call.
		/// </summary>
		internal string Culture;

		/// <summary>
		/// Nested string-keyed lookup tables handed through unchanged to each routine.
		/// </summary>
		internal Dictionary<string, Dictionary<string, string>> Mappings;

		internal AST.pictureClause Clause;

		/// <summary>
		/// When null, or equal to what StringDecoder returns for an empty argument, the methods
		/// fall back to the machine's own zone.
		/// </summary>
		[DefaultValue]
		public string timeZoneID;

		public AST.pictureClause ParsePictureClause
		{
			get
			{
				return this.Clause;
			}
		}

		/// <summary>
		/// Turns canonical data into display text; on a FormatException the canonical input is
		/// returned untouched.
		/// </summary>
		public string OutputFormat(string canonicalInput)
		{
			string result;
			try
			{
				AST.pictureClause clause = this.Clause;
				string zone = this.timeZoneID;
				// The fallback here is TimeZoneInfo.Local.Id, while ValidateOut and InputParse use
				// TimeZone.CurrentTimeZone.StandardName instead.
				if (zone == null || string.Equals(zone, StringDecoder.Decode("")))
				{
					result = OutputFormatter.outputFormat<string>(clause, TimeZoneInfo.Local.Id, canonicalInput, this.Culture, this.Mappings);
				}
				else
				{
					result = OutputFormatter.outputFormat<string>(clause, this.timeZoneID, canonicalInput, this.Culture, this.Mappings);
				}
			}
			catch (Exception ex)
			{
				object inner = ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex;
				if (inner is FormatException)
				{
					result = canonicalInput;
				}
				else
				{
					throw;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false instead of throwing when a FormatException is caught while checking the
		/// formatted input against the clause.
		/// </summary>
		public bool Validate(string formattedInput)
		{
			bool result;
			try
			{
				AST.pictureClause clause = this.Clause;
				string zone = this.timeZoneID;
				if (zone == null || string.Equals(zone, StringDecoder.Decode("")))
				{
					result = InputParser.validate<string>(clause, TimeZoneInfo.Local.Id, formattedInput, this.Culture, this.Mappings);
				}
				else
				{
					result = InputParser.validate<string>(clause, this.timeZoneID, formattedInput, this.Culture, this.Mappings);
				}
			}
			catch (Exception ex)
			{
				object inner = ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex;
				if (inner is FormatException)
				{
					result = false;
				}
				else
				{
					throw;
				}
			}
			return result;
		}

		public bool ValidateOut(string input)
		{
			bool result;
			try
			{
				AST.pictureClause clause = this.Clause;
				string zone = this.timeZoneID;
				if (zone == null || string.Equals(zone, StringDecoder.Decode("")))
				{
					result = OutputFormatter.validateOut<string>(clause, TimeZone.CurrentTimeZone.StandardName, input, this.Culture, this.Mappings);
				}
				else
				{
					result = OutputFormatter.validateOut<string>(clause, this.timeZoneID, input, this.Culture, this.Mappings);
				}
			}
			catch (Exception ex)
			{
				object inner = ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex;
				if (inner is FormatException)
				{
					result = false;
				}
				else
				{
					throw;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts display text back to canonical form; if parsing raises FormatException, the
		/// formatted input is echoed back.
		/// </summary>
		public string InputParse(string formattedInput)
		{
			string result;
			try
			{
				AST.pictureClause clause = this.Clause;
				string zone = this.timeZoneID;
				if (zone == null || string.Equals(zone, StringDecoder.Decode("")))
				{
					result = InputParser.inputParse<string>(clause, TimeZone.CurrentTimeZone.StandardName, formattedInput, this.Culture, this.Mappings);
				}
				else
				{
					result = InputParser.inputParse<string>(clause, this.timeZoneID, formattedInput, this.Culture, this.Mappings);
				}
			}
			catch (Exception ex)
			{
				object inner = ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex;
				if (inner is FormatException)
				{
					result = formattedInput;
				}
				else
				{
					throw;
				}
			}
			return result;
		}

		/// <summary>
		/// Renders any value of type a through an F# printf format built from a decoded pattern
		/// string.
		/// </summary>
		public string ReturnParseTreeInText<a>(a syntaxTree)
		{
			return PrintfModule.PrintFormatToStringThen<FSharpFunc<a, string>>(new PrintfFormat<FSharpFunc<a, string>, Unit, string, string, a>(StringDecoder.Decode("ᒎᒪ"))).Invoke(syntaxTree);
		}

		public string GetFormatString
		{
			get
			{
				// The clause is translated again on every access; the result is not cached.
				return TranslateToFormatString.translatePictureClause(this.Clause);
			}
		}
	}
}
