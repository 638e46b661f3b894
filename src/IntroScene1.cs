/*
 * One intro panel: AnimationStart shows it, plays its particle and fades the image in over 1 s.
 * AnimationEnd fades it out over 1 s before deactivating, and AnimationCancel hides everything at
 * once. IntroManager reads animationTime to decide how long the panel stays.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IntroScene1 : MonoBehaviour, IIntroAnimation {
	public ParticleSystem myParticle;
	public Image myImage;
	public float animationTime = 5.0f;

	public float AnimationPlayTimeCheck() {
		return animationTime;
	}

	public void AnimationStart() {
		gameObject.SetActive(true);
		myParticle.gameObject.SetActive(true);
		myParticle.Play();
		// Alpha is reset to 0 so every start fades in from transparent.
		myImage.color = new Color(1, 1, 1, 0);
		myImage.DOKill();
		myImage.DOFade(1, 1);
	}

	public void AnimationEnd() {
		myParticle.Stop();
		myParticle.gameObject.SetActive(false);
		myImage.DOKill();
		myImage.DOFade(0, 1).OnComplete(() => {
			gameObject.SetActive(false);
		});
	}

	public void AnimationCancel() {
		if (!gameObject.activeSelf)
			return;

		myParticle.gameObject.SetActive(false);
		myParticle.Stop();
		myImage.DOKill();
		gameObject.SetActive(false);
	}
}
