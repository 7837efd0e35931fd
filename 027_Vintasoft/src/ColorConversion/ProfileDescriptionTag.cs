/*
 * Reads a description tag's text by checking the type signature of its value: a Description block
 * gives its description, a MultiLocalizedUnicode value gives its Unicode name through NameTable,
 * and any other type throws NotSupportedException.
 */
using System;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    internal class ProfileDescriptionTag : KindedImageBlock
    {
        internal ProfileDescriptionTag(ImageFileSource source, long offset, long length) : base(source, offset, length, TagCode.Description)
        {
        }

        internal string GetDescription()
        {
            var type = GetTagValue().GetTypeSignature();
            if (type == FourCcCode.Description)
            {
                return ((TextDescriptionBlock)GetTagValue()).GetDescription();
            }
            if (type == FourCcCode.MultiLocalizedUnicode)
            {
                return ((NameTable)GetTagValue()).GetUnicodeName();
            }
            throw new NotSupportedException();
        }
    }
}
