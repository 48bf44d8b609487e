/*
 * Converts a DateTime's System.DayOfWeek to the project's EDayOfWeek by naming each day in turn,
 * so the result does not depend on the two enums sharing numeric values.
 */
using System;
using MILATIA.Enum;

namespace MILATIA.Utils
{
    public class DateTimeUtils
    {
        public static EDayOfWeek GetDayOfWeek(DateTime today)
        {
            switch (today.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return EDayOfWeek.Sunday;
                case DayOfWeek.Monday:
                    return EDayOfWeek.Monday;
                case DayOfWeek.Tuesday:
                    return EDayOfWeek.Tuesday;
                case DayOfWeek.Wednesday:
                    return EDayOfWeek.Wednesday;
                case DayOfWeek.Thursday:
                    return EDayOfWeek.Thursday;
                case DayOfWeek.Friday:
                    return EDayOfWeek.Friday;
                case DayOfWeek.Saturday:
                    return EDayOfWeek.Saturday;
                // DateTime.DayOfWeek yields only the seven named values, so no DateTime reaches
                // this branch.
                default:
                    throw new Exception("Unknown day of week");
            }
        }
    }
}
