namespace ColorConversion {
    using Vintasoft.Imaging;

    /// <summary>
    /// The values of the placeholder image: its width and height (kfk, kfl), pixel format (kfm) and resolution
    /// (kfn) are given nowhere in the code, so they stay unset.
    /// </summary>
    internal partial class PlaceholderImageFactory {
        static int kfk() {
            return default(int);
        }

        static int kfl() {
            return default(int);
        }

        static PixelFormat kfm() {
            return default(PixelFormat);
        }

        static Resolution kfn() {
            return default(Resolution);
        }
    }
}
