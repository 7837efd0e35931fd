/*
 * Hands out a ColorTransform per thread, built lazily from decode settings, a source and
 * destination color space, and an optional embedded ICC profile. GetTransform locks the
 * dictionary, looks up the calling thread, and creates and stores a transform on first use. Later
 * calls from that thread get the same instance.
 */
namespace App
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Vintasoft.Imaging.ColorManagement;
    using Vintasoft.Imaging.ColorManagement.Icc;

    internal class ThreadColorTransformCache
    {
        private ColorManagementDecodeSettings decodeSettings;
        private ColorSpaceFormat sourceColorSpace;
        private ColorSpaceFormat destinationColorSpace;
        private IccProfile embeddedProfile;
        private Dictionary<Thread, ColorTransform> transforms;

        /// <summary>
        /// The first three arguments are required; embeddedProfile is not checked and is passed
        /// through as given, including null.
        /// </summary>
        internal ThreadColorTransformCache(ColorManagementDecodeSettings decodeSettings, ColorSpaceFormat sourceColorSpace, ColorSpaceFormat destinationColorSpace, IccProfile embeddedProfile)
        {
            if (decodeSettings == null)
            {
                throw new ArgumentNullException(StringTable.μ());
            }
            if (sourceColorSpace == null)
            {
                throw new ArgumentNullException(StringTable.ν());
            }
            if (destinationColorSpace == null)
            {
                throw new ArgumentNullException(StringTable.ξ());
            }
            this.decodeSettings = decodeSettings;
            this.sourceColorSpace = sourceColorSpace;
            this.destinationColorSpace = destinationColorSpace;
            this.embeddedProfile = embeddedProfile;
            this.transforms = new Dictionary<Thread, ColorTransform>();
        }

        internal ColorTransform GetTransform()
        {
            Dictionary<Thread, ColorTransform> syncRoot;
            // The dictionary itself is the lock object, and creation happens inside the lock, so
            // at most one transform is built per thread.
            Monitor.Enter(syncRoot = this.transforms);
            try
            {
                Thread currentThread = Thread.CurrentThread;
                ColorTransform transform;
                // Keys are Thread objects, so a transform created for one thread is never returned
                // to another thread.
                if (!this.transforms.TryGetValue(currentThread, out transform))
                {
                    transform = this.decodeSettings.GetColorTransformUsingEmbeddedProfile(this.sourceColorSpace, this.destinationColorSpace, this.embeddedProfile);
                    this.transforms[currentThread] = transform;
                }
                return transform;
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }
    }
}
