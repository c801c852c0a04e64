/*
 * Turns dates and elapsed times into display text. GetTimeText shows a stored UTC value in local
 * time. GetPassedTimeText walks a unit table ordered from largest to smallest and picks the first
 * unit whose threshold the span reaches.
 */
namespace Devart.ReviewAssistant.Common
{
  using System;
  using System.Globalization;
  using System.Text;

  public static class DateTimeFormatter
  {
    private static readonly System.Tuple<string, double>[] TimeUnitsInSeconds =
      new[] { System.Tuple.Create("year", 365.25 * 24 * 60 * 60), System.Tuple.Create("month", 365.25 * 24 * 60 * 60 / 12), System.Tuple.Create("day", 24.0 * 60 * 60), System.Tuple.Create("hour", 60.0 * 60), System.Tuple.Create("minute", 60.0), System.Tuple.Create("second", 1.0) };

    public static string GetTimeText(DateTime date)
    {
      // The input is treated as UTC whatever its Kind, then converted to local time.
      DateTime specifiedDate = DateTime.SpecifyKind(date, DateTimeKind.Utc);
      date = specifiedDate.ToLocalTime();

      return string.Format(CultureInfo.CurrentCulture, "{0} {1}", date.ToShortDateString(), date.ToShortTimeString());
    }

    public static string GetPassedTimeText(TimeSpan timeSpan)
    {
      double timeDiff = timeSpan.TotalSeconds;
      if (timeDiff >= 60)
      {
        for (int i = 0; i < TimeUnitsInSeconds.Length; ++i)
        {
          double threshold = TimeUnitsInSeconds[i].Item2;
          if (i + 1 < TimeUnitsInSeconds.Length)
          {
            // The threshold sits half a smaller unit below the full unit, so spans that round up
            // still use the larger unit. For example, an hour's threshold is 3600 − 30 = 3570
            // seconds, and 3570 seconds rounds to "1 hour ago".
            threshold -= TimeUnitsInSeconds[i + 1].Item2 * 0.5;
          }

          if (timeDiff >= threshold)
          {
            // Halves round up, so 90 seconds becomes round(1.5) = 2, giving "2 minutes ago".
            int count = (int)Math.Round(timeDiff / TimeUnitsInSeconds[i].Item2, MidpointRounding.AwayFromZero);
            string unitName = TimeUnitsInSeconds[i].Item1;
            StringBuilder sb = new StringBuilder(16);
            sb.Append(count);
            sb.Append(' ');
            sb.Append(unitName);
            if (count > 1)
            {
              sb.Append('s');
            }

            sb.Append(" ago");
            return sb.ToString();
          }
        }
      }

      // Spans under 60 seconds, including negative ones, end here.
      return "just now";
    }
  }
}
