/*
 * Input checks for dialogs that show an error message box and report whether the value passed.
 * IllegalValue is the shared core: it runs a predicate and shows the message when the predicate
 * returns true. IsInt, InRange and HasValue negate its result, so for them true means valid.
 */
using System;
using System.Windows.Forms;

namespace DM.Upload.Module.UI
{
    internal static class ValidationUtil
    {
        internal static bool IsInt(string value, string valueName, out int result)
        {
            var gotValue = Int32.TryParse(value, out result);
            return !IllegalValue(i => !gotValue, value, "Please ensure the value for " + valueName + " contains only numeric digits");
        }

        internal static bool InRange(int value, string valueName, int minValue, int maxValue)
        {
            // Both bounds are inclusive, so with a range of 1 to 10 the values 1 and 10 pass and 0
            // fails.
            return !IllegalValue(i => i < minValue || i > maxValue, value, String.Format("Please supply a value for {0} within the range {1} to {2}", valueName, minValue, maxValue));
        }

        internal static bool HasValue(string value, string valueName)
        {
            return !IllegalValue(String.IsNullOrWhiteSpace, value, "Please supply a value for " + valueName);
        }

        internal static bool IllegalValue<T>(Func<T, bool> illegalValue, T value, string validationErrorMsg)
        {
            var result = illegalValue(value);
            if (result)
                MessageBox.Show(validationErrorMsg, "Validation error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return result;
        }
    }
}
