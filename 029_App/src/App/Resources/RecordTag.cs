namespace App.Resources
{
    /// <summary>
    /// Segment types.
    /// </summary>
    /// <remarks>7.3</remarks>
    enum RecordTag : byte
    {
        /// <summary>
        /// Symbol Dictionary
        /// </summary>
        SymbolDictionary = 0,
        /// <summary>
        /// Intermediate Text Region
        /// </summary>
        IntermediateTextRegion = 4,
        /// <summary>
        /// Immediate Text Region
        /// </summary>
        ImmediateTextRegion = 6,
        /// <summary>
        /// Immediate Lossless Text Region
        /// </summary>
        ImmediateLosslessTextRegion = 7,
        /// <summary>
        /// Pattern Dictionary
        /// </summary>
        PatternDictionary = 16,
        /// <summary>
        /// Intermediate Halftone Region
        /// </summary>
        IntermediateHalftoneRegion = 20,
        /// <summary>
        /// Immediate Halftone Region
        /// </summary>
        ImmediateHalftoneRegion = 22,
        /// <summary>
        /// Immediate Lossless Halftone Region
        /// </summary>
        ImmediateLosslessHalftoneRegion = 23,
        /// <summary>
        /// Intermediate Generic Region
        /// </summary>
        IntermediateGenericRegion = 36,
        /// <summary>
        /// Immediate Generic Region
        /// </summary>
        ImmediateGenericRegion = 38,
        /// <summary>
        /// Immediate Lossless Generic Region
        /// </summary>
        ImmediateLosslessGenericRegion = 39,
        /// <summary>
        /// Intermediate Generic Refinement Region
        /// </summary>
        IntermediateGenericRefinementRegion = 40,
        /// <summary>
        /// Immediate Generic Refinement Region
        /// </summary>
        ImmediateGenericRefinementRegion = 42,
        /// <summary>
        /// Immediate Lossless Generic Refinement Region
        /// </summary>
        ImmediateLosslessGenericRefinementRegion = 43,
        /// <summary>
        /// Page Information
        /// </summary>
        PageInformation = 48,
        /// <summary>
        /// End of Page
        /// </summary>
        EndOfPage = 49,
        /// <summary>
        /// End of Stripe
        /// </summary>
        EndOfStripe = 50,
        /// <summary>
        /// End of File
        /// </summary>
        EndOfFile = 51,
        /// <summary>
        /// Profiles
        /// </summary>
        Profiles = 52,
        /// <summary>
        /// Tables
        /// </summary>
        Tables = 53,
        /// <summary>
        /// Extension
        /// </summary>
        Extension = 62,
    }
}
