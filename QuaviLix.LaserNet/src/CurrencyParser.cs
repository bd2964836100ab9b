/*
 * Declares two int-backed enums whose sixteen negative and four positive member names each spell
 * out an order of sign or parentheses, monetary part, currency part and spaces.
 */
using System;

namespace QuaviLix
{
	namespace LaserNet
	{
		#region Enum NegativeCurrencyFormat
		/// <summary>
		/// Values run from 0 to 15 with no gaps, so every int in that range maps to a named member.
		/// </summary>
		public enum NegativeCurrencyFormat : int
		{
			parenthesisMonetaryCurrency = 0,
			signMonetaryCurrency = 1,
			monetarySignCurrency = 2,
			monetaryCurrencySign = 3,
			parenthesisCurrencyMonetary = 4,
			signCurrencyMonetary = 5,
			currencySignMonetary = 6,
			currencyMonetarySign = 7,
			signCurrencySpaceMonetary = 8,
			signMonetarySpaceCurrency = 9,
			currencySpaceMonetarySign = 10,
			monetarySpaceCurrencySign = 11,
			monetarySpaceSignCurrency = 12,
			currencySignSpaceMonetary = 13,
			parenthesisMonetarySpaceCurrency = 14,
			parenthesisCurrencySpaceMonetary = 15,
		}
		#endregion

		#region Enum PositiveCurrencyFormat
		public enum PositiveCurrencyFormat : int
		{
			monetaryCurrency = 0,
			monetarySpaceCurrency = 1,
			currencyMonetary = 2,
			currencySpaceMonetary = 3,
		}
		#endregion
	}
}
