/*
 * Represents one exported object: a Revit element with a name, category, material, colour and
 * transparency, geometry held as meshes, polylines and faces, and a place in a parent/child tree
 * with its own transform. The Name setter passes every value through EscapeXMLEntities, whose
 * behaviour depends on the static EscapeCharacters switch.
 */
using Autodesk.Revit.DB;
using Mirilix.Core.NORTEVEX;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Mirilix.WelvoDor.U3D
{
    public class Revit3DObject
    {
        /// <summary>
        /// Shared by all instances and read at assignment time, so changing it later leaves names
        /// that are already set untouched.
        /// </summary>
        public static bool EscapeCharacters = true;

        public Element RevitElement { get; set; }
        protected string m_sName;

        public string Name
        {
            get => m_sName;
            set
            {
                m_sName = EscapeXMLEntities(value);
            }
        }

        public string Category;
        public Material ObjectMaterial;

        protected List<Mesh> m_oMeshes = new List<Mesh>();

        public List<Mesh> Meshes
        {
            get => m_oMeshes;
            set => m_oMeshes = value;
        }

        /// <summary>
        /// Unlike Meshes and Faces, this list starts null and must be assigned before any items are
        /// added.
        /// </summary>
        protected List<PolyLine> m_oPolyLines;

        public List<PolyLine> PolyLines
        {
            get => m_oPolyLines;
            set => m_oPolyLines = value;
        }

        protected List<Face> m_oFaces = new List<Face>();
        public List<Face> Faces
        {
            get => m_oFaces;
            set => m_oFaces = value;
        }

        public Color ObjectColor;
        public int Transparency;

        public Revit3DObject Parent;
        public List<Revit3DObject> Children = new List<Revit3DObject>();

        /// <summary>
        /// Starts as the identity matrix, so an object with no transform of its own keeps its
        /// coordinates.
        /// </summary>
        public BBMatrix44 TransformMatrix = BBMatrix44.Identity;

        public Revit3DObject()
        {
            this.Name = string.Empty;
        }

        public Revit3DObject(string name, string category, Element revitElement)
        {
            Name = name;
            Category = category;
            RevitElement = revitElement;
        }

        protected string EscapeXMLEntities(string inputString)
        {
            // Null and empty names are returned unchanged.
            if (string.IsNullOrEmpty(inputString))
                return inputString;

            // Only code points above U+007F are dropped, while markup characters such as < and &
            // are kept; for example, "Wand Süd" becomes "Wand Sd".
            if (EscapeCharacters)
            {
                //remove all non-ASCII characters
                inputString = Regex.Replace(inputString, @"[^\u0000-\u007F]", string.Empty);
            }
            return inputString;
        }
    }
}
