using UnityEngine;

/// <summary>
/// Big-map list of a chapter: opens the Game scene for a chosen piece and checks for a newly won
/// illustration. Declarations only for now.
/// </summary>
public class BigmapListManager : MonoBehaviour
{
    public void GetNewIllustCheck()
    {
    }

    public void GameSceneOpen()
    {
    }
}
