/*
 * Keeps a set of Revit category entries keyed by name for the 3D export. Revit3DCategorySet wraps
 * a dictionary from name to Revit3DCategory, adds each name only once and returns null for unknown
 * names. It also turns a Revit ElementId into its integer value as a long.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using SolraTec;
using Mirilix.Types;
using Mirilix.Types.Core;

using System.Windows.Forms;
using Mirilix;
using Mirilix.Plugin.Localization;
using Mirilix.U3D;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.GUI;
using SelviDex;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.WelvoDor.U3D
{
    /// <summary>
    /// Category entry identified only by its name.
    /// </summary>
    public class Revit3DCategory
    {
        public string Name
        {
            get
            {
                return m_sName;
            }
            set 
            {
                m_sName = value;
            }
        }

        protected string m_sName = String.Empty;

        public Revit3DCategory( string categoryName )
        {
            Name = categoryName;
        }

    }

    public class Revit3DCategorySet
    {
        protected Dictionary<string, Revit3DCategory> m_oCategories;

        public Dictionary<string, Revit3DCategory> Categories
        {
            get { return m_oCategories; }
        }

        public Revit3DCategorySet()
        {
            m_oCategories = new Dictionary<string,Revit3DCategory>();
        }

        public void AddCategory( string categoryName )
        {
            // A duplicate name is ignored and the first entry stays; a null name makes ContainsKey
            // throw ArgumentNullException.
            if ( CategoryExists( categoryName ) ) return;
            Revit3DCategory c = new Revit3DCategory( categoryName );
            m_oCategories.Add( categoryName, c );
        }

        public Revit3DCategory GetCategory( string categoryName )
        {
            // Returns null instead of throwing for an unknown name.
            if ( CategoryExists( categoryName ) ) return m_oCategories[categoryName];
            return null;
        }

        public bool CategoryExists( string categoryName )
        {
            return m_oCategories.ContainsKey( categoryName );
        }

        public static long GetElementId( ElementId elementId )
        {
            // The int from IntegerValue is widened to long.
            return elementId.IntegerValue;
        }

    }
}
