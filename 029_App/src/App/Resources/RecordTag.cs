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
        Slot01 = 0,
        /// <summary>
        /// Intermediate Text Region
        /// </summary>
        Slot02 = 4,
        /// <summary>
        /// Immediate Text Region
        /// </summary>
        Slot03 = 6,
        /// <summary>
        /// Immediate Lossless Text Region
        /// </summary>
        Slot04 = 7,
        /// <summary>
        /// Pattern Dictionary
        /// </summary>
        Slot05 = 16,
        /// <summary>
        /// Intermediate Halftone Region
        /// </summary>
        Slot06 = 20,
        /// <summary>
        /// Immediate Halftone Region
        /// </summary>
        Slot07 = 22,
        /// <summary>
        /// Immediate Lossless Halftone Region
        /// </summary>
        Slot08 = 23,
        /// <summary>
        /// Intermediate Generic Region
        /// </summary>
        Slot09 = 36,
        /// <summary>
        /// Immediate Generic Region
        /// </summary>
        Slot10 = 38,
        /// <summary>
        /// Immediate Lossless Generic Region
        /// </summary>
        Slot11 = 39,
        /// <summary>
        /// Intermediate Generic Refinement Region
        /// </summary>
        Slot12 = 40,
        /// <summary>
        /// Immediate Generic Refinement Region
        /// </summary>
        Slot13 = 42,
        /// <summary>
        /// Immediate Lossless Generic Refinement Region
        /// </summary>
        Slot14 = 43,
        /// <summary>
        /// Page Information
        /// </summary>
        Slot15 = 48,
        /// <summary>
        /// End of Page
        /// </summary>
        Slot16 = 49,
        /// <summary>
        /// End of Stripe
        /// </summary>
        Slot17 = 50,
        /// <summary>
        /// End of File
        /// </summary>
        Slot18 = 51,
        /// <summary>
        /// Profiles
        /// </summary>
        Slot19 = 52,
        /// <summary>
        /// Tables
        /// </summary>
        Slot20 = 53,
        /// <summary>
        /// Extension
        /// </summary>
        Slot21 = 62,
    }
}
