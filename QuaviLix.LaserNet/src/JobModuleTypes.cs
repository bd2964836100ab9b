/*
 * Declares int-backed enums for job information value types and job module kinds, two of them bit
 * flags.
 */
using System;

namespace QuaviLix
{
	namespace LaserNet
	{
		#region Enum JobInfoType
		public enum JobInfoType : int
		{
			jitString = 0,
			jitInteger = 1,
			jitDateTime = 2,
		}
		#endregion

		#region Enum JobModuleConfigurationType
		[Flags]
		public enum JobModuleConfigurationType : int
		{
			/// <summary>
			/// As -1, Unset has every bit set, so it is not a distinct flag.
			/// </summary>
			Unset = -1,
			None = 0,
			Engine = 1,
			Input = 2,
			Output = 4,
			Modifier = 8,
		}
		#endregion

		#region Enum JobModuleType
		[Flags]
		public enum JobModuleType : int
		{
			Any = 0,
			Engine = 1,
			InputPort = 2,
			OutputPort = 4,
			Modifier = 8,
			/// <summary>
			/// IOPort is 6, the bitwise OR of InputPort (2) and OutputPort (4).
			/// </summary>
			IOPort = 6,
			Other = 16,
			OutputMapping = 32,
			Process = 64,
		}
		#endregion
	}
}
