/*
 * Declares viewer and thumbnail layout enums, a mouse event delegate for visual tools and the
 * contracts of the user interaction layer. An IInteractionController holds read-only interaction
 * areas and a focused one. A UserInteractionVisualTool tells it when it is activated or
 * deactivated, it updates its areas for an ImageViewer, it takes InteractionEventArgs through
 * OnInteraction, and it exposes Interaction and InteractionFinished events. An IInteractiveObject
 * carries a settable controller, draws on a viewer's Graphics, hit-tests points and raises
 * StateChanged; derived interfaces add access to points, a rotated rectangle, scrolling, sliders,
 * text and combo-box items. The two flags enums at the end give extra names to existing bits.
 */
namespace Vintasoft.Imaging.UI
{
    public enum ImageSizeMode : int
    {
        FitToWidth = 0,
        FitToHeight = 1,
        BestFit = 2,
        Zoom = 3,
        Normal = 4,
        PixelToPixel = 5,
    }
    
    public enum ImageViewerDisplayMode : int
    {
        SinglePage = 0,
        SingleColumn = 1,
        SingleRow = 2,
        SingleContinuousColumn = 3,
        SingleContinuousRow = 4,
        TwoColumns = 5,
        TwoRows = 6,
        TwoContinuousColumns = 7,
        TwoContinuousRows = 8,
        ThreeColumns = 9,
        ThreeRows = 10,
        ThreeContinuousColumns = 11,
        ThreeContinuousRows = 12,
        Custom = 13,
    }
    
    public enum ImageViewerMultipageDisplayMode : int
    {
        AllImages = 0,
        FixedImages = 1,
        FixedImagesContinuous = 2,
    }
    
    public enum ImagesLayoutDirection : int
    {
        Horizontal = 1,
        Vertical = 2,
    }
    
    public enum ThumbnailFlowStyle : int
    {
        SingleColumn = 0,
        SingleRow = 1,
        WrappedRows = 2,
        FixedColumns = 3,
    }
    
    public enum ThumbnailScale : int
    {
        Normal = 0,
        Smallest = 1,
        Small = 2,
        Large = 3,
    }
}

namespace Vintasoft.Imaging.UI.VisualTools
{
    public delegate void VisualToolMouseEventHandler(
        object sender, 
        Vintasoft.Imaging.UI.VisualTools.VisualToolMouseEventArgs e);
}

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// ITextInteractiveObject already inherits IInteractiveObject, so listing it again adds no
    /// members.
    /// </summary>
    public interface IComboBoxInteractiveObject : 
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.ITextInteractiveObject, 
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.IInteractiveObject
    {
        string[] GetItems();
    }

    public interface IInteractionController
    {
        System.Collections.ObjectModel.ReadOnlyCollection<Vintasoft.Imaging.UI.VisualTools.UserInteraction.InteractionArea> InteractionAreas { get; }
        bool IsInteracting { get; }
        bool IsVisible { get; }
        bool IsActivated { get; }
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.InteractionArea FocusedInteractionArea { get; }
        void UpdateInteractionAreas(Vintasoft.Imaging.UI.ImageViewer viewer);
        void OnInteraction(Vintasoft.Imaging.UI.VisualTools.UserInteraction.InteractionEventArgs args);
        void Reset();
        void OnActivate(Vintasoft.Imaging.UI.VisualTools.UserInteraction.UserInteractionVisualTool visualTool);
        void OnDeactivate(Vintasoft.Imaging.UI.VisualTools.UserInteraction.UserInteractionVisualTool visualTool);
        event System.EventHandler<Vintasoft.Imaging.UI.VisualTools.UserInteraction.InteractionEventArgs> Interaction;
        event System.EventHandler<Vintasoft.Imaging.UI.VisualTools.UserInteraction.InteractionEventArgs> InteractionFinished;
    }
    
    public interface IInteractiveObject
    {
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.IInteractionController InteractionController { get; set; }
        bool IsVisible { get; set; }
        Vintasoft.Imaging.Utils.PointFTransform GetPointTransform(Vintasoft.Imaging.UI.ImageViewer viewer);
        /// <summary>
        /// Hit testing and GetBoundingBox take no viewer, while the point transform, the drawing
        /// box and Draw are computed for the viewer passed in.
        /// </summary>
        bool IsPointOnObject(float x, float y);
        System.Drawing.RectangleF GetBoundingBox();
        System.Drawing.RectangleF GetDrawingBox(Vintasoft.Imaging.UI.ImageViewer viewer);
        void Draw(Vintasoft.Imaging.UI.ImageViewer viewer, System.Drawing.Graphics g);
        event System.EventHandler StateChanged;
    }
    
    public interface IPointBasedInteractiveObject : 
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.IInteractiveObject
    {
        /// <summary>
        /// Points are read and written one at a time by index or as a whole array, and CopyPointsTo
        /// fills an array the caller supplies.
        /// </summary>
        int PointCount { get; }
        System.Drawing.PointF GetPoint(int index);
        void SetPoint(int index, System.Drawing.PointF newValue);
        void CopyPointsTo(System.Drawing.PointF[] points);
        void SetPoints(System.Drawing.PointF[] points);
    }
    
    public interface IRectangularInteractiveObject : 
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.IInteractiveObject
    {
        double RotationAngle { get; set; }
        /// <summary>
        /// The rectangle is given as two corners through out parameters in double precision, and
        /// RotationAngle is a separate settable property.
        /// </summary>
        void GetRectangle(out double x0, out double y0, out double x1, out double y1);
        void SetRectangle(double x0, double y0, double x1, double y1);
    }
    
    public interface IScrollableInteractiveObject : 
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.IInteractiveObject
    {
        /// <summary>
        /// On each axis only the scroll position can be set; visibility, size and anchor are
        /// read-only.
        /// </summary>
        bool IsVerticalScrollVisible { get; }
        float VerticalScrollSize { get; }
        float VerticalScrollPosition { get; set; }
        Vintasoft.Imaging.UI.AnchorType VerticalScrollAnchor { get; }
        bool IsHorizontalScrollVisible { get; }
        float HorizontalScrollSize { get; }
        float HorizontalScrollPosition { get; set; }
        Vintasoft.Imaging.UI.AnchorType HorizontalScrollAnchor { get; }
    }
    
    public interface ISlidersBasedInteractiveObject : 
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.IInteractiveObject
    {
        int SliderCount { get; }
        /// <summary>
        /// min and max are points, not numbers, while the slider value is a single float.
        /// </summary>
        void GetSliderRange(int index, out System.Drawing.PointF min, out System.Drawing.PointF max);
        float GetSliderValue(int index);
        void SetSliderValue(int index, float value);
    }
    
    /// <summary>
    /// Does not derive from IInteractiveObject, so an object supports rotation by implementing this
    /// interface as well; every member here is settable.
    /// </summary>
    public interface ISupportInteractiveObjectRotation
    {
        bool CanRotate { get; set; }
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.RotationAssistantArea RotationAssistant { get; set; }
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.RotationPoint RotationPoint { get; set; }
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.InteractionPoint RotationCenterPoint { get; set; }
        float RotationPointDistance { get; set; }
    }

    public interface ITextInteractiveObject : 
        Vintasoft.Imaging.UI.VisualTools.UserInteraction.IInteractiveObject
    {
        string GetText();
        /// <summary>
        /// text, selectionStart and selectionLength are passed by ref, so an implementation can
        /// rewrite the text and the selection the caller sees after the change at changeStart and
        /// changeLength.
        /// </summary>
        void SetText(ref string text, int changeStart, int changeLength, ref int selectionStart, ref int selectionLength);
    }

    /// <summary>
    /// Bits run from 1 to 64 so actions combine, for example Begin | Move = 5, while None (0) sets
    /// no bit.
    /// </summary>
    [System.FlagsAttribute()]
    public enum InteractionAreaAction : int
    {
        None = 0,
        Begin = 1,
        End = 2,
        Move = 4,
        Click = 8,
        Cancel = 16,
        KeyDown = 32,
        KeyUp = 64,
        // the same actions under the names some controllers use
        BeginAction = Begin,
        FinishAction = End,
        MoveAction = Move,
        CancelAction = Cancel,
    }

    /// <summary>
    /// NonInteractionArea is 0 and sets no bit; the other members combine, for example Movable |
    /// Clickable = 3.
    /// </summary>
    [System.FlagsAttribute()]
    public enum InteractionAreaType : int
    {
        NonInteractionArea = 0,
        Movable = 1,
        Clickable = 2,
        Hover = 4,
        KeyDown = 8,
        KeyUp = 16,
        // the names the annotation controllers give their areas that move an object (values of their own are given nowhere)
        MoveArea = Movable,
        /// <summary>
        /// MoveArea, Nonproportional and RelativeToInteractiveObject all equal Movable (1), so a
        /// switch cannot label them apart and parsing any of these names yields 1.
        /// </summary>
        Nonproportional = Movable,
        RelativeToInteractiveObject = Movable,
    }
}
