/*
 * Extends the spline mover so that every newly built tween also passes its speed to the Animator.
 */
using UnityEngine;

using SWS;

/// <summary>
/// splineMove component extension. Adds animation speed sync
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimatorSplineMove : splineMove
{
    private new Animator animator;

    [Space]
    public string animationTag = "speed";

    protected override void Start()
    {
        base.Start();

        animator = GetComponent<Animator>();
    }

    protected override void CreateTween()
    {
        base.CreateTween();

        // animationTag names the Animator float parameter that receives the speed.
        animator.SetFloat(animationTag, speed);
    }
}
