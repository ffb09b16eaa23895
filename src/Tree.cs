/*
 * Plays a tree animation in play mode after a random start delay. In the editor it scales, mirrors
 * and renames each tree by its height, so trees lower on screen are drawn larger.
 */
using Medvedya.SpriteDeformerTools;
using UnityEngine;

[ExecuteInEditMode]
public class Tree : MonoBehaviour
{
    public Animator Animator;
    public float Scale;
    public bool FlipX;
    public SpriteDeformerAnimation Sprite;
    private void Start()
    {
        Sprite = GetComponent<SpriteDeformerAnimation>();
        Animator = gameObject.GetComponent<Animator>();
        // The integer Random.Range returns 0 to 3, so the delay is 0, 1, 2 or 3 seconds.
        Invoke("Anima", Random.Range(0, 4));
    }

    private void Update()
    {
        if (Application.isPlaying)
        {
            // Restarts whenever the tree is idle in "treestop", so a CancelaAnima call made in
            // that state is undone on the next frame.
            if (Animator.GetCurrentAnimatorStateInfo(0).IsName("treestop") && !Animator.GetBool("animate"))
                Anima();
        }
        else
        {
            Sprite = GetComponent<SpriteDeformerAnimation>();
            // Works out to 0.4 - 0.8 * (y - 340) / 680: y = 340 gives 0.4 and y = -340 gives 1.2.
            Scale = 1.2f - (0.8f - (transform.position.y - 340) / 680 * -0.8f);
            transform.localScale = new Vector3(Scale * (FlipX ? -1 : 1), Scale, Scale);
            name = Sprite.sprite.name + " (" + (int)((transform.position.y + 350) / 10) + ")";
        }
    }

    public void Anima()
    {
        Animator.SetBool("animate", true);
        Animator.speed = Random.Range(0.5f, 1f);
    }

    public void CancelaAnima()
    {
        Animator.SetBool("animate", false);
    }
}
