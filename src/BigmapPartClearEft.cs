/*
 * Plays a one-shot effect on start: the rect rotates to zero while shrinking from 1.2 to 1, and
 * the image fades in, then out, then destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigmapPartClearEft : MonoBehaviour {

	public RectTransform myRect;
	public Image myImg;

	void Start () 
	{
		myRect.DORotate (Vector3.zero, 0.7f).SetEase(Ease.Linear);
		myRect.localScale = new Vector2 (1.2f, 1.2f);
		myRect.DOScale (1, 0.7f).SetEase (Ease.InBack);
		myImg.color = new Color (1f, 1f, 1f, 0);
		myImg.DOFade (1, 0.5f).SetEase (Ease.InQuad).OnComplete (() => 
		{
			// Full opacity is held 0.3 s before fading, so the object lives about 1.3 s.
			myImg.DOFade(0, 0.5f).SetDelay(0.3f).OnComplete(() => 
			{
				Destroy(this.gameObject);
			});
		});
	}
}
