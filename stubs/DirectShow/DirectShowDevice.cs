// Stand-in for the DirectShow device enumeration (the system device enumerator, CLSID_SystemDeviceEnum,
// walking a filter category's monikers) that 194's DirectShowCamera calls as DirectShowDevice.
// There is no DirectShow here and no camera: every category enumerates to no device, so the
// camera's "is a camera there" path answers no and its preview is never built.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Utilities.DirectShow
{
    public class DirectShowDevice
    {
        /// <summary>The device's moniker, bound into the graph as its source filter.</summary>
        public IMoniker Moniker { get; private set; }

        /// <summary>The device's friendly name.</summary>
        public string Name { get; private set; }

        /// <summary>The devices registered under the category: none here.</summary>
        public static List<DirectShowDevice> GetDevices(Guid pFilterCategory)
        {
            return new List<DirectShowDevice>();
        }

        /// <summary>
        /// The video input device with the given friendly name and its index among the video input
        /// devices; null and -1 when there is none.
        /// </summary>
        public static DirectShowDevice FindCameraDeviceByName(string pName, out int pIndex)
        {
            List<DirectShowDevice> devices = GetDevices(FilterCategory.VideoInputDevice);
            pIndex = devices.FindIndex(d => d.Name == pName);
            return pIndex >= 0 ? devices[pIndex] : null;
        }
    }

    /// <summary>Filter category ids (devenum's CLSID_*Category, uuids.h).</summary>
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }
}
