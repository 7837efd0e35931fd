using System;

namespace Vintasoft.Imaging.Codecs.Jbig2
{
    /// <summary>
    /// The saving events of the file, which the saving methods raise.
    /// </summary>
    public sealed partial class Jbig2File
    {
        internal event EventHandler Saving;

        internal event EventHandler<ProgressEventArgs> SavingProgress;

        internal event EventHandler Saved;

        /// <summary>
        /// Reads the file from its source again, or starts it anew as an empty file.
        /// </summary>
        internal void Initialize(bool parse)
        {
            if (parse)
                Parse();
            else
                EncodeImages(new ImageCollection(), true);
        }

        private void OnSaving(EventArgs args)
        {
            if (Saving != null)
                Saving(this, args);
        }

        private void OnSavingProgress(ProgressEventArgs args)
        {
            if (SavingProgress != null)
                SavingProgress(this, args);
        }

        private void OnSaved(EventArgs args)
        {
            if (Saved != null)
                Saved(this, args);
        }
    }
}
