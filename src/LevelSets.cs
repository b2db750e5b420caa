public partial class LevelSets
{
public LevelSets()
{
}
/// <summary>
/// Picks the helper for a block of twenty levels; for example, 45 fails the 20 and 40 checks and
/// goes to getLevels3.
/// </summary>
public static string[,] getLevel(int lev)
{
        // Zero and negative numbers also land here.
        if (lev <= 20)
        return getLevels1(lev);
      if (lev <= 40)
        return getLevels2(lev);
      if (lev <= 60)
        return getLevels3(lev);
      if (lev <= 80)
        return getLevels4(lev);
      if (lev <= 100)
        return getLevels5(lev);
      if (lev <= 120)
        return getLevels6(lev);
      if (lev <= 140)
        return getLevels7(lev);
      // Every level above 140 ends up here, with no upper limit.
      return getLevels8(lev);
    }
}
