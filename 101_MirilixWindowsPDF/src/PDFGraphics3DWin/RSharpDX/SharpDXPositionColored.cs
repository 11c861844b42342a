/*
 * Defines the vertex layout handed to Direct3D for colored points: a float position followed by a
 * float RGBA color, 28 bytes per vertex. Each constructor fills these two fields from one of the
 * program's other vector and color types, and colors that arrive in BB form pass through
 * FromBBColor. Calculate scans an array of these vertices to get their axis-aligned bounding box.
 */
using Mirilix.NORTEVEX;
using DradeZa.Util._3D;
using Mirilix.Windows.Utilities;
using SharpDX;
using SharpDX.Direct3D11;
using DradeZa.CPDF;
using Color = System.Drawing.Color;
using Vector3 = SharpDX.Vector3;
using Vector4 = SharpDX.Vector4;
using Mirilix.Windows.PDF.PDFGraphics3DWin.Views;
using Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX;


namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// Position Colored (Stride = 28)
    /// </summary>
    public struct SharpDXPositionColored
    {
        /// <summary>
        /// Three position floats take 12 bytes and four color floats take 16, giving 28. The field
        /// order and sizes must keep to this, because SharpDXPoints binds its buffer with this
        /// stride.
        /// </summary>
        public const int Stride = 28;
        public Vector3 Position;
        public Color4 DiffuseColor;

        /// <summary>
        /// Copies each channel unchanged into SharpDX's Color4.
        /// </summary>
        private static Color4 FromBBColor( BBColor4 pColor )
        {
            return new Color4( pColor.Red, pColor.Green, pColor.Blue, pColor.Alpha );
        }

        public SharpDXPositionColored( Vector3 pPosition )
        {
            this.Position = pPosition;
            // With no color given, the vertex is black.
            this.DiffuseColor = Color4.Black;
        }

        public SharpDXPositionColored( Vector3 pPosition, int pColor )
        {
            this.Position = pPosition;
            this.DiffuseColor = FromBBColor( new BBColor4( pColor ) );
        }

        public SharpDXPositionColored( BBVector3 pPosition, int pColor )
        {
            // Each component is cast to float to fit the SharpDX position.
            this.Position = new Vector3( ( float )pPosition.X, ( float )pPosition.Y, ( float )pPosition.Z );
            this.DiffuseColor = FromBBColor( new BBColor4( pColor ) );
        }

        public SharpDXPositionColored( BBVector3 pPosition, BBColor4 pColor )
        {
            this.Position = new Vector3( ( float )pPosition.X, ( float )pPosition.Y, ( float )pPosition.Z );
            this.DiffuseColor = FromBBColor( pColor );
        }

        public SharpDXPositionColored( Vector3 pPosition, Color4 pColor )
        {
            this.Position = pPosition;
            this.DiffuseColor = pColor;
        }

        public SharpDXPositionColored( Vector3 pPosition, System.Drawing.Color pColor )
        {
            this.Position = pPosition;
            this.DiffuseColor = FromBBColor( pColor.ToBBColor4() );
        }

        public SharpDXPositionColored( PositionColored pPC )
        {
            this.Position = ASharpDXRenderer.ConvertVector3( pPC.Position );
            this.DiffuseColor = FromBBColor( new BBColor4( pPC.DiffuseColor ) );
        }

        /// <summary>
        /// Calculates BoundingBox.
        /// </summary>
        /// <param name="pVertices"> - array of vertices </param>
        /// <returns> Bounding Box </returns>
        internal static BoundingBox Calculate( SharpDXPositionColored[] pVertices )
        {
            // Starting from the first element makes an empty or null array throw rather than
            // return a box; element 0 is then compared with itself without effect. Example:
            // positions (1,5,0) and (3,2,-1) give a min of (1,2,-1) and a max of (3,5,0).
            Vector3 vMin = pVertices[0].Position;
            Vector3 vMax = vMin;

            foreach ( var pvc in pVertices )
            {
                var p = pvc.Position;
                if ( vMin.X > p.X ) { vMin.X = p.X; }
                if ( vMin.Y > p.Y ) { vMin.Y = p.Y; }
                if ( vMin.Z > p.Z ) { vMin.Z = p.Z; }
                if ( vMax.X < p.X ) { vMax.X = p.X; }
                if ( vMax.Y < p.Y ) { vMax.Y = p.Y; }
                if ( vMax.Z < p.Z ) { vMax.Z = p.Z; }
            }
            return new BoundingBox( vMin, vMax );
        }

        public override string ToString()
        {
            // Text form that shows the position followed by the color.
            return "P: " + Position + "  C: " + new Color4( ( Vector4 )DiffuseColor );
        }
    }
}
