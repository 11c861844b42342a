/*
 * Holds the records an export fills in before a U3D scene is written. GeometryInfo is one face or
 * edge with its material, layer, definition name and group transforms. ComponentInfo is one placed
 * instance with its transform strings. Layer and Material carry parsed colors. ParentNode pairs a
 * U3D parent with a naming counter, and FindComponentInstancesWithParent matches instances by
 * instance name. GeometryInfo and ComponentInfo both copy the caller's group transform stack
 * through AddGroupTransforms, so later pushes and pops don't change what they captured.
 */
using System;
using Mirilix.Core.NORTEVEX;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
namespace DorsaVio
{
    // Geometry Info is responsible for holding onto all the stuff to be drawn
    internal class GeometryInfo
    {
        /// <summary>
        /// The caller's list is kept as given, so the caller must not clear or reuse it afterwards.
        /// </summary>
        public List<BBVector3> m_oVertices;
        public List<BBVector2> m_oTextureCoords;

        public string m_sMaterial;
        public string m_sComponentName;
        public string m_sLayer;
        /// <summary>
        /// Snapshot of the non-identity group transforms taken at construction, in stack
        /// enumeration order, which is most recently pushed first.
        /// </summary>
        public List<string> m_oGroupTransforms;
        public int m_nGroupTransformIndex;
        public int m_id;
        public bool m_bHidden;

        public GeometryInfo(List<BBVector3> pVertices, List<BBVector2> pUVs, string pMaterial, string pComponentName, string pLayer, int pGroupTransformIndex, int pID, bool pIsHidden, Stack<string> pGroupTransformStack)
        {
            m_oVertices = pVertices;
            // A null UV list becomes an empty list, so later loops over the texture coordinates
            // never meet null.
            m_oTextureCoords = (pUVs == null) ? new List<BBVector2>() : pUVs;

            m_sMaterial = pMaterial;
            m_sComponentName = (pComponentName == null) ? String.Empty : pComponentName;
            m_sLayer = (pLayer == null) ? String.Empty : pLayer;

            m_oGroupTransforms = new List<string>();
            m_oGroupTransforms = ComponentInfo.AddGroupTransforms(m_oGroupTransforms, pGroupTransformStack);
            m_nGroupTransformIndex = pGroupTransformIndex;

            m_id = pID;
            m_bHidden = pIsHidden;
        }

        /// <summary>
        /// Returns the key used to look up a Material. A name containing ".bmp" wins outright;
        /// otherwise, with a ComponentInfo and color-by-layer on, the instance's layer name is
        /// used; otherwise the face's own material. For example, material "Wood" on an instance on
        /// layer "Walls" with color-by-layer gives "Walls".
        /// </summary>
        public string GetNamedColor(ComponentInfo pInfo, bool pColorByLayer)
        {
            // m_sMaterial is not defaulted in the constructor, so it must be non-null here.
            if (m_sMaterial.Contains(".bmp"))
            {
                return m_sMaterial;
            }

            if (pInfo != null)
            {
            // material by layer
                if (pColorByLayer)
                {   
                    return pInfo.m_sLayer;
                }
            }

            return m_sMaterial;
        }
    }

    internal class ComponentInfo
    {
        public List<string> m_oTransformStrs;
        public string m_sComponentName;
        public string m_sInstanceName;
        public string m_sMaterial;
        public string m_sLayer;

        public bool m_bHidden;

        public ComponentInfo(string pInstanceName, string pComponentName, string pTransformString, string pMaterial, string pLayer, bool bIsHidden, Stack<string> pGroupTransformStack)
        {
            m_sMaterial = pMaterial;
            if (String.IsNullOrEmpty(pTransformString))
            {
                m_oTransformStrs = new List<string>();
            }

            m_sComponentName = pComponentName;
            m_sInstanceName = pInstanceName;
            // The list starts with the instance's own transform string, followed by the active
            // non-identity group transforms.
            m_oTransformStrs = AddGroupTransforms(new List<string>{pTransformString}, pGroupTransformStack);

            m_sLayer = (pLayer == null) ? String.Empty : pLayer;
            m_bHidden = bIsHidden;
        }

        /// <summary>
        /// Appends to the given list in place and returns that same list. Only the exact identity
        /// text is filtered, so "1.0,0,..." would still be added.
        /// </summary>
        public static List<string> AddGroupTransforms(List<string> pGroupTransforms, Stack<string> pGroupTransformStack)
        {
            foreach (string transform in pGroupTransformStack.Where(t => t != "1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1"))
            {
                pGroupTransforms.Add(transform);
            }

            return pGroupTransforms;
        }
    }

    internal class Layer
    {
        public bool m_bVisible;
        public string m_sMaterialName;
        public BBColor4 m_oColor;

        public Layer(bool pVisible, string pMaterialName, BBColor4 pColor)
        {
            m_bVisible = pVisible;
            m_sMaterialName = (pMaterialName == null) ? String.Empty : pMaterialName;
            m_oColor = pColor;
        }
    }

    internal class Material
    {
        public string m_sTexturePath;
        public BBColor4 m_oColor;

        public string m_sColor;
        public double m_fAlpha;

        public Material(string pName, string pTexturePath, BBColor4 pColor)
        {
            m_sTexturePath = (pTexturePath == null) ? String.Empty : pTexturePath;
            m_oColor = pColor;

            // Invariant culture keeps '.' as the decimal point; for example, red 0.5, green 1 and
            // blue 0 give "0.5,1,0".
            m_sColor = m_oColor.Red.ToString(CultureInfo.InvariantCulture) + ","
                + m_oColor.Green.ToString(CultureInfo.InvariantCulture) + ","
                + m_oColor.Blue.ToString(CultureInfo.InvariantCulture);

            m_fAlpha = m_oColor.Alpha;
        }
    }

    class ParentNode
    {
        public Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode m_U3DParentNode;  // if this was empty it's U3DBlockGroupNode, otherwise it's U3DBlockModelNode
        /// <summary>
        /// Counts the model nodes created under this parent; AddNewModelNode appends it to node
        /// names, giving "Object 0", then "Object 1".
        /// </summary>
        public int m_count;

        public ParentNode(Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode pNode)
        {
            m_U3DParentNode = pNode;
            m_count = 0;
        }
    }

    class FindComponentInstancesWithParent
    {
        string m_aName;

        public FindComponentInstancesWithParent(string pParent)
        {
            m_aName = pParent;
        }

        /// <summary>
        /// Ordinal string equality. An empty name matches instances whose instance name is empty,
        /// and that is how the root-level search in _3DModel finds top-level instances.
        /// </summary>
        public bool HasParent(ComponentInfo pComponentInfo)
        {
            return m_aName == pComponentInfo.m_sInstanceName;
        }
    }
}
