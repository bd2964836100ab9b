namespace DM.Upload.Module.Repositories.Model
{
    using System.Globalization;

    using DM.API.Model;
    using DM.Upload.Module.Logic;

    /// <summary>
    /// The module's own part of the server's key definitions.
    /// </summary>
    public static class KeyDefinitionExtensions
    {
        /// <summary>
        /// Turns a job info's text into the value the key holds: numbers with '.' as decimal
        /// separator, dates read with the job's date format and sent as yyyy-MM-dd, booleans as
        /// true or false. An empty text has no value.
        /// </summary>
        public static object GetTypedValue(this KeyDefinition keyDefinition, string value, string dateFormat)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            switch (keyDefinition.ValueType)
            {
                case KeyValueType.NUMBER:
                    decimal number;
                    if (!decimal.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                        throw Invalid(keyDefinition, value, "a number");
                    return number;
                case KeyValueType.DATE:
                    System.DateTime date;
                    if (!System.DateTime.TryParseExact(value.Trim(), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                        throw Invalid(keyDefinition, value, "a date in the format " + dateFormat);
                    return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case KeyValueType.BOOLEAN:
                    bool flag;
                    if (!bool.TryParse(value.Trim(), out flag))
                        throw Invalid(keyDefinition, value, "true or false");
                    return flag;
                default:
                    return value;
            }
        }

        private static LogicException Invalid(KeyDefinition keyDefinition, string value, string expected)
        {
            return new LogicException($"Could not upload document - value '{value}' of key '{keyDefinition.Name}' is not {expected}");
        }
    }
}
