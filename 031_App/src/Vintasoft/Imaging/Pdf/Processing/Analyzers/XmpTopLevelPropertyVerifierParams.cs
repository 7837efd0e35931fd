using App.Text;

namespace Vintasoft.Imaging.Pdf.Processing.Analyzers
{
    /// <summary>
    /// Provides data for verification of one top level XMP property.
    /// </summary>
    public class XmpTopLevelPropertyVerifierParams
    {
        /// <summary>
        /// All four fields are set only in the constructor, so the holder stays unchanged for the
        /// length of one check.
        /// </summary>
        XmpPropertyDefinition property;
        XmpVerifierOptions valueOptions;
        XmpVerifierOptions nameOptions;
        XmpVerifierOptions schemaOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpTopLevelPropertyVerifierParams"/>
        /// class.
        /// </summary>
        /// <param name='property'>Property to be tested.</param>
        /// <param name='valueOptions'>Options for the property value.</param>
        /// <param name='nameOptions'>Options for the property name.</param>
        /// <param name='schemaOptions'>Options for the property schema.</param>
        internal XmpTopLevelPropertyVerifierParams(
            XmpPropertyDefinition property,
            XmpVerifierOptions valueOptions,
            XmpVerifierOptions nameOptions,
            XmpVerifierOptions schemaOptions)
        {
            // The property is not checked for null here; the failure only shows later, in ToString
            // or in whatever reads it.
            this.property = property;
            this.valueOptions = valueOptions;
            this.nameOptions = nameOptions;
            // Name, value and schema get separate option sets, so each part of one property can be
            // checked under its own rules.
            this.schemaOptions = schemaOptions;
        }

        /// <summary>
        /// Returns the property to be tested.
        /// </summary>
        internal XmpPropertyDefinition GetProperty()
        {
            return property;
        }

        /// <summary>
        /// Returns the options for the property value.
        /// </summary>
        internal XmpVerifierOptions GetValueOptions()
        {
            return valueOptions;
        }

        /// <summary>
        /// Returns the options for the property name.
        /// </summary>
        internal XmpVerifierOptions GetNameOptions()
        {
            return nameOptions;
        }

        /// <summary>
        /// Returns the options for the property schema.
        /// </summary>
        internal XmpVerifierOptions GetSchemaOptions()
        {
            return schemaOptions;
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Reads the property name through the getter, so a null property makes ToString throw
            // a NullReferenceException.
            return string.Format(StringTable.DecodeText1974(), GetProperty().Name);
        }
    }
}
