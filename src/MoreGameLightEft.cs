/*
 * Plays a one-shot light flash. After a 2 s wait the rect grows from zero to 1.5 scale while the
 * image fades out and its sprites play once, 0.1 s apart. The animationOn flag ignores new starts
 * while a run is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class MoreGameLightEft : MonoBehaviour
{
    [SerializeField]
    private RectTransform myRect;
    [SerializeField]
    private Image myImg;
    [SerializeField]
    private Sprite[] myImgSprSet;

    private bool animationOn;

    // Start is called before the first frame update
    void Start()
    {
        // Plays automatically only while the popup has never been opened and character select is
        // the current scene.
        if(PlayerPrefs.GetInt("MoreGamePopupOn") == 0 && Singleton<DataBase>.GetInstance.curScene == DataBase.SCENE.CharacterSelect)
        {
            AnimationStart();
        }
    }

    public void AnimationStart()
    {
        StartCoroutine(EffectAnimationRoutine());
    }

    IEnumerator EffectAnimationRoutine()
    {
        // Ignores calls made while a run is active, including during its final 1 s wait.
        if (animationOn) yield break;

        animationOn = true;

        yield return new WaitForSeconds(2f);

        myRect.DOKill();
        myImg.DOKill();

        // Resets scale, alpha and the first frame, so repeated runs look the same.
        myRect.localScale = Vector2.zero;
        myImg.color = Color.white;
        myImg.sprite = myImgSprSet[0];

        myRect.DOScale(new Vector3(1.5f, 1.5f, 0f), 1f).SetEase(Ease.OutCirc);
        myImg.DOFade(0f, 0.4f).SetEase(Ease.Linear).SetDelay(0.5f);

        for (int a = 0; a < myImgSprSet.Length; a++)
        {
            myImg.sprite = myImgSprSet[a];
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1f);

        animationOn = false;
    }
}
