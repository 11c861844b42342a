using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.Dependencies.HitTesters
{
    /// <summary>
    /// How a hit-test cluster starts out: Empty hits nothing until areas are added; Infinite hits
    /// everywhere until areas are cut away (Xor).
    /// </summary>
    public enum HitTestInitialState
    {
        Empty,
        Infinite
    }

    /// <summary>
    /// The area store behind WinHitTester: areas are added (Union) or toggled (Xor) in page
    /// coordinates, the whole area can be transformed, and points and rectangles are tested against
    /// it. HitTestRegionCluster keeps GDI regions; HitTestShapeCluster keeps the shapes themselves.
    /// </summary>
    public interface IHitTestCluster : IDisposable
    {
        bool IsVisible(PointF pointF);

        bool IsVisible(float x, float y);

        bool IsVisible(RectangleF rectangleF);

        void Union(RectangleF rectangleF);

        void Union(GraphicsPath path);

        void Xor(RectangleF rectangleF);

        void Xor(GraphicsPath path);

        void Transform(Matrix matrix);
    }
}
