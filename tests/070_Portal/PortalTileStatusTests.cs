using System.Reflection;
using Mirilix.Studio.Data.QRequests;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The administrator's tile status control (_tilestatus.ascx): the texts it shows for a document's
    /// stored tile render state, and the manifest link, which only a finished or an invalidated render gets.</summary>
    public class PortalTileStatusTests
    {
        private static string Call(string method, params object[] args)
        {
            return (string)typeof(Controls_tilestatus).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Controls_tilestatus(), args);
        }

        [Fact]
        public void Each_render_state_has_its_text_and_only_finished_or_invalidated_renders_link_their_manifest()
        {
            Assert.Equal("Tiles skipped: Page count", Call("RenderStatusText", (int)StudioTileRenderState.PageCountSkipped));
            Assert.Equal("Error during tiling.", Call("RenderStatusText", (int)StudioTileRenderState.ErrorTiling));
            Assert.Equal("Unknown tile status.", Call("RenderStatusText", (int)StudioTileRenderState.NoContentChange));

            Assert.Equal("<a href=\"http://loopback/m?a=1&amp;b=&quot;2&quot;\"> Click Here to Download Manifest </a>",
                Call("RenderManifestText", (int)StudioTileRenderState.TileComplete, "http://loopback/m?a=1&b=\"2\""));
            Assert.Contains("Old Manifest", Call("RenderManifestText", (int)StudioTileRenderState.TileInvalid, "http://loopback/m"));
            Assert.Equal("Unknown tile status.", Call("RenderManifestText", (int)StudioTileRenderState.PageDimSkipped, "http://loopback/m"));
        }
    }
}
