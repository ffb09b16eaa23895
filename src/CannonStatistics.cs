/*
 * Accumulates per-level play counters and scores; Clear restores movements, multiplier, nuggets
 * and diamonds to their starting values.
 */
using System;

[Serializable]
public class CannonStatistics
{
    public int Movements = 0;
    public float LevelTime;
    public int Nugget;
    public int NuggetDiamond;
    public int Diamond;
    public float NuggetScore = 0;
    public float DiamondScore = 0;
    public float Pops = 0;
    public int PotOfGold;
    public int Coin;
    public float BonusMultiplier = 1f;
    public int Combo;

    /// <summary>
    /// Leaves time, scores, pops, coins, pots and combo untouched.
    /// </summary>
    public void Clear()
    {
        Movements = 0;
        BonusMultiplier = 1;

        Nugget = 0;
        Diamond = 0;
    }
}
