/*
 * Intro panel with two figures. MyAnimationRoutine slides and fades in the man with flower
 * particles, then 4 s later the girl with wing particles. AnimationEnd and AnimationCancel both
 * stop that routine, so the girl cannot appear after the panel starts leaving.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class IntroScene2 : MonoBehaviour, IIntroAnimation {
	public ParticleSystem myParticle_flower;
	public ParticleSystem myParticle_wing;
	public Image myImage_man;
	public Image myImage_girl;
	public RectTransform myRect_man;
	public RectTransform myRect_girl;
	Coroutine myAnimationCoroutine;
	public float animationTime = 8.0f;

	public float AnimationPlayTimeCheck() {
		return animationTime;
	}

	public void AnimationStart() {
		gameObject.SetActive(true);

		// Running tweens are killed before the reset so they cannot overwrite the start values.
		myImage_girl.DOKill();
		myImage_man.DOKill();
		myRect_man.DOKill();
		myRect_girl.DOKill();

		// Start offsets: the man then moves from x -300 to -200 and the girl from 330 to 230, each
		// 100 units over 1 s.
		myRect_man.anchoredPosition = new Vector2(-300, 471);
		myRect_girl.anchoredPosition = new Vector2(330, 447);
		Color tempColor = new Color(1, 1, 1, 0);

		myImage_girl.color = tempColor;
		myImage_man.color = tempColor;

		// An earlier end or cancel switched the particles off.
		myParticle_flower.gameObject.SetActive(true);
		myParticle_wing.gameObject.SetActive(true);

		myAnimationCoroutine = StartCoroutine(MyAnimationRoutine());
	}

	IEnumerator MyAnimationRoutine() {
		myImage_man.DOFade(1, 1.0f);
		myRect_man.DOAnchorPosX(-200, 1.0f);

		myParticle_flower.Play();

		// With animationTime left at 8 s, the girl is fully in by 5 s and stays about 3 s.
		yield return new WaitForSeconds(4.0f);

		myParticle_wing.Play();
		myImage_girl.DOFade(1, 1.0f);
		myRect_girl.DOAnchorPosX(230, 1.0f);
	}

	public void AnimationEnd() {
		// Skips a panel that is already hidden, such as one cancelled earlier.
		if (!gameObject.activeSelf)
			return;

		if (myAnimationCoroutine != null)
			StopCoroutine(myAnimationCoroutine);
		myAnimationCoroutine = null;

		myImage_man.DOFade(0, 1.0f);
		// The particles and the object turn off only after the girl's 1 s fade completes.
		myImage_girl.DOFade(0, 1.0f).OnComplete(() => {
			myParticle_flower.gameObject.SetActive(false);
			myParticle_wing.gameObject.SetActive(false);
			gameObject.SetActive(false);
		});
	}
	
	public void AnimationCancel() {
		if (!gameObject.activeSelf)
			return;

		if (myAnimationCoroutine != null)
			StopCoroutine(myAnimationCoroutine);
		myAnimationCoroutine = null;

		myParticle_flower.Stop();
		myParticle_wing.Stop();
		myParticle_flower.gameObject.SetActive(false);
		myParticle_wing.gameObject.SetActive(false);

		myImage_girl.DOKill();
		myImage_man.DOKill();
		myRect_girl.DOKill();
		myRect_man.DOKill();
		gameObject.SetActive(false);
	}
}
