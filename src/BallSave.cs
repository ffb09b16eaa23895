/// <summary>
/// Saved state of one grid cell; null or Empty cells spawn nothing.
/// </summary>
public class BallSave
{
    public BallType BallType = BallType.Empty;
    public bool Locked = false;
    public bool ShiftColor = false;
}
