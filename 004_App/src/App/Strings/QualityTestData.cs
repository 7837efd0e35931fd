using System.Drawing;

#if !REMOVE_ISO15415
using Vintasoft.Barcode.QualityTests;
#endif

namespace App.Strings
{
    internal class QualityTestData
    {
        #region Fields

        private ISO15415QualityGrade _grade = ISO15415QualityGrade.Unavailable;

        private PointF[] _points;

        private ResultPointKind[][] _cells;

        #endregion

        #region Methods

        internal ISO15415QualityGrade GetGrade()
        {
            return _grade;
        }

        internal void SetGrade(ISO15415QualityGrade grade)
        {
            _grade = grade;
        }

        internal PointF[] GetPoints()
        {
            return _points;
        }

        internal void SetPoints(PointF[] points)
        {
            _points = points;
        }

        internal ResultPointKind[][] GetCells()
        {
            return _cells;
        }

        internal void SetCells(ResultPointKind[][] cells)
        {
            _cells = cells;
        }

        #endregion
    }
}
