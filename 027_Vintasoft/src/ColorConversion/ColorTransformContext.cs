/*
 * Holds what a color conversion needs: the decode settings, the source and destination color space
 * formats, and an ICC profile. It also keeps a dictionary that maps each Thread to a
 * ColorTransform, which starts empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.ColorManagement.Icc;

namespace ColorConversion
{
    class ColorTransformContext
    {
        private ColorManagementDecodeSettings cmSettings;
        private ColorSpaceFormat sourceColorSpace;
        private ColorSpaceFormat destColorSpace;
        private IccProfile iccProfile;
        private Dictionary<Thread, ColorTransform> colorTransformPreferedByThreads;

        internal ColorTransformContext(
            ColorManagementDecodeSettings cmSettings,
            ColorSpaceFormat sourceColorSpace,
            ColorSpaceFormat destColorSpace,
            IccProfile iccProfile)
        {
            // The settings and both formats are required, but iccProfile is not checked and may be
            // null.
            if (cmSettings == null)
                throw new ArgumentNullException(StringTable.luz());

            if (sourceColorSpace == null)
                throw new ArgumentNullException(StringTable.lva());

            if (destColorSpace == null)
                throw new ArgumentNullException(StringTable.lvb());

            this.cmSettings = cmSettings;
            this.sourceColorSpace = sourceColorSpace;
            this.destColorSpace = destColorSpace;
            this.iccProfile = iccProfile;

            // The dictionary is keyed by Thread, so one thread's entry does not replace another's.
            colorTransformPreferedByThreads = new Dictionary<Thread, ColorTransform>();
        }
    }
}
