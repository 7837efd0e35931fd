namespace Vintasoft.Imaging.ImageProcessing.Color
{
    /// <summary>
    /// Channel remap settings.
    /// </summary>
	[System.ComponentModel.TypeConverter(typeof(Vintasoft.Imaging.SimpleTypeConverter<ChannelRemapSettings>))]
    public class ChannelRemapSettings : System.ICloneable
    {
        /// <summary>
        /// The output range defaults to the full 0..255 span, so a default instance at gamma 1
        /// covers every byte value.
        /// </summary>
        private int _outputMin = 0;
        private int _outputMax = 255;
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelRemapSettings"/> class.
        /// </summary>
        public ChannelRemapSettings()
            : this(0, 255, 1, 0, 255)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelRemapSettings"/> class.
        /// </summary>
        /// <param name="inputMin">Minimum value in the range of input values.</param>
        /// <param name="inputMax">Maximum value in the range of input values.</param>
        /// <param name="gamma">Gamma.</param>
        public ChannelRemapSettings(int inputMin, int inputMax, double gamma)
            : this(inputMin, inputMax, gamma, 0, 255)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelRemapSettings"/> class.
        /// </summary>
        /// <param name="inputMin">Minimum value in the range of input values.</param>
        /// <param name="inputMax">Maximum value in the range of input values.</param>
        /// <param name="gamma">Gamma.</param>
        /// <param name="outputMin">Minimum value in the range of output values.</param>
        /// <param name="outputMax">Maximum value in the range of output values.</param>
        internal ChannelRemapSettings(int inputMin, int inputMax, double gamma, int outputMin, int outputMax)
        {
            // Every value goes through its property setter, so out-of-range arguments are clamped,
            // not rejected. For example, inputMin -5 becomes 0 and outputMax 300 becomes 255.
            InputMin = inputMin;
            InputMax = inputMax;
            Gamma = gamma;
            OutputMin = outputMin;
            OutputMax = outputMax;
        }

        /// <summary>
        /// Gets the default channel remap settings.
        /// </summary>
        public static ChannelRemapSettings Default
        {
            get
            {
                // A new instance is returned on each get, so a caller can modify the result
                // without affecting any other user of Default.
                return new ChannelRemapSettings();
            }
        }

        private int _inputMin = 0;
        /// <summary>
        /// Minimum value of the range of input values.
        /// </summary>
        /// <remarks>
        /// Valid values are 0 - 255.
        /// </remarks>
        [System.ComponentModel.DefaultValue(0)]
        [System.ComponentModel.Description("Minimum value of the range of input values.\r\nValid values are from 0 to 255.")]
        public int InputMin
        {
            get
            {
                return this._inputMin;
            }
            set
            {
                // Clamps to 0..255. InputMin is never checked against InputMax, so the two may
                // cross.
                this._inputMin = System.Math.Max(0, System.Math.Min(value, 255));
            }
        }

        private int _inputMax = 255;
        /// <summary>
        /// Maximum value of the range of input values.
        /// </summary>
        /// <remarks>
        /// Valid values are 0 - 255.
        /// </remarks>
        [System.ComponentModel.Description("Maximum value of the range of input values.\r\nValid values are from 0 to 255.")]
        [System.ComponentModel.DefaultValue(255)]
        public int InputMax
        {
            get
            {
                return this._inputMax;
            }
            set
            {
                // Clamps to 0..255 on its own, with no ordering check against InputMin.
                this._inputMax = System.Math.Max(0, System.Math.Min(value, 255));
            }
        }

        private double _gamma = 1;
        /// <summary>
        /// Gamma.
        /// </summary>
        /// <remarks>
        /// Gamma is a value in range 0 - 10.
        /// </remarks>
        [System.ComponentModel.Description("Gamma.\r\nValid values are from 0 to 10.")]
        [System.ComponentModel.DefaultValue(1d)]
        public double Gamma
        {
            get
            {
                return this._gamma;
            }
            set
            {
                // Clamps to 0..10, so a gamma of 0 is accepted and 12.5 is stored as 10.
                this._gamma = System.Math.Max(0, System.Math.Min(value, 10));
            }
        }

        /// <summary>
        /// Minimum value of the range of output values.
        /// </summary>
        /// <remarks>
        /// Valid values are 0 - 255.
        /// </remarks>
        [System.ComponentModel.DefaultValue(0)]
        [System.ComponentModel.Description("Minimum value of the range of output values.\r\nValid values are from 0 to 255.")]
        public int OutputMin
        {
            get
            {
                return this._outputMin;
            }
            set
            {
                // Clamps to 0..255. OutputMin may end up greater than OutputMax.
                this._outputMin = System.Math.Max(0, System.Math.Min(value, 255));
            }
        }

        /// <summary>
        /// Maximum value of the range of output values.
        /// </summary>
        /// <remarks>
        /// Valid values are 0 - 255.
        /// </remarks>
        [System.ComponentModel.DefaultValue(255)]
        [System.ComponentModel.Description("Maximum value of the range of output values.\r\nValid values are from 0 to 255.")]
        public int OutputMax
        {
            get
            {
                return this._outputMax;
            }
            set
            {
                this._outputMax = System.Math.Max(0, System.Math.Min(value, 255));
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:Object"/> is equal to the current <see cref="T:Object"/>.
        /// </summary>
        public override bool Equals(object obj)
        {
            ChannelRemapSettings settings = obj as ChannelRemapSettings;
            // The type test makes null and objects of other types unequal before any field is read
            // through the cast.
            if (!(obj is ChannelRemapSettings))
                return false;

            // Gamma is compared with exact double equality, so values that differ only by rounding
            // are unequal.
            return
                this.InputMin == settings.InputMin &&
                this.InputMax == settings.InputMax &&
                this.Gamma == settings.Gamma &&
                this.OutputMin == settings.OutputMin &&
                this.OutputMax == settings.OutputMax;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            return this.InputMin << 24 & this.InputMax << 16 & this.OutputMin << 8 & this.OutputMax;
        }

        /// <summary>
        /// Creates a copy of current object.
        /// </summary>
        public object Clone()
        {
            // The copy starts from the defaults and then sets every property through the clamping
            // setters. The source values are already in range, so they carry over unchanged.
            ChannelRemapSettings clone = new ChannelRemapSettings();
            clone.Gamma = this.Gamma;
            clone.InputMax = this.InputMax;
            clone.InputMin = this.InputMin;
            clone.OutputMax = this.OutputMax;
            clone.OutputMin = this.OutputMin;
            return clone;
        }
    }
}
