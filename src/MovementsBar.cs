using DG.Tweening;
using UnityEngine;

/// <summary>
/// The level HUD's moves bar. Star N is knocked down once the moves left fall below Info.StarN,
/// and formLevelCompleted counts the stars still standing.
/// </summary>
public class MovementsBar : MonoBehaviour
{
    [Header("Editor")]
    public RectTransform Star1;
    public RectTransform Star2;
    public RectTransform Star3;

    [Header("Runtime")]
    public bool DerrubouStar1;
    public bool DerrubouStar2;
    public bool DerrubouStar3;
    public static MovementsBar instance;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        int movesLeft = Cannon.instance.Info.MaxMovements - Cannon.instance.Statistics.Movements;
        DerrubouStar1 = Derruba(Star1, DerrubouStar1, movesLeft < Cannon.instance.Info.Star1);
        DerrubouStar2 = Derruba(Star2, DerrubouStar2, movesLeft < Cannon.instance.Info.Star2);
        DerrubouStar3 = Derruba(Star3, DerrubouStar3, movesLeft < Cannon.instance.Info.Star3);
    }

    /// <summary>
    /// The star drops out of the bar over one second when its flag turns on.
    /// </summary>
    bool Derruba(RectTransform _star, bool _was, bool _now)
    {
        if (_now && !_was)
        {
            _star.DOAnchorPosY(-300, 1).SetRelative().SetEase(Ease.InBack);
        }
        return _now;
    }
}
