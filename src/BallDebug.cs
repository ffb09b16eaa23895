/*
 * Every frame, shows on a label the grid cell computed from the ball's truncated local position.
 */
using TMPro;
using UnityEngine;

public class BallDebug : MonoBehaviour
{
    public TextMeshPro debugLabel;

    private void Start()
    {

    }

    private void Update()
    {
        debugLabel.text = Cannon.instance.GridPosFromReal((int)transform.localPosition.x, (int)transform.localPosition.y).ToString();
    }
}
