/*
 * Provides static time helpers. It estimates progress by extrapolating the elapsed time of a
 * partly finished job to its end, and compares two DateTime values by hour and minute, with or
 * without the date and an allowed lag. It also formats a TimeSpan in the largest fitting unit, and
 * lays out dates as fixed day.month.year text after converting them to local time. The estimate
 * formats its total duration through DurationOfTimeSpann_toStr, which
 * DurationTimeResultToMinMilliseconds also wraps.
 */
namespace VALSALOR.Tools {
    
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    
    
    [Microsoft.VisualBasic.CompilerServices.OptionText()]
    public class JF_Time_cls {
        
        /// <summary>
        /// The values are powers of two, but DateTimeF compares them by equality, so a combined
        /// value matches no layout and gets the default ToString output.
        /// </summary>
        public enum DateTimeF_enum {
            
            ToLocalTime = 1,

            dd_MM_yy = 2,

            dd_MM_yyyy = 4,

            dd_MM_yy_hh_mm = 8,

            dd_MM_yy_hh_mm_ss = 16,

            dd_MM_yyyy_hh_mm = 32,

            dd_MM_yyyy_hh_mm_ss = 64,

            hh_mm_ss = 128,

            hh_mm = 256,
        }
        
        public JF_Time_cls() {
        }
        
        /// <summary>
        /// Estimates the total duration as the elapsed time multiplied by EntireN_p/CurrentN_p, and
        /// the end as StartTime_p plus that total. Example: 200 items with 50 done and 10 minutes
        /// between start and compare time give a ratio of 4, a 40-minute total, an end 40 minutes
        /// after start, PercentDone_r 0.25 and "  40.0(min)". The current count is left-padded to
        /// the width of the total, so 50 of 200 shows as " 50".
        /// </summary>
        public static string TimeCalcEstimation_AsString(long EntireN_p, long CurrentN_p, System.DateTime StartTime_p, System.DateTime CompareTime_p, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(-1d)] ref double PercentDone_r, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(true)] ref bool DoRunOk_r) {
            string returnText_str = "";
            System.DateTime CompTime_loc = Microsoft.VisualBasic.CompilerServices.Conversions.ToDate("1.1.1900");
            DoRunOk_r = true;
            try {
                // With CurrentN_p 0 the ratio is infinite, or NaN when no time has elapsed. The
                // checked conversion to long below then throws, and the catch reports failure.
                double DurationOfAllComps_loc = (((double)(EntireN_p)) / ((double)(CurrentN_p)));
                System.TimeSpan timeTot_loc = new System.TimeSpan(checked((long)(System.Math.Round((DurationOfAllComps_loc * CompareTime_p.Subtract(StartTime_p).Ticks)))));
                CompTime_loc = (StartTime_p + timeTot_loc);
                PercentDone_r = (((double)(CurrentN_p)) / ((double)(EntireN_p)));
                returnText_str = string.Format("[{0}/of:{1}({2,6:P1})] Start Time:[{3:g}] etim.End:[~{4:g}] etim.duration:[~{5}]", CurrentN_p.ToString().PadLeft(EntireN_p.ToString().Length), 
                        EntireN_p, PercentDone_r, StartTime_p, CompTime_loc, 
                        JF_Time_cls.DurationOfTimeSpann_toStr(timeTot_loc, 6, "0.0", "(", ")"));
            }
            catch (System.Exception ext) {
                ProjectData.SetProjectError(ext);
                returnText_str = "Estimation-time not calulated";
                // On failure the caller gets PercentDone_r -1 and DoRunOk_r false along with the
                // fallback text.
                PercentDone_r = -1;
                DoRunOk_r = false;
                ProjectData.ClearProjectError();
            }
            return returnText_str;
        }
        
        /// <summary>
        /// Matches only hour and minute; the date, seconds and smaller parts are ignored.
        /// </summary>
        public static bool DateTimeCompareByHourMin(System.DateTime DateTimePoint, System.DateTime DateTimeCompare) {
            return (((DateTimePoint.Hour == DateTimeCompare.Hour) 
                        && (DateTimePoint.Minute == DateTimeCompare.Minute)));
        }
        
        /// <summary>
        /// True when DateTimeComp's time of day lies from zero up to TimeDifMax after
        /// DateTimePoint's, ignoring dates. Across midnight the difference turns negative, so 23:58
        /// compared with 00:01 gives false.
        /// </summary>
        public static bool DateTimeCompareByHourMin(System.DateTime DateTimePoint, System.DateTime DateTimeComp, System.TimeSpan TimeDifMax) {
            System.TimeSpan tDif = (DateTimeComp.TimeOfDay - DateTimePoint.TimeOfDay);
            return (((tDif.Ticks >= 0L) 
                        && (tDif.Ticks <= TimeDifMax.Ticks)));
        }
        
        /// <summary>
        /// True for the same calendar date together with the same hour and minute.
        /// </summary>
        public static bool DateTimeCompareByDateHourMin(System.DateTime DateTimePoint, System.DateTime DateTimeComp) {
            return ((System.DateTime.Compare(DateTimePoint.Date, DateTimeComp.Date) == 0) 
                        && (JF_Time_cls.DateTimeCompareByHourMin(DateTimePoint, DateTimeComp) == true));
        }
        
        /// <summary>
        /// Works like the time-of-day overload but on full values, so 23:58 compared with 00:01 on
        /// the next day differs by 3 minutes and passes a 5-minute limit.
        /// </summary>
        public static bool DateTimeCompareByDateHourMin(System.DateTime DateTimePoint, System.DateTime DateTimeComp, System.TimeSpan TimeDifMax) {
            System.TimeSpan tDif = (DateTimeComp - DateTimePoint);
            return (((tDif.Ticks >= 0L) 
                        && (tDif.Ticks <= TimeDifMax.Ticks)));
        }
        
        /// <summary>
        /// Formats EndDate minus StartDate with the width PadLeft_with and two decimals through
        /// DurationOfTimeSpann_toStr.
        /// </summary>
        public static string DurationTimeResultToMinMilliseconds(System.DateTime StartDate, System.DateTime EndDate, int PadLeft_with) {
            return JF_Time_cls.DurationOfTimeSpann_toStr(EndDate.Subtract(StartDate), PadLeft_with, "0.00", "(", ")");
        }
        
        /// <summary>
        /// Picks the largest unit whose total exceeds one. For example, 90 seconds gives
        /// "1.50(min)", while exactly 60 seconds is not over one minute and gives "60.00(sec)".
        /// Spans under one millisecond, negative ones included, are shown as a raw tick count.
        /// </summary>
        public static string DurationOfTimeSpann_toStr(System.TimeSpan TimeSpann_p, int PadLeft_with_p = 3, string ResultPrintFormat_p = "0.00", string UnitCharLeft = "(", string UnitCharRight = ")") {
            if ((TimeSpann_p.TotalMinutes > 1)) {
                return (Strings.Format(TimeSpann_p.TotalMinutes, ResultPrintFormat_p).PadLeft(PadLeft_with_p) + (UnitCharLeft + ("min" + UnitCharRight)));
            }
            if ((TimeSpann_p.TotalSeconds > 1)) {
                return (Strings.Format(TimeSpann_p.TotalSeconds, ResultPrintFormat_p).PadLeft(PadLeft_with_p) + (UnitCharLeft + ("sec" + UnitCharRight)));
            }
            if ((TimeSpann_p.TotalMilliseconds >= 1)) {
                return (Strings.Format(TimeSpann_p.TotalMilliseconds, ResultPrintFormat_p).PadLeft(PadLeft_with_p) + (UnitCharLeft + ("msec" + UnitCharRight)));
            }
            return (TimeSpann_p.Ticks.ToString().PadLeft(PadLeft_with_p) + (UnitCharLeft + ("ticks" + UnitCharRight)));
        }
        
        /// <summary>
        /// Converts to local time first, then builds two-digit day, month, hour, minute and second
        /// fields. Hours come from the Hour property, so they run from 0 to 23.
        /// </summary>
        public static string DateTimeF(System.DateTime DateTime_p, JF_Time_cls.DateTimeF_enum DateTimeFormat_enum_p = JF_Time_cls.DateTimeF_enum.dd_MM_yy_hh_mm) {
            System.DateTime dt_loc = DateTime_p.ToLocalTime();
            string ddDay_loc = dt_loc.Day.ToString("00");
            string mmMonth_loc = dt_loc.Month.ToString("00");
            // Takes the last two digits of the four-digit year for the yy layouts.
            string yy_yearLastTwo_loc = dt_loc.Year.ToString("0000").Substring(2);
            string yyyy_year_loc = dt_loc.Year.ToString("0000");
            string h_hourLatetwo_loc = dt_loc.Hour.ToString("00");
            string m_minuteLatetwo_loc = dt_loc.Minute.ToString("00");
            string s_secondLatetwo_loc = dt_loc.Second.ToString("00");
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.dd_MM_yy)) {
                return (ddDay_loc + ("." + (mmMonth_loc + ("." + yy_yearLastTwo_loc))));
            }
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.dd_MM_yyyy)) {
                return (ddDay_loc + ("." + (mmMonth_loc + ("." + yyyy_year_loc))));
            }
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.dd_MM_yy_hh_mm)) {
                return (ddDay_loc + ("." + (mmMonth_loc + ("." + (yy_yearLastTwo_loc + (" " + (h_hourLatetwo_loc + (":" + m_minuteLatetwo_loc))))))));
            }
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.dd_MM_yy_hh_mm_ss)) {
                return (ddDay_loc + ("." + (mmMonth_loc + ("." + (yy_yearLastTwo_loc + (" " + (h_hourLatetwo_loc + (":" + (m_minuteLatetwo_loc + (":" + s_secondLatetwo_loc))))))))));
            }
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.dd_MM_yyyy_hh_mm)) {
                return (ddDay_loc + ("." + (mmMonth_loc + ("." + (yyyy_year_loc + (" " + (h_hourLatetwo_loc + (":" + m_minuteLatetwo_loc))))))));
            }
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.dd_MM_yyyy_hh_mm_ss)) {
                return (ddDay_loc + ("." + (mmMonth_loc + ("." + (yyyy_year_loc + (" " + (h_hourLatetwo_loc + (":" + (m_minuteLatetwo_loc + (":" + s_secondLatetwo_loc))))))))));
            }
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.hh_mm_ss)) {
                return (h_hourLatetwo_loc + (":" + (m_minuteLatetwo_loc + (":" + s_secondLatetwo_loc))));
            }
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.hh_mm)) {
                return (h_hourLatetwo_loc + (":" + m_minuteLatetwo_loc));
            }
            // ToLocalTime and any unmatched value use the culture's default DateTime text.
            if ((DateTimeFormat_enum_p == JF_Time_cls.DateTimeF_enum.ToLocalTime)) {
                return DateTime_p.ToLocalTime().ToString();
            }
            return DateTime_p.ToLocalTime().ToString();
        }
    }
}
