extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Spaces;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Xunit;
using SpacesClipboardItem = revu100::Mirilix.Windows.View.Input.Spaces.SpacesClipboardItem;

namespace Mirilix.Tests.Part100
{
    [Collection("Redline.Core")]
    public class SpacesClipboardItemTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-spacesclipboard-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public SpacesClipboardItemTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private static void Outline(Space pSpace, string pTitle, float pLeft, float pRight)
        {
            pSpace.Title = pTitle;
            pSpace.Path = new[] { new BBPointF(pLeft, pLeft), new BBPointF(pRight, pLeft), new BBPointF(pRight, pRight), new BBPointF(pLeft, pRight) }
                .Select(p => new PolyPointItem(p)).ToList();
            pSpace.Rebuild();
        }

        /// <summary>
        /// Copying a room together with a space inside it keeps the inner space once, under the
        /// room: the paste gives back one top-level space holding the other.
        /// </summary>
        [Fact]
        public void ACopiedChildSpaceIsPastedOnceUnderItsParent()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "plan.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 400] >>",
            }));
            m_oHost.Activate(ctx);
            Page page = ctx.Document.Pages[0];
            ctx.Document.TransactionStart("spaces", DocTransRebuildEnum.AnnotsNew, null);
            Space room = page.AddSpace();
            Outline(room, "Room", 0f, 300f);
            Space closet = room.AddSpace();
            Outline(closet, "Closet", 100f, 200f);
            ctx.Document.TransactionEnd();

            var item = new SpacesClipboardItem(new List<Space> { room, closet }, new BBRectangleF(0f, 0f, 300f, 300f));
            List<Space> pasted = item.GetSpaces(ctx.Document, page, 0f, 0f);

            Assert.Equal(new[] { "Room" }, pasted.Select(s => s.Title));
            Assert.Equal(new[] { "Closet" }, pasted[0].Select(s => s.Title));
        }
    }
}
