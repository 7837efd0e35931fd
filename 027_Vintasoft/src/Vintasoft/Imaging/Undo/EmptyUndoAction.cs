using System;

namespace Vintasoft.Imaging.Undo
{

    /// <summary>
    /// Represents the empty action, that contains source.
    /// </summary>
    /// <example>
    /// See example in the <see cref="UndoManager"/> class.
    /// </example>
    /// <remarks>For this undo action there is no corresponding Undo item.</remarks>
    public class EmptyUndoAction : UndoAction
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyUndoAction"/> class.
        /// </summary>
        /// <param name="actionSource">Source of the action.</param>
        internal EmptyUndoAction(object actionSource)
            : base(null, actionSource)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a human-readable string that represents this <see cref="EmptyUndoAction"/> instance.
        /// </summary>
        /// <returns>String that represents this <see cref="EmptyUndoAction"/> instance.</returns>
        public override string ToString()
        {
            // The action source doubles as the description text, which is how the placeholder
            // added by EndCompositeAction gets its description.
            if (ActionSource != null)
            {
                string sourceString = ActionSource.ToString();

                return sourceString;
            }
            else
                return base.ToString();
        }

        /// <summary>
        /// Performs undo operation. Operation behavior is specified on realization level.
        /// </summary>
        protected override void Undo()
        {
        }

        #endregion

    }
}
