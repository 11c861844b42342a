using System;
using System.Xml.Serialization;

using Mirilix.Converters;
using Mirilix.Utilities;

using Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses;
using Mirilix.Hydra.Job.WindowHandler.Configuration;

namespace Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ActionType {
        
        /// <remarks/>
        leftClick,
        
        /// <remarks/>
        rightClick,
        
        /// <remarks/>
        doubleLeftClick,
        
        /// <remarks/>
        doubleRightClick,
        
        /// <remarks/>
        keyEntry,
        
        /// <remarks/>
        closeWindow,
        
        /// <remarks/>
        hideWindow,
        
        /// <remarks/>
        showWindow,
        
        /// <remarks/>
        minimizeWindow,
        
        /// <remarks/>
        maximizeWindow,
        
        /// <remarks>An action whose interaction is not known yet: the window handler does nothing for it.</remarks>
        Unknown,
    }
}
