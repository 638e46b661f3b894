/*
 * Shows and hides the option panel and its back and reset buttons by tweening their scale. Each
 * target's running tween is killed first, so fast toggling restarts from the current scale. In the
 * Game scene with PAD control mode saved in PlayerPrefs, the pad position controller scales in
 * with the panel. On close the controller collapses vertically first, while the panel waits one
 * aniSpeed before shrinking.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class OptionOnOffAni : MonoBehaviour {

    public RectTransform myRectTransform;
    public RectTransform padUIPositionChangeController;
    public RectTransform backBtn;
    public RectTransform resetBtn;

    /// <summary>
    /// Duration of every scale tween here; also the panel's close delay after the pad collapses.
    /// </summary>
    private float aniSpeed = 0.3f;
    /// <summary>
    /// delay * 2 gives the reset button a 0.1 s stagger.
    /// </summary>
    private float delay = 0.05f;





    void Start()
    {
        // Starts hidden; OptionOn activates it only in the Game scene.
        if( padUIPositionChangeController != null )
        {
            padUIPositionChangeController.gameObject.SetActive( false );
        }
    }


    public void OptionOn()
    {
        //1.3 Edit - PadUI On(처음에만..)
        if( padUIPositionChangeController != null && padUIPositionChangeController.gameObject.activeSelf == false )
        {
            //inGame - Scene Change Effect 처리
            if( SceneManager.GetActiveScene().name == "Game" )
			{
                padUIPositionChangeController.gameObject.SetActive( true );

                // Activated flat on Y so PadControllerSetOn can grow it open. Outside PAD mode it
                // stays flat unless that method is called.
                padUIPositionChangeController.localScale = new Vector3( 1f , 0 , 1f );
            }
        }
        //~1.3

        myRectTransform.DOKill(false);
        myRectTransform.DOScale(1f, aniSpeed).SetEase(Ease.OutBack);


        //1.1 add - 패드 UI 처리 - Screen에 따른 리사이징 (BGM 등...ㅠ)
        if( padUIPositionChangeController != null && PlayerPrefs.GetInt("ControlMode") == (int)GameManager.CONTROLLERTYPE.PAD )
		{
			//inGame - Scene Change Effect 처리
			if( SceneManager.GetActiveScene().name == "Game" )
			{
				padUIPositionChangeController.DOKill(false);

                PadControllerSetOn();
            }
        }
        //~1.1

        if( backBtn != null )
        {
            backBtn.DOKill(false);
            backBtn.DOScale(1f, aniSpeed).SetEase(Ease.OutBack);
        }

        if( resetBtn != null )
        {
            resetBtn.DOKill(false);
            resetBtn.DOScale(1f, aniSpeed).SetEase(Ease.OutBack).SetDelay(delay * 2);
        }
    }

    public void OptionOff()
    {
		//1.1 add - 패드 UI 처리 - Screen에 따른 리사이징 (BGM 등...ㅠ)
		if( padUIPositionChangeController != null && PlayerPrefs.GetInt("ControlMode") == (int)GameManager.CONTROLLERTYPE.PAD)
		{
			//inGame - Scene Change Effect 처리
			if( SceneManager.GetActiveScene().name == "Game" )
			{
				PadControllerSetOff();

				myRectTransform.DOKill( false );
				myRectTransform.DOScale( 0f, aniSpeed ).SetEase( Ease.InBack ).SetDelay( aniSpeed );
			}
			else
			{
				myRectTransform.DOKill(false);
				myRectTransform.DOScale(0f, aniSpeed).SetEase(Ease.InBack);
			}
		}
		else
		//~1.1
		{
	        myRectTransform.DOKill(false);
	        myRectTransform.DOScale(0f, aniSpeed).SetEase(Ease.InBack);
		}

        if( backBtn != null )
        {
            backBtn.DOKill(false);
            backBtn.DOScale(0f, aniSpeed).SetEase(Ease.InBack);
        }

        if( resetBtn != null )
        {
            resetBtn.DOKill(false);
            resetBtn.DOScale(0f, aniSpeed).SetEase(Ease.InBack).SetDelay(delay * 2);
        }
    }

    public void PadControllerSetOn()
    {
        padUIPositionChangeController.DOKill( false );
        // Scales all axes to 1, undoing the Y-only collapse from PadControllerSetOff.
        padUIPositionChangeController.DOScale( 1f , aniSpeed );
    }

    public void PadControllerSetOff()
    {
        padUIPositionChangeController.DOKill( false );
        // Only Y is tweened, so X and Z stay at 1 for the next SetOn.
        padUIPositionChangeController.DOScaleY( 0f , aniSpeed );
    }
}
