/*
 * Palette button for the level editor: a click or its ShortCut key makes its BallType the editor's
 * ActiveOperation and starts an endless pulse, and each frame it drops its own highlight once
 * another button has taken the operation.
 */
using DG.Tweening;
using UnityEngine;

public class BallEditor : MonoBehaviour {
    public BallType BallType;
    public KeyCode ShortCut;
    public bool Selected;
    // Start is called before the first frame update
    void Start() {
        // LevelEditor.instance is set in Awake, which Unity runs before this Start, so the button
        // matching the default operation begins selected.
        if (LevelEditor.instance.ActiveOperation == BallType) {
            OnMouseDown();
        }
    }

    // Update is called once per frame
    void Update() {
        //isn't my operation but still focused
        if (LevelEditor.instance.ActiveOperation != BallType && Selected)
        {
            Selected = false;
            transform.localScale = Vector3.one;
            transform.DOKill();
        }
        
        if (Input.GetKeyDown(ShortCut))
        {
            OnMouseDown();
        }
    }

    public void OnMouseDown()
    {
        Selected = true;
        transform.localScale = Vector3.one;
        LevelEditor.instance.ActiveOperation = BallType;
        // Killing the running tween first keeps repeated picks from stacking pulses; the loop
        // scales 1 to 1.1 and back every 0.3 s.
        transform.DOKill();
        transform
            .DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);
    }
}
