using System;

namespace RawInternal
{
    /// <summary>
    /// Normalises camera makers and models and returns the profile of a supported camera.
    /// Canon and Nikon cameras are supported; files of other makers are refused.
    /// </summary>
    internal static class SupportedCameras
    {
        internal const string Canon = "Canon";
        internal const string Nikon = "Nikon";

        internal static string GetNormalizedMaker(string maker)
        {
            string value = Clean(maker);
            if (value.StartsWith("CANON", StringComparison.OrdinalIgnoreCase))
                return Canon;
            if (value.StartsWith("NIKON", StringComparison.OrdinalIgnoreCase))
                return Nikon;
            return value;
        }

        internal static string GetCorrectCameraLabel(string maker)
        {
            return GetNormalizedMaker(maker);
        }

        internal static string GetNormalizedModel(string model)
        {
            return Clean(model);
        }

        internal static string GetCorrectCameraModel(string model)
        {
            return GetNormalizedModel(model);
        }

        internal static CameraProfile GetCorrectCameraModel(string maker, string model)
        {
            return GetCameraProfile(maker, model);
        }

        /// <summary>
        /// Returns the profile of the camera, or null when the maker is not supported.
        /// </summary>
        internal static CameraProfile GetCameraProfile(string maker, string model)
        {
            string normalizedMaker = GetNormalizedMaker(maker);
            if (normalizedMaker != Canon && normalizedMaker != Nikon)
                return null;
            // no per-model table: linear camera colours are taken as sRGB, no black level, full sensor
            return new CameraProfile(normalizedMaker, GetNormalizedModel(model), 0,
                new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }, 0, 0, false);
        }

        internal static bool IsSupportedMaker(string maker)
        {
            string normalizedMaker = GetNormalizedMaker(maker);
            return normalizedMaker == Canon || normalizedMaker == Nikon;
        }

        static string Clean(string value)
        {
            if (value == null)
                return string.Empty;
            return value.Trim('\0', ' ');
        }
    }
}
