namespace Mirilix.Acad22AECObjectHandler.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.8.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BaseHeight,Length,Width")]
        public string AEC_Properties_WALL {
            get {
                return ((string)(this["AEC_Properties_WALL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Name,Description")]
        public string AEC_StyleProperties {
            get {
                return ((string)(this["AEC_StyleProperties"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Width,Height,Rise,OpenPercent")]
        public string AEC_Properties_OpeningBase {
            get {
                return ((string)(this["AEC_Properties_OpeningBase"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Thickness,Overhang,PlateHeight,Rise,Run,Slope")]
        public string AEC_Properties_Roof {
            get {
                return ((string)(this["AEC_Properties_Roof"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Justification,Width,TerminateWith,LandingBodyCount")]
        public string AEC_Properties_Stair {
            get {
                return ((string)(this["AEC_Properties_Stair"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("StairHeight,CalculationRules,RiserCount,StraightStaticConcreteHeight,Tread")]
        public string AEC_Properties_Stair_CalculatorData {
            get {
                return ((string)(this["AEC_Properties_Stair_CalculatorData"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BaseThickness,VerticalOffset,HorizontalOffset,Slope")]
        public string AEC_Properties_SlabBase {
            get {
                return ((string)(this["AEC_Properties_SlabBase"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Depth,Height,ShapeType,Volume,Width")]
        public string AEC_Properties_MassElement {
            get {
                return ((string)(this["AEC_Properties_MassElement"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GlassThickness,SashDepth,SashWidth,WindowShape,WindowType,FrameWidth,FrameDepth")]
        public string AEC_Properties_Window {
            get {
                return ((string)(this["AEC_Properties_Window"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GlassThickness,FrameWidth,FrameDepth,DoorShape,DoorType")]
        public string AEC_Properties_Door {
            get {
                return ((string)(this["AEC_Properties_Door"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LandingThickness,TreadThickness")]
        public string AEC_Properties_Stair_Style {
            get {
                return ((string)(this["AEC_Properties_Stair_Style"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BalusterSpacing,BalusterCount,BottomrailCount,BottomrailHeight,BottomrailSlopingHeig" +
            "ht,BottomrailSpacing,GuardrailHeight,GuardrailOffset,GuardrailPlacement,GuardrailS" +
            "lopingHeight,HandrailHeight,HandrailOffset,HandrailPlacement,HandrailSlopingHeight")]
        public string AEC_Properties_Railing {
            get {
                return ((string)(this["AEC_Properties_Railing"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DynamicPostSpacing")]
        public string AEC_Properties_Railing_Style {
            get {
                return ((string)(this["AEC_Properties_Railing_Style"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Autodesk.Aec.Arch.DatabaseServices.Space,Autodesk.Aec.Arch.DatabaseServices.Curtai" +
            "nWallLayout,Autodesk.Aec.Arch.DatabaseServices.CurtainWallUnit,Autodesk.Aec.Arch." +
            "DatabaseServices.WindowAssembly,Autodesk.Aec.Arch.DatabaseServices.Window,Autodes" +
            "k.Aec.Arch.DatabaseServices.Door,Autodesk.Aec.Arch.DatabaseServices.Wall,Autodesk" +
            ".Aec.Arch.DatabaseServices.Railing,Autodesk.Aec.Arch.DatabaseServices.Slab,Autode" +
            "sk.Aec.Arch.DatabaseServices.RoofSlab")]
        public string Types_With_Common_Export {
            get {
                return ((string)(this["Types_With_Common_Export"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Autodesk.Aec.DatabaseServices.MassElement,Autodesk.Aec.Arch.DatabaseServices.Roof" +
            ",Autodesk.Aec.Structural.DatabaseServices.Member,Autodesk.Aec.Arch.DatabaseServices.Stair")]
        public string Types_With_Individual_Export {
            get {
                return ((string)(this["Types_With_Individual_Export"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Area,Justification,Length,MemberType,Roll")]
        public string AEC_Properties_Member {
            get {
                return ((string)(this["AEC_Properties_Member"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Height,Length")]
        public string AEC_Properties_CurtainWallUnit {
            get {
                return ((string)(this["AEC_Properties_CurtainWallUnit"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BaseHeight,Length")]
        public string AEC_Properties_CurtainWallLayout {
            get {
                return ((string)(this["AEC_Properties_CurtainWallLayout"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Area,Width,Length,BoundaryOffsetType,CeilingHeight,GeometryType,Justification,Ov" +
            "erallHeight,BaseVolume")]
        public string AEC_Properties_Space {
            get {
                return ((string)(this["AEC_Properties_Space"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Autodesk.Aec.Arch.DatabaseServices.CurtainWallLayout,Autodesk.Aec.Arch.DatabaseSer" +
            "vices.Door,Autodesk.Aec.Structural.DatabaseServices.Member,Autodesk.Aec.Arch.Data" +
            "baseServices.Stair,Autodesk.Aec.Arch.DatabaseServices.Railing")]
        public string Types_Requiring_Combined_Bodies {
            get {
                return ((string)(this["Types_Requiring_Combined_Bodies"]));
            }
        }
    }
}
