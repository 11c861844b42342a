namespace mirilix.datacontract.types {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TextData", Namespace="http://Mirilix.DataContract.Types")]
    public class TextData : mirilix.datacontract.types.EntityData {
        
        private string FileNameField;
        
        private TextFragment[] FragmentsField;
        
        private bool IsMTextField;
        
        private bool IsModelSpaceField;
        
        private float RotationField;

        private float ScaleFactorField;
        
        private string TextField;
        
        private float TextSizeField;
        
        private float ViewportScaleField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                this.FileNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TextFragment[] Fragments {
            get {
                return this.FragmentsField;
            }
            set {
                this.FragmentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMText {
            get {
                return this.IsMTextField;
            }
            set {
                this.IsMTextField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsModelSpace {
            get {
                return this.IsModelSpaceField;
            }
            set {
                this.IsModelSpaceField = value;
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
        public float ScaleFactor {
            get {
                return this.ScaleFactorField;
            }
            set {
                this.ScaleFactorField = value;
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
        public float TextSize {
            get {
                return this.TextSizeField;
            }
            set {
                this.TextSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ViewportScale {
            get {
                return this.ViewportScaleField;
            }
            set {
                this.ViewportScaleField = value;
            }
        }
    }
}
