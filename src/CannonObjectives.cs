using System;

/// <summary>
/// Used to easy store objectives when we are going to load a level save
/// </summary>
[Serializable]
public class CannonObjectives
{
    /// <summary>
    /// Completed levels move this count into NuggetDiamond.
    /// </summary>
    public int Nugget;
    public int NuggetDiamond;
    public int Diamond;
    public int Coin;
    public int PotOfGold;
    public bool ClearAllBalls = true;
}
