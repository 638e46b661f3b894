/*
 * Floats a lost-heart marker upward and fades it out after two frames. It moves to its grandparent
 * and swaps through three sprites, then destroys itself 0.9 s later.
 */
using UnityEngine;
using DG.Tweening;

public class LostHeartAni : MonoBehaviour {

    public Sprite[] mysprSet;
    public SpriteRenderer myImg;

    void Start()
	{
        StartCoroutine(HeartAniStart());
    }

    System.Collections.IEnumerator HeartAniStart()
    {
        // Waits two frames before reading stage data and reparenting.
        yield return null;
        yield return null;

        float moveSize = 0;
        if (!DataBase.GetInstance.curStageData.bigMap)
        {
            // Rise shrinks as the board widens: width 5 gives 0.1, width 10 gives 0.05. Big maps
            // divide by size instead.
            moveSize = 0.1f * (5.0f / DataBase.GetInstance.curStageData.width);
        }
        else
        {
            moveSize = 0.1f * (5.0f / DataBase.GetInstance.curStageData.size);
        }

        gameObject.transform.DOLocalMoveY(moveSize, 0.8f).SetRelative(true);
        myImg.DOColor(new Color(1f, 1f, 1f, 0f), 0.6f).SetDelay(0.4f);

        gameObject.transform.SetParent(gameObject.transform.parent.parent);
        gameObject.transform.position += new Vector3(0, 0, -5.0f);

        yield return new WaitForSeconds(0.25f);
        // mysprSet needs at least three entries.
        myImg.sprite = mysprSet[1];

        yield return new WaitForSeconds(0.2f);
        myImg.sprite = mysprSet[2];

        yield return new WaitForSeconds(0.45f);

        Destroy(gameObject);
    }
}
