/*
 * Converts protobuf curse rows into configs, keeping their order, with the rate as a fraction and
 * the level gap in seconds.
 */
using System.Collections.Generic;
using pb;

public class IslandCurseConfig
{
    public float rate;
    public int levelGapSecond;

    public static List<IslandCurseConfig> ParseConfig(List<curseRateAndLevel> levels)
    {
        var list = new List<IslandCurseConfig>();
        foreach (curseRateAndLevel level in levels)
        {
            list.Add(new IslandCurseConfig
            {
                rate = level.curseRate / 100f,
                levelGapSecond = (int)level.day * NewDays.SecondPerDay,
            });
        }
        return list;
    }
}
