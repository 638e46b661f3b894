using UnityEngine;

/// <summary>
/// One tile of the first-run tutorial board, marked and cleared by FirstTutorialPopup.
/// Declarations only for now.
/// </summary>
public class FirstTutorialTile : MonoBehaviour
{
    public bool isCheck;

    public void CheckTile()
    {
    }

    public void RemoveTile()
    {
    }

    public void RemoveTileQuick()
    {
    }
}
