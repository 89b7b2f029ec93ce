/// <summary>
/// One static float shared process-wide; the tests reset it to zero.
/// </summary>
public class buttonLogic
{
    public static float mainMoney;
}
