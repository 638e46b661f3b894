/// <summary>
/// One panel of the intro story, driven in order by IntroManager.
/// </summary>
public interface IIntroAnimation {
	float AnimationPlayTimeCheck();
	void AnimationStart();
	void AnimationEnd();
	void AnimationCancel();
}
