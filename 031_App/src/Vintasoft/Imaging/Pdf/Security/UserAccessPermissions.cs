using System;

namespace Vintasoft.Imaging.Pdf.Security
{
    /// <summary>
    /// Specifies what a user who opened the document with the user password may do.
    /// The values are the bits of the P entry of the standard security handler (ISO 32000-1, table 22).
    /// </summary>
    [Flags]
    public enum UserAccessPermissions : int
    {
        /// <summary>
        /// Nothing is allowed.
        /// </summary>
        None = 0,
        /// <summary>
        /// Print the document (bit 3).
        /// </summary>
        PrintDocument = 0x4,
        /// <summary>
        /// Modify the contents of the document (bit 4).
        /// </summary>
        ModifyContents = 0x8,
        /// <summary>
        /// Copy or extract text and graphics (bit 5).
        /// </summary>
        ExtractTextAndGraphics = 0x10,
        /// <summary>
        /// Add or modify annotations, fill in form fields (bit 6).
        /// </summary>
        AddModifyAnnotations = 0x20,
        /// <summary>
        /// Fill in existing form fields (bit 9).
        /// </summary>
        FillInteractiveFormFields = 0x100,
        /// <summary>
        /// Extract text and graphics for accessibility (bit 10).
        /// </summary>
        ExtractTextAndGraphicsForAccessibility = 0x200,
        /// <summary>
        /// Assemble the document: insert, rotate or delete pages (bit 11).
        /// </summary>
        AssembleDocument = 0x400,
        /// <summary>
        /// Print the document in high quality (bit 12).
        /// </summary>
        PrintDocumentInHighResolution = 0x800,
        /// <summary>
        /// Everything is allowed.
        /// </summary>
        AllowAll = PrintDocument | ModifyContents | ExtractTextAndGraphics | AddModifyAnnotations |
            FillInteractiveFormFields | ExtractTextAndGraphicsForAccessibility | AssembleDocument | PrintDocumentInHighResolution
    }
}
