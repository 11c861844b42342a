using System;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.Framework.View.BB3D;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics3D
{
    /// <summary>
    /// Camera and projection settings of a 3D view, read from a U3D view node.
    /// </summary>
    public class View3DData
    {
        public string Name { get; private set; }
        public string ResourceName { get; private set; }
        public BBMatrix44 Camera { get; private set; }
        public uint Attributes { get; private set; }
        public float FarClip { get; private set; }
        public float NearClip { get; private set; }
        public float FieldOfView { get; private set; }
        public float OrthographicHeight { get; private set; }

        public View3DData(U3DBlockViewNode pU3DBlockViewNode)
        {
            Name = pU3DBlockViewNode.Name;
            ResourceName = pU3DBlockViewNode.ResourceName;
            if (pU3DBlockViewNode.ParentNodes.Count > 0)
            {
                Camera = pU3DBlockViewNode.ParentNodes[0].Matrix;
            }
            Attributes = pU3DBlockViewNode.Attributes;

            if ((pU3DBlockViewNode.Attributes & 2u) > 0)
            {
                OrthographicHeight = pU3DBlockViewNode.OrthographicHeight;
            }
            else
            {
                FieldOfView = pU3DBlockViewNode.FieldOFView;
            }

            FarClip = pU3DBlockViewNode.FarClip;
            NearClip = pU3DBlockViewNode.NearClip;
        }
    }

    public class View3DSelectRay
    {
        public View3DSelectRay(BBVector3 pNear, BBVector3 pFar)
        {
            _Near = pNear;

            var direction = pFar - pNear;
            direction.Normalize();

            _FrontRay = new BBRay(pNear, direction);
            _FrontDistance = double.MaxValue;

            _BackRay = _FrontRay;
            _BackDistance = double.MaxValue;
        }

        internal void ApplySection(SectionPlane pPlane)
        {
            if (pPlane.Enabled && !pPlane.SwitchSides)
            {
                _FrontRay = pPlane.CheckRayCollision(this, _FrontRay, ref _FrontDistance);

                if (!pPlane.InvertCutAway)
                {
                    _BackRay = pPlane.CheckRayCollision(this, _BackRay, ref _BackDistance);
                }

            }
        }

        /// <summary>World coordinates of near clipping plane</summary>
        internal BBVector3 GetNear()
        {
            return _Near;
        }

        /// <summary>Get ray either to closest face or to back of cut-away.</summary>
        /// <param name="pGetBack">return closest ray behind cut-away.</param>
        internal BBRay GetRay(bool pGetBack)
        {
            if (!pGetBack)
            {
                return _FrontRay;
            }

            return _BackRay;
        }

        /// <summary>Get distance either to closest face or to back of cut-away.</summary>
        /// <param name="pGetBack">Get distance to front or back</param>
        internal double GetDistance(bool pGetBack)
        {
            if (!pGetBack)
            {
                return _FrontDistance;
            }

            return _BackDistance;
        }

        internal double Distance(BBVector3 pPoint)
        {
            return BBVector3.Distance(_Near, pPoint);
        }

        private BBVector3 _Near;
        private BBRay _FrontRay;
        private double _FrontDistance;
        private BBRay _BackRay;
        private double _BackDistance;
    }

    /// <summary>
    /// base ViewNode and a 3D ViewNode
    /// </summary>
    public class ViewNode3D
    {
        private PDFDictionary _PDFDict = null;

        /// <summary>
        /// N - The name of the node
        /// </summary>
        private string _Name = String.Empty;

        /// <summary>
        /// O - The opacity of the target’s nodes and subnodes
        /// </summary>
        private float? _Opacity = null;

        /// <summary>
        /// V - The default visibility of the nodes and subnodes of the target(see Section 13.6.2.3, "Activating 3D Nodes and Views"),
        /// true == visible
        /// </summary>
        private bool? _Visible = null;

        /// <summary>
        /// HasNodeMatrix
        /// </summary>
        private bool _HasNodeMatrix = false;

        /// <summary>
        /// NodeMatrix is the transform matrix for this node, the PDF might not contain it / isn't defined.
        /// </summary>
        private BBMatrix44 _NodeMatrix = BBMatrix44.Identity;

        /// <summary>
        /// Creates a node from an entry of the VA array if it has a name or is marked visible, otherwise returns null.
        /// </summary>
        /// <param name="pAnnotation3D">the owning 3D annotation</param>
        /// <param name="pDict">an entry from the PDFDictionary VA in the Annot3D</param>
        internal static ViewNode3D Create(Annotations.Annotation3D pAnnotation3D, PDFDictionary pDict)
        {
            if (pDict.ContainsKey(PDFObject.KEY_N))
            {
                return new ViewNode3D(pAnnotation3D, pDict);
            }

            if (pDict.ContainsKey(PDFObject.KEY_V))
            {
                var visibleResult = pAnnotation3D.Document.Deref(pDict[PDFObject.KEY_V]) as PDFBool;
                if (visibleResult != null && visibleResult.Value)
                {
                    return new ViewNode3D(pAnnotation3D, pDict);
                }
            }

            return null;
        }

        /// <summary>
        /// constructor for empty ViewNode3D
        /// </summary>
        public ViewNode3D()
        {
            _Name = String.Empty;
            _Opacity = null;
            _Visible = null;
            _HasNodeMatrix = false;
            _NodeMatrix = BBMatrix44.Identity;
        }

        /// <summary>
        /// constructor for PdfTab / update
        /// </summary>
        /// <param name="pPart">the part to base the settings on</param>
        public ViewNode3D(APart3D pPart)
        {
            _Name = pPart.InternalName;

            if (pPart.OverrideRenderMode == RenderMode3D.RenderModeEnum.Transparent)
            {
                _Opacity = 0.5f;
            }
            else
            {
                _Opacity = null;
            }

            if (pPart.IsVisibleOverride)
            {
                _Visible = pPart.Visible;
            }
            else
            {
                _Visible = null;
            }

            if (pPart.IsPositionChanged)
            {
                _HasNodeMatrix = true;
                _NodeMatrix = pPart.GetTransform();
                if (pPart.Parent != null)
                {
                    // the decoder decoded it as an absolute matrix, we need to transform it relative to the parent
                    _NodeMatrix *= BBMatrix44.Invert(pPart.Parent.GetTransform());
                }
            }
            else
            {
                _HasNodeMatrix = false;
            }
        }

        /// <summary>
        /// constructor for decoding
        /// </summary>
        /// <param name="pDict">an entry from the PDFDictionary VA in the Annot3D</param>
        internal ViewNode3D(Annotations.Annotation3D pAnnotation3D, PDFDictionary pDict) : this()
        {
            _PDFDict = pDict;
            if (pDict != null && pAnnotation3D != null)
            {
                var document = pAnnotation3D.Document;
                if (document == null)
                    return;

                var nameResult = document.Deref(pDict[PDFObject.KEY_N]) as PDFString;
                if (nameResult != null)
                {
                    var testTextString = new PDFTypes.Extended.PDFTextString(nameResult);
                    _Name = testTextString.Value;
                }

                var opacityResult = document.Deref(pDict[PDFObject.KEY_O]) as PDFNumber;
                if (opacityResult != null)
                {
                    _Opacity = opacityResult.ValueFloat;
                }

                var visibleResult = document.Deref(pDict[PDFObject.KEY_V]) as PDFBool;
                if (visibleResult != null)
                {
                    _Visible = visibleResult.Value;
                }

                var matrixResult = document.Deref(pDict[PDFObject.KEY_M]) as PDFArray;
                if ((_HasNodeMatrix = matrixResult != null))
                {
                    _NodeMatrix.M11 = (matrixResult[0] as PDFNumber).ValueFloat;
                    _NodeMatrix.M12 = (matrixResult[1] as PDFNumber).ValueFloat;
                    _NodeMatrix.M13 = (matrixResult[2] as PDFNumber).ValueFloat;
                    _NodeMatrix.M14 = 0;
                    _NodeMatrix.M21 = (matrixResult[3] as PDFNumber).ValueFloat;
                    _NodeMatrix.M22 = (matrixResult[4] as PDFNumber).ValueFloat;
                    _NodeMatrix.M23 = (matrixResult[5] as PDFNumber).ValueFloat;
                    _NodeMatrix.M24 = 0;
                    _NodeMatrix.M31 = (matrixResult[6] as PDFNumber).ValueFloat;
                    _NodeMatrix.M32 = (matrixResult[7] as PDFNumber).ValueFloat;
                    _NodeMatrix.M33 = (matrixResult[8] as PDFNumber).ValueFloat;
                    _NodeMatrix.M34 = 0;
                    _NodeMatrix.M41 = (matrixResult[9] as PDFNumber).ValueFloat;
                    _NodeMatrix.M42 = (matrixResult[10] as PDFNumber).ValueFloat;
                    _NodeMatrix.M43 = (matrixResult[11] as PDFNumber).ValueFloat;
                    _NodeMatrix.M44 = 1;
                }
            }
        }

        /// <summary>
        /// For saving back to PDF
        /// </summary>
        internal PDFDictionary GenerateDictionary()
        {
            _PDFDict = new PDFDictionary();

            _PDFDict[PDFObject.KEY_N] = new PDFTypes.Extended.PDFTextString(_Name).Encode();

            if (_Opacity != null)
            {
                _PDFDict[PDFObject.KEY_O] = new PDFNumber(_Opacity.Value);
            }

            if (_Visible != null)
            {
                _PDFDict[PDFObject.KEY_V] = new PDFBool(_Visible.Value);
            }

            if (_HasNodeMatrix)
            {
                var matrix = new PDFArray();
                matrix.Add(new PDFNumber(_NodeMatrix.M11));
                matrix.Add(new PDFNumber(_NodeMatrix.M12));
                matrix.Add(new PDFNumber(_NodeMatrix.M13));
                matrix.Add(new PDFNumber(_NodeMatrix.M21));
                matrix.Add(new PDFNumber(_NodeMatrix.M22));
                matrix.Add(new PDFNumber(_NodeMatrix.M23));
                matrix.Add(new PDFNumber(_NodeMatrix.M31));
                matrix.Add(new PDFNumber(_NodeMatrix.M32));
                matrix.Add(new PDFNumber(_NodeMatrix.M33));
                matrix.Add(new PDFNumber(_NodeMatrix.M41));
                matrix.Add(new PDFNumber(_NodeMatrix.M42));
                matrix.Add(new PDFNumber(_NodeMatrix.M43));
                _PDFDict[PDFObject.KEY_M] = matrix;
            }

            return _PDFDict;
        }

        /// <summary>
        /// Call this function to apply the matrix to a part.
        /// </summary>
        public void ApplyMatrix(APart3D pPart, bool pDoReset)
        {
            var newMatrix = this.GetNewPosition(pPart, pDoReset);
            pPart.SetPosition(newMatrix, false);
        }

        /// <summary>
        /// Call this function to get the SetPosition matrix for a part.
        /// </summary>
        public BBMatrix44 GetNewPosition(APart3D pPart, bool pDoReset)
        {
            if (pDoReset)
            {
                if (pPart.Parent != null)
                {
                    // since SetPosition expect a LOCAL matrix, we need to input the matrix compared to our parent
                    return _NodeMatrix * pPart.Parent.GetTransform();
                }
                 return _NodeMatrix;

            }
            return this._NodeMatrix * pPart.GetTransform();
        }

        /// <summary>
        /// Name to present to the user 
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
        }

        /// <summary>
        /// Overrides the opacity, returns null if there is not override.
        /// </summary>
        public float? Opacity
        {
            get
            {
                return _Opacity;
            }
        }

        /// <summary>
        /// Overrides the visibility, returns null if there is not override.
        /// </summary>
        public bool? Visible
        {
            get
            {
                return _Visible;
            }
        }

        /// <summary>
        /// If the 3DView has NodeMatrix information this will be true and NodeMatrix
        /// will have the 3DMatrix44 values.
        /// </summary>
        public bool HasNodeMatrix
        {
            get
            {
                return _HasNodeMatrix;
            }
        }

        /// <summary>
        /// Transform matrix for the node. The identity matrix if HasNodeMatrix is false.
        /// </summary>
        public BBMatrix44 NodeMatrix
        {
            get
            {
                return _NodeMatrix;
            }
        }
    }
}
