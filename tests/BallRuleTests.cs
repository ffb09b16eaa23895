/*
 * Drives the ball rules through the running game: Board loads level 3, waits for the Playing
 * status, gives the cannon fresh statistics and spawns one plain ball per board character. Fire
 * waits in Settle until the cannon is loaded and the wall is still, then retypes the loaded ball
 * and clicks at a target point. Shoot adds a wait for the ball to join the grid. Cells are named
 * by 1-based column and row, while Cannon.Grid is indexed from zero, so At subtracts one from
 * each. All timing is counted in frames, so the waits set how far each rule has played out before
 * the asserts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rules of the Cannon and Ball, played on the host's level scene: boards set up as CannonLevelSave does,
// shots fired through the cannon with the mouse.
public class BallRuleTests
{
    /// <summary>
    /// Board characters map to ball types; lowercase 'n' differs from 'N', and any other character
    /// except '.' throws KeyNotFoundException in Board.
    /// </summary>
    static readonly Dictionary<char, BallType> Types = new Dictionary<char, BallType> {
        ['Y'] = BallType.Yellow_Marble, ['R'] = BallType.Red_Marble, ['P'] = BallType.Pink_Marble, ['G'] = BallType.Green_Marble,
        ['B'] = BallType.Blue_Marble, ['N'] = BallType.Nugget, ['n'] = BallType.Nugget_Diamond, ['X'] = BallType.Powder_Barrel,
        ['C'] = BallType.Ice, ['U'] = BallType.Bubble, ['I'] = BallType.Iron, ['S'] = BallType.Stone, ['J'] = BallType.Booster_Joker,
        ['D'] = BallType.Diamond, ['W'] = BallType.Whell };

    // A playing level 3 whose grid is replaced by the rows given (one char a column, '.' empty).
    static Cannon Board(params string[] rows)
    {
        var c = InProcess.Level(3);
        c.StartGrid(12);
        // Polls for at most 600 frames, so a level that never starts fails the next assert instead
        // of hanging.
        for (int i = 0; i < 600 && Level.instance.Status != LevelStatus.Playing; i++) InProcess.Frames(1);
        Assert.Equal(LevelStatus.Playing, Level.instance.Status);
        // A new statistics object, so the counts asserted later reflect only this board's shots.
        c.Statistics = new CannonStatistics();
        for (int r = 0; r < rows.Length; r++)
            for (int k = 0; k < rows[r].Length; k++)
                if (rows[r][k] != '.')
                {
                    // String indexes are 0-based and SpawnBall takes 1-based cells, so "RR" in the
                    // first string fills (1,1) and (2,1).
                    var b = c.SpawnBall(k + 1, r + 1);
                    b.Tipo = Types[rows[r][k]];
                    // Every spawned ball starts unlocked and without colour shifting; tests that
                    // need those flags set them afterwards and call UpdateBallType again.
                    b.Locked = b.ShiftColor = false;
                    b.UpdateBallType();
                }
        // Recomputed after spawning, so AvailableBalls reflects the colours on the new board.
        c.UpdateAvailableBalls();
        InProcess.Frames(1);
        return c;
    }

    // Waits until the cannon can fire and the board has stopped scrolling.
    static void Settle(Cannon c)
    {
        float y;
        // Reads the wall height before a frame and compares it after, so the loop exits only once
        // a whole frame passes without scrolling while a ball is loaded, firing is allowed and
        // nothing is in flight; there is no frame limit.
        do { y = c.TopWall.transform.position.y; InProcess.Frames(1); }
        while (y != c.TopWall.transform.position.y || !c.CanFire || c.Ball == null || c.FiringBall != null);
    }

    // Loads a ball of that type into the cannon, aims with the mouse at a world point and clicks.
    static Ball Fire(Cannon c, BallType t, System.Func<Vector3> target)
    {
        Settle(c);
        // Captured before the click so the caller can follow this ball after it leaves the cannon.
        var b = c.Ball;
        b.Tipo = t;
        b.UpdateBallType();
        // The target lambda runs after Settle, so it sees the wall's final position; the offset is
        // added to the world point before the mouse is moved.
        Engine.MoveMouse(target() + new Vector3(640, 360));
        // Press, one frame, release: the click spans a single frame.
        Engine.MouseButton(0, true);
        InProcess.Frames(1);
        Engine.MouseButton(0, false);
        return b;
    }

    // Fires at the centre of the cell and waits for the ball to settle there (flight and 0.3 s snap).
    static Ball Shoot(Cannon c, BallType t, int col, int row)
    {
        // GridPos is local to TopWall, so TransformPoint turns the cell centre into a world point.
        var b = Fire(c, t, () => c.TopWall.transform.TransformPoint(c.GridPos(col, row)));
        // Gives up after 120 frames without failing; callers assert the landing cell themselves.
        for (int i = 0; i < 120 && !b.InGrid; i++) InProcess.Frames(1);
        InProcess.Frames(20);
        return b;
    }

    static BallType? At(Cannon c, int col, int row) => c.Grid[col - 1, row - 1]?.Tipo;

    [Fact]
    public void ThreeOfAColourPopAJokerStandsInTwoStayAndBlockedBallsDoNotMatch()
    {
        // Red at (1,2) completes three reds; green at (4,2) makes only two; the joker at (6,2)
        // joins the two blues; yellow at (9,2) touches (9,1), but (10,1) is blocked, so Pops stays
        // at 2.
        var c = Board("RR.G.BB.YY");
        // Grid[9,0] is cell (10,1), the second yellow.
        c.Grid[9, 0].Blocked = true;
        var red = Shoot(c, BallType.Red_Marble, 1, 2);
        Assert.Equal((1, 2), (red.Col, red.Row));
        Assert.Null(At(c, 1, 1)); Assert.Null(At(c, 2, 1)); Assert.Null(At(c, 1, 2));
        Assert.Equal(1, c.Statistics.Pops);
        Shoot(c, BallType.Green_Marble, 4, 2);
        Assert.Equal(BallType.Green_Marble, At(c, 4, 1)); Assert.Equal(BallType.Green_Marble, At(c, 4, 2));
        Shoot(c, BallType.Booster_Joker, 6, 2);
        Assert.Null(At(c, 6, 1)); Assert.Null(At(c, 7, 1)); Assert.Null(At(c, 6, 2));
        Shoot(c, BallType.Yellow_Marble, 9, 2);
        Assert.Equal(BallType.Yellow_Marble, At(c, 9, 1)); Assert.Equal(BallType.Yellow_Marble, At(c, 9, 2));
        Assert.Equal(2, c.Statistics.Pops);
    }

    [Fact]
    public void BallsCutOffByAPopFallButAHookHeldFromBelowStays()
    {
        // Reds at (9,1) and (10,1), green at (10,2) and blue at (11,3) hang only from the reds;
        // the iron in column 5 reaches the top only through the iron row 5 and column 2.
        var c = Board(".I......RR..", ".I..I....G..", ".I..I.....B.", ".I..I.......", ".IIII.......");
        // Captured before the shot because their cells empty once they fall.
        Ball green = c.Grid[9, 1], blue = c.Grid[10, 2];
        Shoot(c, BallType.Red_Marble, 9, 2);
        Assert.Null(At(c, 9, 1));
        Assert.Null(At(c, 10, 2)); Assert.Null(At(c, 11, 3));
        // A falling ball is out of the grid and has positive gravity.
        Assert.False(green.InGrid); Assert.True(green.Body.gravityScale > 0);
        Assert.False(blue.InGrid); Assert.True(blue.Body.gravityScale > 0);
        for (int r = 2; r <= 5; r++) Assert.Equal(BallType.Iron, At(c, 5, r));
        // A dropped ball sent into TopWall stays out of the grid.
        green.transform.position = c.TopWall.transform.position;
        InProcess.Frames(2);
        Assert.False(green.InGrid);
        foreach (Ball b in c.Grid) Assert.NotSame(green, b);
        // The ball at (5,3) is held from the top through its second neighbour; the first, (4,3), leads nowhere.
        c = Board(".....G", ".....G", "...RBG");
        // The visited list and the held flag are passed by ref; Grid[4,2] is cell (5,3), the blue.
        var (seen, held) = (new List<Ball>(), false);
        c.Grid[4, 2].CheckEstaGrudadoComUmaBolaQueChegaNoTopo(ref seen, ref held);
        Assert.True(held);
    }

    [Fact]
    public void CellsMapToPositionsAndBackAndEvenRowsHoldElevenColumns()
    {
        // An empty board, used only for its geometry.
        var c = Board();
        Assert.Equal(new Vector2(-262, -30), c.GridPos(1, 1));
        Assert.Equal(new Vector2(-190, -73), c.GridPos(2, 2));
        for (int r = 1; r <= 12; r++)
            for (int k = 1; k <= 12 - (1 - r % 2); k++)
            {
                var p = c.GridPos(k, r);
                // Positions are truncated to int before mapping back, and the cell must still
                // round-trip.
                Assert.Equal(new Vector2(k, r), c.GridPosFromReal((int)p.x, (int)p.y));
            }
        Assert.Equal(new Vector2(12, 1), c.GridPosFromReal(300, -30));
        // The same x of -240 gives column 2 on row 1 but column 1 on row 2, because even rows are
        // shifted.
        Assert.Equal(new Vector2(2, 1), c.GridPosFromReal(-240, -30));
        Assert.Equal(new Vector2(1, 2), c.GridPosFromReal(-240, -73));
        bool Valid(int k, int r) => c.CurrentValid(ref k, ref r);
        // Column 12 exists only on odd rows; column 0 never does.
        Assert.True(Valid(12, 1)); Assert.False(Valid(12, 2)); Assert.True(Valid(11, 2)); Assert.False(Valid(0, 1));
        int col = 11, row = 2;
        // From (11,2) there is no right neighbour in the 11-column row; from (11,1) there is, and
        // col is moved to 12.
        Assert.False(c.RightValid(ref col, ref row));
        col = 11; row = 1;
        Assert.True(c.RightValid(ref col, ref row));
        Assert.Equal(12, col);
        // From (1,13) RightValid is false while DownRightValid, given the same ref variables, is
        // true.
        col = 1; row = 13;
        Assert.False(c.RightValid(ref col, ref row));
        Assert.True(c.DownRightValid(ref col, ref row));
        // A ball may move to the free cell beside it on the row above, not to a taken one.
        var ball = c.SpawnBall(5, 3);
        col = 5; row = 3;
        // From (5,3) with an empty board, the move goes to (6,2) and is written back through the
        // refs.
        Assert.True(ball.PodeCairEsquerdaDireita(ref col, ref row, true));
        Assert.Equal((6, 2), (col, row));
        // Filling (6,2) is what makes the second attempt fail.
        c.SpawnBall(6, 2);
        col = 5; row = 3;
        Assert.False(ball.PodeCairEsquerdaDireita(ref col, ref row, true));
    }

    [Fact]
    public void FiredBallBouncesOffTheSideWall()
    {
        // A full iron row gives the ball somewhere to stick after the bounce.
        var c = Board("IIIIIIIIIIII");
        var b = Fire(c, BallType.Red_Marble, () => c.transform.position + new Vector3(-300, 300));
        // One frame after the click, so the launch velocity is set.
        InProcess.Frames(1);
        var v = b.Body.velocity;
        Assert.True(v.x < 0 && v.y > 0);
        float minX = 0;
        // Runs until the x velocity stops being negative, or until the ball has passed x -400, so
        // a ball that never bounces cannot loop forever.
        while (b.Body.velocity.x < 0 && minX > -400) { InProcess.Frames(1); minX = System.Math.Min(minX, b.transform.position.x); }
        // Exact equality: the bounce keeps the speed and flips only the x sign.
        Assert.Equal(new Vector2(-v.x, v.y), b.Body.velocity);
        for (int i = 0; i < 120 && !b.InGrid; i++) InProcess.Frames(1);
        Assert.True(b.InGrid);
        Assert.Same(b, c.Grid[b.Col - 1, b.Row - 1]);
    }

    [Fact]
    public void BallHittingTheLastCellOfAnOddRowFromBelowSnapsDownLeftIntoTheShorterEvenRow()
    {
        // The cannon sits under column 6, so the loaded ball is sent straight up column 12 as Cannon.Update fires it.
        var c = Board("I..........I");
        Settle(c);
        var b = c.Ball;
        // The ball is handed to the firing slot by hand: cleared from Ball, made a solid collider
        // and parented to TopWall before localPosition is set, so GridPos applies in the wall's
        // space.
        c.Ball = null;
        c.FiringBall = b;
        b.GetComponent<Collider2D>().enabled = true;
        b.GetComponent<Collider2D>().isTrigger = false;
        b.transform.SetParent(c.TopWall.transform);
        b.transform.localPosition = c.GridPos(12, 7);
        b.Move(90);
        for (int i = 0; i < 60 && !b.InGrid; i++) InProcess.Frames(1);
        InProcess.Frames(20);
        // (12,1) is taken, and row 2 has no column 12, so the ball lands at (11,2), Grid[10,1].
        Assert.Equal((11, 2), (b.Col, b.Row));
        Assert.Same(b, c.Grid[10, 1]);
        Assert.Equal((Vector3)c.GridPos(11, 2), b.transform.localPosition);
    }

    [Fact]
    public void BallLandingBesideNuggetsBreaksThemAndTheirBonusesArriveAfterTheFlight()
    {
        // The nugget at (6,1) and the diamond nugget at (7,1) both touch (6,2); the irons keep the
        // red shot attached.
        var c = Board("....INn.....", "....I.......");
        Shoot(c, BallType.Red_Marble, 6, 2);
        Assert.Null(At(c, 6, 1)); Assert.Null(At(c, 7, 1));
        Assert.Equal((1, 1), (c.Statistics.Nugget, c.Statistics.NuggetDiamond));
        // Counts rise on landing, but both scores are still zero until the bonuses finish flying,
        // 110 frames later.
        Assert.Equal((0f, 0f), (c.Statistics.NuggetScore, c.Statistics.DiamondScore));
        InProcess.Frames(110);
        Assert.Equal((100f, 100f), (c.Statistics.NuggetScore, c.Statistics.DiamondScore));
    }

    [Fact]
    public void DiamondIsWalledByBordersThatLeaveWithIt()
    {
        // Diamonds at (1,1) and (6,3); the listed cells are (6,3)'s neighbours except (7,2), which
        // holds a barrel. The red shot at (8,2) sets the barrel off, which takes the diamond and
        // its borders with it.
        var c = Board("D...IIIII...", "......X.....", ".....D......");
        var cells = new[] { (5, 2), (6, 2), (5, 3), (7, 3), (5, 4), (6, 4) };
        foreach (var (k, r) in cells) Assert.Equal(BallType.DiamondBorder, At(c, k, r));
        Assert.Equal(BallType.DiamondBorder, At(c, 2, 1)); // an edge cell's borders stay inside the grid
        Assert.Null(At(c, 4, 3));
        Shoot(c, BallType.Red_Marble, 8, 2);
        Assert.Null(At(c, 6, 3));
        Assert.Equal(1, c.Statistics.Diamond);
        foreach (var (k, r) in cells) Assert.Null(At(c, k, r));
    }

    [Fact]
    public void BallLandingBesideABubblePopsItAndEveryThirdLandingGrowsANewOne()
    {
        // Bubbles at (2,1) and (9,1); only the first shot lands beside one. After the second
        // landing (9,1) is empty, after the third it holds a bubble again, and (2,1) stays empty.
        var c = Board(".UIII....U..");
        Shoot(c, BallType.Red_Marble, 2, 2);
        Assert.Null(At(c, 2, 1));
        Shoot(c, BallType.Green_Marble, 4, 2);
        Assert.Null(At(c, 9, 1));
        Shoot(c, BallType.Blue_Marble, 5, 2);
        Assert.Equal(BallType.Bubble, At(c, 9, 1));
        Assert.Null(At(c, 2, 1));
        // A bubble in the last column, with its left neighbour taken, grows into the row below, not past the edge.
        c = Board("..........YU");
        // The bubble at (12,1), with (11,1) taken, grows into (11,2).
        Assert.True(c.Grid[11, 0].SpawnMoreBubble());
        Assert.Equal(BallType.Bubble, At(c, 11, 2));
    }

    [Fact]
    public void StoneCracksTwiceAndBreaksOnTheThirdBallBesideIt()
    {
        // The stone at (6,2) hangs from irons (6,1) and (7,1); each shot lands beside it, cracking
        // its sprite twice and emptying the cell on the third.
        var c = Board(".....II.....", ".....S......");
        // Captured because the cell empties on the third shot.
        var stone = c.Grid[5, 1];
        foreach (var (t, k, r, sprite) in new[] { (BallType.Red_Marble, 5, 2, "blocker_rock01"), (BallType.Green_Marble, 6, 3, "blocker_rock02"), (BallType.Blue_Marble, 7, 3, null) })
        {
            var b = Shoot(c, t, k, r);
            Assert.Equal((k, r), (b.Col, b.Row));
            if (sprite == null) Assert.Null(At(c, 6, 2));
            else Assert.Equal(sprite, stone.Sprite.sprite.name);
        }
    }

    [Fact]
    public void BallLandingBesideIceFreezesAndBeyondTenFrozenTheOldestThaws()
    {
        // Ten ice balls; freezing the shot makes eleven, so the count returning to 10 means the
        // oldest, Grid[0,0], left the list.
        var c = Board("CCCCCCCCCC..");
        var oldest = c.Grid[0, 0];
        // The type the oldest ice ball had before it froze, which it must get back when it thaws.
        var was = oldest.TipoBeforeIce;
        var b = Shoot(c, BallType.Red_Marble, 1, 2);
        Assert.Equal((1, 2), (b.Col, b.Row));
        Assert.Equal(BallType.Ice, b.Tipo);
        Assert.Equal(BallType.Red_Marble, b.TipoBeforeIce);
        Assert.Equal(10, c.IceBalls.Count);
        Assert.DoesNotContain(oldest, c.IceBalls);
        Assert.Equal(was, oldest.Tipo);
        Assert.Equal(BallType.Ice, At(c, 2, 1));
    }

    [Fact]
    public void ShotBesideALockedBallUnlocksItWithoutMatchingAndTheNextShotMatches()
    {
        // Reds at (5,1) and (6,1), the first locked: a third red only unlocks it, and the next red
        // at (4,2) pops all four.
        var c = Board("....RR");
        var locked = c.Grid[4, 0];
        locked.Locked = true;
        locked.UpdateBallType();
        Shoot(c, BallType.Red_Marble, 5, 2);
        Assert.False(locked.Locked);
        Assert.Equal(BallType.Red_Marble, At(c, 5, 1)); Assert.Equal(BallType.Red_Marble, At(c, 6, 1)); Assert.Equal(BallType.Red_Marble, At(c, 5, 2));
        Shoot(c, BallType.Red_Marble, 4, 2);
        Assert.Null(At(c, 5, 1)); Assert.Null(At(c, 6, 1)); Assert.Null(At(c, 5, 2)); Assert.Null(At(c, 4, 2));
    }

    [Fact]
    public void PowderBarrelBurnsTwoCellsAroundAndSetsOffTheNextBarrelAMomentLater()
    {
        // Reds at (2,1), (7,1) and (9,1), barrels at (3,1) and (5,1): the first blast clears
        // (2,1), (3,1) and (2,2) but leaves (5,1) for 15 frames; its blast then takes (7,1) but
        // not (9,1).
        var c = Board(".RX.X.R.R...");
        var b = Fire(c, BallType.Yellow_Marble, () => c.TopWall.transform.TransformPoint(c.GridPos(2, 2)));
        while (!b.InGrid) InProcess.Frames(1);
        InProcess.Frames(2);
        Assert.Null(At(c, 2, 1)); Assert.Null(At(c, 3, 1)); Assert.Null(At(c, 2, 2));
        Assert.Equal(BallType.Powder_Barrel, At(c, 5, 1));
        Assert.Equal(BallType.Red_Marble, At(c, 7, 1));
        InProcess.Frames(15);
        Assert.Null(At(c, 5, 1)); Assert.Null(At(c, 7, 1));
        Assert.Equal(BallType.Red_Marble, At(c, 9, 1));
    }

    [Fact]
    public void WheelTurnsItsNeighboursOneCellAfterALanding()
    {
        // Wheel at (6,2) with neighbours yellow (6,1), green (7,1) and pink (7,2); the shot lands
        // far away at (1,2). Afterwards green moved to (6,1), pink to (7,1), yellow to (5,2), and
        // (7,2) is empty.
        var c = Board("II...YG.....", ".....WP.....");
        Shoot(c, BallType.Red_Marble, 1, 2);
        InProcess.Frames(60);
        Assert.Equal(BallType.Green_Marble, At(c, 6, 1));
        Assert.Equal(BallType.Pink_Marble, At(c, 7, 1));
        Assert.Equal(BallType.Yellow_Marble, At(c, 5, 2));
        Assert.Null(At(c, 7, 2));
        Assert.Equal(BallType.Whell, At(c, 6, 2));
    }

    [Fact]
    public void ShiftColourBallsStepToTheNextAvailableColourAfterALanding()
    {
        var c = Board("Y.R.G.B.II..");
        // Shift colour on (3,1) red and (7,1) blue; after a landing red steps to green and blue
        // wraps round to yellow, while the plain green at (5,1) stays.
        foreach (var k in new[] { 2, 6 }) { c.Grid[k, 0].ShiftColor = true; c.Grid[k, 0].UpdateBallType(); }
        Assert.Equal(new[] { BallType.Yellow_Marble, BallType.Red_Marble, BallType.Green_Marble, BallType.Blue_Marble }, c.AvailableBalls);
        Shoot(c, BallType.Yellow_Marble, 9, 2);
        InProcess.Frames(40);
        Assert.Equal(BallType.Green_Marble, At(c, 3, 1));
        Assert.Equal(BallType.Yellow_Marble, At(c, 7, 1));
        Assert.Equal(BallType.Green_Marble, At(c, 5, 1));
    }

    const string Column = ".....R", Column2 = ".....G";

    [Fact]
    public void FireBoosterBurnsElevenBallsOnItsWayThenBurnsOut()
    {
        // Twelve rows alternating red and green in column 6; the booster burns rows 12 to 2 and
        // leaves (6,1). 550 over eleven balls is 50 each.
        var c = Board(Column, Column2, Column, Column2, Column, Column2, Column, Column2, Column, Column2, Column, Column2);
        var b = Fire(c, BallType.Booster_Fire, () => c.transform.position + new Vector3(-8, 600));
        InProcess.Frames(90);
        Assert.Equal(BallType.Red_Marble, At(c, 6, 1));
        for (int r = 2; r <= 12; r++) Assert.Null(At(c, 6, r));
        Assert.Equal(550f, c.Statistics.DiamondScore);
        Assert.False(b.gameObject.activeSelf);
    }

    [Fact]
    public void FireworksBoosterBurnsTenBallsAndTheEleventhExplodesLikeABarrel()
    {
        // Rows 12 to 3 burn (ten balls) and the eleventh, (6,2), explodes, also clearing (6,1) and
        // (8,2) but not (9,1).
        var c = Board(".....R..Y", ".....G.P", Column, Column2, Column, Column2, Column, Column2, Column, Column2, Column, Column2);
        var b = Fire(c, BallType.Booster_Fireworks, () => c.transform.position + new Vector3(-8, 600));
        InProcess.Frames(90);
        for (int r = 1; r <= 12; r++) Assert.Null(At(c, 6, r));
        Assert.Null(At(c, 8, 2));
        Assert.Equal(BallType.Yellow_Marble, At(c, 9, 1));
        Assert.False(b.gameObject.activeSelf);
        // One that reaches the top wall explodes around the cell it hit.
        Fire(c, BallType.Booster_Fireworks, () => c.TopWall.transform.TransformPoint(c.GridPos(8, 1)));
        InProcess.Frames(60);
        Assert.Null(At(c, 9, 1));
    }

    [Fact]
    public void MorphingBoosterRecoloursTheColourItHitsAndStepsTheNextBallInsteadOfSwapping()
    {
        var c = Board("RGRGR..N....", "..R.........");
        Settle(c);
        c.Ball.Tipo = BallType.Booster_Morphing;
        var next = c.Ball2.Tipo;
        // Right click with the morphing booster loaded keeps it loaded and changes the next ball
        // instead of swapping them.
        Engine.MouseButton(1, true);
        InProcess.Frames(1);
        Engine.MouseButton(1, false);
        Assert.Equal(BallType.Booster_Morphing, c.Ball.Tipo);
        Assert.NotEqual(next, c.Ball2.Tipo);
        // Aimed at (3,2), a red, so every red, (1,1), (3,1), (5,1) and (3,2), becomes green, the
        // colour left standing.
        var b = Fire(c, BallType.Booster_Morphing, () => c.TopWall.transform.TransformPoint(c.GridPos(3, 2)));
        InProcess.Frames(80);
        foreach (var (k, r) in new[] { (1, 1), (3, 1), (5, 1), (3, 2), (2, 1), (4, 1) }) Assert.Equal(BallType.Green_Marble, At(c, k, r));
        Assert.Equal(new[] { BallType.Green_Marble }, c.AvailableBalls);
        Assert.False(b.gameObject.activeSelf);
        // A nugget is recoloured too, though its type is not among the available colours.
        b = Fire(c, BallType.Booster_Morphing, () => c.TopWall.transform.TransformPoint(c.GridPos(8, 1)));
        InProcess.Frames(80);
        Assert.NotEqual(BallType.Nugget, At(c, 8, 1));
        Assert.False(b.gameObject.activeSelf);
    }
}
