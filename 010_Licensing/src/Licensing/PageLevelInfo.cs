/*
 * A plain mutable pair of a page number and a double level, with no validation or behaviour beyond
 * storing and returning both values.
 */
namespace Licensing
{
    internal class PageLevelInfo
    {
        private int page;

        private double level;

        public int Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
            }
        }

        public double Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }
    }
}
