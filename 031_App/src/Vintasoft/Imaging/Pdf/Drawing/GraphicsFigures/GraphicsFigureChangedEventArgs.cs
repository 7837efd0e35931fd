using System;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Provides data for the <see cref="GraphicsFigure.Changed"/> event.
	/// </summary>
	public class GraphicsFigureChangedEventArgs : EventArgs
	{
	}
}
