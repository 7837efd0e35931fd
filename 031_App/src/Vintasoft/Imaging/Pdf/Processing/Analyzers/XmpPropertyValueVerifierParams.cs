using App.Text;

namespace Vintasoft.Imaging.Pdf.Processing.Analyzers
{
    /// <summary>
    /// Provides data for verification of one XMP property value.
    /// </summary>
    public class XmpPropertyValueVerifierParams
    {
        XmpPropertyDefinition property;
        /// <summary>
        /// The value definition is stored beside the property it belongs to, so a check can read
        /// both from one holder.
        /// </summary>
        XmpValueDefinition valueDefinition;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="XmpPropertyValueVerifierParams"/> class.
        /// </summary>
        /// <param name='property'>Property to be tested.</param>
        /// <param name='valueDefinition'>
        /// Definition of the value of the property being tested.
        /// </param>
        internal XmpPropertyValueVerifierParams(
            XmpPropertyDefinition property,
            XmpValueDefinition valueDefinition)
        {
            this.property = property;
            // Neither argument is checked for null; both are kept exactly as passed.
            this.valueDefinition = valueDefinition;
        }

        /// <summary>
        /// Returns the property to be tested.
        /// </summary>
        internal XmpPropertyDefinition GetProperty()
        {
            return property;
        }

        /// <summary>
        /// Returns the definition of the value of the property being tested.
        /// </summary>
        internal XmpValueDefinition GetValueDefinition()
        {
            return valueDefinition;
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // A null property makes this throw a NullReferenceException, because the name is read
            // with no guard.
            return string.Format(StringTable.DecodeText1964(), GetProperty().Name);
        }
    }
}
