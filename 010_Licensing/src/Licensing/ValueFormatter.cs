using System;
using BarcodeOCR.Contracts.Configuration;

namespace Licensing
{
    /// <summary>
    /// The random number and random text of the rename templates. A new value is drawn on the
    /// first page of a document; later pages of the same document reuse it.
    /// </summary>
    internal static class ValueFormatter
    {
        private static readonly Random random = new Random();
        private static int number;
        private static string text;

        internal static int GenerateNumber(ConfigurationData config, bool firstPage)
        {
            lock (random)
            {
                if (firstPage || number == 0)
                    number = random.Next(1, int.MaxValue);
                return number;
            }
        }

        internal static string GetGeneratedText(bool firstPage)
        {
            lock (random)
            {
                if (firstPage || text == null)
                    text = Guid.NewGuid().ToString("N").Substring(0, 8);
                return text;
            }
        }
    }
}
