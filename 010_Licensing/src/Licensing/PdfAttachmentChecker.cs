/*
 * Reports whether a PDF lists one of three specific file names among its catalog's associated
 * files. The document is opened in a using block and disposed before the last log line. A null
 * associated-file list, or no exact name match, yields false.
 */
using System.IO;
using NLog;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;

namespace Licensing
{
    internal static class PdfAttachmentChecker
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        internal static bool HasBlockedAttachment(string pdfPath)
        {
            logger.Debug("Analizando PDF " + Path.GetFileName(pdfPath) + " en busca de firmas digitales");
            using (PdfDocument pdfDocument = new PdfDocument(pdfPath, true))
            {
                logger.Trace("catalog loaded");

                if (pdfDocument.Catalog.AssociatedFiles == null)
                {
                    logger.Debug("Catalog.AssociatedFiles == null: doc is not digitally signed");
                    return false;
                }
                foreach (PdfFileReferenceSpecification fileSpec in (PdfTreeNodeList<PdfFileReferenceSpecification>)pdfDocument.Catalog.AssociatedFiles)
                {
                    logger.Trace("Inspecting file '" + fileSpec.Filename + "'");
                    // String == compares ordinally, so a name that differs only in letter case
                    // does not match. The first matching entry returns at once, and later entries
                    // are not inspected.
                    if (fileSpec.Filename == "RealmKeyCipher.P7S" || fileSpec.Filename == "CMSAlgorithmProtection.P7S" || fileSpec.Filename == "SignaturePolicy.P7S")
                    {
                        logger.Debug("Document is digitally signed, found file '" + fileSpec.Filename + "'");
                        return true;
                    }
                }
            }
            logger.Debug("Reviewed file is not digitally signed");
            return false;
        }
    }
}
