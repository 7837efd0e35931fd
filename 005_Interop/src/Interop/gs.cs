using System;

using ComTypes = System.Runtime.InteropServices.ComTypes;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Media;
using Vintasoft.Imaging.Media.Video;

namespace Interop
{
    /// <summary>
    /// Defines the connect flags.
    /// </summary>
    [Flags]
    internal enum ConnectFlags
	{
		/// <summary>
		/// None is zero so an empty combination has a name. The other members are single bits, so
		/// any mix stays distinct.
		/// </summary>
		None = 0,

        Option1 = 0x01,
        Option2 = 0x02,
        Option3 = 0x04,
        Option4 = 0x08
	}

	/// <summary>
	/// Defines the error codes.
	/// </summary>
    internal enum ErrorCode
	{
		Code0 = 0,
		Code1 = 1,
		Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9
	}

	/// <summary>
	/// Defines the ordering.
	/// </summary>
    internal enum Ordering
	{
		/// <summary>
		/// No member is zero, so default(Ordering) matches neither name.
		/// </summary>
		First = 0x00000001,
        Second = 0x00000002    
	}

	/// <summary>
	/// Defines the slots.
	/// </summary>
    internal enum Slot
	{
        Item0 = 0,
        Item1 = 1,
        Item2 = 2,
        Item3 = 3,
        Item4 = 4,
		Item5 = 5,
        Item6 = 6
	}

	/// <summary>
	/// Defines the behavior.
	/// </summary>
    internal enum Behavior
	{
        Primary = 1,
        Secondary = 2
	}
}
