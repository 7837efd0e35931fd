namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// LineCapStyles.
    /// </summary>
    public enum LineCapStyles : byte
    {
        /// <summary>
        /// No line cap style.
        /// </summary>
        None,

        /// <summary>
        /// An arrow indicating a direction.
        /// </summary>
        Arrow,

        /// <summary>
        /// A closed arrow indicating a direction.
        /// </summary>
        ClosedArrow,

        /// <summary>
        /// A filled arrow indicating a direction.
        /// </summary>
        FilledArrow,

        /// <summary>
        /// A reversed arrow. The arrow is in the opposite direction as Arrow.
        /// </summary>
        ReversedArrow,

        /// <summary>
        /// A closed reversed arrow. The arrow is in the opposite direction as ClosedArrow.
        /// </summary>
        ReversedClosedArrow,

        /// <summary>
        /// A filled reversed arrow. The arrow is in the opposite direction as FilledArrow.
        /// </summary>
        ReversedFilledArrow,

        /// <summary>
        /// An ellipse.
        /// </summary>
        Ellipse,

        /// <summary>
        /// A filled ellipse.
        /// </summary>
        FilledEllipse,

        /// <summary>
        /// A rectangle.
        /// </summary>
        Rectangle,

        /// <summary>
        /// A filled rectangle.
        /// </summary>
        FilledRectangle,

        /// <summary>
        /// A diamond.
        /// </summary>
        Diamond,

        /// <summary>
        /// A filled diamond.
        /// </summary>
        FilledDiamond,

        /// <summary>
        /// A butt.
        /// </summary>
        Butt,

        /// <summary>
        /// A slash.
        /// </summary>
        Slash
    }
}
