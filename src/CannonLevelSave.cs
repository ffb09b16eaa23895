/*
 * Restores a saved level into the Cannon singleton: copies objectives and level info, rebuilds the
 * grid, spawns a ball for each filled saved cell, then repositions the top wall and refreshes
 * available balls. FinishLoading must run only after the fields and Grid are populated, since it
 * reads them all.
 */
using UnityEngine;

public class CannonLevelSave
{
    public int Background = 1;
    public int MaxMovements = 30;
    public int Star1;
    public int Star3;
    public int Star2;
    public bool AutoCalculateStars = true;
    public Vector2 GridSize;
    public BallSave[,] Grid;

    public CannonObjectives Objectives;

    public void FinishLoading()
    {
        // A save without objectives falls back to a fresh instance with zero counts and
        // ClearAllBalls set.
        if (Objectives != null)
            Cannon.instance.Objectives = Objectives;
        else
            Cannon.instance.Objectives = new CannonObjectives();

        Cannon.instance.Info.Background = Background;
        Cannon.instance.Info.MaxMovements = MaxMovements;
        Cannon.instance.Info.AutoCalculateStars = AutoCalculateStars;
        Cannon.instance.Info.Star1 = Star1;
        Cannon.instance.Info.Star2 = Star2;
        Cannon.instance.Info.Star3 = Star3;

        // The old grid is cleared before StartGrid rebuilds it, which is passed only the saved
        // GridSize.y.
        Cannon.instance.LimpaGrid();
        Cannon.instance.StartGrid((int)GridSize.y);

        //Level already completed: pot of gold, coins and nuggets turn into diamonds
        if (Level.instance != null && Main.main.player.SaveData.getLevelInfo(Main.main.player.SaveData.ActiveLevel).Completed)
        {
            // Completed levels convert gold goals: Nugget 3, Coin 2, PotOfGold 1, Diamond 0 become
            // NuggetDiamond 3, Diamond 3, the rest 0; NuggetDiamond is overwritten, not added to.
            Cannon.instance.Objectives.NuggetDiamond = Cannon.instance.Objectives.Nugget;
            Cannon.instance.Objectives.Nugget = 0;
            Cannon.instance.Objectives.Diamond += Cannon.instance.Objectives.PotOfGold;
            Cannon.instance.Objectives.Diamond += Cannon.instance.Objectives.Coin;
            Cannon.instance.Objectives.Coin = 0;
            Cannon.instance.Objectives.PotOfGold = 0;
        }

        // Bounds come from the Cannon's GridSize, not the saved one, so Grid must be at least that
        // large in both dimensions.
        for (int i = 0; i <= Cannon.instance.GridSize.x - 1; i++)
        {
            for (int k = 0; k <= Cannon.instance.GridSize.y - 1; k++)
            {
                var colocar = Grid[i, k];

                if (colocar != null && colocar.BallType != BallType.Empty)
                {
                    // Spawn coordinates are the array indices plus one.
                    Ball sp = Cannon.instance.SpawnBall(i + 1, k + 1, false);
                    if (colocar.BallType == BallType.PotOfGold || colocar.BallType == BallType.Coin || colocar.BallType == BallType.Nugget)
                    {
                        if (Level.instance != null && Main.main.player.SaveData.getLevelInfo(Main.main.player.SaveData.ActiveLevel).Completed)
                        {
                            if (colocar.BallType == BallType.PotOfGold || colocar.BallType == BallType.Coin)
                            {
                                // This rewrites the saved cell itself, matching the objective
                                // conversion above.
                                colocar.BallType = BallType.Diamond;
                            }

                            if (colocar.BallType == BallType.Nugget)
                            {
                                colocar.BallType = BallType.Nugget_Diamond;
                            }
                        }
                    }

                    sp.Tipo = colocar.BallType;
                    sp.Locked = colocar.Locked;
                    sp.ShiftColor = colocar.ShiftColor;

                    sp.UpdateBallType(null, BallType.Empty);
                }
            }
        }

        // The offset base must be computed before the wall's y is set from it.
        Cannon.instance.CalculateTopWallOffSetBase();
        Cannon.instance.TopWall.transform.localPosition = new Vector3(Cannon.instance.TopWall.transform.localPosition.x, Cannon.instance.TopWallOffsetBase, Cannon.instance.TopWall.transform.localPosition.z);
        Cannon.instance.UpdateAvailableBalls();
        Cannon.instance.LoadedTickCount = 0;
    }
}
