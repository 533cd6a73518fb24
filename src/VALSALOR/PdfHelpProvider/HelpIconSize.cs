namespace VALSALOR.PdfHelpProvider
    {
    /// <summary>
    /// Sizes available for the help icon.
    /// </summary>
    public enum HelpIconSize
        {
        Small,
        Medium,
        Large
        }
    } // end of namespace VALSALOR.PdfHelpProvider
