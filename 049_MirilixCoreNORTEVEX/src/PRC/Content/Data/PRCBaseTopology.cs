/*
 * Parses an optional base-topology block: a flag, then attribute data, a name and a CAD
 * identifier, which appear only when the flag is set. A cleared flag makes Read return null
 * instead of an empty object, so callers must check the result before using it.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Content.Data {
    using System;
    using PRC.Types;

    public class PRCBaseTopology {

        private PRCAttributeData _attributeData;
        private String _name;
        private UInt32 _cadIdentifier;

        public PRCAttributeData AttributeData {
            get { return this._attributeData; }
            private set { _attributeData = value; }
        }

        public String Name {
            get { return this._name; }
            private set { _name = value; }
        }

        public UInt32 CADIdentifier {
            get { return this._cadIdentifier; }
            private set { _cadIdentifier = value; }
        }

        public PRCBaseTopology() {
            AttributeData = null;
            Name = null;
            CADIdentifier = 0;
        }

        internal static PRCBaseTopology Read( PRCReader reader ) {
            reader.Indent( "BaseTopology" );

            // Dedent has to run on this early exit too, so that each Indent stays paired with a
            // Dedent.
            if ( !reader.ReadBoolean( "HasBaseTopologyInfo" ) ) {
                reader.Dedent( "BaseTopology" );
                return null;
            }

            PRCBaseTopology result = new PRCBaseTopology();

            result.AttributeData = (PRCAttributeData.Read( reader ));
            result.Name = (reader.ReadName());
            result.CADIdentifier = reader.ReadUnsignedInteger( "CADIdentifier" );

            reader.Dedent( "BaseTopology" );
            return result;
        }
    }
}
