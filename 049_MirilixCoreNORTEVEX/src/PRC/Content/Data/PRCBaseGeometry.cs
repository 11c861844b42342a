/*
 * Parses and emits an optional base-geometry block: a presence flag, then attribute data, a name
 * and a CAD identifier, which appear only when the flag is set. Read wraps its parsing in an
 * Indent/Dedent pair labelled "BaseGeometry" and always returns an instance. A missing block is
 * therefore shown by IsPresent being false, not by a null result.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Content.Data {
    using System;
    using PRC.Types;

    /// <summary>
    /// PRC_Geometry_Publishing_Data_Base_Geometry
    /// </summary>
    public class PRCBaseGeometry {

        private bool _isPresent;
        private PRCAttributeData _attributes;
        private String _name;
        private UInt32 _cadIdentifier;

        public Boolean IsPresent {
            get { return this._isPresent; }
            private set { _isPresent = value; }
        }

        public PRCAttributeData Attributes {
            get { return this._attributes; }
            private set { _attributes = value; }
        }

        public String Name {
            get { return this._name; }
            private set { _name = value; }
        }

        public UInt32 CADIdentifier {
            get { return this._cadIdentifier; }
            private set { _cadIdentifier = value; }
        }

        public PRCBaseGeometry() {
            IsPresent = false;
            Attributes = null;
            Name = null;
            CADIdentifier = 0;
        }

        internal static PRCBaseGeometry Read( PRCReader reader ) {
            reader.Indent("BaseGeometry");
            PRCBaseGeometry result = new PRCBaseGeometry();

            // When the flag is false nothing more is consumed, and Attributes, Name and
            // CADIdentifier keep their constructor defaults of null, null and 0.
            result.IsPresent = reader.ReadBoolean( "IsPresent" );
            if ( result.IsPresent ) {
                result.Attributes = PRCAttributeData.Read( reader );
                result.Name = reader.ReadName();
                result.CADIdentifier = reader.ReadUnsignedInteger( "CADId" );
            }

            reader.Dedent("BaseGeometry");
            return result;
        }

        /// <summary>
        /// Emits the fields in the same order Read consumes them; whenever IsPresent is true,
        /// Attributes must be non-null.
        /// </summary>
        internal void Write( PRCWriter writer ) {
            writer.WriteBoolean( IsPresent );
            if ( IsPresent ) {
                Attributes.Write( writer );
                writer.WriteName( Name );
                writer.WriteUnsignedInteger( CADIdentifier );
            }
        }

    }
}
