using System;
using System.Collections.Generic;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// The pages of a TIFF file, in the order of the chain of image file directories.
    /// </summary>
    public sealed class TiffPageCollection : ImagePageCollection<TiffPage>
    {
        TiffFile _file;

        List<TiffPage> _pages = new List<TiffPage>();

        TiffEncoderSettings _encoderSettings = new TiffEncoderSettings();

        internal TiffPageCollection(TiffFile file)
        {
            _file = file;
        }

        public override int Count
        {
            get { return _pages.Count; }
        }

        public override TiffPage this[int index]
        {
            get { return _pages[index]; }
            set { _pages[index] = value; }
        }

        /// <summary>
        /// Gets or sets the settings with which images added to the collection are encoded.
        /// </summary>
        public TiffEncoderSettings EncoderSettings
        {
            get { return _encoderSettings; }
            set { _encoderSettings = value; }
        }

        /// <summary>
        /// Adds a page read from the file.
        /// </summary>
        internal void AddWithoutValidation(TiffPage page)
        {
            page.SetPageIndex(_pages.Count);
            _pages.Add(page);
        }

        public override int IndexOf(TiffPage page)
        {
            return _pages.IndexOf(page);
        }

        public override bool Contains(TiffPage page)
        {
            return _pages.Contains(page);
        }

        /// <summary>
        /// Inserts a copy of a page (of this or another file); the copy is written on the next
        /// save.
        /// </summary>
        public override void Insert(int index, TiffPage page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            TiffImageFileDirectory ifd = new TiffImageFileDirectory(page.IFD);
            _pages.Insert(index, new TiffPage(ifd, null));
        }

        public override void Insert(int index, VintasoftImage image, IProgressController progressController)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            TiffImageFileDirectory ifd = new TiffImageFileDirectory(image, _encoderSettings, progressController);
            ifd.SetResolution(image.Resolution);
            _pages.Insert(index, new TiffPage(ifd, null));
        }

        public override void Insert(int index, ImageCollection images, IProgressController progressController)
        {
            for (int i = 0; i < images.Count; i++)
                Insert(index + i, images[i], progressController);
        }

        public override void CopyTo(TiffPage[] array, int arrayIndex)
        {
            _pages.CopyTo(array, arrayIndex);
        }

        public override bool Remove(TiffPage page)
        {
            return _pages.Remove(page);
        }

        public override void RemoveAt(int index)
        {
            _pages.RemoveAt(index);
        }

        public override void RemoveAt(int index, int count)
        {
            _pages.RemoveRange(index, count);
        }

        public override void Clear()
        {
            _pages.Clear();
        }

        public override IEnumerator<TiffPage> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        /// <summary>
        /// Puts the pages in a new order: page i of the result is the page at <paramref name="indexes"/>[i].
        /// </summary>
        internal void Sort(int[] indexes)
        {
            List<TiffPage> pages = new List<TiffPage>(indexes.Length);
            for (int i = 0; i < indexes.Length; i++)
                pages.Add(_pages[indexes[i]]);
            _pages = pages;
        }

        /// <summary>
        /// Writes the directories (with their image data and tag values) and links them: the
        /// header points to the first directory and each directory to the next.
        /// </summary>
        internal void Save(ImageFileSource source, IProgressController progressController)
        {
            TiffFileSource tiffSource = (TiffFileSource)source;
            bool bigTiff = tiffSource.GetFileVersion() == TiffFileVersion.BigTIFF;
            if (progressController != null)
                progressController.Start(_pages.Count);
            for (int i = 0; i < _pages.Count; i++)
            {
                if (progressController != null && !progressController.NextStage(_pages[i], true))
                    return;
                // directories start on a word boundary
                if ((source.Length & 1) != 0)
                {
                    source.Position = source.Length;
                    source.WriteByte(0);
                }
                _pages[i].IFD.Save(source, progressController);
            }
            lock (source.Stream)
            {
                // the header: offset 4 (TIFF) or 8 (BigTIFF)
                source.Position = bigTiff ? 8 : 4;
                WriteOffset(source, bigTiff, _pages.Count > 0 ? _pages[0].IFD.Offset : 0);
                for (int i = 0; i < _pages.Count; i++)
                {
                    TiffImageFileDirectory ifd = _pages[i].IFD;
                    source.Position = ifd.Offset + ifd.Length - (bigTiff ? 8 : 4);
                    WriteOffset(source, bigTiff, i + 1 < _pages.Count ? _pages[i + 1].IFD.Offset : 0);
                }
                source.Stream.Flush();
            }
            if (progressController != null)
                progressController.Finish(_pages.Count);
        }

        static void WriteOffset(ImageFileSource source, bool bigTiff, long offset)
        {
            if (bigTiff)
                source.WriteInt64(offset);
            else
                source.WriteUInt32((uint)offset);
        }
    }
}
