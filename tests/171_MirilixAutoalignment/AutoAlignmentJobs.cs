using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Mirilix.Autoalignment;
using Mirilix.Core.Graphics;
using Xunit;

namespace Mirilix.Tests.Autoalignment
{
    // 171 aligns drawings page to page over the product's native matcher pdf_matching.dll (with
    // OpenCV), which is not on this machine: the generator refuses to start without it. The rules that
    // turn the matcher's answer into page transforms are run on a generator made without its start.
    public class AutoAlignmentJobs
    {
        [Fact]
        public void TheGeneratorRefusesToStartWithoutItsNativeMatcher()
        {
            var e = Assert.Throws<FileNotFoundException>(() => new AutoAlignmentGenerator());
            Assert.Contains("opencv_world4100", e.Message);
        }

        private static object NativeMatrix(float a, float b, float c, float d, float e, float f)
        {
            Type type = typeof(AutoAlignmentGenerator).Assembly.GetType("Mirilix.Autoalignment.NativeInterface+Matrix", true);
            object m = Activator.CreateInstance(type);
            foreach (var (name, value) in new[] { ("a", a), ("b", b), ("c", c), ("d", d), ("e", e), ("f", f) })
                type.GetField(name).SetValue(m, value);
            return m;
        }

        private static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = typeof(AutoAlignmentGenerator).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
            return m.Invoke(target, args);
        }

        private static AutoalignDocInfo Doc(params float[] pHeights)
        {
            return new AutoalignDocInfo
            {
                docName = "doc",
                pages = pHeights.Select(h => new AutoalignPageInfo { dimensions = new Mirilix.Autoalignment.Size(100, h), lines = new LineSegment[0], text = new List<TextRect>() }).ToList(),
            };
        }

        [Fact]
        public void TheMatchersPageMajorAnswerIsSplitByDocumentAndTurnedIntoYUpPageTransforms()
        {
            var generator = (AutoAlignmentGenerator)FormatterServices.GetUninitializedObject(typeof(AutoAlignmentGenerator));
            Type matrixType = typeof(AutoAlignmentGenerator).Assembly.GetType("Mirilix.Autoalignment.NativeInterface+Matrix", true);

            // Two documents of three pages: the matcher's answer is ordered page by page, so index 3
            // is document 1, page 1.
            Array answer = Array.CreateInstance(matrixType, 6);
            for (int i = 0; i < 6; i++) answer.SetValue(NativeMatrix(1, 0, i, 0, 1, 0), i);
            var grouped = (IList)Call(generator, "GroupMatricesByDocument", answer, 2, 3);
            Assert.Equal(2, grouped.Count);
            float[] Offsets(IList doc) => doc.Cast<object>().Select(m => (float)matrixType.GetField("c").GetValue(m)).ToArray();
            Assert.Equal(new float[] { 0, 2, 4 }, Offsets((IList)grouped[0]));
            Assert.Equal(new float[] { 1, 3, 5 }, Offsets((IList)grouped[1]));

            // A move of 10 right and 5 down (the matcher's y points down) between a page 100 high and
            // a reference page 200 high: in y-up page space the page's corner lands at (10, 95).
            Type listType = typeof(List<>).MakeGenericType(matrixType);
            var native = (IList)Activator.CreateInstance(listType);
            native.Add(NativeMatrix(1, 0, 10, 0, 1, 5));
            var transforms = (List<BBMatrix>)Call(generator, "ConvertFromNativeMatrices", Doc(100), Doc(200), native);
            BBPointF corner = transforms[0].TransformPoint(0, 0);
            Assert.Equal(10f, corner.X, 3);
            Assert.Equal(95f, corner.Y, 3);
        }
    }
}
