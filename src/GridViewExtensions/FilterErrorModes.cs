using System;

namespace GridViewExtensions
{
	/// <summary>
	/// Defines behavior for handling filter errors.
	/// </summary>
	[Flags]
	public enum FilterErrorModes
	{
		/// <summary>
		/// The error will be ignored silently.
		/// </summary>
		Off = 0x00,

		/// <summary>
		/// A message is displayed with the reason of the error (if any).
		/// </summary>
		General = 0x01,

		/// <summary>
		/// Displays the exception message, if any.
		/// </summary>
		ExceptionMessage = 0x02,

		/// <summary>
		/// Shows the exception call stack, if any.
		/// </summary>
		StackTrace = 0x04,

		/// <summary>
		/// Combination of <see cref="General"/>, <see cref="ExceptionMessage"/> and <see cref="StackTrace"/>.
		/// </summary>
		All = 0x07
	}
}
