using System;
using System.Drawing;
using System.Text;

using App.Strings;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Класс для работы с зоной изображения.
    /// </summary>
    public class Region
    {

        #region Переменные

        // Расстояние между углами, при котором углы считаются совпадающими
        const int maxCornerDist = 8; 
        //Минимальный ненулевой размер зоны 
        const int minRegionSize = 15; 

        //True, если уже был рассчитан вектор направления левой стороны
        bool directionReady; 

        // Координаты углов в координатах изображения
        Point leftTop;
        Point rightTop;
        Point leftBottom;
        Point rightBottom;

        // True, если координаты зоны были уменьшены в 2 раза
        bool halved;

        // Минимальный размер стороны зоны
        double minSize; 

        // Сохраненные координаты правого верхнего угла
        Point savedRightTop;
        // Сохраненные координаты правого нижнего угла
        Point savedRightBottom;

        // Координаты середин сторон зоны
        Point topMiddle;
        Point bottomMiddle;
        Point leftMiddle;
        Point rightMiddle;

        //Координаты центра зоны, дробные значения
        PointF centerF;

        //Координаты углов, дробные значения
        PointF leftTopF;
        PointF rightTopF;
        PointF leftBottomF;
        PointF rightBottomF;

        // Вектор направления левой стороны зоны
        double directionX;
        double directionY;

        // Длины сторон зоны
        double leftSide;
        double bottomSide;
        double rightSide;
        double topSide;

        //Угол наклона зоны к горизонту
        double angle = double.MaxValue;
        // Прямоугольник (Rectangle), содержащий зону
        Rectangle rectangle = Rectangle.Empty; 
        // Координаты центра зоны в координатах изображения
        Point center = Point.Empty;
        // Коэффициент формы 1
        double shapeFactor1 = -1;
        // Коэффициент формы 2
        double shapeFactor2 = -1;
        // Среднее длин диагоналей зоны
        double averageDiagonal = -1;
        // Площадь зоны
        double area = -1;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор для координат зоны с углами в координатах (X,Y), 
        /// (X + Width, Y), (X + Width, Y + Height), (X, Y + Height).
        /// </summary>
        /// <param name="val">Размеры зоны</param>
        internal Region(RectangleF val)
        {
            SetLeftTopF(new PointF(val.X, val.Y));
            SetRightTopF(new PointF(val.X + val.Width, val.Y));
            SetRightBottomF(new PointF(val.X + val.Width, val.Y + val.Height));
            SetLeftBottomF(new PointF(val.X, val.Y + val.Height));
            Recalculate();
        }

        /// <summary>
        /// Конструктор для координат зоны в координатах изображения с 4 точками
        /// </summary>
        /// <param name="leftTop">Левый верхний угол зоны</param>
        /// <param name="rightTop">Правый верхний угол зоны</param>
        /// <param name="leftBottom">Левый нижний угол зоны</param>
        /// <param name="rightBottom">Правый нижний угол зоны</param>
        internal Region(Point leftTop, Point rightTop, Point leftBottom, Point rightBottom)
        {
            SetLeftTop(leftTop);
            SetRightTop(rightTop);
            SetLeftBottom(leftBottom);
            SetRightBottom(rightBottom);
            // These assignments repeat what the Set calls already did.
            this.leftTopF = new PointF(leftTop.X, leftTop.Y);
            this.leftBottomF = new PointF(leftBottom.X, leftBottom.Y);
            this.rightTopF = new PointF(rightTop.X, rightTop.Y);
            this.rightBottomF = new PointF(rightBottom.X, rightBottom.Y);

            Recalculate();
        }

        /// <summary>
        /// Конструктор для координат зоны в координатах изображения с 4 точками
        /// </summary>
        /// <param name="leftTop">Левый верхний угол зоны</param>
        /// <param name="rightTop">Правый верхний угол зоны</param>
        /// <param name="leftBottom">Левый нижний угол зоны</param>
        /// <param name="rightBottom">Правый нижний угол зоны</param>
        internal Region(PointF leftTop, PointF rightTop, PointF leftBottom, PointF rightBottom)
        {
            SetLeftTopF(leftTop);
            SetLeftBottomF(leftBottom);
            SetRightTopF(rightTop);
            SetRightBottomF(rightBottom);

            Recalculate();
        }

        /// <summary>
        /// Конструктор для координат зоны с углами, лежащими в порядке:
        /// - нулевой строки и нулевого столбца
        /// - последней строки и нулевого столбца
        /// - последней строки и последнего столбца
        /// - нулевой строки и последнего столбца
        /// </summary>
        /// <param name="x0">X-координата левого верхнего угла зоны</param>
        /// <param name="y0">Y-координата левого верхнего угла зоны</param>
        /// <param name="x10">X-координата левого нижнего угла зоны</param>
        /// <param name="y10">Y-координата левого нижнего угла зоны</param>
        /// <param name="x11">X-координата правого нижнего угла зоны</param>
        /// <param name="y11">Y-координата правого нижнего угла зоны</param>
        /// <param name="x01">X-координата правого верхнего угла зоны</param>
        /// <param name="y01">Y-координата правого верхнего угла зоны</param>
        internal Region(int x0, int y0, int x10, int y10, int x11, int y11, int x01, int y01)
        {
            SetLeftTop(new Point(x0, y0));
            SetRightTop(new Point(x01, y01));
            SetLeftBottom(new Point(x10, y10));
            SetRightBottom(new Point(x11, y11));
            Recalculate();
        }

        /// <summary>
        /// Конструктор копии зоны
        /// </summary>
        /// <param name="r">Оригинальная зона</param>
        internal Region(Region r)
        {
            angle = double.MaxValue;
            // These resets repeat the field initializers, so the copy never takes over cached
            // values from r.
            rectangle = Rectangle.Empty;
            center = Point.Empty;
            shapeFactor1 = -1;
            shapeFactor2 = -1;
            averageDiagonal = -1;
            area = -1;
            SetLeftTop(r.GetLeftTop());
            SetRightTop(r.GetRightTop());
            SetLeftBottom(r.GetLeftBottom());
            SetRightBottom(r.GetRightBottom());
            // The fractional corners are copied after the Set calls, which keeps r's unrounded
            // values instead of the ones rebuilt from integer Points.
            leftTopF = r.leftTopF;
            rightTopF = r.rightTopF;
            leftBottomF = r.leftBottomF;
            rightBottomF = r.rightBottomF;

            Recalculate();
        }

        #endregion

        #region свойства и методы

        /// <summary>
        /// Левый верхний угол в координатах изображения
        /// </summary>
        public Point LeftTop
        {
            get
            {
                return leftTop;
            }
        }
        
        /// <summary>
        /// Правый верхний угол в координатах изображения
        /// </summary>
        public Point RightTop
        {
            get
            {
                return rightTop;
            }
        }
        
        /// <summary>
        /// Левый нижний угол в координатах изображения
        /// </summary>
        public Point LeftBottom
        {
            get
            {
                return leftBottom;
            }
        }
        
        /// <summary>
        /// Правый нижний угол в координатах изображения
        /// </summary>
        public Point RightBottom
        {
            get
            {
                return rightBottom;
            }
        }

        /// <summary>
        /// Угол наклона зоны к горизонту в градусах
        /// </summary>
        public double Angle
        {
            get
            {
                // double.MaxValue marks the angle as not computed; Recalculate resets it through
                // ResetAngle.
                if (angle == double.MaxValue)
                {
                    double dX, dY;
                    GeometryHelper.DirectionVector(GetLeftTop(), GetRightTop(), out dX, out dY);
                    angle = GeometryHelper.RadiansToDegrees(GeometryHelper.SignedAngleBetween(1, 0, dX, dY));
                }
                return angle;
            }
        }

        /// <summary>
        /// Прямоугольник зоны
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                // The rectangle is cached on the first call and reset by Recalculate.
                if (rectangle.IsEmpty)
                {
                    int[] x = new int[4] { 
                        GetCorner0().X,
                        GetCorner1().X,
                        GetCorner2().X,
                        GetCorner3().X
                    };
                    int[] y = new int[4] { 
                        GetCorner0().Y,
                        GetCorner1().Y,
                        GetCorner2().Y,
                        GetCorner3().Y
                    };

                    Array.Sort(x);
                    Array.Sort(y);

                    // The rectangle spans the outer corner coordinates, so its width and height
                    // are max minus min, with no +1.
                    rectangle = new Rectangle(x[0], y[0], x[3] - x[0], y[3] - y[0]);
                }
                return rectangle;
            }
        }

        /// <summary>
        /// Левый верхний угол зоны в координатах изображения
        /// </summary>
        internal Point GetLeftTop()
        {
            return leftTop;
        }

        internal void SetLeftTop(Point value)
        {
            leftTop = value;
            leftTopF = new PointF(value.X, value.Y);
        }

        /// <summary>
        /// Правый верхний угол зоны в координатах изображения
        /// </summary>
        internal Point GetRightTop()
        {
            return rightTop;
        }

        internal void SetRightTop(Point value)
        {
            rightTop = value;
            rightTopF = new PointF(value.X, value.Y);
        }

        /// <summary>
        /// Левый нижний угол зоны в координатах изображения
        /// </summary>
        internal Point GetLeftBottom()
        {
            return leftBottom;
        }

        internal void SetLeftBottom(Point value)
        {
            leftBottom = value;
            leftBottomF = new PointF(value.X, value.Y);
        }

        /// <summary>
        /// Правый нижний угол зоны в координатах изображения
        /// </summary>
        internal Point GetRightBottom()
        {
            return rightBottom;
        }

        internal void SetRightBottom(Point value)
        {
            rightBottom = value;
            rightBottomF = new PointF(value.X, value.Y);
        }

        /// <summary>
        /// True, если координаты зоны были уменьшены в 2 раза
        /// </summary>
        internal bool IsHalved
        {
            get
            {
                return halved;
            }
        }

        /// <summary>
        /// Минимальный размер стороны зоны
        /// </summary>
        internal double MinSize
        {
            get
            {
                return minSize;
            }
        }

        /// <summary>
        /// Сохраненные координаты правого верхнего угла
        /// </summary>
        internal Point GetSavedRightTop()
        {
            return savedRightTop;
        }

        internal void SetSavedRightTop(Point value)
        {
            savedRightTop = value;
        }

        /// <summary>
        /// Сохраненные координаты правого нижнего угла
        /// </summary>
        internal Point GetSavedRightBottom()
        {
            return savedRightBottom;
        }

        internal void SetSavedRightBottom(Point value)
        {
            savedRightBottom = value;
        }

        /// <summary>
        /// Середина верхней стороны зоны
        /// </summary>
        internal Point TopMiddle
        {
            get
            {
                return topMiddle;
            }
        }

        /// <summary>
        /// Середина нижней стороны зоны
        /// </summary>
        internal Point BottomMiddle
        {
            get
            {
                return bottomMiddle;
            }
        }

        /// <summary>
        /// Середина левой стороны зоны
        /// </summary>
        internal Point LeftMiddle
        {
            get
            {
                return leftMiddle;
            }
        }

        /// <summary>
        /// Середина правой стороны зоны
        /// </summary>
        internal Point RightMiddle
        {
            get
            {
                return rightMiddle;
            }
        }

        /// <summary>
        /// Координаты центра зоны в координатах изображения
        /// </summary>
        internal Point Center
        {
            get
            {
                // Point.Empty is (0,0), so a real center at the origin is recomputed on every
                // call.
                if (center.IsEmpty)
                {
                    CalculateCenterAndMiddles();
                }
                return center;
            }
        }

        /// <summary>
        /// Координаты центра зоны, дробные значения
        /// </summary>
        internal PointF GetCenterF()
        {
            // A center of exactly (0,0) is treated as not computed, so an explicit SetCenter to
            // the origin is overwritten on the next read.
            if (centerF.X == 0 && centerF.Y == 0)
            {
                CalculateCenterAndMiddles();
            }
            return centerF;
        }

        internal void SetCenter(PointF value)
        {
            centerF = value;
        }

        /// <summary>
        /// Координаты левого верхнего угла, дробные значения
        /// </summary>
        internal PointF GetLeftTopF()
        {
            return leftTopF;
        }

        internal void SetLeftTopF(PointF value)
        {
            leftTopF = value;
            leftTop = GeometryHelper.RoundToPoint(value);
        }

        /// <summary>
        /// Координаты правого верхнего угла, дробные значения
        /// </summary>
        internal PointF GetRightTopF()
        {
            return rightTopF;
        }

        internal void SetRightTopF(PointF value)
        {
            rightTopF = value;
            rightTop = GeometryHelper.RoundToPoint(value);
        }

        /// <summary>
        /// Координаты левого нижнего угла, дробные значения
        /// </summary>
        internal PointF GetLeftBottomF()
        {
            return leftBottomF;
        }

        internal void SetLeftBottomF(PointF value)
        {
            leftBottomF = value;
            leftBottom = GeometryHelper.RoundToPoint(value);
        }

        /// <summary>
        /// Координаты правого нижнего угла, дробные значения
        /// </summary>
        internal PointF GetRightBottomF()
        {
            return rightBottomF;
        }

        internal void SetRightBottomF(PointF value)
        {
            rightBottomF = value;
            rightBottom = GeometryHelper.RoundToPoint(value);
        }

        /// <summary>
        /// Коэффициент формы зоны по соотношению соседних сторон и углам
        /// </summary>
        internal double ShapeFactor1
        {
            get
            {
                // The value -1 means not yet computed. Recalculate resets it.
                if (shapeFactor1 == -1)
                {
                    double angle1 = GeometryHelper.AngleAtVertex(GetCorner0(), GetCorner3(), GetCorner1());
                    double angle2 = GeometryHelper.AngleAtVertex(GetCorner2(), GetCorner1(), GetCorner3());
                    shapeFactor1 = 0;
                    shapeFactor1 += ((GeometryHelper.RatioSmallerOverLarger(LeftSide, BottomSide) + GeometryHelper.RatioSmallerOverLarger(BottomSide, RightSide) +
                        GeometryHelper.RatioSmallerOverLarger(RightSide, TopSide) + GeometryHelper.RatioSmallerOverLarger(TopSide, LeftSide)) / 2 + GeometryHelper.RatioSmallerOverLarger(angle1, Math.PI / 2) +
                        GeometryHelper.RatioSmallerOverLarger(angle2, Math.PI / 2)) / 4;
                    // The sum is an average of ratios in 0..1, where 1 means a perfect square, so
                    // the inverse is 1 for a perfect square and grows as the shape degrades.
                    shapeFactor1 = 1 / shapeFactor1;
                }
                return shapeFactor1;
            }
        }

        /// <summary>
        /// Коэффициент формы зоны по соотношению противоположных сторон и углам
        /// </summary>
        internal double ShapeFactor2
        {
            get
            {
                if (shapeFactor2 == -1)
                {
                    double angle1 = GeometryHelper.AngleAtVertex(GetCorner0(), GetCorner3(), GetCorner1());
                    double angle2 = GeometryHelper.AngleAtVertex(GetCorner2(), GetCorner1(), GetCorner3());
                    shapeFactor2 = 0;
                    shapeFactor2 += (GeometryHelper.RatioSmallerOverLarger(LeftSide, RightSide) + GeometryHelper.RatioSmallerOverLarger(BottomSide, TopSide) + GeometryHelper.RatioSmallerOverLarger(angle1, Math.PI / 2) + GeometryHelper.RatioSmallerOverLarger(angle2, Math.PI / 2)) / 4;
                    shapeFactor2 = 1 / shapeFactor2;
                }
                return shapeFactor2;
            }
        }

        /// <summary>
        /// X-составляющая вектора направления левой стороны зоны
        /// </summary>
        internal double DirectionX
        {
            get
            {
                if (!directionReady)
                {
                    GeometryHelper.DirectionVector(GetCorner0(), GetCorner1(), out directionX, out directionY);
                    directionReady = true;
                }
                return directionX;
            }
        }

        /// <summary>
        /// Y-составляющая вектора направления левой стороны зоны
        /// </summary>
        internal double DirectionY
        {
            get
            {
                if (!directionReady)
                {
                    GeometryHelper.DirectionVector(GetCorner0(), GetCorner1(), out directionX, out directionY);
                    directionReady = true;
                }
                return directionY;
            }
        }

        /// <summary>
        /// Среднее длин диагоналей зоны
        /// </summary>
        internal double AverageDiagonal
        {
            get
            {
                // Any value that is not positive triggers a recompute. Recalculate resets this
                // field.
                if (averageDiagonal <= 0)
                {
                    averageDiagonal = (GeometryHelper.Distance(GetLeftTop(), GetRightBottom()) +
                        GeometryHelper.Distance(GetLeftBottom(), GetRightTop())) / 2;
                }
                return averageDiagonal;
            }
        }

        /// <summary>
        /// Средний размер зоны (среднее длин сторон)
        /// </summary>
        internal double AverageSide
        {
            get
            {
                return (LeftSide + BottomSide + RightSide + TopSide) / 4;
            }
        }

        /// <summary>
        /// Длина левой стороны зоны
        /// </summary>
        internal double LeftSide
        {
            get
            {
                return leftSide;
            }
        }

        /// <summary>
        /// Длина нижней стороны зоны
        /// </summary>
        internal double BottomSide
        {
            get
            {
                return bottomSide;
            }
        }

        /// <summary>
        /// Длина правой стороны зоны
        /// </summary>
        internal double RightSide
        {
            get
            {
                return rightSide;
            }
        }

        /// <summary>
        /// Длина верхней стороны зоны
        /// </summary>
        internal double TopSide
        {
            get
            {
                return topSide;
            }
        }

        /// <summary>
        /// Площадь зоны
        /// </summary>
        internal double Area
        {
            get
            {
                if (area == -1)
                {
                    area = GeometryHelper.QuadrilateralArea(GetLeftTop(), GetRightTop(), GetLeftBottom(), GetRightBottom());
                }
                return area;
            }
        }

        /// <summary>
        /// Первый угол зоны (левый верхний)
        /// </summary>
        internal Point GetCorner0()
        {
            return GetLeftTop();
        }

        internal void SetCorner0(Point value)
        {
            SetLeftTop(value);
        }

        /// <summary>
        /// Второй угол зоны (левый нижний)
        /// </summary>
        internal Point GetCorner1()
        {
            return GetLeftBottom();
        }

        internal void SetCorner1(Point value)
        {
            SetLeftBottom(value);
        }

        /// <summary>
        /// Третий угол зоны (правый нижний)
        /// </summary>
        internal Point GetCorner2()
        {
            return GetRightBottom();
        }

        internal void SetCorner2(Point value)
        {
            SetRightBottom(value);
        }

        /// <summary>
        /// Четвертый угол зоны (правый верхний)
        /// </summary>
        internal Point GetCorner3()
        {
            return GetRightTop();
        }

        internal void SetCorner3(Point value)
        {
            SetRightTop(value);
        }

        /// <summary>
        /// Координаты углов зоны
        /// </summary>
        /// <returns></returns>
        public Point[] GetPoints()
        {
            return new Point[4] { GetCorner0(), GetCorner1(), GetCorner2(), GetCorner3() };
        }

        /// <summary>
        /// Получение строкового представления зоны
        /// </summary>
        public override string ToString()
        {
            System.Globalization.CultureInfo invariantCulture
                = System.Globalization.CultureInfo.InvariantCulture;

            string format = BlobTextReader.ReadTextAt13936Length84();

            return string.Format(
                invariantCulture,
                format,
                new object[5] { 
                    PointToString(GetLeftTop()),
                    PointToString(GetRightTop()),
                    PointToString(GetLeftBottom()),
                    PointToString(GetRightBottom()),
                    GeometryHelper.NormalizeDegrees(this.Angle)
                });
        }

        /// <summary>
        /// True, если координаты точки лежат внутри зоны
        /// </summary>
        /// <param name="point">Координаты точки</param>
        /// <returns></returns>
        public bool IsPointInRegion(Point point)
        {
            return ContainsPoint(point);
        }

        /// <summary>
        /// GetHashCode uses reference identity while Equals compares corners, so two equal zones
        /// can hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Возвращает true если текущая зона равна переданному объекту
        /// </summary>
        /// <param name="obj">Другой объект</param>
        public override bool Equals(object obj)
        {
            if (obj == null) return false; //если объект нулевой
            if (!(obj is Region)) return false; //если не является зоной
            Region r = (Region)obj;
            //если у него такие же координаты углов
            return (r.GetLeftBottomF() == GetLeftBottomF()) && (r.GetLeftTopF() == GetLeftTopF()) && (r.GetRightBottomF() == GetRightBottomF()) && (r.GetRightTopF() == GetRightTopF());
        }

        #endregion

        #region Внутренние методы

        /// <summary>
        /// Возвращает true, если данная зона содержит заданную точку
        /// </summary>
        /// <param name="point">Координаты заданной точки</param>
        internal bool ContainsPoint(Point point)
        {
            // A point counts as inside if it lies in any triangle formed from the four corners.
            return GeometryHelper.PointInAnyTriangle(GetLeftTop(), GetRightTop(), GetLeftBottom(), GetRightBottom(), point);
        }

        /// <summary>
        /// Возвращает true, если данная зона содержит другую заданную зону
        /// </summary>
        /// <param name="region">Заданная зона</param>
        internal bool ContainsRegion(Region region)
        {
            return ContainsPoint(region.GetCorner0()) && ContainsPoint(region.GetCorner1()) && ContainsPoint(region.GetCorner2()) && ContainsPoint(region.GetCorner3());
        }

        /// <summary>
        /// Смещение углов зоны на заданное расстояние
        /// вдоль суммы направлений прилегающих сторон
        /// </summary>
        /// <param name="distance">Расстояние смещения</param>
        internal void ExtendEdges(double distance)
        {
            double x0, y0, x1, y1;

            //Левый верхний угол
            GeometryHelper.DirectionVectorF(GetRightTopF(), GetLeftTopF(), out x0, out y0);
            GeometryHelper.DirectionVectorF(GetLeftBottomF(), GetLeftTopF(), out x1, out y1);
            double r0n1, r0n2;
            // Each corner moves along the sum of unit vectors from its two neighbours toward it,
            // i.e. outward along the corner bisector when distance is positive.
            GeometryHelper.UnitDirectionFromSum(x0, y0, x1, y1, out r0n1, out r0n2);

            //Правый верхний угол
            GeometryHelper.DirectionVectorF(GetLeftTopF(), GetRightTopF(), out x0, out y0);
            GeometryHelper.DirectionVectorF(GetRightBottomF(), GetRightTopF(), out x1, out y1);
            double r1n1, r1n2;
            GeometryHelper.UnitDirectionFromSum(x0, y0, x1, y1, out r1n1, out r1n2);

            //Правый нижний угол
            GeometryHelper.DirectionVectorF(GetRightTopF(), GetRightBottomF(), out x0, out y0);
            GeometryHelper.DirectionVectorF(GetLeftBottomF(), GetRightBottomF(), out x1, out y1);
            double r3n1, r3n2, r2n1, r2n2;
            GeometryHelper.UnitDirectionFromSum(x0, y0, x1, y1, out r2n1, out r2n2);

            //Левый нижний угол
            GeometryHelper.DirectionVectorF(GetLeftTopF(), GetLeftBottomF(), out x0, out y0);
            GeometryHelper.DirectionVectorF(GetRightBottomF(), GetLeftBottomF(), out x1, out y1);
            GeometryHelper.UnitDirectionFromSum(x0, y0, x1, y1, out r3n1, out r3n2);

            // All four directions are computed from the original corners before any corner moves;
            // setting a corner earlier would skew the directions of the rest.
            SetLeftTopF(GeometryHelper.OffsetPointF(GetLeftTopF(), r0n1, r0n2, distance));
            SetRightTopF(GeometryHelper.OffsetPointF(GetRightTopF(), r1n1, r1n2, distance));
            SetRightBottomF(GeometryHelper.OffsetPointF(GetRightBottomF(), r2n1, r2n2, distance));
            SetLeftBottomF(GeometryHelper.OffsetPointF(GetLeftBottomF(), r3n1, r3n2, distance));
        }

        /// <summary>
        /// Обмен верхних и нижних углов зоны местами
        /// с сохранением новых правых углов
        /// </summary>
        internal void MirrorHorizontal()
        {
            Point t;
            t = GetLeftTop();
            SetLeftTop(GetLeftBottom());
            SetLeftBottom(t);

            t = GetRightTop();
            SetRightTop(GetRightBottom());
            SetRightBottom(t);

            // After the swap the new right corners are saved.
            savedRightTop = GetRightTop();
            savedRightBottom = GetRightBottom();
        }

        /// <summary>
        /// Поворот зоны на 90 градусов перестановкой углов
        /// </summary>
        private void RotateQuarter()
        {
            PointF t1 = GetRightTopF();
            PointF t2 = GetLeftTopF();
            PointF t3 = GetLeftBottomF();
            PointF t4 = GetRightBottomF();
            // Each corner takes the position of the one that follows it counter-clockwise; the
            // integer corners follow through the F setters. Recalculate is not called here.
            SetLeftTopF(t1);
            SetLeftBottomF(t2);
            SetRightBottomF(t3);
            SetRightTopF(t4);
        }

        /// <summary>
        /// Поворот зоны на заданное количество поворотов на 90 градусов
        /// </summary>
        /// <param name="n">Количество поворотов зоны на 90 градусов</param>
        internal void Rotate(int n)
        {
            // In C#, % keeps the sign, so -1 becomes 3 quarter turns.
            n %= 4;
            if (n < 0) n = 4 + n;
            for (int i = 0; i < n; i++) RotateQuarter();
        }

        /// <summary>
        /// Вычисление центра и середин сторон зоны
        /// </summary>
        private void CalculateCenterAndMiddles()
        {
            centerF = GeometryHelper.LineIntersectionF(GetLeftTop(), GetRightBottom(), GetRightTop(), GetLeftBottom());
            center = GeometryHelper.RoundToPoint(centerF);
            topMiddle = GeometryHelper.MidPoint(GetLeftTop(), GetRightTop());
            bottomMiddle = GeometryHelper.MidPoint(GetLeftBottom(), GetRightBottom());
            leftMiddle = GeometryHelper.MidPoint(GetLeftTop(), GetLeftBottom());
            rightMiddle = GeometryHelper.MidPoint(GetRightTop(), GetRightBottom());
        }

        /// <summary>
        /// Сброс рассчитанного угла наклона
        /// </summary>
        private void ResetAngle()
        {
            angle = double.MaxValue;
        }

        /// <summary>
        /// Вычисление длин сторон зоны
        /// </summary>
        private void CalculateSides()
        {
            // The +1 counts pixels inclusively, so a side is never 0 even when its corners
            // coincide. This keeps the ratios used by ShapeFactor1 and ShapeFactor2 defined.
            leftSide = GeometryHelper.Distance(GetLeftTop(), GetLeftBottom()) + 1;
            bottomSide = GeometryHelper.Distance(GetLeftBottom(), GetRightBottom()) + 1;
            rightSide = GeometryHelper.Distance(GetRightBottom(), GetRightTop()) + 1;
            topSide = GeometryHelper.Distance(GetRightTop(), GetLeftTop()) + 1;
        }

        /// <summary>
        /// Вычисление свойств класса после установки координат его углов
        /// </summary>
        internal void Recalculate()
        {
            directionReady = false;
            CalculateCenterAndMiddles();
            CalculateSides();
            ResetAngle();
            area = -1;
            rectangle = Rectangle.Empty;
            shapeFactor1 = -1;
            shapeFactor2 = -1;
            averageDiagonal = -1;
            // Unlike the side lengths, minSize has no +1, so it is 0 for a zone with a degenerate
            // side. It uses only the left and right sides.
            minSize = Math.Min(GeometryHelper.Distance(GetLeftTop(), GetLeftBottom()), GeometryHelper.Distance(GetRightBottom(), GetRightTop()));
        }

        /// <summary>
        /// Сумма координат двух точек
        /// </summary>
        /// <param name="p1">Первая точка</param>
        /// <param name="p2">Вторая точка</param>
        /// <returns></returns>
        private Point AddPoints(Point p1, Point p2)
        {
            return new Point(p1.X + p2.X, p1.Y + p2.Y);
        }

        /// <summary>
        /// Сдвиг зоны на заданное смещение
        /// </summary>
        /// <param name="offset">Смещение</param>
        internal void Translate(Point offset)
        {
            SetLeftBottom(AddPoints(GetLeftBottom(), offset));
            SetLeftTop(AddPoints(GetLeftTop(), offset));
            SetRightBottom(AddPoints(GetRightBottom(), offset));
            SetRightTop(AddPoints(GetRightTop(), offset));
            // Only the center and midpoints are refreshed; the side lengths and direction stay
            // valid under translation, but cached values such as the rectangle, angle and area are
            // not updated.
            CalculateCenterAndMiddles();
        }

        /// <summary>
        /// Поворот точки на 90 градусов внутри изображения
        /// </summary>
        private void RotatePoint(ref Point point, int size)
        {
            int x = point.X;
            point.X = point.Y;
            // Maps (x,y) to (y, size-1-x) inside a square image of side size, so pixel indices
            // stay within 0..size-1.
            point.Y = size - x - 1;
        }

        /// <summary>
        /// Поворот точки на 90 градусов внутри изображения
        /// </summary>
        private void RotatePoint(ref PointF point, int size)
        {
            float x = point.X;
            point.X = point.Y;
            point.Y = size - x - 1;
        }

        /// <summary>
        /// Поворот зоны на 90 градусов вместе с изображением
        /// </summary>
        internal void RotateAroundImage(int size)
        {
            RotatePoint(ref leftTop, size);
            RotatePoint(ref rightTop, size);
            RotatePoint(ref leftBottom, size);
            RotatePoint(ref rightBottom, size);
            RotatePoint(ref leftTopF, size);
            RotatePoint(ref rightTopF, size);
            RotatePoint(ref leftBottomF, size);
            RotatePoint(ref rightBottomF, size);
            Recalculate();
        }

        /// <summary>
        /// Обмен противоположных углов зоны местами
        /// </summary>
        internal void SwapOppositeCorners()
        {
            // Swapping the opposite corners is a 180-degree turn of the corner labels.
            Swap(ref leftTop, ref rightBottom);
            Swap(ref leftBottom, ref rightTop);
            Swap(ref leftTopF, ref rightBottomF);
            Swap(ref leftBottomF, ref rightTopF);
            Recalculate();
        }

        /// <summary>
        /// Поменять местами координаты точек
        /// </summary>
        /// <param name="l1">Координаты первой точки</param>
        /// <param name="r1">Координаты второй точки</param>
        private void Swap(ref Point l1, ref Point r1)
        {
            Point temp = l1;
            l1 = r1;
            r1 = temp;
        }

        /// <summary>
        /// Поменять местами координаты точек
        /// </summary>
        /// <param name="l1">Координаты первой точки</param>
        /// <param name="r1">Координаты второй точки</param>
        private void Swap(ref PointF l1, ref PointF r1)
        {
            PointF temp = l1;
            l1 = r1;
            r1 = temp;
        }

        /// <summary>
        /// Возвращает true, если зоны пересекаются
        /// </summary>
        internal static bool Intersects(Region first, Region second)
        {
            // Touches is not symmetric, so it is tested in both directions.
            return first.Touches(second) || second.Touches(first);
        }

        /// <summary>
        /// Возвращает true, если одна из зон содержит центр другой
        /// </summary>
        internal static bool Overlaps(Region first, Region second)
        {
            return first.ContainsCenterOf(second) || second.ContainsCenterOf(first);
        }

        /// <summary>
        /// Возвращает true, если центр заданной зоны совпадает с центром данной
        /// или лежит внутри данной зоны
        /// </summary>
        private bool ContainsCenterOf(Region region)
        {
            // This reads the cached center fields directly, so a Region whose center was never
            // computed or was reset compares against (0,0).
            return region.center.X == center.X && region.center.Y == center.Y || ContainsPoint(region.center);
        }

        /// <summary>
        /// Возвращает true, если заданная зона касается данной
        /// </summary>
        private bool Touches(Region region)
        {
            // Besides the center, the corners and the side midpoints, the two diagonals of each
            // zone are tested for crossing, which catches crosswise overlaps with no contained
            // vertex.
            return ContainsCenterOf(region) ||
                GeometryHelper.SegmentsIntersectPoints(GetCorner0(), GetCorner2(), region.GetCorner0(), region.GetCorner2()) ||
                GeometryHelper.SegmentsIntersectPoints(GetCorner1(), GetCorner3(), region.GetCorner1(), region.GetCorner3()) ||
                ContainsPoint(region.GetLeftTop()) || ContainsPoint(region.GetRightTop()) ||
                ContainsPoint(region.GetLeftBottom()) || ContainsPoint(region.GetRightBottom()) ||
                ContainsPoint(region.leftMiddle) || ContainsPoint(region.rightMiddle) ||
                ContainsPoint(region.topMiddle) || ContainsPoint(region.bottomMiddle);
        }

        /// <summary>
        /// Проверка, совпадают ли длины противоположных сторон в пределах коэффициента
        /// </summary>
        /// <param name="treshold">Коэффициент</param>
        /// <returns></returns>
        internal bool IsRectangularWithin(int treshold)
        {
            // Zones whose corner order is mixed are rejected before any length check.
            if (!IsClockwise()) return false;
            double D1 = GeometryHelper.Distance(GetLeftTop(), GetRightTop());
            double D2 = GeometryHelper.Distance(GetLeftBottom(), GetRightBottom());
            // The opposite sides must differ by at most mean/treshold. Example with treshold 5: D1
            // = 100 and D2 = 90 give a mean of 95 and a limit of 19, so this pair passes.
            if (Math.Abs(D1 - D2) > (D1 + D2) / 2 / treshold) return false;
            D1 = GeometryHelper.Distance(GetLeftTop(), GetLeftBottom());
            D2 = GeometryHelper.Distance(GetRightTop(), GetRightBottom());
            if (Math.Abs(D1 - D2) > (D1 + D2) / 2 / treshold) return false;
            return true;
        }

        /// <summary>
        /// Проверка, имеет ли зона правильный порядок углов
        /// </summary>
        /// <returns></returns>
        internal bool IsClockwise()
        {
            bool ok1 = GeometryHelper.ComparePointsByYThenX(GetLeftTop(), GetLeftBottom()) < 0;
            bool ok2 = GeometryHelper.ComparePointsByYThenX(GetRightTop(), GetRightBottom()) < 0;
            // Both side pairs must point the same way: either both top corners come before their
            // bottom corners in Y-then-X order or neither does; a twisted quadrilateral fails.
            return (ok1 && ok2 || !ok1 && !ok2);
        }

        /// <summary>
        /// Проверка формы зоны с коэффициентом 5
        /// </summary>
        internal bool IsRectangular()
        {
            return IsRectangularWithin(5);
        }

        /// <summary>
        /// Перерасчет координат зоны при объединении с другой
        /// </summary>
        /// <param name="r2">Проверяемая зона</param>
        /// <param name="r1">Исходная зона</param>
        /// <param name="tr">Допуск для прямых углов</param>
        /// <param name="noMoreComparings">True, если дальнейшие сравнения не нужны</param>
        internal static Region Merge(Region r2, Region r1, double tr, bool noMoreComparings)
        {
            Point lt = r1.GetLeftTop(), lb = r1.GetLeftBottom(), rb = r1.GetRightBottom(), rt = r1.GetRightTop();
            double l1 = GeometryHelper.Distance(lt, lb),
                l2 = GeometryHelper.Distance(lb, rb),
                l3 = GeometryHelper.Distance(rb, rt),
                l4 = GeometryHelper.Distance(rt, lt);
            // When r1 has two opposite sides shorter than maxCornerDist (8 px), its corners have
            // collapsed in pairs, so r1 carries little shape: r2 is taken if its opposite sides
            // agree within 1/5, otherwise r1 is kept.
            if (l1 < maxCornerDist && l3 < maxCornerDist ||
                l4 < maxCornerDist && l2 < maxCornerDist) return r2.IsRectangular() ? r2 : r1;
            lt = r2.GetLeftTop();
            lb = r2.GetLeftBottom();
            rb = r2.GetRightBottom();
            rt = r2.GetRightTop();
            l1 = GeometryHelper.Distance(lt, lb);
            l2 = GeometryHelper.Distance(lb, rb);
            l3 = GeometryHelper.Distance(rb, rt);
            l4 = GeometryHelper.Distance(rt, lt);
            double b1, bb2;
            double a1 = GeometryHelper.AngleAtVertex(lt, rt, lb);
            double a2 = GeometryHelper.AngleAtVertex(rb, lb, rt);
            double m1 = GeometryHelper.AngleAtVertex(lb, lt, rb);
            double m2 = GeometryHelper.AngleAtVertex(rt, rb, lt);
            bool bl1 = GeometryHelper.IsApproximatelyEqual(a1, Math.PI / 2, tr);
            bool bl2 = GeometryHelper.IsApproximatelyEqual(m1, Math.PI / 2, tr);
            bool b2 = GeometryHelper.IsApproximatelyEqual(a2, Math.PI / 2, tr);
            bool bl3 = GeometryHelper.IsApproximatelyEqual(m2, Math.PI / 2, tr);
            int bbb = 0;
            if (bl1) bbb++;
            if (bl2) bbb++;
            if (b2) bbb++;
            if (bl3) bbb++;
            // A single near-right angle at a corner checked by b2 or bl3 alone is not used; only a
            // right angle at lt (bl1) or lb (bl2) can rebuild a corner in case 1.
            if (bbb == 1 && !bl1 && !bl2) bbb--;
            Point lt1, rt1, lb1, rb1;
            Region R1;
            Region R2;
            Region R3;
            // bbb is the number of corners of r2 whose angle is within tr of 90 degrees; 0
            // rebuilds from r1, 1 or 2 rebuild the missing corners of r2, 3 or 4 keep r2 as it is.
            switch (bbb)
            {
                case 0:
                    if (noMoreComparings) return r1;
                    // r2 is accepted as a parallelogram when one pair of opposite sides differs by
                    // less than 1/15 of their sum and the matching angles differ by less than 10
                    // degrees (PI/18) on the same side of 90. Example: l1 = 100, l3 = 110 gives 10
                    // < 14, so the lengths pass.
                    if ((Math.Abs(l1 - l3) < (Math.Abs(l1) + Math.Abs(l3)) / 15 && Math.Abs(a1 - m2) < Math.PI / 18 && (a1 < Math.PI / 2 && m2 < Math.PI / 2 || a1 > Math.PI / 2 && m2 > Math.PI / 2)) ||
                        (Math.Abs(l2 - l4) < (Math.Abs(l2) + Math.Abs(l4)) / 15 && Math.Abs(a1 - m1) < Math.PI / 18 && (a1 < Math.PI / 2 && m1 < Math.PI / 2 || a1 > Math.PI / 2 && m1 > Math.PI / 2)))
                    {
                        return r2;
                    }
                    // какие-то стороны слишком короткие
                    if (l1 < minRegionSize && l3 < minRegionSize || l4 < minRegionSize && l2 < minRegionSize) return r2.IsRectangular() ? r2 : r1;

                    lt = r1.GetLeftTop();
                    lb = r1.GetLeftBottom();
                    rb = r1.GetRightBottom();
                    rt = r1.GetRightTop();
                    // Two candidates are built from r1 by replacing a pair of corners with
                    // circumcenters; the one with the larger area is kept and must pass the 1/5
                    // check, otherwise R3 is tried, and r1 is the fallback.
                    lt1 = GeometryHelper.CircumCenter(lt, lb, rt);
                    rt1 = GeometryHelper.CircumCenter(rt, rb, lb);
                    R1 = new Region(lt1, rt, lb, rt1);
                    lb1 = GeometryHelper.CircumCenter(rt, rb, lt);
                    rb1 = GeometryHelper.CircumCenter(lt, lb, rb);
                    R2 = new Region(lt, lb1, rb1, rb);

                    if (R1.Area > R2.Area) r2 = R1; else r2 = R2;
                    lb1 = GeometryHelper.CircumCenter(rb, rt, lt);
                    rt1 = GeometryHelper.CircumCenter(rb, rt, lb);
                    R3 = new Region(lt, lb1, lb, rt1);
                    // This repeats IsRectangular, i.e. a 1/5 tolerance.
                    if (r2.IsRectangularWithin(5))
                        return r2;
                    if (R3.IsRectangular()) return R3; else return r1;
                case 1:
                    if (noMoreComparings) return r1;
                    // bl1 and bl2 cannot both be true here, since that would make bbb at least 2,
                    // so exactly one corner is rebuilt by moving along the neighbouring side by
                    // the opposite side's length.
                    if (bl1)
                    {
                        GeometryHelper.DirectionVector(lt, rt, out b1, out bb2);
                        rb = GeometryHelper.OffsetPoint(lb, b1, bb2, l4);
                    }
                    if (bl2)
                    {
                        GeometryHelper.DirectionVector(lb, rb, out b1, out bb2);
                        rt = GeometryHelper.OffsetPoint(lt, b1, bb2, l2);
                    }
                    return new Region(lt, rt, lb, rb);
                case 2:
                    // Each block handles one pair of adjacent corners that are not right angles;
                    // the longer of the two sides that touch the pair sets the length, and the
                    // corner is placed from the opposite right-angled side.
                    if (!bl1 && !bl2)
                    {
                        if (l4 > l2)
                        {
                            GeometryHelper.DirectionVector(rt, lt, out b1, out bb2);
                            lb = GeometryHelper.OffsetPoint(rb, b1, bb2, l4);
                        }
                        else
                        {
                            GeometryHelper.DirectionVector(rb, lb, out b1, out bb2);
                            lt = GeometryHelper.OffsetPoint(rt, b1, bb2, l2);
                        }
                    }
                    if (!bl2 && !b2)
                    {
                        if (l1 > l3)
                        {
                            GeometryHelper.DirectionVector(lt, lb, out b1, out bb2);
                            rb = GeometryHelper.OffsetPoint(rt, b1, bb2, l1);
                        }
                        else
                        {
                            GeometryHelper.DirectionVector(rt, rb, out b1, out bb2);
                            lb = GeometryHelper.OffsetPoint(lt, b1, bb2, l3);
                        }
                    }
                    if (!b2 && !bl3)
                    {
                        if (l4 > l2)
                        {
                            GeometryHelper.DirectionVector(lt, rt, out b1, out bb2);
                            rb = GeometryHelper.OffsetPoint(lb, b1, bb2, l4);
                        }
                        else
                        {
                            GeometryHelper.DirectionVector(lb, rb, out b1, out bb2);
                            rt = GeometryHelper.OffsetPoint(lt, b1, bb2, l2);
                        }
                    }
                    if (!bl3 && !bl1)
                    {
                        if (l1 > l3)
                        {
                            GeometryHelper.DirectionVector(lb, lt, out b1, out bb2);
                            rt = GeometryHelper.OffsetPoint(rb, b1, bb2, l1);
                        }
                        else
                        {
                            GeometryHelper.DirectionVector(rb, rt, out b1, out bb2);
                            lt = GeometryHelper.OffsetPoint(lb, b1, bb2, l3);
                        }
                    }
                    return new Region(lt, rt, lb, rb);
                default:
                    return r2;
            }
        }

        /// <summary>
        /// Вычисление координат точки, уменьшенных в 2 раза
        /// </summary>
        /// <param name="p">Координаты заданной точки</param>
        /// <returns></returns>
        private Point Half(Point p)
        {
            // Integer division rounds toward zero, so odd coordinates lose half a pixel.
            return new Point(p.X / 2, p.Y / 2);
        }

        /// <summary>
        /// Уменьшение координат зоны в 2 раза
        /// </summary>
        internal void HalveCoordinates()
        {
            halved = true;
            SetLeftTop(Half(GetLeftTop()));
            SetRightTop(Half(GetRightTop()));
            SetRightBottom(Half(GetRightBottom()));
            SetLeftBottom(Half(GetLeftBottom()));
            Recalculate();
        }

        /// <summary>
        /// Поворот зоны вокруг заданной точки
        /// </summary>      
        /// <param name="point">Координаты центра поворота</param>
        /// <param name="rotation">Угол поворота</param> 
        internal void RotateAround(PointF point, double rotation)
        {
            // Recalculate is not called, so the sides, middles and caches keep their values from
            // before the rotation.
            SetLeftTopF(GeometryHelper.RotateAround(GetLeftTopF(), point, rotation));
            SetRightTopF(GeometryHelper.RotateAround(GetRightTopF(), point, rotation));
            SetRightBottomF(GeometryHelper.RotateAround(GetRightBottomF(), point, rotation));
            SetLeftBottomF(GeometryHelper.RotateAround(GetLeftBottomF(), point, rotation));
        }

        /// <summary>
        /// Перевод Point в строку
        /// </summary>
        /// <param name="p">Координаты точки</param>
        /// <returns></returns>
        private string PointToString(Point p)
        {
            StringBuilder output = new StringBuilder(BlobTextReader.ReadText333());
            output.Append(p.X);
            output.Append(BlobTextReader.ReadText326());
            output.Append(p.Y);
            output.Append(BlobTextReader.ReadText283());
            return output.ToString();
        }

        #endregion
    }
}
