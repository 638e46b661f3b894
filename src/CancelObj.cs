/*
 * Shows a cancel zone while the left mouse button is held and hides it again. OnEnable puts
 * everything into the hidden state: the UI element is placed at its start position, the image is
 * transparent and does not take raycasts, the button's normal tint is transparent and the world
 * object is inactive. CancelOn and CancelOff switch between the two states, and the isCancelOn
 * flag makes repeated calls do nothing until the other method has run.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class CancelObj : MonoBehaviour
{
    public Transform cancelGameObj;
    public Image cancelUiObjImg;
    public RectTransform cancelUIObj;
    public Button cancelBtn;

    ColorBlock myBtnColorBlock;

    bool isCancelOn=false;
    void OnEnable()
    {
        cancelUIObj.DOKill();
        cancelUIObj.anchoredPosition = new Vector3(0f, -165f, 0f);
        isCancelOn = false;
        cancelUiObjImg.color = new Color(1, 1, 1, 0f);
        cancelUiObjImg.raycastTarget = false;
        myBtnColorBlock = new ColorBlock();
        myBtnColorBlock.normalColor = new Color(1f, 1f, 1f, 0f);
        myBtnColorBlock.highlightedColor = new Color(1f, 1f, 1f, 1f);
        myBtnColorBlock.pressedColor = Color.white;
        myBtnColorBlock.disabledColor = Color.white;
        myBtnColorBlock.colorMultiplier = 1f;
        myBtnColorBlock.fadeDuration = 0.1f;
        cancelBtn.colors = myBtnColorBlock;
        cancelGameObj.gameObject.SetActive(false);
    }

    public void CancelOn()
    {
        // Requiring zero touches limits activation to mouse input, so a touch that the platform
        // also reports as mouse button 0 does not open the zone.
        if (isCancelOn == false&&Input.GetMouseButton(0)&&Input.touchCount==0)
        {
            cancelUiObjImg.DOKill();
            cancelUiObjImg.DOFade(1f, 0.5f);
            
            myBtnColorBlock.normalColor = new Color(1f, 1f, 1f, 0.2f);
            cancelBtn.colors = myBtnColorBlock;

            isCancelOn = true;
            // The UI element's position is converted from screen space to world space, and z is
            // then fixed at -5 for the world object.
            Vector3 tempPos = Camera.main.ScreenToWorldPoint(cancelUIObj.transform.position);
            cancelGameObj.transform.position = new Vector3(tempPos.x, tempPos.y, -5);
            cancelUiObjImg.raycastTarget = true;
            cancelGameObj.gameObject.SetActive(true);
        }
    }

    public void CancelOff()
    {
        if (isCancelOn==true)
        {
            cancelUiObjImg.DOKill();
            // The button's normal tint is cleared only after the 0.2 s fade finishes, while
            // raycasting and the world object switch off immediately below.
            cancelUiObjImg.DOFade(0f, 0.2f).OnComplete(() =>
            {
                myBtnColorBlock.normalColor = new Color(1f, 1f, 1f, 0f);
                cancelBtn.colors = myBtnColorBlock;
            });

            isCancelOn = false;
            cancelUiObjImg.raycastTarget = false;
            cancelGameObj.gameObject.SetActive(false);
        }
    }
}
