/*
 * Parses a version history entry into a release name and a list of dated service packs. The entry
 * has a major code, then a bracketed, comma-separated list of year/day codes. The constructor
 * splits the string and resolves the major code through GetSolidWorksReleaseName. It then passes
 * each minor code to GetManufactureDate, which reads MajorReleaseCode, so that property has to be
 * assigned before the minor codes are parsed. Malformed input throws ArgumentException, or
 * FormatException from int.Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Geo.NET.Geometry;

namespace PrivaLor.SolidWorks
{
    public class ModelVersionHistory
    {
        internal ModelVersionHistory(string versionHistoryEntry)
        {
            VersionHistory = versionHistoryEntry;
            // For example, "8000[2015/100,2015/250]" splits into "8000" and "2015/100,2015/250]";
            // a missing or extra '[' gives a part count other than two and throws.
            var verHistoryParts = versionHistoryEntry.Split('[');
            if (verHistoryParts.Length != 2) throw new ArgumentException("Invalid version history string format", "versionHistoryEntry");

            MajorReleaseCode = int.Parse(verHistoryParts[0]);
            ReleaseName = GetSolidWorksReleaseName(MajorReleaseCode, out var majorVersionReleaseYear);
            // Splitting on commas leaves the closing bracket on the last code, which TrimEnd
            // removes, so each code is a plain "year/day" pair.
            var minorReleaseCodes = verHistoryParts[1].Split(',').Select(v => v.TrimEnd(']')).ToList();
            MinorReleases = minorReleaseCodes.Select(code => GetManufactureDate(code)).ToList();
        }

        public string VersionHistory { get; }

        public string ReleaseName { get; }

        public int MajorReleaseCode { get; }

        public List<(DateTime ReleaseDate, int ServicePack)> MinorReleases { get; }

        /// <summary>
        /// Formats each entry as "SP3 - " followed by the date in the current culture's short date
        /// format.
        /// </summary>
        public List<string> GetMinorReleaseDetails()
        {
            return MinorReleases.Select(sp =>
                $"SP{sp.ServicePack} - {sp.ReleaseDate.ToShortDateString()}"
            ).ToList();
        }

        private (DateTime manufactureDate, int releaseSp) GetManufactureDate(string minorReleaseCode)
        {
            var codeParts = minorReleaseCode.Split('/');
            if (codeParts.Length != 2) throw new ArgumentException("Invalid minor release code string format", "minorReleaseCode");
            var year = int.Parse(codeParts[0]);
            var dayOfYear = int.Parse(codeParts[1]);
            // The day number is added to January 1, so day 0 is January 1; for example, "2015/100"
            // gives April 11, 2015.
            var date = new DateTime(year, 1, 1).AddDays(dayOfYear);
            var majorReleaseName = GetSolidWorksReleaseName(MajorReleaseCode, out var majorReleaseYear);
            var sp = 0;
            // A date after the major release year maps to a later service pack chosen by quarter,
            // while a date in or before that year is SP0, or SP1 from November on.
            if (date.Year > majorReleaseYear)
            {
                // For example, major code 8000 has release year 2014, so April 11, 2015 takes this
                // outer branch, fails the month-below-4 test, and becomes SP3.
                if (date.Month < 4)
                {
                    sp = 2;
                }
                else if (date.Month < 7)
                {
                    sp = 3;
                }
                else if (date.Month < 10)
                {
                    sp = 4;
                }
                else
                {
                    sp = 5;
                }
            }
            else
            {
                if (date.Month < 11)
                {
                    sp = 0;
                }
                else
                {
                    sp = 1;
                }
            }
            return (date, sp);
        }

        public static string GetSolidWorksReleaseName(int majorReleaseCode, out int majorVersionReleaseYear)
        {
            // Zero is handled apart from the table and reports year 0.
            if (majorReleaseCode == 0)
            {
                majorVersionReleaseYear = 0;
                return "No Release";
            }

            // Each tuple holds a major code threshold, the release label and the release year
            // returned through the out parameter, with entries written in ascending code order.
            var specificReleases = new List<Tuple<int, string, int>>()
            {
                new Tuple<int, string, int>(44, "95", 1995),
                new Tuple<int, string, int>(243, "96", 1996),
                new Tuple<int, string, int>(483, "97", 1996),
                new Tuple<int, string, int>(629, "97Plus", 1997),
                new Tuple<int, string, int>(822, "98", 1997),
                new Tuple<int, string, int>(1008, "98Plus", 1998),
                new Tuple<int, string, int>(1137, "99", 1998),
                new Tuple<int, string, int>(1500, "2000", 1999),
                new Tuple<int, string, int>(1750, "2001", 2000),
                new Tuple<int, string, int>(1950, "2001Plus", 2001),
                new Tuple<int, string, int>(2200, "2003", 2002),
                new Tuple<int, string, int>(2500, "2004", 2003),
                new Tuple<int, string, int>(2800, "2005", 2004),
                new Tuple<int, string, int>(3100, "2006", 2005),
                new Tuple<int, string, int>(3400, "2007", 2006),
                new Tuple<int, string, int>(3800, "2008", 2007),
                new Tuple<int, string, int>(4100, "2009", 2008),
                new Tuple<int, string, int>(4400, "2010", 2009),
                new Tuple<int, string, int>(4700, "2011", 2010),
                new Tuple<int, string, int>(5000, "2012", 2011)
            };

            specificReleases.OrderBy(v => v.Item1);
            var maxMajorRelease = specificReleases.Max(v => v.Item1);

            if (majorReleaseCode <= maxMajorRelease)
            {
                // The list is written in ascending code order, so the last entry at or below the
                // input is the nearest release; for example, 1200 falls between 1137 and 1500 and
                // yields "SolidWorks 99", year 1998.
                var specificRelease =
                    specificReleases.LastOrDefault(v => v.Item1 <= majorReleaseCode);
                if (specificRelease != null)
                {
                    majorVersionReleaseYear = specificRelease.Item3;
                    return "SolidWorks " + specificRelease.Item2;
                }
            }

            // Codes above the last table entry derive the name arithmetically; for example, 6000
            // gives floor(6)+7 = 13, so "SolidWorks 2013" with release year 2012.
            string year = $"20{Math.Floor((double)majorReleaseCode / 1000) + 7}";
            majorVersionReleaseYear = int.Parse(year) - 1;

            return "SolidWorks " + year;
        }
    }
}
