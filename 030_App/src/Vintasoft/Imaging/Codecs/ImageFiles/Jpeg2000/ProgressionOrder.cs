namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000
{
    /// <summary>
    /// The order of the packets in a JPEG 2000 codestream, as the coding style segment gives it.
    /// </summary>
    public enum ProgressionOrder
    {
        /// <summary>
        /// Layer, resolution, component, position.
        /// </summary>
        LayerResolutionComponentPosition = 0,
        /// <summary>
        /// Resolution, layer, component, position.
        /// </summary>
        ResolutionLayerComponentPosition = 1,
        /// <summary>
        /// Resolution, position, component, layer.
        /// </summary>
        ResolutionPositionComponentLayer = 2,
        /// <summary>
        /// Position, component, resolution, layer.
        /// </summary>
        PositionComponentResolutionLayer = 3,
        /// <summary>
        /// Component, position, resolution, layer.
        /// </summary>
        ComponentPositionResolutionLayer = 4
    }
}
