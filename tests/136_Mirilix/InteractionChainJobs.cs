using System;
using System.Collections.Generic;
using System.Drawing;
using DradeZa.Security;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Edit;
using Xunit;

namespace Mirilix.Tests.Framework
{
    using Redline = Mirilix.Framework.Redline;

    // The input manager's switches between tools, as the program's tools see them.
    [Collection("Redline.Core")]
    public class InteractionChainJobs : IDisposable
    {
        private readonly RedlineContainer m_oHost;

        private class ChainedTool : AInteraction
        {
            public readonly List<string> Chains = new List<string>();

            public ChainedTool(InputManager pInputManager, string pKey)
                : base(pInputManager, Redline.Core.UnitsManager, Redline.Core.BatchAnnotationManager, pKey)
            {
            }

            public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags) => true;

            public override void BeginInteractionChain(string previousKey, bool endCurrentChain)
            {
                Chains.Add(previousKey + " " + endCurrentChain);
            }
        }

        public InteractionChainJobs()
        {
            m_oHost = RedlineContainer.Host;
        }

        public void Dispose()
        {
            InputManager im = Redline.Core.InputManager;
            im.SetSHIFTLock(false);
            if (!im.IsDefaultInteractionMode)
            {
                im.SetDefaultInteraction(false);
            }
            m_oHost.Unload();
        }

        /// <summary>
        /// A tool being switched to learns which tool it follows, and whether the chain of tools
        /// before it ends there.
        /// </summary>
        [Fact]
        public void ATool_switched_to_learns_the_tool_it_follows()
        {
            InputManager im = Redline.Core.InputManager;
            string key = "ChainedTool" + Guid.NewGuid().ToString("N");
            var tool = new ChainedTool(im, key);
            im.RegisterInteraction(key, pKey => tool);
            string before = im.CurrentInteraction.Key;

            im.SetCurrentInteraction(key, false, true);
            im.SetCurrentInteraction(key);

            Assert.Same(tool, im.CurrentInteraction);
            Assert.Equal(new[] { before + " True", key + " False" }, tool.Chains);
        }

        /// <summary>
        /// While shift is locked a release does not let it go; unlocking releases it.
        /// </summary>
        [Fact]
        public void A_locked_shift_stays_down_until_the_lock_is_released()
        {
            InputManager im = Redline.Core.InputManager;
            im.SetSHIFTLock(true);
            im.SetSHIFTDown(true);

            Assert.True(im.SetSHIFTDown(false));
            Assert.True(im.SHIFTDown);

            im.SetSHIFTLock(false);
            Assert.False(im.GetSHIFTLock());
            Assert.False(im.SHIFTDown);
        }

        /// <summary>
        /// A text editor painted on a canvas that shows no document draws nothing and does not fail.
        /// </summary>
        [Fact]
        public void A_text_editor_paints_nothing_on_a_canvas_without_a_document()
        {
            var editor = new EditFormTextFieldRichTextContent("EditTextOnEmptyCanvas");
            DocumentCanvas canvas = Redline.Core.ActiveDocumentCanvas;
            Assert.Null(canvas.DocumentContext);

            using (var bitmap = new Bitmap(20, 20))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                editor.Paint(canvas, g);
            }
        }
    }
}
