/*
 * Internal enum of fifteen values, Option0 to Option14, implicitly numbered 0 through 14 in order.
 */
namespace App.Fonts
{
    internal enum OperationCode
    {
        Option0, Option1, Option2, Option3, Option4, Option5, Option6, Option7, Option8, Option9, Option10, Option11, Option12, Option13, Option14
    }
}
