/*
 * Holds the read-only, application-scoped strings that drive the AEC handler, each a
 * comma-separated list of either property names to read or full type names to sort. The handler
 * reaches them through Default. GetMetadata picks a property list by the object's full type name,
 * GatherResources splits it on commas and looks each name up, AddPropertiesToStyle appends
 * type-specific names to the style list, and GetExportedTypes splits the three type lists into its
 * export lists. Each value comes from its DefaultSettingValue attribute unless the application
 * configuration overrides it.
 */
namespace Mirilix.Acad25AECObjectHandler.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.8.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// One shared instance, wrapped by Synchronized so that reads from several threads go
        /// through a single locked object.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(Synchronized(new Settings())));
        
        /// <summary>
        /// Every lookup in the handler goes through this accessor, so all callers see the same
        /// values.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Read from wall objects, with style properties added. Split(',') does not trim, so a
        /// space beside a comma becomes part of a name; the default yields three lookups:
        /// BaseHeight, Length and Width.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BaseHeight,Length,Width")]
        public string AEC_Properties_WALL {
            get {
                return ((string)(this["AEC_Properties_WALL"]));
            }
        }
        
        /// <summary>
        /// Base list read from the style object, which is found through the object's style ID, in
        /// every GatherResources call that adds style properties. For a door, AddPropertiesToStyle
        /// turns this into
        /// Name,Description,GlassThickness,FrameWidth,FrameDepth,DoorShape,DoorType, which is seven
        /// lookups on the style.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Name,Description")]
        public string AEC_StyleProperties {
            get {
                return ((string)(this["AEC_StyleProperties"]));
            }
        }
        
        /// <summary>
        /// Shared by doors, windows and window assemblies; only doors and windows get extra style
        /// names, so a window assembly's style is read with Name and Description alone.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Width,Height,Rise,OpenPercent")]
        public string AEC_Properties_OpeningBase {
            get {
                return ((string)(this["AEC_Properties_OpeningBase"]));
            }
        }
        
        /// <summary>
        /// Roofs are gathered with addStyleProperties set to false, so only these six names reach
        /// the result, plus layer and color when the roof is an Entity.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Thickness,Overhang,PlateHeight,Rise,Run,Slope")]
        public string AEC_Properties_Roof {
            get {
                return ((string)(this["AEC_Properties_Roof"]));
            }
        }
        
        /// <summary>
        /// Read from the stair itself with style properties; the calculator names below are
        /// gathered separately and then added into the same dictionary.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Justification,Width,TerminateWith,LandingBodyCount")]
        public string AEC_Properties_Stair {
            get {
                return ((string)(this["AEC_Properties_Stair"]));
            }
        }
        
        /// <summary>
        /// Read from the stair's CalculatorData object without style properties; because the
        /// results are merged with Dictionary.Add, a resource name matching one already gathered
        /// for the stair would make Add throw.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("StairHeight,CalculationRules,RiserCount,StraightStaticConcreteHeight,Tread")]
        public string AEC_Properties_Stair_CalculatorData {
            get {
                return ((string)(this["AEC_Properties_Stair_CalculatorData"]));
            }
        }
        
        /// <summary>
        /// Used for both slabs and roof slabs, which share one case in GetMetadata.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BaseThickness,VerticalOffset,HorizontalOffset,Slope")]
        public string AEC_Properties_SlabBase {
            get {
                return ((string)(this["AEC_Properties_SlabBase"]));
            }
        }
        
        /// <summary>
        /// Read from mass elements, with the base style names and no type-specific extras.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Depth,Height,ShapeType,Volume,Width")]
        public string AEC_Properties_MassElement {
            get {
                return ((string)(this["AEC_Properties_MassElement"]));
            }
        }
        
        /// <summary>
        /// Appended to the style list only for the window type, so these names are read from the
        /// window's style, not from the window.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GlassThickness,SashDepth,SashWidth,WindowShape,WindowType,FrameWidth,FrameDepth")]
        public string AEC_Properties_Window {
            get {
                return ((string)(this["AEC_Properties_Window"]));
            }
        }
        
        /// <summary>
        /// Appended to the style list for doors only, so these names are read from the door style.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GlassThickness,FrameWidth,FrameDepth,DoorShape,DoorType")]
        public string AEC_Properties_Door {
            get {
                return ((string)(this["AEC_Properties_Door"]));
            }
        }
        
        /// <summary>
        /// Appended to a stair's style list, giving
        /// Name,Description,LandingThickness,TreadThickness as four style lookups.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LandingThickness,TreadThickness")]
        public string AEC_Properties_Stair_Style {
            get {
                return ((string)(this["AEC_Properties_Stair_Style"]));
            }
        }
        
        /// <summary>
        /// Read from the railing object itself: fourteen names by default, and a name whose lookup
        /// returns null is skipped rather than added.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BalusterSpacing,BalusterCount,BottomrailCount,BottomrailHeight,BottomrailSlopingHeight,Bo" +
            "ttomrailSpacing,GuardrailHeight,GuardrailOffset,GuardrailPlacement,GuardrailSlopi" +
            "ngHeight,HandrailHeight,HandrailOffset,HandrailPlacement,HandrailSlopingHeight")]
        public string AEC_Properties_Railing {
            get {
                return ((string)(this["AEC_Properties_Railing"]));
            }
        }
        
        /// <summary>
        /// The single name appended to a railing's style list, read from the railing style.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DynamicPostSpacing")]
        public string AEC_Properties_Railing_Style {
            get {
                return ((string)(this["AEC_Properties_Railing_Style"]));
            }
        }
        
        /// <summary>
        /// Full type names that GetExportedTypes splits into the common export list; the default
        /// holds ten types, and Door and Railing also appear in the combined-bodies list.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Autodesk.Aec.Arch.DatabaseServices.Space,Autodesk.Aec.Arch.DatabaseServices.CurtainWal" +
            "lLayout,Autodesk.Aec.Arch.DatabaseServices.CurtainWallUnit,Autodesk.Aec.Arch.Data" +
            "baseServices.WindowAssembly,Autodesk.Aec.Arch.DatabaseServices.Window,Autodesk.Ae" +
            "c.Arch.DatabaseServices.Door,Autodesk.Aec.Arch.DatabaseServices.Wall,Autodesk.Aec" +
            ".Arch.DatabaseServices.Railing,Autodesk.Aec.Arch.DatabaseServices.Slab,Autodesk.A" +
            "ec.Arch.DatabaseServices.RoofSlab")]
        public string Types_With_Common_Export {
            get {
                return ((string)(this["Types_With_Common_Export"]));
            }
        }
        
        /// <summary>
        /// Split into the individual export list; its four default types are MassElement, Roof,
        /// Member and Stair, and Member and Stair also require combined bodies.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Autodesk.Aec.DatabaseServices.MassElement,Autodesk.Aec.Arch.DatabaseServices.Roof,A" +
            "utodesk.Aec.Structural.DatabaseServices.Member,Autodesk.Aec.Arch.DatabaseService" +
            "s.Stair")]
        public string Types_With_Individual_Export {
            get {
                return ((string)(this["Types_With_Individual_Export"]));
            }
        }
        
        /// <summary>
        /// Read from structural members, with the base style names added.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Area,Justification,Length,MemberType,Roll")]
        public string AEC_Properties_Member {
            get {
                return ((string)(this["AEC_Properties_Member"]));
            }
        }

        /// <summary>
        /// Read from curtain wall units, followed by the base style names.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Height,Length")]
        public string AEC_Properties_CurtainWallUnit {
            get {
                return ((string)(this["AEC_Properties_CurtainWallUnit"]));
            }
        }

        /// <summary>
        /// Read from curtain wall layouts, a type the default combined-bodies list also names.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BaseHeight,Length")]
        public string AEC_Properties_CurtainWallLayout {
            get {
                return ((string)(this["AEC_Properties_CurtainWallLayout"]));
            }
        }
        
        /// <summary>
        /// Read from spaces: the nine default names are looked up on the space itself, then the
        /// base style names are looked up on its style.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Area,Width,Length,BoundaryOffsetType,CeilingHeight,GeometryType,Justification,Ove" +
            "rallHeight,BaseVolume")]
        public string AEC_Properties_Space {
            get {
                return ((string)(this["AEC_Properties_Space"]));
            }
        }
        
        /// <summary>
        /// Split into the combined-bodies list by GetExportedTypes; each of its five default types
        /// also appears in the common or the individual list.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Autodesk.Aec.Arch.DatabaseServices.CurtainWallLayout,Autodesk.Aec.Arch.DatabaseServ" +
            "ices.Door,Autodesk.Aec.Structural.DatabaseServices.Member,Autodesk.Aec.Arch.Datab" +
            "aseServices.Stair,Autodesk.Aec.Arch.DatabaseServices.Railing")]
        public string Types_Requiring_Combined_Bodies {
            get {
                return ((string)(this["Types_Requiring_Combined_Bodies"]));
            }
        }
    }
}
