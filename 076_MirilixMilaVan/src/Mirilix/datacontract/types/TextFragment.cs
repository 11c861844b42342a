namespace mirilix.datacontract.types {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TextFragment2017", Namespace="http://Mirilix.DataContract.Types")]
    public class TextFragment : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string FontFileField;
        
        private float HeightField;
        
        private bool IsBoldField;
        
        private bool IsItalicsField;
        
        private bool IsOverlineField;
        
        private bool IsUnderlinedField;
        
        private System.Drawing.PointF LocationField;
        
        private float RotationField;
        
        private string TextField;
        
        private float WidthFactorField;
        
        private System.Drawing.PointF m_oLocationField;
        
        private bool NeedToTranslateField;
        
        private System.Drawing.RectangleF BoundingBoxField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FontFile {
            get {
                return this.FontFileField;
            }
            set {
                this.FontFileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Height {
            get {
                return this.HeightField;
            }
            set {
                this.HeightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsBold {
            get {
                return this.IsBoldField;
            }
            set {
                this.IsBoldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsItalics {
            get {
                return this.IsItalicsField;
            }
            set {
                this.IsItalicsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsOverline {
            get {
                return this.IsOverlineField;
            }
            set {
                this.IsOverlineField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsUnderlined {
            get {
                return this.IsUnderlinedField;
            }
            set {
                this.IsUnderlinedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.PointF Location {
            get {
                return this.LocationField;
            }
            set {
                this.LocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Rotation {
            get {
                return this.RotationField;
            }
            set {
                this.RotationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Text {
            get {
                return this.TextField;
            }
            set {
                this.TextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float WidthFactor {
            get {
                return this.WidthFactorField;
            }
            set {
                this.WidthFactorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.PointF m_oLocation {
            get {
                return this.m_oLocationField;
            }
            set {
                this.m_oLocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NeedToTranslate {
            get {
                return this.NeedToTranslateField;
            }
            set {
                this.NeedToTranslateField = value;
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
    }
}
