using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One tile of the first-run tutorial board, marked and cleared by FirstTutorialPopup. Its Image is
/// Filled: a mark fills it in, clearing empties it again.
/// </summary>
public class FirstTutorialTile : MonoBehaviour
{
    public bool isCheck;

    private Image myImage;

    private void Awake()
    {
        myImage = this.gameObject.GetComponent<Image>();
    }

    public void CheckTile()
    {
        isCheck = true;
        myImage.DOKill();
        myImage.DOFillAmount(1f, 0.15f);
    }

    public void RemoveTile()
    {
        isCheck = false;
        myImage.DOKill();
        myImage.DOFillAmount(0f, 0.15f);
    }

    // Clears the tile at once, for a stage change.
    public void RemoveTileQuick()
    {
        isCheck = false;
        myImage.DOKill();
        myImage.fillAmount = 0f;
    }
}
