/*
 * Holds the records a 3D import builds for geometry pieces, component instances, materials, layers
 * and parent nodes, without parsing anything itself. GeometryInfo and ComponentInfo both copy the
 * enclosing group transform stack when they are constructed. They read it without popping and drop
 * entries equal to the identity matrix string, so the caller can keep pushing and popping the same
 * stack afterwards. GetNamedColor resolves a colour name by falling back from the geometry to its
 * ComponentInfo, and optionally to layer names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;

namespace DorsaVio
{
    public class GeometryInfo
    {
        public List<BBVector3> m_oVertices;
        public List<BBVector2> m_oTextureCoords;
        public List<string> m_oGroupTransforms;
        public string m_sMaterial;
        public string m_sComponentName;
        public string m_sLayer;
        public int m_id;
        public bool m_bHidden;
        public int m_nGroupTransformIndex = -1;

        /// <summary>
        /// This is matched by exact string equality, so an identity matrix written with other
        /// formatting, such as "1.0", is kept as a real transform.
        /// </summary>
        private const string IDENTITY = "1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1";

        /// <summary>
        /// pLayer and pGroupTransformStack must not be null, because both are dereferenced.
        /// pVertices is stored by reference and may be null.
        /// </summary>
        public GeometryInfo(List<BBVector3> pVertices,
            List<BBVector2> pTextureCoords,
            string pMaterial,
            string pComponentName,
            string pLayer,
            int pGroupTransformIndex,
            int pID,
            bool pIsHidden,
            Stack<string> pGroupTransformStack)
        {
            // Bad 3D files might have nulls in the entity/layer names, remove these.
            string sLayer = pLayer.Replace("\0", "");

            m_oVertices = pVertices;
            // A null pTextureCoords leaves an empty list, so m_oTextureCoords is never null. A
            // non-null list is shared with the caller rather than copied.
            m_oTextureCoords = new List<BBVector2>();
            if (pTextureCoords != null)
            {
                m_oTextureCoords = pTextureCoords;
            }

            m_oGroupTransforms = new List<string>();

            // Don't push identity transforms!
            string[] aTransforms = pGroupTransformStack.ToArray();
            // Stack.ToArray lists items top first, so m_oGroupTransforms runs from the innermost
            // enclosing group outward.
            foreach (string transorm in aTransforms)
            {
                if (transorm != IDENTITY)
                {
                    m_oGroupTransforms.Add(transorm);
                }
            }

            m_sMaterial = pMaterial;
            m_sComponentName = pComponentName;
            m_sLayer = sLayer;
            m_nGroupTransformIndex = pGroupTransformIndex;
            m_id = pID;
            m_bHidden = pIsHidden;
        }

        /// <summary>
        /// Get the material or layer name, either may be null
        /// </summary>
        public string GetNamedColor(ComponentInfo pComponentInfo, bool pColorByLayer)
        {
            // The precedence is the geometry's own material, then the component's material, then
            // (only when pColorByLayer is set) the geometry's layer, then the component's layer.
            // For example, an empty m_sMaterial with a component material of "Steel" gives "Steel"
            // whatever the layers are. The result can still be null or empty.
            string sMaterial = m_sMaterial;
            if (string.IsNullOrEmpty(sMaterial) && pComponentInfo != null)
            {
                sMaterial = pComponentInfo.m_sMaterial;
            }

            if (pColorByLayer)
            {
                if (string.IsNullOrEmpty(sMaterial))
                {
                    sMaterial = m_sLayer;
                }

                if (string.IsNullOrEmpty(sMaterial) && pComponentInfo != null)
                {
                    sMaterial = pComponentInfo.m_sLayer;
                }
            }

            return sMaterial;
        }
    }

    public class ComponentInfo
    {
        public string m_sComponentName;
        public string m_sParent;
        public string m_sMaterial;
        public string m_sLayer;
        public bool m_bHidden;

        private const string IDENTITY = "1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1";

        public List<string> m_oTransformStrs;

        /// <summary>
        /// Construct a component.
        /// </summary>
        public ComponentInfo(string pComponentName,
            string pParent,
            string pStrTransformation,
            string pMaterial,
            string pLayer,
            bool pIsHidden,
            Stack<string> pGroupTransformStack)
        {
            m_sComponentName = pComponentName;
            m_sParent = pParent;
            m_sMaterial = pMaterial;
            m_sLayer = pLayer;
            m_bHidden = pIsHidden;

            // Start with this transformation.
            m_oTransformStrs = new List<string>();
            // The component's own transform always goes first, even if it is the identity or null,
            // because only the stack entries are filtered.
            m_oTransformStrs.Add(pStrTransformation);

            // Expand the enclosing transform stack to the list.

            // Peek, don't pop the stack!
            string[] oTransforms = pGroupTransformStack.ToArray();
            // ToArray yields the stack top first, so after the own transform come the enclosing
            // groups from innermost outward.
            foreach (string transform in oTransforms)
            {
                // Don't push identity transforms!
                if (transform != IDENTITY)
                {
                    m_oTransformStrs.Add(transform);
                }
            }
        }
    }

    public class FindComponentInstancesWithParent
    {
        private string m_sParent;

        public FindComponentInstancesWithParent(string pParent)
        {
            m_sParent = pParent;
        }

        public bool HasParent(ComponentInfo pComponentInfo)
        {
            // The parent names are compared with string ==, so a null m_sParent matches a null
            // parent name, and components with no name never match. The method has the
            // Predicate<ComponentInfo> shape, so it can be passed to List.FindAll.
            return (pComponentInfo.m_sParent == m_sParent) &&
                (!string.IsNullOrEmpty(pComponentInfo.m_sComponentName));
        }
    }

    public class Material
    {
        public string m_sName;
        public string m_sTexturePath;
        public BBColor4 m_oColor;

        public Material(string pName,
            string pTexturePath,
            BBColor4 pColor)
        {
            m_sName = pName;
            m_sTexturePath = pTexturePath;
            m_oColor = pColor;
        }
    }

    public class Layer
    {
        public bool m_bVisible;
        public string m_sMaterialName;
        public BBColor4 m_oColor;

        public Layer(bool pVisible,
            string pMaterialName,
            BBColor4 pColor)
        {
            m_bVisible = pVisible;
            m_sMaterialName = pMaterialName;
            m_oColor = pColor;
        }
    }

    public class ParentNode
    {
        public Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode m_U3DParentNode;
        public int m_count;

        public ParentNode(Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode pParentNode)
        {
            // m_count starts at zero, and nothing in this file changes it.
            m_count = 0;
            m_U3DParentNode = pParentNode;
        }
    }
}
