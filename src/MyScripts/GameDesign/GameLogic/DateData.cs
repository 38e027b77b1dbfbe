/*
 * Serializable in-game date and time, starting in spring of year 1, month 1, day 1 at 8:00.
 */
using System;
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    [Serializable]
    public class DateData
    {
        public Season season;
        public int year;
        public int month;
        public int day;
        public int hour;
        public int minute;

        public DateData()
        {
            season = Season.Spring;
            year = 1;
            month = 1;
            day = 1;
            hour = 8;
            minute = 0;
        }

        /// <summary>
        /// Counts days from the start, with 30-day months and 4 months a year: year 2, month 3, day
        /// 5 gives 120 + 60 + 4 = 184.
        /// </summary>
        public int GetTotalDays => (year - 1) * 4 * 30 + (month - 1) * 30 + (day - 1);
    }
}
