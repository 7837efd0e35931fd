/*
 * Supplies PDF tree node factories, a named-destination dictionary whose entries are built by a
 * destination node factory, and a one-component color space for definitions marked not
 * implemented, which records a processing error when constructed and then reports black for every
 * color.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;

namespace App.Text
{
	internal class PdfTreeNodeCreator : TreeNodeFactory
	{
		internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject baseObject, PdfTreeNodeBase parent)
		{
			// Every object becomes a NameTreeNode, whatever its type.
			return new NameTreeNode(document, baseObject, parent);
		}
	}

	internal class EmptyTreeNodeCreator : TreeNodeFactory
	{
	}

	internal class PdfNamedDestinations : PdfNamedDictionary<PdfDestinationBase>
	{
		internal PdfNamedDestinations(PdfDocument document, PdfBasicObject baseObject) : base(document, baseObject, null, new DestinationNodeFactory())
		{
		}
	}

	internal class PdfPlaceholderColorSpace : PdfColorSpace
	{
		internal PdfPlaceholderColorSpace(PdfDocument document, PdfBasicObject baseObject) : base(document, baseObject)
		{
			// A PdfName contributes its value to the message; any other object is described
			// through the color space itself.
			PdfPlaceholderColorSpace.ThrowNotImplemented(document, (baseObject is PdfName ? StringTable.µ() + ((PdfName)baseObject).Value + StringTable.µ() : StringTable.qxe() + PdfColorSpace.ijo(this) + StringTable.qxf()));
		}

		[SpecialName]
		internal override float[] DefaultComponents()
		{
			return PdfPlaceholderColorSpace.defaultComponents;
		}

		public override int ColorComponentCount
		{
			get
			{
				return 1;
			}
		}

		public override PdfColorSpaceFamily Family
		{
			get
			{
				return PdfColorSpaceFamily.DeviceRGB;
			}
		}

		internal static void ThrowNotImplemented(PdfDocument document, string message)
		{
			// The exception is recorded on the document rather than thrown, so construction still
			// completes.
			document.AddProcessingError(StringTable.qxc(), new NotImplementedException(StringTable.qxd() + message));
		}

		internal override Color ConvertToColor(float[] components)
		{
			// Components are ignored.
			return Color.Black;
		}

		/// <summary>
		/// One zero, matching ColorComponentCount.
		/// </summary>
		private static float[] defaultComponents = new float[1];
	}
}
