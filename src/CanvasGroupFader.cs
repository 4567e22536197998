/*
 * On enable, sets the CanvasGroup alpha to zero and fades it in over fadeDuration seconds. A
 * coroutine adds one step and then starts a fresh copy of itself until the end condition holds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Canvas Group alpha setter
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFader : MonoBehaviour
{
    private CanvasGroup group;
    public float fadeDuration = 1;

    void Awake()
    {
        group = GetComponent<CanvasGroup>();
    }

    private void OnEnable()
    {
        group.alpha = 0;
        StartCoroutine(UpdateFade(true));
    }

    private void OnDisable()
    {

    }

    IEnumerator UpdateFade(bool isShowing)
    {
        if (group)
        {
            // With a deltaTime of 0.02 and a fadeDuration of 1, each step adds 0.02, which takes
            // about 50 steps to reach full alpha.
            group.alpha += Time.deltaTime / fadeDuration;
        }

        yield return new WaitForSeconds(Time.deltaTime);

        if (group.alpha >= 1 && isShowing || group.alpha <= 0 && !isShowing)
        { }
        else
        {
            StartCoroutine(UpdateFade(isShowing));
        }
    }
}
