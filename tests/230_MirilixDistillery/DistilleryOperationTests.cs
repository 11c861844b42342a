using System;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Distillery;
using Xunit;

namespace Mirilix.Tests.Part230
{
    // ADistilleryOperation.Run, silent: a failed initialization stops the operation before its
    // work, and an exception in the work ends as an unknown conversion error without finalizing.
    public class DistilleryOperationTests
    {
        private class Operation : ADistilleryOperation
        {
            public DistilleryResult InitResult = DistilleryResult.Success;
            public bool Throw;
            public int Performed, Finalized;

            public Operation() : base(new DiskLogger(), "Test.Operation", "Test") { }

            public override string LogParams => string.Empty;

            public override int NumOperationSteps => 1;

            public override DistilleryResult InitializeOperation() => InitResult;

            public override DistilleryResult PerformOperation(IProgressCallback callback)
            {
                Performed++;
                if (Throw)
                    throw new InvalidOperationException("conversion failed");
                return DistilleryResult.Success;
            }

            public override DistilleryResult FinalizeOperation(DistilleryResult result)
            {
                Finalized++;
                return result;
            }
        }

        [Fact]
        public void FailedInitializationAndFailingWorkEndTheRun()
        {
            var refused = new Operation { InitResult = DistilleryResult.BadTargetFilename };
            Assert.Equal((int)DistilleryResult.BadTargetFilename, refused.Run(null, true));
            Assert.Equal(0, refused.Performed);
            Assert.Equal(0, refused.Finalized);

            var failing = new Operation { Throw = true };
            Assert.Equal((int)DistilleryResult.UnknownConversionError, failing.Run(null, true));
            Assert.Equal(1, failing.Performed);
            Assert.Equal(0, failing.Finalized);
        }
    }
}
