/*
 * Two int-backed time parse outcomes: zero means success and one means invalid.
 */
using System;

namespace QuaviLix
{
	namespace LaserNet
	{
		#region Enum TimeParserErrorLevel
		public enum TimeParserErrorLevel : int
		{
			elSuccess = 0,
			elInvalid = 1,
		}
		#endregion
	}
}
