/*
 * Declares helper contracts: affine matrix kinds, two progress controller designs with a handler,
 * reversible array transforms, a clipboard for objects keyed by format strings, an enumerable set
 * with a Changed event, and item selection modes.
 */
namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Identity is 0 and sets no bit, while Translation and Scaling can combine to 3.
    /// </summary>
    [System.FlagsAttribute()]
    public enum AffineMatrixType : int
    {
        /// <summary>
        /// The matrix is identity matrix.
        /// </summary>
        Identity = 0,
        /// <summary>
        /// The matrix is translation matrix.
        /// </summary>
        Translation = 1,
        /// <summary>
        /// The matrix is scaling matrix.
        /// </summary>
        Scaling = 2,
        /// <summary>
        /// The matrix type is unknown.
        /// </summary>
        Unknown = 4,
    }

    public interface IActionProgressController
    {
        bool IsCanceled { get; }
        bool IsFinished { get; }
        /// <summary>
        /// The two Start overloads and the two Finish overloads differ only in the description
        /// string; Next takes either an explicit stepWeight or none, and both forms return a bool.
        /// </summary>
        void Start(
            string actionDescription, 
            int stepCount, 
            object actionSource);
        void Start(
            int stepCount, 
            object actionSource);
        bool Next(double stepWeight, bool canCancel);
        bool Next(bool canCancel);
        void Finish();
        void Finish(string actionDescription);
    }

    public interface IActionProgressHandler
    {
        /// <summary>
        /// Receives the ActionProgressController class rather than the interface, together with the
        /// step value and canCancel.
        /// </summary>
        bool OnActionStep(
            Vintasoft.Imaging.Utils.ActionProgressController actionProgressController, 
            double actionStep, 
            bool canCancel);
        void Reset();
    }
    
    public interface IArrayTransformer<T>
    {
        /// <summary>
        /// GetTransformedArrayLength gives the output length for a source length, and
        /// InverseTransform takes the source array as well as the transformed one.
        /// </summary>
        int GetTransformedArrayLength(int sourceArrayLength);
        T[] Transform(T[] sourceArray);
        T[] InverseTransform(T[] transformedArray, T[] sourceArray);
    }
    
    public interface IObjectClipboard
    {
        void SetData(string format, object data);
        object GetData(string format);
        void Clear();
        bool Contains(string format);
    }
    
    public interface IObjectSetListener<T> : 
        System.Collections.Generic.IEnumerable<T>
    {
        event System.EventHandler<Vintasoft.Imaging.Utils.ObjectSetListenerEventArgs<T>> Changed;
    }

    public interface IProgressController
    {
        bool IsCanceled { get; }
        void Start(int count);
        /// <summary>
        /// NextStage and NextStep each take the source object and a canCancel flag and return a
        /// bool, as Next does in IActionProgressController.
        /// </summary>
        bool NextStage(object source, double weight, bool canCancel);
        bool NextStage(object source, bool canCancel);
        void StartSteps(int count);
        bool NextStep(object source, bool canCancel);
        void FinishSteps(object source);
        void Finish(object source);
    }
    
    public enum ItemSelectionMode : int
    {
        Replace = 0,
        Invert = 1,
        ClearAndAddRange = 2,
        AddRange = 3,
    }
}
