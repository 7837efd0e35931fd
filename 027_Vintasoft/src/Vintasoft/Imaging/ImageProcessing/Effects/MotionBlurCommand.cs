using System;
using System.Collections.Generic;
using System.ComponentModel;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Effects
{
    /// <summary>
    /// A motion blur filter.
    /// </summary>
    /// <include file='IPDocs.xml' path='//class[@name="MotionBlurCommand"]/doc/*'/>
    public class MotionBlurCommand : Filters.ConvolutionBasedCommand
    {

        #region Consts

        /// <summary>
        /// Default direction value.
        /// </summary>
        private const int _defaultValue = 45;

        /// <summary>
        /// Default depth value.
        /// </summary>
        private const int _defaultDepthValue = 4;

        /// <summary>
        /// Number of degrees in one radian.
        /// </summary>
        private const double RadiansToDegreesFactor = 57.29577951308232;

        #endregion



        #region Fields

        /// <summary>
        /// Direction of a motion blur.
        /// </summary>
        private int _motionDirection = _defaultValue;

        /// <summary>
        /// Processing depth.
        /// </summary>
        private int _depth = _defaultDepthValue;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MotionBlurCommand"/> class.
        /// </summary>
        /// <include file='IPDocs.xml' path='//constructor[@name="MotionBlurCommand"][@type="empty"]/doc/*'/>
        public MotionBlurCommand() :
            this(_defaultValue, _defaultDepthValue, RgbColorChannel.RGB)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotionBlurCommand"/> class.
        /// </summary>
        /// <param name="motionDirection">Motion direction.</param>
        /// <param name="depth">Processing depth.</param>
        /// <include file='IPDocs.xml' path='//constructor[@name="MotionBlurCommand"][@type="depth"]/doc/*'/>
        public MotionBlurCommand(int motionDirection, int depth)
            : this(motionDirection, depth, RgbColorChannel.RGB)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotionBlurCommand"/> class.
        /// </summary>
        /// <param name="motionDirection">Motion direction.</param>
        /// <param name="depth">Processing depth.</param>
        /// <param name="colorChannel">RGB color channel.</param>
        public MotionBlurCommand(int motionDirection, int depth, RgbColorChannel colorChannel)
            : base(StringTable.kyr())
        {
            // set degree for motion direction
            MotionDirection = motionDirection;

            // set processing depth
            Depth = depth;

            // set RGB color channel
            ColorChannel = colorChannel;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Motion blur direction.
        /// </summary>
        /// <include file='IPDocs.xml' path='//property[@name="MotionDirection"]/doc/*'/>
        [DefaultValue(_defaultValue)]
        [Description("Direction of the motion blur.\r\nValid values are from 0 to 180.")]
        public int MotionDirection
        {
            get
            {
                return _motionDirection;
            }
            set
            {
                // The remainder keeps the stored value in the range -179 to 179; 180 becomes 0,
                // 200 becomes 20, and a negative input stays negative, which only mirrors the line
                // direction.
                _motionDirection = value % 180;
            }
        }

        /// <summary>
        /// Depth of processed image pixels.
        /// </summary>
        /// <include file='IPDocs.xml' path='//property[@name="Depth"]/doc/*'/>
        [DefaultValue(_defaultDepthValue)]
        [Description("Depth of process.\r\nValid values are from 1 to 10.")]
        public int Depth
        {
            get
            {
                return _depth;
            }
            set
            {
                // Clamped to 1..10, so the kernel is between 3x3 and 21x21 cells.
                _depth = Math.Max(1, Math.Min(10, value));
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Sets the specific parameters for linear filter.
        /// </summary>
        /// <param name="convolution">A convolution command.</param>
        protected override void SetConvolutionParams(Filters.ConvolutionCommand convolution)
        {
            // create kernel matrix
            convolution.KernelMatrix = CreateKernelMatrix();

            // enable auto calculation of filter matrix coeficients
            convolution.AutoCalculateMatrixDivisor = true;
        }

        /// <overloads>Returns a copy of this object.</overloads>
        /// <include file='IPDocs.xml' path='//method[@name="Clone"]/doc/*'/>
        /// <inheritdoc />
        public override object Clone()
        {
            // The default constructor supplies the name and channel; CopyTo then overwrites
            // direction and depth.
            MotionBlurCommand newCommand = new MotionBlurCommand();
            CopyTo(newCommand);
            return newCommand;
        }

        /// <summary>
        /// Copies the current command instance to the specified destiniation command.
        /// </summary>
        /// <param name="command">A destiniation command.</param>
        /// <include file='IPDocs.xml' path='//method[@name="CopyTo"][@type="overrided"]/doc/*'/>
        /// <inheritdoc />
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            MotionBlurCommand cmd = (MotionBlurCommand)command;
            cmd.Depth = Depth;
            // Assigning through the setter reapplies the remainder, which does not change a value
            // that is already reduced.
            cmd.MotionDirection = MotionDirection;
        }

        /// <summary>
        /// Creates the kernel matrix.
        /// </summary>
        private long[,] CreateKernelMatrix()
        {
            // matrix dimension
            int matrixDimension = Depth * 2 + 1;

            // scheme position of base pixel
            int zeroPos = Depth;

            // trigonometric functions
            double fi = -_motionDirection / RadiansToDegreesFactor;
            // End point of the blur line at distance Depth from the center; the Y sign is flipped
            // because matrix rows grow downward.
            double x1 = Depth * Math.Cos(fi), y1 = -Depth * Math.Sin(fi);
            double x2 = -x1, y2 = y1;
            // The line through the center and (x2, y2) is written as A*x + B*y + C = 0 using the
            // direction vector as the normal coefficients.
            double A = x2, B = y2;
            // Both terms cancel, so C is always zero and the line passes through the kernel
            // center.
            double C = -y1 * x2 - x2 * -y1;
            // Never zero, because Depth is at least 1 and the direction vector has length Depth.
            double sqrtAB = Math.Sqrt(A * A + B * B);

            // createing filter matrix
            long[,] filter = new long[matrixDimension, matrixDimension];
            double x, y, dist;
            for (int i = 0; i < matrixDimension; i++)
            {
                for (int j = 0; j < matrixDimension; j++)
                {
                    x = i - zeroPos;
                    y = j - zeroPos;
                    // Signed distance of cell (x, y) from the line.
                    dist = (A * x + B * y + C) / sqrtAB;
                    // Cells closer than about half a cell to the line get weight 1, which traces a
                    // thin line of ones through the center; for direction 0 and Depth 4 that is a
                    // single row or column of 9 cells.
                    if (Math.Abs(dist) < 0.48f)
                        filter[i, j] = 1;
                    else
                        filter[i, j] = 0;
                }
            }
            // Weights are only 0 or 1; the divisor is computed automatically, so the result is the
            // average along the line.
            return filter;
        }

        #endregion

    }
}
