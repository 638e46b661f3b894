using UnityEngine;

/// <summary>
/// UI of the Game scene: the fill-mode buttons, the pad mode and the ad count. Declarations only
/// for now.
/// </summary>
public class GameUImanager : MonoBehaviour {

	public void tileFillImgChange(bool fillMode) {
	}

	public void PadModeSelect() {
	}

	public void StopAdCount() {
	}

	public bool CheckShowAds() {
		return false;
	}

	public void ShowAds() {
	}
}
