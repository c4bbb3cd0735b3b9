/*
 * Static helpers that format durations for display and compare doubles within a tolerance.
 */
using System;

public class FJUtils {
    public static string FormatTime(float time) {
        TimeSpan interval = TimeSpan.FromSeconds(time);

        // Keeps hundredths only: 83.456 s has a 456 ms component, giving 45 and the output
        // "01:23.45".
        int millis = (int)(interval.Milliseconds / 10f);

        return string.Format("{0:D2}:{1:D2}.{2:D2}",
            (int)interval.TotalMinutes,
            interval.Seconds,
            millis);
    }

    public static string FormatPlaytime(int time) {
        double val;
        string label;

        TimeSpan interval = TimeSpan.FromSeconds(time);

        // Bounds are inclusive, so 60 s prints "60.00 secs" while 90 s moves up to "1.50 mins".
        if (interval.TotalMinutes <= 1) {
            val = interval.TotalSeconds;
            label = "secs";
        } else if (interval.TotalHours <= 1) {
            val = interval.TotalMinutes;
            label = "mins";
        } else if (interval.TotalDays <= 1) {
            val = interval.TotalHours;
            label = "hrs";
        } else {
            val = interval.TotalDays;
            label = "days";
        }

        return String.Format("{0:0.00} {1}", val, label);
    }

    public static bool CompareDoubles(double d1, double d2, double epsilon = 0.0001) {
        double difference = Math.Abs(d1 - d2);
        // A difference exactly equal to epsilon counts as unequal.
        return difference < epsilon;
    }
}
