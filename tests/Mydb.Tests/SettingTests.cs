/*
 * Checks CData.ShowDateJieQi's line against today's date under the zh-CN culture, comparing the
 * date, weekday and lunar month by prefix. The solar term at the end is checked only against the
 * list of the 24 term names. It also checks SettingManager's four values against the setting file.
 */
using System;
using System.Globalization;
using System.Threading;
using Mydb;
using Xunit;

namespace Mydb.Tests
{
    public class SettingTests
    {
        [Fact]
        public void ShowDateJieQi_gives_todays_date_lunar_date_and_term()
        {
            // The expected day and month names are read from the current culture, so it is set to
            // zh-CN first.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
            DateTime today = DateTime.Today;
            ChineseLunisolarCalendar cal = new ChineseLunisolarCalendar();
            string[] terms = { "小寒", "大寒", "立春", "雨水", "惊蛰", "春分", "清明", "谷雨", "立夏", "小满", "芒种", "夏至",
                               "小暑", "大暑", "立秋", "处暑", "白露", "秋分", "寒露", "霜降", "立冬", "小雪", "大雪", "冬至" };

            // A leap month and the months after it are named as the month before them.
            int leapMonth = cal.GetLeapMonth(cal.GetYear(today));
            // If the leap month is 7 (a leap 6th month), GetMonth gives 7 for it and 8 for the
            // next month; subtracting 1 names them 6 and 7.
            int month = cal.GetMonth(today) - (leapMonth > 0 && cal.GetMonth(today) >= leapMonth ? 1 : 0);

            string text = CData.ShowDateJieQi();

            Assert.StartsWith(today.ToString("今天是yyyy年MM月dd日 ") + CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(today.DayOfWeek)
                + " 农历" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month), text);
            // Each term name is two characters, so the last two characters must be one of them;
            // the test does not check which term is current.
            Assert.Contains(text.Substring(text.Length - 2), terms);
            Assert.Contains(" 当前所处节气：", text);
        }

        [Fact]
        public void SettingManager_reads_the_shipped_setting_ini()
        {
            SettingManager setting = new SettingManager();

            Assert.Equal("127.0.0.1", setting.ServerIP);
            Assert.Equal("mydb", setting.ServerName);
            Assert.Equal("mydb", setting.UserName);
            Assert.Equal("mydb", setting.UserPass);
        }
    }
}
