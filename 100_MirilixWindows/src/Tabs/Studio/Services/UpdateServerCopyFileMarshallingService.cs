/*
 * Presents one marshalling object for server-copy updates by combining a checkout marshal and a
 * checkin marshal. The temp path, the UpdateRequired flag, the project copy update and working
 * copy preparation go to the checkout marshal. Working copy readiness, project copy preparation
 * and working copy removal go to the checkin marshal. Each inner marshal is built lazily from the
 * shared path provider unless injected beforehand, so both sides receive the same provider.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class UpdateServerCopyFileMarshallingService : IUpdateServerCopyFileMarshallingService, ICheckoutFileMarshallingService, ICheckinFileMarshallingService
    {
        private readonly IProjectPathProvider mProjectPathProvider;
        
        private ICheckinFileMarshallingService mCheckinMarshal;
        private ICheckoutFileMarshallingService mCheckoutMarshal;

        public UpdateServerCopyFileMarshallingService(IProjectPathProvider pProjectPathProvider)
        {
            mProjectPathProvider = pProjectPathProvider;
        }

        /// <summary>
        /// Set-once: the setter rejects null and any second assignment, and the default the getter
        /// stores counts as an assignment, so a custom marshal must be injected before anything
        /// here is read.
        /// </summary>
        public ICheckoutFileMarshallingService CheckoutMarshal
        {
            get
            {
                if (mCheckoutMarshal == null)
                {   //  Default
                    mCheckoutMarshal = new CheckoutFileMarshallingService(mProjectPathProvider);
                }

                return mCheckoutMarshal;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (mCheckoutMarshal != null)
                {   //  Cannot override existing
                    throw new InvalidOperationException();
                }

                mCheckoutMarshal = value;
            }
        }

        public ICheckinFileMarshallingService CheckinMarshal
        {
            get
            {
                if (mCheckinMarshal == null)
                {   //  Default
                    mCheckinMarshal = new CheckinFileMarshallingService(mProjectPathProvider);
                }

                return mCheckinMarshal;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (mCheckinMarshal != null)
                {   //  Cannot override existing
                    throw new InvalidOperationException();
                }

                mCheckinMarshal = value;
            }
        }

        /// <summary>
        /// The flag lives on the checkout marshal, so setting it here decides what
        /// UpdateProjectCopyFileReference later checks; once this is touched, the checkout marshal
        /// can no longer be replaced.
        /// </summary>
        public bool UpdateRequired
        {
            get { return CheckoutMarshal.UpdateRequired; }
            set { CheckoutMarshal.UpdateRequired = value; }
        }

        public string TempFilePath
        {
            get { return CheckoutMarshal.TempFilePath; }
        }

        public void UpdateProjectCopyFileReference(ProjectFile targetFile)
        {
            CheckoutMarshal.UpdateProjectCopyFileReference(targetFile);
        }
        
        public void PrepareWorkingCopy(ProjectFile targetFile)
        {
            CheckoutMarshal.PrepareWorkingCopy(targetFile);
        }

        /// <summary>
        /// Checkin-side operations; each call goes to CheckinMarshal and creates the default on
        /// first use.
        /// </summary>
        public bool IsWorkingCopyReady(ProjectFile targetFile)
        {
            return CheckinMarshal.IsWorkingCopyReady(targetFile);
        }

        public void PrepareProjectCopy(ProjectFile targetFile)
        {
            CheckinMarshal.PrepareProjectCopy(targetFile);
        }

        public void RemoveWorkingCopy(ProjectFile targetFile)
        {
            CheckinMarshal.RemoveWorkingCopy(targetFile);
        }
    }
}
