using System;
using System.Collections.Generic;
using System.Reflection;

using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;

using vsdres = App.Fonts.PdfStringResources;


namespace Vintasoft.Imaging.Pdf.UI
{
    /// <summary>
    /// Factory for creation instances of the <see cref="GraphicsFigureView"/> class and his derived classes.
    /// </summary>
    public static class GraphicsFigureViewFactory
    {
        #region Fields

        /// <summary>
        /// Maps a figure type to the view type that is created for it. Lookups fall back to base
        /// types, so only types needing their own view have to be listed.
        /// </summary>
        static Dictionary<Type, Type> _registeredPdfFiguresViews;
        #endregion



        #region Constructor

        static GraphicsFigureViewFactory()
        {
            _registeredPdfFiguresViews = new Dictionary<Type, Type>();
            // GraphicsFigure is registered first, so that every figure type resolves at least to
            // the base view.
            Register(typeof(GraphicsFigure), typeof(GraphicsFigureView));
            Register(typeof(RectangleFigure), typeof(RectangleBasedFigureView));
            Register(typeof(PointBasedGraphicsFigure), typeof(PointBasedFigureView));
            Register(typeof(GraphicsFigureGroup), typeof(GroupFigureView));
        }
        #endregion



        #region Methods

        /// <summary>
        /// Associates the specified <see cref="GraphicsFigure"/>
        /// with the specified <see cref="GraphicsFigureView"/>.
        /// </summary>
        /// <param name="figureType">The <see cref="GraphicsFigure"/> type.</param>
        /// <param name="figureViewType">The <see cref="GraphicsFigureView"/> type, that associated with
        /// the <see cref="GraphicsFigure"/>.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="figureType"/> == null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="figureType"/> is not derived from class <see cref="GraphicsFigure"/>.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="figureViewType"/> == null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="figureViewType"/> is not derived from class <see cref="GraphicsFigureView"/>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="figureViewType"/> is abstract class.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Constructor with parameter of type <paramref name="figureType"/> or base type of <paramref name="figureType"/>
        /// is not defined in <paramref name="figureViewType"/>.
        /// </exception>
        internal static void Register(Type figureType, Type figureViewType)
        {
            // Both arguments are checked before the constructor check, so null or unrelated types
            // fail with their own exceptions.
            IsFigureType(figureType);
            IsFigureViewType(figureViewType);

            // if constructor is not defined
            if (!HasConstructor(figureType, figureViewType))
                throw new ArgumentException(string.Format(vsdres.ConstructorIsNotDefinedFormat(), figureViewType, figureType),
                    vsdres.FigureMustHaveConstructorCodeString());

            // Registering a type again replaces its previous view instead of throwing.
            if (_registeredPdfFiguresViews.ContainsKey(figureType))
                _registeredPdfFiguresViews[figureType] = figureViewType;
            else
                _registeredPdfFiguresViews.Add(figureType, figureViewType);
        }
        /// <summary>
        /// Determines whether the specified <see cref="GraphicsFigure"/> is registered in the <see cref="GraphicsFigureViewFactory"/>.
        /// </summary>
        /// <param name="figureType">The <see cref="GraphicsFigure"/> type.</param>
        /// <returns>
        /// true if the specified <see cref="GraphicsFigure"/> type is registered in the <see cref="GraphicsFigureViewFactory"/>;
        /// otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="figureType"/> is not defined.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="figureType"/> is not derived from class <see cref="GraphicsFigure"/>.
        /// </exception>
        internal static bool IsRegistered(Type figureType)
        {
            IsFigureType(figureType);
            // Only an exact registration counts here; the base-type fallback used by GetViewType
            // is not applied.
            return _registeredPdfFiguresViews.ContainsKey(figureType);
        }
        /// <summary>
        /// Gets the <see cref="GraphicsFigureView"/> that associated with the specified <see cref="GraphicsFigure"/>.
        /// </summary>
        /// <param name="figureType">The <see cref="GraphicsFigure"/> type.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="figureType"/> is not defined.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="figureType"/> is not derived from class <see cref="GraphicsFigure"/>.
        /// </exception>
        internal static Type GetViewType(Type figureType)
        {
            IsFigureType(figureType);
            // The lookup climbs the inheritance chain to the nearest registered ancestor. A
            // TextBoxFigure, for example, resolves to RectangleBasedFigureView through
            // RectangleFigure, as long as it derives from it.
            while (_registeredPdfFiguresViews.ContainsKey(figureType) == false)
            {
                // The walk stops at GraphicsFigure, so it never goes past the root into object.
                if (figureType == typeof(GraphicsFigure))
                    return null;
                figureType = figureType.BaseType;
            }
            return _registeredPdfFiguresViews[figureType];
        }

        /// <summary>
        /// Creates a view (<see cref="GraphicsFigureView"/> instance) for the specified figure (<see cref="GraphicsFigure"/> instance).
        /// </summary>
        /// <param name="figure">The figure.</param>
        /// <exception cref="System.InvalidOperationException">
        /// Cannot create view, because type %figureType% is not registered.
        /// </exception>
        public static GraphicsFigureView CreateView(GraphicsFigure figure)
        {
            // A null figure throws NullReferenceException here, before any registration check.
            Type graphicsFigureViewType = GetViewType(figure.GetType());
            if (graphicsFigureViewType == null)
                throw new InvalidOperationException(string.Format(vsdres.CannotCreateViewExceptionMessageFormat(), figure.GetType()));
            // Activator picks the constructor that matches the figure's runtime type; Register has
            // already checked that a suitable one-parameter constructor exists.
            return (GraphicsFigureView)Activator.CreateInstance(graphicsFigureViewType, figure);
        }

        /// <summary>
        /// Check that type is a GraphicsFigure type.
        /// </summary>
        /// <param name="figureType">The graphics figure type.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="figureType"/> is undefined.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="figureType"/> must be child of <see cref="GraphicsFigure"/> class
        /// or <see cref="GraphicsFigure"/> type.
        /// </exception>
        private static void IsFigureType(Type figureType)
        {
            // if type is undefined
            if (figureType == null)
                throw new ArgumentNullException(vsdres.FigureTypeMustBeDefined());
            // if type is not a child of GraphicsFigure class
            if (!figureType.IsSubclassOf(typeof(GraphicsFigure)) &&
                figureType != typeof(GraphicsFigure))
                throw new ArgumentException(
                    string.Format(vsdres.FigureTypeMustBeChildOfClass(), figureType),
                    vsdres.FigureTypeMustBeDefined());
        }
        /// <summary>
        /// Check that type is a <see cref="GraphicsFigureView"/> type.
        /// </summary>
        /// <param name="figureViewType">The <see cref="GraphicsFigureView"/> type.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="figureViewType"/> is undefined.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="figureViewType"/> must be child of <see cref="GraphicsFigureView"/> class
        /// or <see cref="GraphicsFigureView"/> type.
        /// </exception>
        private static void IsFigureViewType(Type figureViewType)
        {
            // if type is undefined
            if (figureViewType == null)
                throw new ArgumentNullException(vsdres.FigureViewMustBeDefined());
            // if type is not a child of GraphicsFigureView class
            if (!figureViewType.IsSubclassOf(typeof(GraphicsFigureView)) &&
                figureViewType != typeof(GraphicsFigureView))
                throw new ArgumentException(
                    string.Format(vsdres.TypeMustBeChildOfClass(), figureViewType),
                    vsdres.FigureViewMustBeDefined());
            // if type is an abstract class
            if (figureViewType.IsAbstract)
                throw new ArgumentException(
                    string.Format(vsdres.ClassCannotBeAbstract(), figureViewType),
                    vsdres.FigureViewMustBeDefined());
        }
        /// <summary>
        /// Determines whether figure view has a constructor that gets a figure parameter.
        /// </summary>
        /// <param name="figureType">The <see cref="GraphicsFigure"/> type.</param>
        /// <param name="figureViewType">The <see cref="GraphicsFigureView"/> type.</param>
        /// <returns>
        /// true if view has a constructor with a figure parameter; otherwise, false.
        /// </returns>
        private static bool HasConstructor(Type figureType, Type figureViewType)
        {
            // Only public instance constructors are searched, which are the ones
            // Activator.CreateInstance can call.
            ConstructorInfo[] ctrs = figureViewType.GetConstructors();
            Type typeOfFigFigure = typeof(GraphicsFigure);
            for (int i = 0; i < ctrs.Length; i++)
            {
                ParameterInfo[] pars = ctrs[i].GetParameters();
                // Only constructors with exactly one parameter count, matching the one-argument
                // call in CreateView.
                if (pars.Length == 1)
                {
                    Type parType = pars[0].ParameterType;
                    // if parameter is GraphicsFigure or its descendant
                    if (parType == typeOfFigFigure || parType.IsSubclassOf(typeOfFigFigure))
                    {
                        // if parameter is the figure type or its ancestor
                        if (parType == figureType || figureType.IsSubclassOf(parType))
                            return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
