using Mirilix.Brewery;
using Mirilix.Brewery.PDFMark;
using Mirilix.Converters;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.Converters
{
    // 181's conversion job, which builds now that 151's DataHash stands: a job's settings travel between
    // the service and the plug-ins as a DataHash, and a sub-job holds its blend mode until its engine
    // options arrive.
    public class ConversionJobTests
    {
        [Fact]
        public void AJobsSettingsTravelAsADataHash()
        {
            var sent = new ConversionJob();
            sent.OutputFileName.Add(@"C:\out\plan.pdf");
            sent.ColorDepth = 8;
            var hash = new DataHash();
            sent.ToDataHash(hash);
            Assert.Equal(".pdf", hash.GetString("DefaultFileType"));
            Assert.Equal(2, hash.Count);                       // no engine options: only the two entries

            var received = new ConversionJob();
            received.OutputFileName.Add("drawing.ps");
            received.FromDataHash(hash);
            Assert.Equal("drawing.pdf", received.OutputFileName[0]);
            Assert.Equal(8, received.ColorDepth);
            Assert.Null(received.JobOptions);

            // With engine options the line-merge settings go along too.
            sent.JobOptions = new JobOptions { LineMergeOn = true, BlendMode = ApBlendModeEnum.Multiply, BlendAlpha = 0.5 };
            hash = new DataHash();
            sent.ToDataHash(hash);
            var target = new ConversionJob { JobOptions = new JobOptions() };
            target.FromDataHash(hash);
            Assert.True(target.JobOptions.LineMergeOn);
            Assert.Equal(ApBlendModeEnum.Multiply, target.JobOptions.BlendMode);
            Assert.Equal(0.5, target.JobOptions.BlendAlpha);
        }

        [Fact]
        public void ASubJobsBlendModeWaitsForItsOptions()
        {
            var job = new ConversionJob();
            var sub = new SingleConversion(job);
            Assert.Equal(BlendModeEnumCore.None, sub.BlendMode);

            sub.BlendMode = BlendModeEnumCore.Multiply;
            var options = new JobOptions { BlendMode = ApBlendModeEnum.Darken };
            sub.JobOptions = options;                          // the pending mode goes into the options
            Assert.Equal(ApBlendModeEnum.Multiply, options.BlendMode);
            sub.BlendMode = BlendModeEnumCore.Screen;          // now written through to them
            Assert.Equal(ApBlendModeEnum.Screen, options.BlendMode);
            Assert.Equal(BlendModeEnumCore.Screen, sub.BlendMode);

            var untouched = new JobOptions { BlendMode = ApBlendModeEnum.Darken };
            new SingleConversion(job).JobOptions = untouched;  // nothing pending: the options keep theirs
            Assert.Equal(ApBlendModeEnum.Darken, untouched.BlendMode);
        }

        // A job sent before its output is named and without engine options leaves the receiver's
        // options as they are.
        [Fact]
        public void AJobWithoutOutputOrOptionsKeepsTheReceiversOptions()
        {
            var hash = new DataHash();
            new ConversionJob { ColorDepth = 24 }.ToDataHash(hash);

            var received = new ConversionJob { JobOptions = new JobOptions { ImageResolution = 300, LineMergeOn = true } };
            received.FromDataHash(hash);
            Assert.Equal(24, received.ColorDepth);
            Assert.Equal(300, received.JobOptions.ImageResolution);
            Assert.True(received.JobOptions.LineMergeOn);
        }
    }
}
