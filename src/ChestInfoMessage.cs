/// <summary>
/// Holds chest data whose times are in milliseconds; the seconds properties convert them with
/// integer division.
/// </summary>
public class ChestInfoMessage
{
    public int id;
    public string name;
    public int openTime;
    public int adReductionTime;
    public int costReduction;

    public object[] cards;

    public int OpenTimeInSeconds
    {
        get
        {
            // Integer division drops the remainder: 2500 ms gives 2 seconds.
            return openTime / 1000;
        }
    }

    public int AdReductionTimeInSeconds
    {
        get
        {
            return adReductionTime / 1000;
        }
    }
}
