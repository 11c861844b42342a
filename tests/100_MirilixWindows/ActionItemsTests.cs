extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using DradeZa;
using DradeZa.Actions;
using Mirilix.Types.Core.Enums;
using revu100::Mirilix.Windows.Dialogs.BatchSign;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The tool chest's action items (a go-to in another file, a web address) saved to XML and read
    // back as the same kind with the same target; and the batch sign-and-seal summary's error tree.
    public class ActionItemsTests
    {
        private static readonly Assembly s_revu = typeof(BatchSignSummaryViewModel).Assembly;

        private static object Item(string pName, params object[] pArgs)
        {
            Type type = s_revu.GetType("Mirilix.Windows.Dialogs.Actions." + pName, true);
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, pArgs, null);
        }

        private static object Get(object pItem, string pProperty)
        {
            return pItem.GetType().GetProperty(pProperty).GetValue(pItem);
        }

        private static object SaveAndReadBack(object pItem, bool pAsNode)
        {
            var text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Action");
                pItem.GetType().GetMethod("Save").Invoke(pItem, new object[] { writer });
                writer.WriteEndElement();
            }

            Type baseType = s_revu.GetType("Mirilix.Windows.Dialogs.Actions.AActionItem", true);
            if (pAsNode)
            {
                var doc = new XmlDocument();
                doc.LoadXml(text.ToString());
                return baseType.GetMethod("FromXml", new[] { typeof(XmlNode) }).Invoke(null, new object[] { doc.DocumentElement });
            }
            return baseType.GetMethod("FromXml", new[] { typeof(XElement) }).Invoke(null, new object[] { XElement.Parse(text.ToString()) });
        }

        [Fact]
        public void SavedActionItemsReadBackAsTheSameKindAndTarget()
        {
            foreach (bool asNode in new[] { false, true })
            {
                object goTo = SaveAndReadBack(Item("ActionGoToRItem", "plans/A101.pdf", true, Destination.DestinationTypeEnu.FitH, 3, new[] { 1.5f, 2f }), asNode);
                Assert.Equal("ActionGoToRItem", goTo.GetType().Name);
                Assert.Equal("plans/A101.pdf", Get(goTo, "FileName"));
                Assert.Equal(true, Get(goTo, "IsRelative"));
                Assert.Equal(Destination.DestinationTypeEnu.FitH, Get(goTo, "DestinationType"));
                Assert.Equal(3, Get(goTo, "PageIndex"));
                Assert.Equal(new[] { 1.5f, 2f }, (float[])Get(goTo, "Params"));

                object uri = SaveAndReadBack(Item("ActionURIItem", "https://example.test/plans?id=7", null), asNode);
                Assert.Equal("ActionURIItem", uri.GetType().Name);
                Assert.Equal("https://example.test/plans?id=7", Get(uri, "URI"));
                Assert.Null(Get(uri, "DMSPath"));
            }
        }

        private class SignedFile : IPageRangeDocItem
        {
            public SignedFile(string pName) { ShortFileName = pName; }
            public string ShortFileName { get; }
            public string OutputPath { get; set; }
            public string Directory { get; set; }
            public Mirilix.Core.Graphics.BBRectangleF WindowRect { get; set; }
            public bool PageReverse { get; set; }
            public int PreviewPageIndex { get; set; }
            public PageRangeFlags SelectedFlags { get; set; }
            public string CustomSelectedPagesText { get; set; }
            public string FileName => ShortFileName;
            public string UniqueDocumentIdentifier => ShortFileName;
            public string FullyQualifiedDisplayName => ShortFileName;
            public Document Document => null;
            public List<int> Pages => new List<int>();
            public List<int> CustomSelectedPages => Pages;
            public bool HasSelectedPages => false;
            public Page PreviewPage => null;
            public object Clone() => new SignedFile(ShortFileName);
            public void RefreshDisplay() { }
            public bool ReplaceDocument(Document pDoc, List<int> pPages, int pActivePage) => throw new NotSupportedException();
            public bool ReplaceDocument(Document pDoc) => throw new NotSupportedException();
            public string GetSubItemText(int pIndex) => throw new NotSupportedException();
            public string FullLabelFromPageRange(PageRangeFlags pFlags) => throw new NotSupportedException();
            public string GetFullTextForSelectedFlags() => throw new NotSupportedException();
            public DradeZa.HeaderFooter.PageRangeData GetPageRangeData() => throw new NotSupportedException();
            public string UpdateSelection(string pUserInput, bool pValidateCustom) => throw new NotSupportedException();
        }

        private static bool InitializeTree(BatchSignSummaryViewModel pVm, Dictionary<IPageRangeDocItem, BatchSignErrorCode> pErrors)
        {
            return (bool)typeof(BatchSignSummaryViewModel).GetMethod("InitializeTree", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pVm, new object[] { pErrors });
        }

        [Fact]
        public void SignSummaryGroupsTheFilesByErrorInAFixedOrder()
        {
            var vm = new BatchSignSummaryViewModel();
            var errors = new Dictionary<IPageRangeDocItem, BatchSignErrorCode>
            {
                { new SignedFile("a.pdf"), BatchSignErrorCode.DidNotApply },
                { new SignedFile("b.pdf"), BatchSignErrorCode.ApplyingChanges },
                { new SignedFile("c.pdf"), BatchSignErrorCode.DidNotApply },
                { new SignedFile("d.pdf"), BatchSignErrorCode.Success },
            };

            Assert.True(InitializeTree(vm, errors));
            Assert.Equal(2, vm.SignErrors.Count);
            Assert.Equal(new[] { "b.pdf" }, vm.SignErrors[0].SignErrors.Select(e => e.ErrorTitle));
            Assert.Equal(new[] { "a.pdf", "c.pdf" }, vm.SignErrors[1].SignErrors.Select(e => e.ErrorTitle));

            Assert.False(InitializeTree(new BatchSignSummaryViewModel(), new Dictionary<IPageRangeDocItem, BatchSignErrorCode> { { new SignedFile("d.pdf"), BatchSignErrorCode.Success } }));
        }
    }
}
