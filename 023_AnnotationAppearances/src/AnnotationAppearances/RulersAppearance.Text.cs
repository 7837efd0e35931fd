using System.Drawing;

namespace AnnotationAppearances
{
    internal partial class RulersAppearance
    {
        /// <summary>Gets or sets the text of the length.</summary>
        internal string RulerText
        {
            get { return _distanceText; }
            set { _distanceText = value; }
        }

        /// <summary>Gets or sets the font of the text of the length.</summary>
        internal Font RulerFont
        {
            get { return _distanceFont; }
            set { _distanceFont = value; }
        }

        /// <summary>Sets the colour of the text of the length.</summary>
        internal Color RulerColor
        {
            set { _distanceColor = value; }
        }

        /// <summary>Gets the text of the length.</summary>
        protected string DistanceText
        {
            get { return _distanceText; }
        }

        /// <summary>Gets the font of the text of the length.</summary>
        protected Font DistanceFont
        {
            get { return _distanceFont; }
        }

        /// <summary>Gets the colour of the text of the length.</summary>
        protected Color DistanceColor
        {
            get { return _distanceColor; }
        }
    }
}
