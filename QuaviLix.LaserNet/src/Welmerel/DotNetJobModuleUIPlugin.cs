/*
 * Declares three plain int-backed enums for validation result, validation type and automatic
 * validation kind.
 */
namespace Welmerel
{
	namespace Lasernet
	{
		public enum ValidationResult : int
		{
			Tentative = 0,
			Unsuccessful = 1,
		}

		public enum ValidationType : int
		{
			None = 0,
			Manual = 1,
			Automatic = 2,
		}

		public enum ValidationAutomatic : int
		{
			RegEx = 0,
			Script = 1,
		}
	}
}
