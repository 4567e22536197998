/*
 * Eases the CanvasGroup alpha from startValue toward endValue with SmoothDamp each frame, and sets
 * it back to startValue on enable and on disable.
 */
using UnityEngine;

/// <summary>
/// Canvas Group alpha setter
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupShower : MonoBehaviour
{
    private CanvasGroup group;

    [Space]
    public float startValue = 0;
    public float durationTime = 1f;
    public float endValue = 1;

    float velocity;
    float currentValue;

    void Update()
    {
        // durationTime is the SmoothDamp smoothing time, not an exact end time; velocity is
        // carried from frame to frame.
        currentValue = Mathf.SmoothDamp(currentValue, endValue, ref velocity, durationTime);

        UpdateGroup();
    }

    private void OnEnable()
    {
        group = GetComponent<CanvasGroup>();

        currentValue = startValue;
        UpdateGroup();
    }

    private void OnDisable()
    {
        currentValue = startValue;
        UpdateGroup();
    }

    void UpdateGroup()
    {
        group.alpha = currentValue;
    }
}
