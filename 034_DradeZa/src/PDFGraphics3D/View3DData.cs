using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.SharedUtilities;

namespace DradeZa.PDFGraphics3D
{
	/// <summary>
	/// Snapshot of a view node's camera settings. Exactly one of FieldOfView and OrthographicHeight
	/// carries a value; the other is always zero.
	/// </summary>
	public struct View3DData
	{
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="View3DData"/> class.
        /// </summary>
        /// <param name="pU3DBlockViewNode">The p U3 d block view node.</param>
        public View3DData(U3DBlockViewNode pU3DBlockViewNode)
        {
            Name = pU3DBlockViewNode.Name;
            ResourceName = pU3DBlockViewNode.ResourceName;

            // A view node with no parent gets the identity matrix as its camera. Otherwise the
            // first parent's matrix is used and any further parents are ignored.
            if (pU3DBlockViewNode.ParentNodes.Count > 0)
            {
                Camera = pU3DBlockViewNode.ParentNodes[0].Matrix;
            }
            else
            {
                Camera = BBMatrix44.Identity;
            }

            Attributes = pU3DBlockViewNode.Attributes;
            // Bit 0x2 of the attributes selects the orthographic projection. The 2u literal keeps
            // the mask unsigned so it matches the uint Attributes.
            if ((pU3DBlockViewNode.Attributes & 2u) > 0)
            {
                OrthographicHeight = pU3DBlockViewNode.OrthographicHeight;
                FieldOfView = 0;
            }
            else
            {
                FieldOfView = pU3DBlockViewNode.FieldOFView;
                OrthographicHeight = 0;
            }
            FarClip = pU3DBlockViewNode.FarClip;
            NearClip = pU3DBlockViewNode.NearClip;
        }

        #endregion //Constructor

        #region Properties
		public string Name { get; private set; }

		public string ResourceName { get; private set; }

        public BBMatrix44 Camera { get; private set; }

        public uint Attributes { get; private set; }

        /// <summary>
        /// Gets the far clip.
        /// </summary>
        /// <value>The far clip.</value>
        public float FarClip { get; private set; }

        /// <summary>
        /// Gets the near clip.
        /// </summary>
        /// <value>The near clip.</value>
        public float NearClip { get; private set; }

        /// <summary>
        /// Gets the field of view.
        /// </summary>
        /// <value>The field of view.</value>
        public float FieldOfView { get; private set; }

        /// <summary>
        /// Gets the orthographic height.
        /// </summary>
        /// <value>The orthographic height.</value>
        public float OrthographicHeight { get; private set; }

        #endregion //Properties

	}
}
