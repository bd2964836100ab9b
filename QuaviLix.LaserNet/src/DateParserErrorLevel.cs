/*
 * Two int-backed date parse outcomes: zero means success and one means invalid.
 */
using System;

namespace QuaviLix
{
	namespace LaserNet
	{
		#region Enum DateParserErrorLevel
		public enum DateParserErrorLevel : int
		{
			elSuccess = 0,
			elInvalid = 1,
		}
		#endregion
	}
}
