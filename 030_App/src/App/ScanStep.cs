/*
 * Defines four int-backed step values, Step0 through Step3, numbered 0 to 3.
 */
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;
namespace App
{
    internal enum ScanStep
    {
        Step0 = 0,
        Step1 = 1,
        Step2 = 2,
        Step3 = 3
    }
}
