using System;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphicsWin.Skia;
using SkiaSharp;

namespace Mirilix.Windows.View {
  public interface IScreenDrawer : IDisposable{
    /// <summary>
    /// Gets the render surface of the screen.
    /// </summary>
    /// <value>The render surface of the screen.</value>
    RenderSurfaceSk ScreenSurface { get; }

    /// <summary>
    /// Gets or sets a value indicating whether fresh buffer (<c>true</c> if freshBuffer; otherwise, <c>false</c>).
    /// </summary>
    /// <value><c>true</c> if freshBuffer; otherwise, <c>false</c>.</value>
    bool FreshBuffer { get; set; }

    /// <summary>
    /// Gives the drawer the screen size it must draw for.
    /// </summary>
    void SetScreenSize( BBSize screenSize );

    /// <summary>
    /// Draws the foreground surface over the screen surface.
    /// </summary>
    void DrawForegroundSurface(SKSurface foregroundSurface);

    /// <summary>
    /// Draws the on screen, only necessary items.
    /// </summary>
    void BlitToScreen(PaintEventArgs e);
  }
}
