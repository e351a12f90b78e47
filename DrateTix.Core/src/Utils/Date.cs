namespace DrateTix.Core.Utils
{
    #region Using

    using System.Globalization;
    using System;
    using DrateTix.Core.Helpers;
    using DrateTix.Core.Translations;
    #endregion

    public static class Date
    {
        /// <summary>
        /// Converts a date into a datetime string based on the given language code.
        /// </summary>
        /// <param name="pDateTime">The date to convert</param>
        /// <param name="languageCode">The language code</param>
        /// <returns>The converted date</returns>
        public static string ToDateTimeString(this DateTime pDateTime, string languageCode)
        {
            // The format pattern is read from the resources for the given culture and inserted as
            // a format specifier; an invalid language code makes CultureInfo throw.
            return string.Format("{0:" + Texts.ResourceManager.GetString("DateTimeString", new CultureInfo(languageCode)) + "}", pDateTime);
        }

        /// <summary>
        /// Converts a date to a more human readable format.
        /// </summary>
        /// <param name="date">The date to convert</param>
        /// <param name="isDateTimeFormat">True if date time shown is wanted</param>
        /// <returns>The converted date</returns>
        public static string ToHumanDate(this DateTime? date, bool isDateTimeFormat)
        {
            // A null date gives an empty string; otherwise the user's language from Settings is
            // used.
            return date == null ? "" : date.Value.ToHumanDate(isDateTimeFormat);
        }

        /// <summary>
        /// Converts a date to a more human readable format.
        /// </summary>
        /// <param name="date">The date to convert</param>
        ///  <param name="isDateTimeFormat">True if date time shown is wanted</param>
        /// <returns>The converted date</returns>
        public static string ToHumanDate(this DateTime date, bool isDateTimeFormat, string languageCode = null)
        {
            // Blank or null falls back to the language stored in Settings.
            if (string.IsNullOrWhiteSpace(languageCode))
            {
                languageCode = Settings.LanguageCode;
            }

            // This absolute date is kept when no relative wording applies, for example older than
            // a day or in the future.
            string res = isDateTimeFormat ?
            date.ToDateTimeString(languageCode) :
            date.ToShortDateString();
            var culture = new CultureInfo(languageCode);

            // Measured against local time, so the date is assumed to be local; a future date gives
            // a negative difference.
            double dif = (DateTime.Now - date).TotalHours;

            if (isDateTimeFormat)
            {
                // Whole hours are truncated, so 5.9 hours reads as 5 hours.
                if (dif >= 1 && dif < 24)
                {
                    res = Texts.ResourceManager.GetString("For", culture) + " " + Math.Truncate(dif) +
                          " " + Texts.ResourceManager.GetString("HourOrHours", culture) +
                          " " + Texts.ResourceManager.GetString("Ago", culture);
                }

                // This test also catches future dates, whose negative minute difference ends in
                // JustNow.
                if (dif < 1)
                {
                    double difmin = (DateTime.Now - date).TotalMinutes;

                    // More than one minute up to an hour shows minutes, truncated; at or under one
                    // minute it shows JustNow.
                    if (difmin > 1 && difmin <= 60)
                    {
                        res = Texts.ResourceManager.GetString("For", culture) + " " + Math.Truncate(difmin) +
                            " " + Texts.ResourceManager.GetString("MinuteOrMinutes", culture) +
                            " " + Texts.ResourceManager.GetString("Ago", culture);
                    }
                    else
                    {
                        res = Texts.ResourceManager.GetString("JustNow", culture);
                    }
                }
            }
            else
            {
                // Only compares the day of month within the last 24 hours, so 23:00 yesterday
                // viewed at 08:00 today shows Yesterday; future dates keep the short date.
                if (dif >= 0 && dif < 24)
                {
                    if (date.Day == DateTime.Now.Day)
                    {
                        res = Texts.ResourceManager.GetString("Today", culture);
                    }
                    else
                    {
                        res = Texts.ResourceManager.GetString("Yesterday", culture);
                    }
                }
            }

            return res;
        }
    }
}
