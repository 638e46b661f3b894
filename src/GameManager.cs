using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puzzle board of the Game scene: the answer colours, the player's marks and the touch, pen and
/// pad controls. Declarations only for now.
/// </summary>
public class GameManager : MonoBehaviour {
	// Mark of a cell; NON (0) is an empty cell.
	public enum TILEINFO { NON, TRUE }
	// Stored in PlayerPrefs "ControlMode", where 1 is the pad.
	public enum CONTROLLERTYPE { TOUCH, PAD }
	// Pad directions start at 1: PadController indexes its sprites with (int)dir - 1.
	public enum DIRECTION { NON, UP, DOWN, LEFT, RIGHT }

	public int width;
	public int height;
	public Color[,] colorSet;
	public TILEINFO[,] myNote;
	public string imageName;

	public bool tileFill;
	public bool partNumMark;
	public bool autoFillCloss;

	public List<GameObject> dragList;
	public Transform miniMapViewObj;

	public CONTROLLERTYPE controllerType;
	public bool padDragOn;
	public bool padClickOn;

	public void StartPadMove(DIRECTION dir) {
	}

	public void StopPadMove() {
	}

	public void UsePadDrag() {
	}

	public void UsePenDrag() {
	}

	public void TouchEnd() {
	}

	public void CheckImageDraw(int x, int y) {
	}

	public void ChangeFillMode(bool fillMode) {
	}

	public void MapPosCheck() {
	}
}
