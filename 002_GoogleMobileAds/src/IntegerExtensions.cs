/// <summary>
/// Ranks shown as English ordinals: 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st.
/// </summary>
public static class IntegerExtensions
{
    public static string DisplayWithSuffix(this int Num)
    {
        return DisplayWithSuffix((long)Num);
    }

    public static string DisplayWithSuffix(this uint Num)
    {
        return DisplayWithSuffix((long)Num);
    }

    private static string DisplayWithSuffix(long Num)
    {
        long Tens = System.Math.Abs(Num) % 100;
        if (Tens >= 11 && Tens <= 13)
            return Num + "th";
        switch (System.Math.Abs(Num) % 10)
        {
            case 1: return Num + "st";
            case 2: return Num + "nd";
            case 3: return Num + "rd";
        }
        return Num + "th";
    }
}
