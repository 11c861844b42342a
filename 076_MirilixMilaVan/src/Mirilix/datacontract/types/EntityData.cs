namespace mirilix.datacontract.types {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityData", Namespace="http://Mirilix.DataContract.Types")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(mirilix.datacontract.types.TextData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(mirilix.datacontract.types.HyperLinkData))]
    public class EntityData : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Drawing.RectangleF BoundingBoxField;
        
        private System.Drawing.PointF LowerLeftField;
        
        private System.Drawing.PointF UpperRightField;
        
        private bool IsOnModelSpaceField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.RectangleF BoundingBox {
            get {
                return this.BoundingBoxField;
            }
            set {
                this.BoundingBoxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.PointF LowerLeft {
            get {
                return this.LowerLeftField;
            }
            set {
                this.LowerLeftField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.PointF UpperRight {
            get {
                return this.UpperRightField;
            }
            set {
                this.UpperRightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsOnModelSpace {
            get {
                return this.IsOnModelSpaceField;
            }
            set {
                this.IsOnModelSpaceField = value;
            }
        }
    }
}
