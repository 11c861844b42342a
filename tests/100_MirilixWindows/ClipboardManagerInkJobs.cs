extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Microsoft.Ink;
using revu100::Mirilix.Windows.Support;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // Pasting ink from the clipboard onto the canvas of an open document.
    [Collection("Redline.Core")]
    public class ClipboardManagerInkJobs : IDisposable
    {
        private static readonly Guid EXTENDED_INK_GUID = new Guid("{80CF4490-7622-4de2-98F8-0E644989E19C}");
        private static readonly FieldInfo s_oCanvasContext = typeof(DocumentCanvas).GetField("mDocumentContext", BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-clipboardink-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public ClipboardManagerInkJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            revu100::Mirilix.Windows.Revu.Application = null;
            s_oCanvasContext.SetValue(Redline.Core.ActiveDocumentCanvas, null);
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        // Another program's own data, kept in its ink under the same extended property.
        [Serializable]
        private class OtherProgramInkData
        {
            public static int Built;

            public string Name = "pen";

            [OnDeserialized]
            private void OnBuilt(StreamingContext pContext) { Built++; }
        }

        /// <summary>
        /// Ink that another program put on the clipboard with its own data under the extended
        /// property is not pasted, and that program's object is never built here.
        /// </summary>
        [Fact]
        public void InkOfAnotherProgramIsNotBuiltIntoItsObjects()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "ink.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            }));
            m_oHost.Activate(ctx);
            s_oCanvasContext.SetValue(Redline.Core.ActiveDocumentCanvas, ctx);
            revu100::Mirilix.Windows.Revu.Application = (revu100::Mirilix.Windows.Revu)FormatterServices.GetUninitializedObject(typeof(revu100::Mirilix.Windows.Revu));
            var manager = (ClipboardManager)FormatterServices.GetUninitializedObject(typeof(ClipboardManager));
            typeof(ClipboardManager).GetField("_inputManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, Redline.Core.InputManager);

            var data = new MemoryStream();
            new BinaryFormatter().Serialize(data, new OtherProgramInkData());
            var ink = new Ink();
            ink.ExtendedProperties.Add(EXTENDED_INK_GUID, data.ToArray());
            Clipboard.SetDataObject(ink.ClipboardCopy(InkClipboardFormats.InkSerializedFormat, InkClipboardModes.ExtractOnly), true);
            OtherProgramInkData.Built = 0;

            List<Annotation> pasted;
            Assert.False(manager.PasteItem(true, new BBPointF(100, 100), false, false, true, out pasted));
            Assert.Empty(pasted);
            Assert.Equal(0, OtherProgramInkData.Built);
        }
    }
}
