/*
 * Feeds an Animator from movement between physics steps: Down changes only when the vertical move
 * exceeds 0.15 units, and Parado is set while the position stays exactly the same.
 */
using System;
using UnityEngine;

public class Peasant : MonoBehaviour
{
    public Animator Animator;
    public bool Down;
    public bool Parado;
    public Vector3 OldPosition;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        if (Math.Abs(OldPosition.y - transform.position.y) > 0.15f)
            Down = OldPosition.y > transform.position.y;
        Parado = OldPosition == transform.position;
        Animator.SetBool("Down", Down);
        Animator.SetBool("Parado", Parado);
        OldPosition = transform.position;
    }
}
