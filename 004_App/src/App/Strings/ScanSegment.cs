using System;
using System.Drawing;

namespace App.Strings
{
    internal class ScanSegment
    {
        #region Конструкторы
        /// <summary>
        /// Конструктор для случаев, когда известна только строка
        /// </summary>
        /// <param name="line">Строка</param>
        /// <param name="dir">Направление сканирования</param>
        /// <param name="cursor">Курсор</param>
        internal ScanSegment(BarcodeDecoder line, Vintasoft.Barcode.ScanDirection dir, Cursor cursor)
        {
            Line = line;
            Direction = dir;
            // Size is derived from the line; the start and end points and the arrays stay unset.
            Size = ReaderLimits.uh(line);
            Cursor = cursor;
        }

        /// <summary>
        /// Конструктор для тех случаев, когда уже определено все
        /// </summary>
        /// <param name="line">Строка</param>
        /// <param name="startX">X-координата начала</param>
        /// <param name="startY">Y-координата начала</param>
        /// <param name="endX">X-координата окончания</param>
        /// <param name="endY">Y-координата окончания</param>
        /// <param name="xValues">Значения X</param>
        /// <param name="yValues">Значения Y</param>
        /// <param name="scale">Масштаб</param>
        /// <param name="offset">Смещение</param>
        /// <param name="window">Размер окна</param>
        /// <param name="steps">Количество шагов</param>
        /// <param name="vertical">True, если сканирование вертикальное</param>
        /// <param name="cursor">Курсор</param>
        /// <param name="profile">Вид строки сканирования</param>
        /// <param name="size">Размер</param>
        internal ScanSegment(BarcodeDecoder line, int startX, int startY, int endX, int endY, int[] xValues, int[] yValues, double scale, double offset, int window, int steps, bool vertical, Cursor cursor, ScanLineKind profile, int size)
        {
            Line = line;
            StartX = startX;
            StartY = startY;
            EndX = endX;
            EndY = endY;
            XValues = xValues;
            YValues = yValues;
            Scale = scale;
            Offset = offset;
            Window = window;
            Steps = steps;
            Profile = profile;
            Size = size;
            // This must run after Window is assigned, because the midpoint is offset by Window/2
            // along the direction.
            ComputeMidpoint();
            // A segment counts as reversed only by X; a purely vertical segment with startX ==
            // endX is never reversed.
            IsReversed = startX > endX;
            if (vertical)
            {
                Direction = IsReversed ? Vintasoft.Barcode.ScanDirection.BottomToTop : Vintasoft.Barcode.ScanDirection.TopToBottom;
            }
            else
            {
                Direction = IsReversed ? Vintasoft.Barcode.ScanDirection.RightToLeft : Vintasoft.Barcode.ScanDirection.LeftToRight;
            }           
            Cursor = cursor;
        }

        /// <summary>
        /// Конструктор копии строки
        /// </summary>
        internal ScanSegment(ScanSegment r)
        {
            Line = r.Line;
            StartX = r.StartX;
            StartY = r.StartY;
            EndX = r.EndX;
            EndY = r.EndY;
            DirX = r.DirX;
            DirY = r.DirY;
            // The arrays are shared with r, so ReverseDirection on one copy also reverses the
            // other's values.
            XValues = r.XValues;
            YValues = r.YValues;
            Scale = r.Scale;
            Offset = r.Offset;
            Window = r.Window;
            Steps = r.Steps;
            Profile = r.Profile;
            Size = r.Size;
            Span = r.Span;
            MidX = r.MidX;
            MidY = r.MidY;
            IsReversed = r.IsReversed;
            Direction = r.Direction;
            Cursor = r.Cursor;
            Pattern = r.Pattern;
            DirX = r.DirX;
            DirY = r.DirY;
        }
        #endregion

        #region Методы

        /// <summary>
        /// Пересчет расстояния между началом и окончанием
        /// </summary>
        internal void ComputeSpan()
        {
            // The distance is truncated to int.
            Span = (int)GeometryHelper.DistanceInt(StartX, StartY, EndX, EndY);
        }

        /// <summary>
        /// Пересчет вектора направления и средней точки исходя из координат
        /// начала и окончания, а также размера окна
        /// </summary>
        internal void ComputeMidpoint()
        {
            GeometryHelper.UnitDirectionInts(StartX, StartY, EndX, EndY, out DirX, out DirY);
            // Window/2 is integer division, so for Window = 7 the midpoint lies 3 units from the
            // start along the unit direction.
            MidX = StartX + DirX * (Window / 2);
            MidY = StartY + DirY * (Window / 2);
            ComputeSpan();
        }

        /// <summary>
        /// Переворот строки
        /// </summary>
        internal void ReverseDirection()
        {
            // The coordinate arrays are reversed in place, but the start and end points and the
            // direction are not changed.
            IsReversed = !IsReversed;
            if (YValues != null)
                Array.Reverse(YValues);
            if (XValues != null)
                Array.Reverse(XValues);
        }
        #endregion

        #region Переменные
        internal ScanLineKind Profile;
        internal int Size;
        internal int StartX; // X-координата начала
        internal int StartY; // Y-координата начала
        internal int EndX; // X-координата окончания
        internal int EndY; // Y-координата окончания
        internal double DirX; // X-составляющая вектора направления
        internal double DirY; // Y-составляющая вектора направления
        internal double MidX;
        internal double MidY;
        internal int Span; // Расстояние между началом и окончанием
        internal BarcodeDecoder Line;
        internal int[] XValues;
        internal int[] YValues;
        internal double Scale;
        internal double Offset;
        internal int Window;
        internal int Steps;
        internal bool IsReversed;
        internal Vintasoft.Barcode.ScanDirection Direction; // Направление сканирования строки
        internal ScanAngles Pattern;
        internal Cursor Cursor;
        internal bool IsValid;
        #endregion
    }
}
