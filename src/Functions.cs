/*
 * Static helpers for capitalizing text, clock display, localized integer formatting and weighted
 * random picks. NumericFormat builds its number format on the first call from a localized
 * two-character string and keeps it in a static field for every later call. The other methods keep
 * no state.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using TaldeDex;

public class Functions
{
    /// <summary>
    /// Localization key. Its localized value holds the group separator as its first character and
    /// the decimal separator as its second.
    /// </summary>
    private const string GROUP_PERIOD = "GROUP_PERIOD";
    private static System.Globalization.NumberFormatInfo nfi = null;

    /////////////////////////////// STRING FUNCTIONS

    public static string StartWithLowercase(string str)
    {
        // An empty string throws here, because a[0] is read without a length check.
        char[] a = str.ToCharArray();
        if(a[0] >= 'A' && a[0] <= 'Z')
        {
            // Moves an ASCII capital to lowercase by code offset, so 'H' (72) becomes 104, which
            // is 'h'. Any other first character is kept as it is.
            a[0] = (char)((a[0] - 65) + 97);
        }

        return new string(a);
    }

    public static string StartWithUppercase(string str)
    {
        char[] a = str.ToCharArray();
        if (a[0] >= 'a' && a[0] <= 'z')
        {
            a[0] = (char)((a[0] - 97) + 65);
        }

        return new string(a);
    }


    /////////////////////////////// CHRONOMETER FUNCTIONS ///////////////////////////////

    public static void AddTimeToStringBuilder(ref StringBuilder stringBuilder, int hours, int minutes, int seconds)
    {
        if (stringBuilder == null) return;
        // Each field under 10 gets a leading zero, so 1, 5, 9 gives "01 : 05 : 09". Values of 100
        // or more are written in full.
        if (hours < 10)
        {
            stringBuilder.Append("0");
        }
        stringBuilder.Append(hours);
        stringBuilder.Append(" : ");
        if (minutes < 10)
        {
            stringBuilder.Append("0");
        }
        stringBuilder.Append(minutes);
        stringBuilder.Append(" : ");
        if (seconds < 10)
        {
            stringBuilder.Append("0");
        }
        stringBuilder.Append(seconds);
    }

    /////// Numeric formats

    public static string NumericFormat(int number)
    {
        // The format is built once, so a language change after the first call does not alter the
        // separators.
        if (nfi == null)
        {
            string strGroupSeparator = Services.GetInstance().GetI18NSupport().LocalizeString(GROUP_PERIOD)[0].ToString();
            string strPeriodSeparator = Services.GetInstance().GetI18NSupport().LocalizeString(GROUP_PERIOD)[1].ToString();
            nfi = System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone() as System.Globalization.NumberFormatInfo;
            nfi.NumberDecimalSeparator = strPeriodSeparator;
            nfi.NumberGroupSeparator = strGroupSeparator;
        }
        // "N0" writes no decimals and groups thousands, so 1234567 with a "." group separator
        // gives "1.234.567".
        return number.ToString("N0", nfi);
    }

    /////// Roulette

    public static KeyValuePair<T, float> RandomRoulette<T>(params KeyValuePair<T, float>[] items)
    {
        // The weights are summed so that one draw in [0, sum] can be walked through the cumulative
        // ranges.
        float sum = 0;
        for (int i = 0; i < items.Length; i++)
        {
            sum += items[i].Value;
        }

        float rnd = Random.Range(0, sum);
        for (int i = 0; i < items.Length; i++)
        {
            rnd -= items[i].Value;
            // Example: weights 1 and 3 sum to 4. A draw of 2.5 becomes 1.5 after the first item
            // and -1.5 after the second, so the second item is returned.
            if (rnd <= 0) return items[i];
        }

        // Reached when no item brought rnd to zero or below. An empty array throws here.
        return items[0];
    }
}
