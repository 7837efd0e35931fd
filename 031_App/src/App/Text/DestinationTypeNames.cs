using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.FileAttachments;

namespace App.Text
{
	/// <summary>
	/// Maps the PDF names of destination types and of collection schema field types to their
	/// enumerations and back (the names are the ones the PDF format defines).
	/// </summary>
	internal static partial class DestinationTypeNames
	{
		private static readonly Dictionary<PdfDestinationType, string> destinationNames = new Dictionary<PdfDestinationType, string>
		{
			{ PdfDestinationType.XYZoom, "XYZ" },
			{ PdfDestinationType.Fit, "Fit" },
			{ PdfDestinationType.FitHorizontal, "FitH" },
			{ PdfDestinationType.FitVertical, "FitV" },
			{ PdfDestinationType.FitRectangle, "FitR" },
			{ PdfDestinationType.FitBBox, "FitB" },
			{ PdfDestinationType.FitBBoxHorizontal, "FitBH" },
			{ PdfDestinationType.FitBBoxVertical, "FitBV" }
		};

		private static readonly Dictionary<AttachmentCollectionSchemaFieldDataType, string> schemaFieldTypeNames = new Dictionary<AttachmentCollectionSchemaFieldDataType, string>
		{
			{ AttachmentCollectionSchemaFieldDataType.String, "S" },
			{ AttachmentCollectionSchemaFieldDataType.Date, "D" },
			{ AttachmentCollectionSchemaFieldDataType.Number, "N" },
			{ AttachmentCollectionSchemaFieldDataType.Filename, "F" },
			{ AttachmentCollectionSchemaFieldDataType.FileDescription, "Desc" },
			{ AttachmentCollectionSchemaFieldDataType.ModificationDate, "ModDate" },
			{ AttachmentCollectionSchemaFieldDataType.CreationDate, "CreationDate" },
			{ AttachmentCollectionSchemaFieldDataType.UncompressedSize, "Size" },
			{ AttachmentCollectionSchemaFieldDataType.CompressedSize, "CompressedSize" }
		};

		internal static string GetNameFromType(PdfDestinationType type)
		{
			return destinationNames[type];
		}

		/// <summary>
		/// Returns the destination type of a name; a name that is no destination type throws
		/// KeyNotFoundException.
		/// </summary>
		internal static PdfDestinationType GetTypeFromName(string name)
		{
			foreach (KeyValuePair<PdfDestinationType, string> entry in destinationNames)
			{
				if (entry.Value == name)
				{
					return entry.Key;
				}
			}
			throw new KeyNotFoundException();
		}

		/// <summary>
		/// Returns the field data type of a name; Undefined for a missing or unknown name.
		/// </summary>
		internal static AttachmentCollectionSchemaFieldDataType FromPdfName(string name)
		{
			foreach (KeyValuePair<AttachmentCollectionSchemaFieldDataType, string> entry in schemaFieldTypeNames)
			{
				if (entry.Value == name)
				{
					return entry.Key;
				}
			}
			return AttachmentCollectionSchemaFieldDataType.Undefined;
		}

		/// <summary>
		/// Returns the name of a field data type; null for Undefined.
		/// </summary>
		internal static string ToPdfName(AttachmentCollectionSchemaFieldDataType type)
		{
			string name;
			schemaFieldTypeNames.TryGetValue(type, out name);
			return name;
		}
	}
}
