using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities
{
	/// <summary>
	/// An immutable result with one message, formatted once at construction.
	/// </summary>
	public class CheckResult
	{
		private readonly CheckResultType type;
		private readonly string message;
		public CheckResult( CheckResultType type, string format, params object[] args )
		{
			// An empty format is rejected because every result must carry a message. The parameter
			// name reported is "message", not "format".
			if ( string.IsNullOrEmpty( format ) )
			{
				throw new ArgumentNullException( "message" );
			}

			this.type = type;
			// The args are formatted here, so a format with braces but no args still goes through
			// string.Format and can throw.
			this.message = string.Format( format, args );
		}

		public CheckResultType Type
		{
			get { return this.type; }
		}

		public string Message
		{
			get { return this.message; }
		}

		public IEnumerable<CheckResult> ToEnumerable()
		{
			return new List<CheckResult>() { this };
		}

		public bool Passed()
		{
			return this.Type == CheckResultType.Pass;
		}

		public bool Failed()
		{
			return this.Type == CheckResultType.Fail;
		}

		public bool Unclear()
		{
			return this.Type == CheckResultType.Unclear;
		}

		public static CheckResult Pass( string format, params object[] args )
		{
			return new CheckResult( CheckResultType.Pass, format, args );
		}

		public static CheckResult Fail( string format, params object[] args )
		{
			return new CheckResult( CheckResultType.Fail, format, args );
		}

		public static CheckResult Unclear( string format, params object[] args )
		{
			return new CheckResult( CheckResultType.Unclear, format, args );
		}

		/// <summary>
		/// Puts the exception message on a new line after the formatted text. The combined text is
		/// then passed as an argument rather than as a format, so braces in it are kept as they are.
		/// </summary>
		public static CheckResult Unclear( Exception error, string format, params object[] args )
		{
			var oMessageBuilder = new StringBuilder();
			oMessageBuilder.AppendFormat( format, args );
			oMessageBuilder.AppendLine();
			oMessageBuilder.Append( error.Message );

			return new CheckResult( CheckResultType.Unclear, "{0}", oMessageBuilder.ToString() );
		}
	}
}
