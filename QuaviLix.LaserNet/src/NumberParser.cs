/*
 * Declares four int-backed enums for number parsing: error outcomes, digit grouping, negative sign
 * placement and rounding mode, each starting at zero.
 */
using System;

namespace QuaviLix
{
	namespace LaserNet
	{
		#region Enum NumberParserErrorLevel
		public enum NumberParserErrorLevel : int
		{
			elSuccess = 0,
			elTextIsTooLong = 1,
			elIncorrectFormat = 2,
		}
		#endregion

		#region Enum DigitGroupingFormat
		public enum DigitGroupingFormat : int
		{
			noneGrouping = 0,
			thousandGrouping = 1,
			pairThousandGrouping = 2,
		}
		#endregion

		#region Enum NegativeNumberFormat
		public enum NegativeNumberFormat : int
		{
			/// <summary>
			/// Zero is the enum default, so an unassigned NegativeNumberFormat holds
			/// negativeParenthesis.
			/// </summary>
			negativeParenthesis = 0,
			negativeBefore = 1,
			negativeBeforeSpace = 2,
			negativeAfter = 3,
			negativeAfterSpace = 4,
		}
		#endregion

		#region Enum RoundingFormat
		public enum RoundingFormat : int
		{
			roundingTruncate = 0,
			roundingRound = 1,
			roundingCeil = 2,
		}
		#endregion
	}
}
