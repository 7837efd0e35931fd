namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Specifies the annotation interaction mode of annotation visualizer.
    /// </summary>
    public enum AnnotationInteractionMode
    {
        /// <summary>
        /// The annotations can not be interactive.
        /// </summary>
        None,

        /// <summary>
        /// In this mode the annotations can be only viewed.
        /// </summary>
        View,
        
        /// <summary>
        /// In this mode the annotations can be viewed and authored.
        /// </summary>
        Author
    }
}
