/*
 * Internal enum of eleven values, Result0 to Result10, implicitly numbered 0 through 10 in order.
 */
namespace App.Fonts
{
    internal enum ResultCode
    {
        Result0, Result1, Result2, Result3, Result4, Result5, Result6, Result7, Result8, Result9, Result10
    }
}
