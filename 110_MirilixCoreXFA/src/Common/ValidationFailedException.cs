/*
 * An exception that carries a ValidationFailedType, telling callers whether a failed validation is
 * a warning or an error. The constructors that take a FormatTest, ScriptTest or NullTest translate
 * the setting the same way: warning maps to warning, and every other value, disabled included,
 * maps to error.
 */
using Mirilix.Core.XFA.DOMHierarchy;
using System;

namespace Mirilix.Core.XFA.Common
{
    public class ValidationFailedException : Exception
    {
        /// <summary>
        /// Set only in the constructors and read-only afterwards.
        /// </summary>
        public ValidationFailedType ValidationFailedType { get; private set; }

        /// <summary>
        /// Defaults to an empty message, no inner exception and error severity.
        /// </summary>
        public ValidationFailedException() : this(string.Empty, null, ValidationFailedType.error) { }
        public ValidationFailedException(string message, ValidationFailedType validationFailedType)
            : this(message, null, validationFailedType) { }
        public ValidationFailedException(string message, Exception inner, ValidationFailedType validationFailedType)
            : base(message, inner)
        { this.ValidationFailedType = validationFailedType; }
        /// <summary>
        /// These three test-based constructors pass no inner exception.
        /// </summary>
        public ValidationFailedException(string message, FormatTest formatTest) : base(message)
        {
            switch (formatTest)
            {
                // A disabled test maps to error, the same as an explicit error or any value
                // outside the enum.
                case FormatTest.disabled:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                case FormatTest.warning:
                    this.ValidationFailedType = ValidationFailedType.warning;
                    break;
                case FormatTest.error:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                default:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
            }
        }
        public ValidationFailedException(string message, ScriptTest scriptTest) : base(message)
        {
            switch (scriptTest)
            {
                // Uses the same mapping as the FormatTest constructor: only warning gives warning
                // severity.
                case ScriptTest.disabled:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                case ScriptTest.warning:
                    this.ValidationFailedType = ValidationFailedType.warning;
                    break;
                case ScriptTest.error:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                default:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
            }
        }
        public ValidationFailedException(string message, NullTest nullTest) : base(message)
        {
            switch (nullTest)
            {
                // Uses the same mapping again. For example, NullTest.warning gives
                // ValidationFailedType.warning and NullTest.disabled gives error.
                case NullTest.disabled:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                case NullTest.warning:
                    this.ValidationFailedType = ValidationFailedType.warning;
                    break;
                case NullTest.error:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                default:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
            }
        }
    }
}
