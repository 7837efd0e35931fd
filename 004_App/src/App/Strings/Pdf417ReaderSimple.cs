/*
 * Declares a subclass that adds nothing to the PDF417 reader it derives from.
 */
namespace App.Strings
{
    class Pdf417ReaderSimple : Pdf417Reader
    {
    }
}
