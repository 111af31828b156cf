using System;
using System.Globalization;

namespace Jalsano.Framework
{
    /// <summary>
    /// Conversions of the text that the pages' fields hold.
    /// </summary>
    public static class Common
    {
        /// <summary>The date that stands for no date.</summary>
        public static readonly DateTime DefaultDate = DateTime.MinValue;

        /// <summary>The number in the text, or 0.</summary>
        public static int ConvertToInt(string value)
        {
            int result;
            // Null, empty, non-numeric or out-of-Int32-range text gives 0, the same as "0".
            return Int32.TryParse(value, out result) ? result : 0;
        }

        /// <summary>The date of a dd/MM/yyyy text, or DefaultDate when it is empty or no such date.</summary>
        public static DateTime ConvertToDateTime(string value)
        {
            DateTime result;
            // The format is exact: "31/07/2022" parses to 31 July 2022, while "1/7/2022" or a text
            // with a time part gives DefaultDate.
            return DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DefaultDate;
        }
    }
}
