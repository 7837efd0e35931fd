namespace PDFViewEdit
{
    /// <summary>
    /// Тип масштабирования.
    /// </summary>
    public enum FitType
    {
        /// <summary>
        /// Members take values 0 to 4 in this order, so reordering changes any cast numbers.
        /// </summary>
        zoomValue,
        all,
        width,
        height,
        actualView
    }

    /// <summary>
    /// Тип разметки pdf страницы.
    /// </summary>
    public enum Layouts
    {
        print,
        view,
        edit,
        single
	}
}
