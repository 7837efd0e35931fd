namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the renderer and the processing commands read; the texts
    /// are not recovered (gaps/README.md rule 1), so each member returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        /// <summary>
        /// Every member in this part is static, takes no arguments and reads no field. Each call
        /// therefore gives the same string, never null, and callers need no null check before they
        /// format or join it.
        /// </summary>
        internal static string AddNoiseCommandName()
        {
            return string.Empty;
        }

        internal static string CropCommand_Name()
        {
            return string.Empty;
        }

        internal static string DistanceShouldBePositive()
        {
            return string.Empty;
        }

        internal static string DropShadowCommand_Name()
        {
            return string.Empty;
        }

        internal static string Errors_WindowSizeEven()
        {
            return string.Empty;
        }

        internal static string Errors_WindowSizeLessZero()
        {
            return string.Empty;
        }

        internal static string ExceptionMessage_RegionIsLocatedOutOfImage()
        {
            return string.Empty;
        }

        internal static string Extremum()
        {
            return string.Empty;
        }

        internal static string GetAdaptiveThresholdCommandName()
        {
            return string.Empty;
        }

        internal static string GetChangePixelFormatToPaletteCommandName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Named as a format but takes no arguments. Any values a caller fills in come from the
        /// call site, not from here.
        /// </summary>
        internal static string GetCombinedErrorFormat()
        {
            return string.Empty;
        }

        internal static string GetCommandName()
        {
            return string.Empty;
        }

        internal static string GetDecoderNullMessage()
        {
            return string.Empty;
        }

        internal static string GetEmptyDestSizeMessage()
        {
            return string.Empty;
        }

        internal static string GetEmptyRegionMessage()
        {
            return string.Empty;
        }

        internal static string GetErodeCommandName()
        {
            return string.Empty;
        }

        internal static string GetHeightParameterDescription()
        {
            return string.Empty;
        }

        internal static string GetImageNullMessage()
        {
            return string.Empty;
        }

        internal static string GetIncorrectPixelFormatMessage()
        {
            return string.Empty;
        }

        internal static string GetInvalidHeightMessage()
        {
            return string.Empty;
        }

        /// <summary>
        /// Like the other format-named members, this has no parameters, so the values to insert are
        /// the caller's business.
        /// </summary>
        internal static string GetInvalidParameterValueFormat()
        {
            return string.Empty;
        }

        internal static string GetInvalidWidthMessage()
        {
            return string.Empty;
        }

        internal static string GetInvertCommandName()
        {
            return string.Empty;
        }

        internal static string GetPalette4BitDescription()
        {
            return string.Empty;
        }

        internal static string GetPalette8BitDescription()
        {
            return string.Empty;
        }

        internal static string GetParameterMustBeOddMessage()
        {
            return string.Empty;
        }

        internal static string GetParameterMustBePositiveMessage()
        {
            return string.Empty;
        }

        internal static string GetParameterRangeMessage()
        {
            return string.Empty;
        }

        internal static string GetPixelFormatIsUndefinedMessage()
        {
            return string.Empty;
        }

        internal static string GetProcessPathCommandName()
        {
            return string.Empty;
        }

        internal static string GetProcessPathCommandNameFormat()
        {
            return string.Empty;
        }

        internal static string GetPropertyMustBeBetweenFormat()
        {
            return string.Empty;
        }

        internal static string GetRendererNotReadyMessage()
        {
            return string.Empty;
        }

        internal static string GetResampleCommandName()
        {
            return string.Empty;
        }

        internal static string GetResizeCanvasCommandName()
        {
            return string.Empty;
        }

        internal static string GetResolutionRangeText()
        {
            return string.Empty;
        }

        internal static string GetThresholdCalculationCommandName()
        {
            return string.Empty;
        }

        internal static string GetTileErrorFormat()
        {
            return string.Empty;
        }

        /// <summary>
        /// Member names must stay unique across every partial file of StringTable. Reusing a name
        /// from another part, even with the same body, stops the class from compiling.
        /// </summary>
        internal static string GetToIndexed8CommandName()
        {
            return string.Empty;
        }

        internal static string GetWidthParameterDescription()
        {
            return string.Empty;
        }

        internal static string IMAGING_WRONG_RECTANGLE_COORDINATES()
        {
            return string.Empty;
        }

        internal static string Imaging_ConflictingSettingOnlyOneDirectionIsPossible()
        {
            return string.Empty;
        }

        internal static string IntegerGreaterThan()
        {
            return string.Empty;
        }

        internal static string IntegerOddValue()
        {
            return string.Empty;
        }

        internal static string MeanCommand_Name()
        {
            return string.Empty;
        }

        internal static string MedianCommand_Name()
        {
            return string.Empty;
        }

        internal static string MidpointCommand_Name()
        {
            return string.Empty;
        }

        internal static string MinimumCommand_Name()
        {
            return string.Empty;
        }

        internal static string MosaicCommand_Name()
        {
            return string.Empty;
        }

        internal static string N_POINTS_MUST_BE_SPECIFY()
        {
            return string.Empty;
        }

        internal static string OverlayCommandName()
        {
            return string.Empty;
        }

        internal static string OverlayImageNotSpecified()
        {
            return string.Empty;
        }

        internal static string QuadrilateralWarpCommand()
        {
            return string.Empty;
        }

        internal static string RegionOfInterestPropertyName()
        {
            return string.Empty;
        }

        internal static string SetAlphaChannelValueCommandName()
        {
            return string.Empty;
        }

        internal static string SkewCommand()
        {
            return string.Empty;
        }

        internal static string Smoothing()
        {
            return string.Empty;
        }

        internal static string TileSizeShouldBeMore()
        {
            return string.Empty;
        }

        internal static string TransparentColorNotAllowed()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the same value on every call, so any per-thread difference must come from what
        /// the caller appends.
        /// </summary>
        internal static string WorkerThreadNamePrefix()
        {
            return string.Empty;
        }

        /// <summary>
        /// StringTable is internal, so only this assembly can reach these short-named members. A
        /// rename must be carried to every caller in the assembly.
        /// </summary>
        internal static string kyr()
        {
            return string.Empty;
        }

        internal static string lry()
        {
            return string.Empty;
        }

        internal static string lxb()
        {
            return string.Empty;
        }

        internal static string lxc()
        {
            return string.Empty;
        }

        internal static string lxd()
        {
            return string.Empty;
        }
    }
}
