using System;
using System.Globalization;

namespace Mydb
{
public static class CData
    {
       /// <summary>
        /// 显示当前日期 节气
        /// </summary>
        /// <returns></returns>
        public static String ShowDateJieQi()
        {
            // Both parts of the text use the date at call time. The term search below uses
            // DateTime.Now and the header uses DateTime.Today, so the two can differ only across
            // midnight.
            String str = "";
            ChineseLunisolarCalendar cal = new ChineseLunisolarCalendar();
            // The calendar counts a leap month as a month of its own (1 to 13), so from the leap
            // month on the number is taken back by one: the leap month gets the name of the month
            // it repeats.
            int month = cal.GetMonth(System.DateTime.Today);
            int leapMonth = cal.GetLeapMonth(cal.GetYear(System.DateTime.Today));
            if (leapMonth > 0 && month >= leapMonth)
                month--;
            // The lunar month number is passed to the current culture's month name list, so this
            // part of the text depends on the culture the program runs under.
            str = "今天是" + System.DateTime.Today.ToString("yyyy年MM月dd日 ") + CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(System.DateTime.Now.DayOfWeek) + " 农历" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month) + GetDayDaXie(cal.GetDayOfMonth(System.DateTime.Today));
            string result = "";
            // Searches back from today, up to 29 days, for the nearest day on which a solar term
            // falls. If no day in that range matches, result stays empty and the text ends with no
            // term name.
            for (int i = 0; i > -30; i--)
            {
                // i is zero or negative, so the first day checked is today, then each earlier day
                // in turn.
                result = ChineseTwentyFourDay(DateTime.Now.AddDays(i));
                if (result != "")
                    break;
            }
            // The term found is the most recent one on or before today, not necessarily one that
            // falls today.
            return str + " 当前所处节气：" + result;
        }
        /// <summary>
        /// 农历获取函数
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        static string GetDayDaXie(int num)
        {
            string[] strs = new string[] { "初一", "初二", "初三", "初四", "初五", "初六", "初七", "初八", "初九", "初十", "十一", "十二", "十三", "十四", "十五", "十六", "十七", "十八", "十九", "二十", "廿一", "廿二", "廿三", "廿四", "廿五", "廿六", "廿七", "廿八", "廿九", "三十" };
            // num comes from the lunar day of month, 1 to 30, so num - 1 gives the index 0 to 29
            // into the 30 names.
            return strs[num - 1];
        }
        /// <summary>
        /// 节气的获取函数
        /// </summary>
        /// <param name="date1"></param>
        /// <returns></returns>
        private static string ChineseTwentyFourDay(DateTime date1)
        {
            // 20世纪的二十四节气数据.
            string[] strTerm ={"小寒","大寒","立春","雨水","惊蛰","春分",
                              "清明","谷雨","立夏","小满","芒种","夏至",
                              "小暑","大暑","立秋","处暑","白露","秋分",
                              "寒露","霜降","立冬","小雪","大雪","冬至" };
            // Each entry pairs with the name at the same index in strTerm. Both arrays must keep
            // 24 entries in the same order.
            int[] termInfo ={0,21208,42467,63836,85337,107014,
                            128867,150921,173149,195551,218072,240693,
                          263343,285989,308563,331033,353350,375494,
                        397447,419210,440795,462224,483532,504758};
            // Every term time is measured in minutes from this fixed start.
            DateTime baseDateAndTime = new DateTime(1900, 1, 6, 2, 5, 0);
            string result = "";
            int y = date1.Year;
            // i runs from 1, so i - 1 indexes both arrays. The first term whose day matches wins.
            for (int i = 1; i <= 24; i++)
            {
                //数据是通过天文观测取得。传统上 2 时 5 分 0 秒开始准确
                double num = 525948.76 * (y - 1900) + termInfo[i - 1];
                DateTime newDate = baseDateAndTime.AddMinutes(num);
                // Only the day of year is compared. The year is already fixed by y, because the
                // term times are computed for date1's year.
                if (newDate.DayOfYear == date1.DayOfYear)
                {
                    result = strTerm[i - 1];
                    break;
                }
            }
            return result;
        }
}
}
