using System;
using System.Collections.Generic;
using System.Reflection;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Creates the view of an annotation data: the view registered for the data's type, or for the nearest base type
    /// of it that has one.
    /// </summary>
    public static class AnnotationViewFactory
    {

        #region Fields

        static Dictionary<Type, Type> _viewTypes = new Dictionary<Type, Type>();

        #endregion



        #region Constructors

        static AnnotationViewFactory()
        {
            _viewTypes.Add(typeof(RectangleAnnotationData), typeof(RectangleAnnotationView));
            _viewTypes.Add(typeof(EllipseAnnotationData), typeof(EllipseAnnotationView));
            _viewTypes.Add(typeof(ArrowAnnotationData), typeof(ArrowAnnotationView));
            _viewTypes.Add(typeof(TextAnnotationData), typeof(TextAnnotationView));
            _viewTypes.Add(typeof(LinesAnnotationData), typeof(LinesAnnotationView));
            _viewTypes.Add(typeof(LeaderLineAnnotationData), typeof(LeaderLineAnnotationView));
            _viewTypes.Add(typeof(FreeTextAnnotationData), typeof(FreeTextAnnotationView));
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates the view of the annotation data.
        /// </summary>
        /// <param name="data">The annotation data.</param>
        /// <exception cref="NotSupportedException">No view is registered for the type of the data.</exception>
        public static AnnotationView CreateView(AnnotationData data)
        {
            for (Type dataType = data.GetType(); dataType != null; dataType = dataType.BaseType)
            {
                Type viewType;
                if (_viewTypes.TryGetValue(dataType, out viewType))
                {
                    try
                    {
                        return (AnnotationView)Activator.CreateInstance(viewType, data);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                }
            }
            throw new NotSupportedException(data.GetType().FullName);
        }

        #endregion

    }
}
