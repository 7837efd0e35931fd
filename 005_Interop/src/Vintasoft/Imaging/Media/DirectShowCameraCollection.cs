namespace Vintasoft.Imaging.Media
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    using Interop;
    using Video;

    #endregion

    /// <summary>
    /// The DirectShow cameras (video input devices) of the system.
    /// </summary>
    /// <remarks>
    /// The devices are listed once, when the collection is created.
    /// </remarks>
    public sealed class DirectShowCameraCollection : ReadOnlyCollection<DirectShowCamera>
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectShowCameraCollection"/> class
        /// with the video input devices of the system.
        /// </summary>
        public DirectShowCameraCollection()
            : base(FindCameras())
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Opens a camera for each video input device of the system.
        /// </summary>
        static List<DirectShowCamera> FindCameras()
        {
            List<string> devicePaths = new List<string>();

            ICategoryEnumerator enumerator = (ICategoryEnumerator)ComServer.Create(typeof(CreateDevEnum));
            IEnumMoniker classEnumerator;
            int result = enumerator.CreateClassEnumerator(DirectShowGuids.VideoInputDeviceCategory, out classEnumerator, 0);
            Marshal.ThrowExceptionForHR(result);

            // S_FALSE with no enumerator: the category has no devices
            if (classEnumerator != null)
            {
                try
                {
                    IMoniker[] monikers = new IMoniker[1];
                    while (classEnumerator.Next(1, monikers, IntPtr.Zero) == 0)
                    {
                        // the camera finds its device again by this path
                        devicePaths.Add(DirectShowCamera.GetMonikerName(monikers[0], ImagingMediaStrings.DevicePath()));
                        ComServer.Release(monikers[0]);
                    }
                }
                finally
                {
                    ComServer.Release(classEnumerator);
                }
            }

            List<DirectShowCamera> cameras = new List<DirectShowCamera>();
            foreach (string devicePath in devicePaths)
                cameras.Add(new DirectShowCamera(devicePath));
            return cameras;
        }

        #endregion

    }
}
