/*
 * Holds an immutable validation outcome, a ValidationResultType plus a message, built directly or
 * through the Pass and Fail helpers.
 */
using System;

namespace Mirilix.Studio.Management
{
	public class ValidationResult
	{
		private readonly ValidationResultType _type;
		private readonly string _message;

		public ValidationResult(ValidationResultType type, string message)
		{
			_type = type;
			_message = message;
		}

		public ValidationResultType Type { get { return _type; } }

		public string Message { get { return _message; } }

		/// <summary>
		/// The message goes through string.Format, so literal braces must be doubled and a
		/// placeholder index beyond args throws FormatException.
		/// </summary>
		public static ValidationResult Fail(string message, params object[] args)
		{
			return new ValidationResult(ValidationResultType.Fail, string.Format(message, args));
		}

		public static ValidationResult Pass(string message, params object[] args)
		{
			return new ValidationResult(ValidationResultType.Pass, string.Format(message, args));
		}
	}
}
