/*
 * Revit3DObject holds one node of a 3D export tree: a name, category, Revit element, meshes,
 * faces, material, color, transparency and transform, plus fields for its children and parent.
 * Every Name assignment passes through EscapeXMLEntities, which strips non-ASCII characters while
 * the static EscapeCharacters flag is true.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Text.RegularExpressions;
using Mirilix.Core.NORTEVEX;

namespace Mirilix.WelvoDor.U3D
{
    public class Revit3DObject
    {
        /// <summary>
        /// Static, so toggling it changes the filtering of every later Name assignment on all
        /// instances; names already stored keep their form.
        /// </summary>
        public static bool EscapeCharacters = true;

        protected string m_sName;
        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                m_sName = EscapeXMLEntities(value);
            }
        }

        protected List<Mesh> m_oMeshes = new List<Mesh>();
        public List<Mesh> Meshes
        {
            get { return m_oMeshes; }
            set { m_oMeshes = value; }
        }

        protected List<Face> m_oFaces = new List<Face>();
        public List<Face> Faces
        {
            get { return m_oFaces; }
            set { m_oFaces = value; }
        }
        public string Category;

        public List<Revit3DObject> Children = new List<Revit3DObject>();
        public Material ObjectMaterial;
        public Color ObjectColor;
        /// <summary>
        /// Starts as the identity matrix, so an object nobody positions is exported untransformed.
        /// </summary>
        public BBMatrix44 TransformMatrix = BBMatrix44.Identity;
        public int Transparency;

        public Element RevitElement { get; set; }
        public Revit3DObject Parent;

        public Revit3DObject()
        {
            // Goes through the setter; an empty string is returned unchanged.
            Name = string.Empty;
        }
        public Revit3DObject(string name, string category, Element revitElement)
        {
            Name = name;
            Category = category;
            RevitElement = revitElement;
        }
        protected string EscapeXMLEntities(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                return inputString;
            }

            if (EscapeCharacters)
            {
                // Removes every UTF-16 code unit above U+007F, e.g. "Café" becomes "Caf".
                inputString = Regex.Replace(inputString, @"[^\u0000-\u007F]", "");
            }

            return inputString;
        }
    }
}
