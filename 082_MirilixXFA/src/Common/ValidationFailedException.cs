/*
 * Exception thrown when a validation fails, carrying whether the failure counts as an error or a
 * warning. The typed constructors turn a FormatTest, ScriptTest or NullTest setting into that
 * ValidationFailedType. The other constructors take the type directly, and the parameterless one
 * uses an empty message and error. The type survives binary serialization: GetObjectData writes it
 * as an integer, and the protected constructor reads it back under the same key.
 */
using Mirilix.XFA.DOMTemplate;
using System;
using System.Runtime.Serialization;

namespace Mirilix.XFA.Common
{
    [Serializable]
    public class ValidationFailedException : Exception
    {
        public ValidationFailedType ValidationFailedType { get; private set; }

        public ValidationFailedException() : this( string.Empty, (Exception)null, ValidationFailedType.error )
        {
        }

        public ValidationFailedException( string message, ValidationFailedType validationFailedType ) : this( message, (Exception)null, validationFailedType )
        {
        }

        public ValidationFailedException( string message, Exception inner, ValidationFailedType validationFailedType ) : base( message, inner )
        {
            this.ValidationFailedType = validationFailedType;
        }

        /// <summary>
        /// Only Warning yields a warning. Error, Disabled and any other value give error, so a
        /// disabled format test still reports as an error if this exception is raised for it.
        /// </summary>
        public ValidationFailedException( string message, FormatTest formatTest ) : base( message )
        {
            switch( formatTest )
            {
                case FormatTest.Error:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                case FormatTest.Warning:
                    this.ValidationFailedType = ValidationFailedType.warning;
                    break;
                case FormatTest.Disabled:
                default:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
            }
        }

        /// <summary>
        /// Same mapping for script tests: warning stays warning, and every other value becomes
        /// error, including values without a case here.
        /// </summary>
        public ValidationFailedException( string message, ScriptTest scriptTest ) : base( message )
        {
            switch( scriptTest )
            {
                case ScriptTest.error:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                case ScriptTest.warning:
                    this.ValidationFailedType = ValidationFailedType.warning;
                    break;
                default:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
            }
        }

        /// <summary>
        /// NullTest.disabled falls through to default and is treated as error.
        /// </summary>
        public ValidationFailedException( string message, NullTest nullTest ) : base( message )
        {
            switch( nullTest )
            {
                case NullTest.error:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
                case NullTest.warning:
                    this.ValidationFailedType = ValidationFailedType.warning;
                    break;
                case NullTest.disabled:
                default:
                    this.ValidationFailedType = ValidationFailedType.error;
                    break;
            }
        }

        /// <summary>
        /// The serialization constructor restores ValidationFailedType from the serialized data.
        /// </summary>
        protected ValidationFailedException( SerializationInfo info, StreamingContext context ) : base( info, context )
        {
            this.ValidationFailedType = (ValidationFailedType)info.GetInt32( "ValidationFailedType" );
        }

        /// <summary>
        /// The base data is written first, then the type is stored as an int under
        /// "ValidationFailedType". That key must match the one the serialization constructor reads,
        /// or GetInt32 throws during deserialization.
        /// </summary>
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
            info.AddValue( "ValidationFailedType", (int)this.ValidationFailedType );
        }
    }
}
