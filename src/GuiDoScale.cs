/*
 * Makes an Image pulse forever by tweening its scale by the relative amount scale over one second,
 * then back again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuiDoScale : MonoBehaviour
{
    private RectTransform rectTransform;
    public Vector3 scale;

    // Use this for initialization
    void Start ()
	{
        rectTransform = GetComponent<Image>().rectTransform;
        // SetRelative adds scale to the starting scale: from 1 with scale (0.2, 0.2, 0) it goes to
        // 1.2 and back.
        rectTransform.DOScale(scale, 1.0f).SetRelative().SetLoops(-1, LoopType.Yoyo);
	}

    public void Pause()
    {
        // Pauses every tween targeting this RectTransform.
        rectTransform.DOPause();
    }
}
