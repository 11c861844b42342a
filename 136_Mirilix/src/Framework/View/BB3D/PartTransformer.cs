using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util._3D;
using System;

namespace Mirilix.Framework.View.BB3D
{
    /// <summary>
    /// Moves and rotates one or more parts about a shared center; each frame is applied relative to
    /// the matrices recorded at drag start.
    /// </summary>
    public class PartTransformer : APart3DTransformer
    {
        private List<SceneNode> m_oParts;
        private List<BBMatrix44> m_oStartPartMatrices;

        public IEnumerable<SceneNode> Parts { get { return m_oParts; } }

        public static PartTransformer CreateFromList(A3DRenderer pRenderer, List<SceneNode> pParts)
        {
            // Null for an empty selection, so callers must check the result.
            if (pParts.Count == 0)
            {
                return null;
            }

            // A hashset is used here because if the user selects a root part and a child part, this collection will still contain
            // the child, which will break proper behavior.
            // Also we only need to transform the leaf parts for usability purposes.
            HashSet<APart3D> leafSet = new HashSet<APart3D>();

            foreach (SceneNode part in pParts)
            {
                IEnumerable<APart3D> leafs = part.LeafParts;
                foreach (APart3D leaf in leafs)
                {
                    leafSet.Add(leaf);
                }
            }

            List<SceneNode> selectedParts = new List<SceneNode>(leafSet.Count);

            // The parent of each leaf is what gets moved; siblings share one parent, which is
            // added to the list only once.
            foreach (APart3D part in leafSet)
            {
                // the transformer is not aware of the children if an object
                // has a parent, so set the parent to be what actually gets transformed
                if (part.Parent != null)
                {
                    if (!selectedParts.Contains(part.Parent))
                    {
                        selectedParts.Add(part.Parent);
                    }
                }
            }

            BBMatrix44 localRotation = selectedParts[0].GetPosition();
            BBMatrix44 globalRotation = BBMatrix44.Identity;

            // The handles use the shared rotation only when every selected part has exactly the
            // same position matrix; otherwise they fall back to world axes.
            foreach (SceneNode part in selectedParts)
            {
                if (localRotation != part.GetPosition())
                {
                    localRotation = BBMatrix44.Identity;
                    break;
                }
            }
            localRotation = MatrixUtil.GetRotationOnly(localRotation);

            BBVector3 center = BBVector3.Zero;
            foreach (SceneNode part in selectedParts)
            {
                center += part.Center;
            }
            // The center is the unweighted average of the part centers.
            center /= selectedParts.Count;

            return new PartTransformer(selectedParts, pRenderer, localRotation, globalRotation, center);
        }

        public PartTransformer(A3DRenderer pRenderer, SceneNode pPart)
            : base(pRenderer, MatrixUtil.GetRotationOnly(pPart.GetPosition()), BBMatrix44.Identity, pPart.Center, 30f, false)
        {
            m_oParts = new List<SceneNode>(1);
            m_oParts.Add(pPart);
        }

        private PartTransformer(List<SceneNode> pParts, A3DRenderer pRenderer, BBMatrix44 pLocalRotation, BBMatrix44 pGlobalRotation, BBVector3 pCenter)
            : base(pRenderer, pLocalRotation, pGlobalRotation, pCenter, 30f, false)
        {
            m_oParts = pParts;
        }

        internal void Reset()
        {
            BBMatrix44 localRotation = BBMatrix44.Identity;
            BBMatrix44 globalRotation = BBMatrix44.Identity;
            // A multi-part selection always resets to world axes, even when the parts share a
            // rotation.
            if (m_oParts.Count == 1)
            {
                localRotation = MatrixUtil.GetRotationOnly(m_oParts[0].GetPosition());
            }

            BBVector3 center = BBVector3.Zero;
            foreach (SceneNode part in m_oParts)
            {
                center += part.Center;
            }
            center /= m_oParts.Count;

            ResetOrientation(localRotation, globalRotation, center);
        }

        private void InitializeStartPartMatrices()
        {
            m_oStartPartMatrices = new List<BBMatrix44>(m_oParts.Count);
            foreach (SceneNode part in m_oParts)
            {
                m_oStartPartMatrices.Add(part.GetPosition());
            }
        }

        #region protected functions

        /// <summary>
        /// Start matrices must be recorded before any Translate or Rotate call, because both index
        /// them in the same order as m_oParts.
        /// </summary>
        protected override void RotationBegin() //to record unordered matrix
        {
            InitializeStartPartMatrices();
        }

        protected override void TranslationBegin()
        {
            InitializeStartPartMatrices();
        }

        protected override BBVector3 Translate(BBVector3 pTranslation)
        {
            for (int j = 0; j < m_oParts.Count; j++)
            {
                SceneNode part = m_oParts[j];
                // Row-vector order: the start matrix is applied first, then the total drag
                // translation.
                part.SetPosition(m_oStartPartMatrices[j] * BBMatrix44.Translation(pTranslation), false);
                part.UpdateBB(APart3D.BBUpdateMode.Quick, false); // Don't sync visual here because it will be done during mouse up
            }
            return pTranslation;
        }

        protected override BBMatrix44 Rotate(BBVector3 pRotationAxis, double pAngle)
        {
            BBMatrix44 rotation = BBMatrix44.RotationAxis(pRotationAxis, pAngle);

            if (Redline.Core.InputManager.CTRLDown)
            {
                SnapRotate(ref rotation);
            }

            BBMatrix44 invCenterTranslate = BBMatrix44.Translation(-InteractionStart.Center);
            BBMatrix44 centerTranslate = BBMatrix44.Translation(InteractionStart.Center);

            for (int i = 0; i < m_oParts.Count; i++)
            {
                SceneNode part = m_oParts[i];
                // Rotates about the center at drag start: move to the origin, rotate, then move
                // back.
                part.SetPosition(m_oStartPartMatrices[i] * invCenterTranslate * rotation * centerTranslate, false);
                part.UpdateBB(APart3D.BBUpdateMode.Quick, false); // Don't sync visual here because it will be done during mouse up
            }

            return rotation;
        }

        #endregion protected functions
    }
}
