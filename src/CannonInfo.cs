using System;

[Serializable]
public class CannonInfo
{
    public int Star1;
    public int Star3;
    public int Star2;
    public int Background = 1;
    public int MaxMovements = 30;
    public bool AutoCalculateStars = true;

    /// <summary>
    /// Derived from Star3 alone: Star3 20 gives MaxMovements 40, Star2 12 and Star1 0.
    /// </summary>
    internal void CalculateStars()
    {
        //Move everything
        MaxMovements = Star3 * 2;

        //Setup Star 2 Objective with 30%
        Star2 = (int)(MaxMovements * 0.3f);

        //Setup Star 1 Objective
        Star1 = 0;
    }
}
