using System;
using System.Collections.Generic;

namespace App.Strings
{
    internal class ScanContext
    {

        #region Конструкторы
        /// <summary>
        /// Конструктор со списком отрезков и границами сканирования
        /// </summary>
        /// <param name="list">Список отрезков</param>
        /// <param name="start">Начало</param>
        /// <param name="end">Окончание</param>
        /// <param name="dir">Направление сканирования</param>
        internal ScanContext(List<PatternRow> list, SegmentTracker start, SegmentTracker end, Vintasoft.Barcode.ScanDirection dir)
        {
            // The list is stored by reference, not copied.
            Segments = list;
            Range = new TrackerPair(start, end);
            Direction = dir;
        }

        /// <summary>
        /// Конструктор, когда известно только направление сканирования
        /// </summary>
        /// <param name="dir">Направление сканирования</param>
        internal ScanContext(Vintasoft.Barcode.ScanDirection dir)
        {
            Direction = dir;
        }

        /// <summary>
        /// Конструктор с навигатором
        /// </summary>
        /// <param name="navigator">Навигатор</param>
        /// <param name="tracker">Бинаризатор</param>
        /// <param name="cursor">Курсор</param>
        internal ScanContext(Navigator navigator, Binarizer tracker, Cursor cursor)
        {
            // The direction comes from the navigator; Segments and Range stay null in this
            // constructor.
            Direction = navigator.mi();
            Tracker = tracker;
            Navigator = navigator;
            Cursor = cursor;

        }
        #endregion

        #region Внутренние переменные и свойства

        internal List<PatternRow> Segments; // Список отрезков сканирования
        internal Vintasoft.Barcode.ScanDirection Direction; // Направление сканирования
        internal TrackerPair Range; // Начало и окончание сканирования
        internal Binarizer Tracker;
        internal Cursor Cursor;
        internal Navigator Navigator;
        internal bool isFinished;
        #endregion
    }
}
