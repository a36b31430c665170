/*
 * String helpers that wrap text in rich-text tags and format numbers, currency and time spans.
 */
using System;
using UnityEngine;

public class TextUtils
{
    public const string NUMBER_FORMAT_COMMA_DECIMAL = "{0:n0}";
    public const string NUMBER_FORMAT_COMMA = "{0:n}";

    public static string TextWithFontSize(string text, int size)
    {
        return string.Format("<size={0}>{1}</size>", size, text);
    }
    public static string TextWithColor(string text, Color color)
    {
        // Color32 maps each 0–1 channel to 0–255, so opaque red becomes "FF0000FF" (RRGGBBAA).
        Color32 c = color;
        var hex = c.r.ToString("X2")
               + c.g.ToString("X2")
               + c.b.ToString("X2")
               + c.a.ToString("X2");
        return string.Format("<color=#{0}>{1}</color>", hex, text);
    }
    public static string TextWithBoldType(string text)
    {
        return string.Format("<B>{0}</B>", text);
    }

    public static string FormatValueWithCommas(float value, bool onlyDecimal = true)
    {
        if (onlyDecimal)
        {
            // n0 groups thousands and drops decimals, so 1234.6 gives "1,235"; with onlyDecimal
            // false, "n" keeps two decimals, giving "1,234.60". Separators follow the current
            // culture.
            return string.Format(NUMBER_FORMAT_COMMA_DECIMAL, value);
        }
        else
        {
            return string.Format(NUMBER_FORMAT_COMMA, value);
        }
    }

    public static string TimeSpanToMmss(TimeSpan timeSpan)
    {
        // Uses the Minutes component, so hours drop: 1 h 5 min 3 s gives "05:03".
        return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
    }

    public static string TimeSpanToHhMmSs(TimeSpan timeSpan)
    {
        // Days drop in the same way, since Hours is 0–23.
        return string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    public static string FormatUSCurrency(float value)
    {
        return string.Format("${0:n}", value);
    }

    public static string TruncateDecimal(float value, int precision = 1)
    {
        return string.Format("{0:#0.0}", value);
    }
}
