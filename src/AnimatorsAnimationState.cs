/*
 * Poses one spectator with a brief Idle playback on enable, then switches its animator off and
 * culls it, and afterwards polls the squared distance to the player car. While the car is near,
 * UpdateMethod may start a chain in which ExecuteAnimation cross-fades to a random cheer and
 * reschedules itself. Once the car is far, the chain is cancelled and the animator disabled. Every
 * step runs from Invoke or InvokeRepeating with random delays, and OnDisable cancels all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatorsAnimationState : MonoBehaviour
{

    public Animator animator;

    [SerializeField, HideInInspector]
    private string currentAnimaton;

    private const string Applause = "Applause";
    private const string Applause2 = "Applause2";
    private const string Celebration = "Celebration";
    private const string Celebration2 = "Celebration2";
    private const string Celebration3 = "Celebration3";

    [SerializeField, HideInInspector]
    private List<string> animationsList;

    [HideInInspector, SerializeField]
    private Transform thisTransform;

    [HideInInspector, SerializeField]
    private bool areAnimationsStarted;

    [HideInInspector, SerializeField]
    private float carDistance = 90000f;

    [HideInInspector, SerializeField]
    private bool closeToPlayerCar = true;

    private void OnEnable()
    {
        thisTransform = GetComponent<Transform>();
        DistanceToPlayerCar();
        // This is compared with a squared distance, so 2_000 means about 44.7 units;
        // StartInitialTempAnimation then sets the flag true anyway until UpdateMethod recomputes
        // it.
        closeToPlayerCar = (carDistance < 2_000);
        StartInitialTempAnimation();

        // The ranges fix the order: playback stops by 0.46 s, before the animator is disabled from
        // 0.56 s, while culling may switch just before or after that.
        Invoke("StopInitialTempAnimation", Random.Range(0.32f, 0.46f));
        Invoke("DisableThisAnimator", Random.Range(0.56f, 0.67f));
        Invoke("AnimatorCullCompletely", Random.Range(0.58f, 0.82f));

        // After the startup steps, the distance and the cheering chain repeat until OnDisable.
        InvokeRepeating("DistanceToPlayerCar", Random.Range(0.85f, 1.05f), Random.Range(0.452f, 0.861f));
        InvokeRepeating("UpdateMethod", Random.Range(0.9f, 1.2f), Random.Range(0.35f, 0.65f));
    }

    private void StartInitialTempAnimation()
    {
        closeToPlayerCar = true;
        animator.enabled = true;
        animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        animator.Play("Base Layer.Idle", 0, 0.0f);
        animator.StartPlayback();
    }

    private void StopInitialTempAnimation()
    {
        animator.StopPlayback();
    }

    private void AnimatorCullCompletely()
    {
        animator.cullingMode = AnimatorCullingMode.CullCompletely;
    }

    private void DisableThisAnimator()
    {
        animator.enabled = false;
    }

    private void OnDisable()
    {
        CancelInvoke();
        areAnimationsStarted = false;
        animator.StopPlayback();
    }

    private void Start()
    {
        animationsList = new List<string>
        {
            Applause,
            Applause2,
            Celebration,
            Celebration2,
            Celebration3
        };
    }

    private void UpdateMethod()
    {
        closeToPlayerCar = (carDistance < 2_000f);

        // While the car is near and the chain has started, neither branch runs and the
        // ExecuteAnimation chain carries on.
        if (closeToPlayerCar && !areAnimationsStarted && gameObject.activeInHierarchy)
        {
            // Random.Range with ints excludes the upper bound, so this is a 50% roll; on a miss
            // the next poll rolls again.
            if (Random.Range(0, 2) == 1)
            {
                animator.enabled = true;
                Invoke("ExecuteAnimation", Random.Range(0.02f, 2.45f));
                areAnimationsStarted = true;
            }
            else
            {
                CancelInvoke("ExecuteAnimation");
                animator.StopPlayback();
                areAnimationsStarted = false;
                animator.enabled = false;
            }
        }
        else if (!closeToPlayerCar)
        {
            // Leaving the radius resets areAnimationsStarted, so the next approach rolls afresh.
            CancelInvoke("ExecuteAnimation");
            animator.StopPlayback();
            areAnimationsStarted = false;
            animator.enabled = false;
        }
    }

    private void DistanceToPlayerCar()
    {
        if (!PlayerCarTransform.PlayerCarTransf)
        {
            return;
        }

        carDistance = (PlayerCarTransform.PlayerCarTransf.position - thisTransform.position).sqrMagnitude;
    }

    private void ExecuteAnimation()
    {
        // Indices 1 to 4 are chosen, so Applause2 to Celebration3; Start has built animationsList
        // before the first call, which comes at least 0.92 s after enabling.
        ChangeAnimationState(animationsList[Random.Range(1, 5)]);

        if (closeToPlayerCar && gameObject.activeInHierarchy)
        {
            // The chain ends by itself once UpdateMethod finds the car far or the object is
            // inactive.
            Invoke("ExecuteAnimation", Random.Range(2.25f, 6.47f));
        }
    }

    private void ChangeAnimationState(string newAnimation)
    {
        if (currentAnimaton == newAnimation)
        {
            return;
        }

        // With time offset 0 the new state starts from its beginning, and the random blend length
        // and transition start differ on each call.
        animator.CrossFade(newAnimation, Random.Range(0.25f, 0.85f), -1, 0, Random.Range(0.55f, 0.95f));
        currentAnimaton = newAnimation;
    }

}
