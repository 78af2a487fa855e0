/*
 * Disables the sibling Animator, and then this component, once, 1.15 to 2.95 seconds after Start.
 */
using UnityEngine;

public class DisableAnimator : MonoBehaviour
{
    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
        Invoke("DisableAnimatorAndThis", Random.Range(1.15f, 2.95f));
    }

    private void DisableAnimatorAndThis()
    {
        animator.enabled = false;
        enabled = false;
    }
}
