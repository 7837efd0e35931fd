namespace Licensing
{
    using System;
    using System.Linq;
    using System.Management;
    using System.IO;

    static class VirtualMachineDetector
    {
        internal static bool IsVirtualMachine()
        {
            using (var searcher = new ManagementObjectSearcher(StringTable.Get(10298)))
            using (var results = searcher.Get())
            {
                foreach (var item in results)
                {
                    var manufacturer = item[StringTable.Get(34924)].ToString().ToLower();
                    // && binds tighter than ||, so the first test needs both the manufacturer
                    // match and the model substring. Either of the last two tests decides alone.
                    if (manufacturer == StringTable.Get(34949)
                        && item[StringTable.Get(34992)].ToString().ToUpperInvariant().Contains(StringTable.Get(35003)) ||
                        manufacturer.Contains(StringTable.Get(35018)) ||
                        item[StringTable.Get(34992)].ToString() == StringTable.Get(35031))
                        return ConfigNumbers.Get(6164) != 0;
                    // A missing property or a null value counts as false, so the loop moves on to
                    // the next item.
                    if (((bool?)item.Properties.OfType<PropertyData>().FirstOrDefault(property => property.Name == StringTable.Get(90979))?.Value).GetValueOrDefault())
                        return ConfigNumbers.Get(6168) != 0;
                }
            }
            // Also reached when the query returns no items.
            return ConfigNumbers.Get(6172) != 0;
        }

        public static bool IsRemovableDrivePath(string path)
        {
            if (path.StartsWith(StringTable.Get(35052)) ||
                path.StartsWith(StringTable.Get(35055)))
                return ConfigNumbers.Get(6180) != 0;
            // Only the drive holding the path's root is checked.
            return new DriveInfo(Path.GetPathRoot(path)).DriveType == (DriveType)ConfigNumbers.Get(6176);
        }
    }
}
