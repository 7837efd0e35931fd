/*
 * Has only a private constructor, so no code outside the class can create an instance.
 */
namespace ColorConversion
{
    internal class BitmapHelpers
    {
        #region Constructor

        private BitmapHelpers()
        {
        }

        #endregion
    }
}
