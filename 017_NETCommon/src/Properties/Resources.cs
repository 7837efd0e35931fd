namespace NETCommon.Properties
{
    using System;
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The library's own resources (Resources.resx beside this file).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("NETCommon.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap maylogo
        {
            get { return (Bitmap)ResourceManager.GetObject("maylogo"); }
        }
    }
}
