/*
 * Helpers that keep DateTime values as UTC clock readings tagged Unspecified. This lets values
 * compare and store the same way whatever Kind they arrived with. SafeAdd adds a span but leaves a
 * value unchanged when it already sits at the bound the span moves toward.
 */
namespace Devart.ReviewAssistant.Common
{
  using System;
  using System.Diagnostics.CodeAnalysis;

  public static class DateTimeHelper
  {
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0100:AdvancedNamingRules", Justification = "This item has good, reasonable name.")]
    public static DateTime Now
    {
      get
      {
        return DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Unspecified);
      }
    }

    public static DateTime ToUnspecifiedTime(this DateTime time)
    {
      if (time.Kind == DateTimeKind.Local)
      {
        // Only Local values are shifted; Utc and Unspecified values keep their ticks.
        time = time.ToUniversalTime();
      }

      return DateTime.SpecifyKind(time, DateTimeKind.Unspecified);
    }

    public static DateTime Normalize(DateTime dateTime)
    {
      return DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
    }

    public static DateTime Normalize(DateTime dateTime, bool roundToSeconds)
    {
      dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);

      if (roundToSeconds)
      {
        // One second is 10,000,000 ticks, and adding half of that rounds to the nearest second.
        // For example, 12:00:00.5 becomes 12:00:01 and 12:00:00.4 becomes 12:00:00.
        dateTime = new DateTime(((dateTime.Ticks + 5000000) / 10000000) * 10000000);
      }

      return dateTime;
    }

    public static DateTime SafeAdd(DateTime dateTime, TimeSpan timeSpan)
    {
      if (timeSpan.Ticks > 0 && dateTime == DateTime.MaxValue)
      {
        return dateTime;
      }

      if (timeSpan.Ticks < 0 && dateTime == DateTime.MinValue)
      {
        return dateTime;
      }

      return dateTime + timeSpan;
    }
  }
}
