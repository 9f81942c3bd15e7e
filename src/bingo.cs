/*
 * Fires named triggers on the assigned Animator, one private method per motion; Start and Update
 * do nothing.
 */
using Jalvezo.Utils;
using UnityEngine;

public class bingo : MonoBehaviour
{
    [SerializeField]
    private GameObject guide;

    [SerializeField]
    private Animator animator;

    private void MotionUpper()
    {
        // Each trigger name must match a parameter in the Animator's controller.
        animator.SetTrigger("upper");
    }

    private void MotionStay()
    {
        animator.SetTrigger("stay");
    }

    private void MotionClap()
    {
        animator.SetTrigger("clap");
    }

    private void MotionMove()
    {
        animator.SetTrigger("move");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
