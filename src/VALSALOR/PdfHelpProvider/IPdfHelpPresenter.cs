/*
 * Contract for showing a PDF file, given as a FileInfo, together with a search string.
 */
using System.IO;

namespace VALSALOR.PdfHelpProvider
    {
    public interface IPdfHelpPresenter
        {
        void ShowPdf ( FileInfo pdfFile, string searchString );
        }
    } // end of namespace VALSALOR.PdfHelpProvider
