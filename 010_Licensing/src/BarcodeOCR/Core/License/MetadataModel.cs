/*
 * Carries four 64-bit stamps and a text label as plain get/set properties, each backed by its own
 * private field, with no validation or logic. Nothing here ties the stamps to one another. Any
 * meaning or order among them is left to the code that fills them.
 */
using System;

namespace BarcodeOCR.Core.License
{
    public class MetadataModel
    {
        /// <summary>
        /// The constructor assigns nothing, so the stamps start at zero and the label at null until
        /// set.
        /// </summary>
        private Int64 firstStamp;
        private Int64 secondStamp;
        private Int64 thirdStamp;
        private Int64 fourthStamp;
        private String label;

        public MetadataModel()
        {
        }
        public Int64 FirstStamp
        {
            get
            {
                return firstStamp;
            }
            set
            {
                firstStamp = value;
            }
        }

        public Int64 SecondStamp
        {
            get
            {
                return secondStamp;
            }
            set
            {
                secondStamp = value;
            }
        }
        public Int64 ThirdStamp
        {
            get
            {
                return thirdStamp;
            }
            set
            {
                thirdStamp = value;
            }
        }
        public Int64 FourthStamp
        {
            get
            {
                return fourthStamp;
            }
            set
            {
                fourthStamp = value;
            }
        }
        public String Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }
    }
}
