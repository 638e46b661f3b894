using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Puzzle board of the Game scene: the answer colours, the player's marks, touch marking, hearts,
/// winning, losing and leaving. The pad, pen and zoom controls are declarations only for now.
/// </summary>
public class GameManager : MonoBehaviour {
	// Mark of a cell; NON (0) is an empty cell, X a cell crossed out.
	public enum TILEINFO { NON, TRUE, X }
	// Stored in PlayerPrefs "ControlMode", where 1 is the pad.
	public enum CONTROLLERTYPE { TOUCH, PAD }
	// Pad directions start at 1: PadController indexes its sprites with (int)dir - 1.
	public enum DIRECTION { NON, UP, DOWN, LEFT, RIGHT }

	public int width;
	public int height;
	public Color[,] colorSet;
	public TILEINFO[,] myNote;
	public string imageName;

	public bool tileFill = true;
	public bool partNumMark;
	public bool autoFillCloss;

	public List<GameObject> dragList;
	public Transform miniMapViewObj;

	public CONTROLLERTYPE controllerType;
	public bool padDragOn;
	public bool padClickOn;

	public LineSetting lineSetting;
	public GameObject tileObj;
	public Sprite emptyTileSpr;
	public Sprite fillTileSpr;
	public Sprite xTileSpr;
	public GameObject lostHeartObj;
	public Image[] heartImgSet;
	public Sprite heartOffSpr;
	public GameSuccessAnimationManager successPanel;
	public GameFailAnimationManager failPanel;

	public int life = 3;

	private SpriteRenderer[,] tileSet;
	private TILEINFO strokeFrom;
	private TILEINFO strokeTo;
	private int lastX;
	private int lastY;
	private bool gameEnd = false;
	// Set by the player's marks or a restored save; LineSetting's auto X alone is not progress.
	private bool noteChanged = false;

	/// <summary>
	/// Reads the puzzle before LineSetting, which builds the clues from it one frame later.
	/// </summary>
	void Awake() {
		DataBase db = DataBase.GetInstance;
		// A retry reloads this scene, so the list it came from is kept.
		if (db.curScene != DataBase.SCENE.Game) {
			db.prevScene = db.curScene;
		}
		db.curScene = DataBase.SCENE.Game;

		DataBase.MapData data = db.curStageData;
		Texture2D atlas = db.playMap == DataBase.MAP.Big ? db.bigMapAtlas : db.normalMapAtlas;
		// Atlas y counts from the top, texture y from the bottom.
		int startX = data.xPos;
		int startY = atlas.height - data.yPos - data.height;
		width = data.width;
		height = data.height;

		if (db.bigMapZoneNum != 0) {
			// Pieces count row by row from the top-left, from 1.
			int col = (db.bigMapZoneNum - 1) % (data.width / data.size);
			int row = (db.bigMapZoneNum - 1) / (data.width / data.size);
			startX = data.xPos + data.size * col;
			startY = atlas.height - data.yPos - data.size * (row + 1);
			width = data.size;
			height = data.size;
		}

		colorSet = new Color[width, height];
		myNote = new TILEINFO[width, height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				colorSet[x, y] = atlas.GetPixel(startX + x, startY + y);
			}
		}
		imageName = data.name[db.CurrentLanguage];

		LoadProgress();
	}

	void Start() {
		DataBase.GetInstance.backButtonClickDelegate = BackButtonEvent;
		// Popups of the list screen are gone with it.
		DataBase.GetInstance.popUpDelegate = null;
		DataBase.GetInstance.doublePopUpDelegate = null;

		// The next button only serves the normal list.
		if (DataBase.GetInstance.prevScene != DataBase.SCENE.NormalList) {
			successPanel.nextBtn.SetActive(false);
			successPanel.nextBtn = null;
		}

		tileSet = new SpriteRenderer[width, height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				GameObject tile = Instantiate(tileObj, lineSetting.gameBoard.transform);
				tile.name = "Tile_" + x + "_" + y;
				// The board is one unit wide in its own space, centred on it.
				tile.transform.localPosition = new Vector3((x + 0.5f) / width - 0.5f, (y + 0.5f) / height - 0.5f, 0);
				tile.transform.localScale = new Vector3(1f / width, 1f / height, 1);
				tileSet[x, y] = tile.GetComponent<SpriteRenderer>();
				TileDraw(x, y);
			}
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			DataBase.GetInstance.BackButtonClickEvent();
		}

		// The clues are built a frame after Start; marks wait for them.
		if (gameEnd || controllerType != CONTROLLERTYPE.TOUCH || lineSetting.xTextObjSet == null) {
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
			if (!EventSystem.current.IsPointerOverGameObject()) {
				TouchStart();
			}
		}
		else if (Input.GetMouseButton(0) && dragList != null) {
			TouchMove();
		}

		if (Input.GetMouseButtonUp(0)) {
			TouchEnd();
		}
	}

	/// <summary>
	/// The cell under a screen point, or false when the point is off the board.
	/// </summary>
	bool BoardCell(Vector3 screenPos, out int x, out int y) {
		Vector3 world = Camera.main.ScreenToWorldPoint(screenPos);
		Vector3 local = lineSetting.gameBoard.transform.InverseTransformPoint(world);
		x = Mathf.FloorToInt((local.x + 0.5f) * width);
		y = Mathf.FloorToInt((local.y + 0.5f) * height);
		return x >= 0 && x < width && y >= 0 && y < height;
	}

	/// <summary>
	/// The first cell picks the stroke's change: fill or clear in fill mode, X or clear in X mode.
	/// Only cells in the first cell's state take it.
	/// </summary>
	void TouchStart() {
		int x, y;
		if (!BoardCell(Input.mousePosition, out x, out y)) {
			return;
		}

		TILEINFO mark = tileFill ? TILEINFO.TRUE : TILEINFO.X;
		strokeFrom = myNote[x, y] == mark ? mark : TILEINFO.NON;
		strokeTo = myNote[x, y] == mark ? TILEINFO.NON : mark;

		dragList = new List<GameObject>();
		lastX = x;
		lastY = y;
		DragCell(x, y);
	}

	/// <summary>
	/// Walks every cell between the last one and the one under the pointer, so a fast drag skips
	/// none.
	/// </summary>
	void TouchMove() {
		int x, y;
		if (!BoardCell(Input.mousePosition, out x, out y) || (x == lastX && y == lastY)) {
			return;
		}

		int fromX = lastX;
		int fromY = lastY;
		int steps = Mathf.Max(Mathf.Abs(x - fromX), Mathf.Abs(y - fromY));
		for (int i = 1; i <= steps && dragList != null; i++) {
			lastX = fromX + Mathf.RoundToInt((x - fromX) * (float)i / steps);
			lastY = fromY + Mathf.RoundToInt((y - fromY) * (float)i / steps);
			DragCell(lastX, lastY);
		}
	}

	void DragCell(int x, int y) {
		GameObject tile = tileSet[x, y].gameObject;
		if (!dragList.Contains(tile)) {
			dragList.Add(tile);
		}

		if (myNote[x, y] == strokeFrom) {
			SetMark(x, y, strokeTo);
		}
	}

	/// <summary>
	/// Marks a cell and updates its clues. A fill outside the picture costs a heart, takes an X
	/// instead and ends the stroke.
	/// </summary>
	void SetMark(int x, int y, TILEINFO mark) {
		noteChanged = true;
		if (mark == TILEINFO.TRUE && colorSet[x, y].a == 0) {
			myNote[x, y] = TILEINFO.X;
			TileDraw(x, y);
			TouchEnd();
			LoseHeart(x, y);
			return;
		}

		myNote[x, y] = mark;
		TileDraw(x, y);
		SoundManager.GetInstance.playEFT(mark == TILEINFO.TRUE ? SoundManager.GetInstance.eft_Game_TileTouch1
			: mark == TILEINFO.X ? SoundManager.GetInstance.eft_Game_TileTouch2 : SoundManager.GetInstance.eft_Game_TileTouch3);

		lineSetting.AxisXCheck(x);
		lineSetting.AxisYCheck(y);

		if (mark == TILEINFO.TRUE && IsSolved()) {
			StageClear();
		}
	}

	void TileDraw(int x, int y) {
		tileSet[x, y].sprite = myNote[x, y] == TILEINFO.TRUE ? fillTileSpr : myNote[x, y] == TILEINFO.X ? xTileSpr : emptyTileSpr;
	}

	bool IsSolved() {
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				if (colorSet[x, y].a != 0 && myNote[x, y] != TILEINFO.TRUE) {
					return false;
				}
			}
		}
		return true;
	}

	void LoseHeart(int x, int y) {
		life--;
		Instantiate(lostHeartObj, tileSet[x, y].transform);
		heartImgSet[life].sprite = heartOffSpr;

		if (life <= 0) {
			gameEnd = true;
			PlayerPrefs.DeleteKey(SaveKey());
			SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_Game_Fail);
			failPanel.gameObject.SetActive(true);
			DataBase.GetInstance.backButtonClickDelegate = ReturnList;
		}
	}

	/// <summary>
	/// Records the win: the picture's key, or the piece's key and the map's once every playable
	/// piece is won; the flags the list screens reveal it with; the counters; the cloud copy.
	/// </summary>
	void StageClear() {
		gameEnd = true;
		TouchEnd();
		DataBase db = DataBase.GetInstance;
		string key = db.curStage;
		PlayerPrefs.DeleteKey(SaveKey());

		bool mapWon = true;
		if (db.bigMapZoneNum != 0) {
			int pieceCount = db.curStageData.width * db.curStageData.height / (db.curStageData.size * db.curStageData.size);
			if (db.isClearBigmapStageSet == null || db.isClearBigmapStageSet.Length != pieceCount) {
				db.isClearBigmapStageSet = new bool[pieceCount];
			}
			if (!PlayerPrefs.HasKey(key + "_" + db.bigMapZoneNum)) {
				db.isClearBigmapStageSet[db.bigMapZoneNum - 1] = true;
			}
			PlayerPrefs.SetInt(key + "_" + db.bigMapZoneNum, 1);
			mapWon = NextPiece(key) == 0;
		}

		bool newWin = mapWon && !PlayerPrefs.HasKey(key);
		if (mapWon) {
			PlayerPrefs.SetInt(key, 1);
		}
		db.stageClr = db.bigMapZoneNum == 0 || newWin;

		if (newWin && db.prevScene == DataBase.SCENE.NormalList && db.curNormalStageSet != null && db.isClearNormalStageSet != null) {
			int index = System.Array.IndexOf(db.curNormalStageSet, key);
			if (index >= 0) {
				db.isClearNormalStageSet[index] = true;
			}
		}

		db.adClearCount++;
		PlayerPrefs.SetInt("ClearCount", PlayerPrefs.GetInt("ClearCount") + 1);
		PlayerPrefs.Save();
		GPGSMng.GetInstance.SaveToCloud();

		successPanel.gameObject.SetActive(true);
		db.backButtonClickDelegate = ReturnList;
	}

	/// <summary>
	/// The first playable piece of a map not yet won, or 0 when every one is (completeDivision
	/// pieces start won).
	/// </summary>
	int NextPiece(string key) {
		DataBase.MapData data = DataBase.GetInstance.mapData[key];
		int pieceCount = data.width * data.height / (data.size * data.size);
		for (int i = 1; i <= pieceCount; i++) {
			if (!data.completeDivision.Contains(i) && !PlayerPrefs.HasKey(key + "_" + i)) {
				return i;
			}
		}
		return 0;
	}

	string SaveKey() {
		if (DataBase.GetInstance.bigMapZoneNum == 0) {
			return "Save_" + DataBase.GetInstance.curStage;
		}
		return "Save_" + DataBase.GetInstance.curStage + "_" + DataBase.GetInstance.bigMapZoneNum;
	}

	/// <summary>
	/// Marks are saved as one digit per cell (the TILEINFO value), row by row from the bottom.
	/// </summary>
	void SaveProgress() {
		if (!noteChanged) {
			return;
		}

		StringBuilder note = new StringBuilder();
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				note.Append((int)myNote[x, y]);
			}
		}
		PlayerPrefs.SetString(SaveKey(), note.ToString());
		PlayerPrefs.Save();
	}

	void LoadProgress() {
		string note = PlayerPrefs.GetString(SaveKey());
		if (note.Length != width * height) {
			return;
		}

		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				myNote[x, y] = (TILEINFO)(note[y * width + x] - '0');
			}
		}
		noteChanged = true;
	}

	// Back button and back key: an unfinished board keeps its marks.
	public void BackButtonEvent() {
		if (!gameEnd) {
			SaveProgress();
		}
		ReturnList();
	}

	public void ReturnList() {
		SoundManager.GetInstance.ButtonClick();
		switch (DataBase.GetInstance.prevScene) {
			case DataBase.SCENE.BigmapList:
				SceneManager.LoadScene("BigmapListScene");
				break;
			case DataBase.SCENE.FinaleList:
				SceneManager.LoadScene("FinaleScene");
				break;
			default:
				SceneManager.LoadScene("NormalListScene");
				break;
		}
	}

	public void Retry() {
		SoundManager.GetInstance.ButtonClick();
		SceneManager.LoadScene("Game");
	}

	/// <summary>
	/// Plays the next stage of the page's set not yet won (a piece map's first piece left), or
	/// goes back when none is left.
	/// </summary>
	public void NextStage() {
		DataBase db = DataBase.GetInstance;
		if (db.curNormalStageSet == null) {
			ReturnList();
			return;
		}

		int cur = System.Array.IndexOf(db.curNormalStageSet, db.curStage);
		for (int i = 1; i <= db.curNormalStageSet.Length; i++) {
			string key = db.curNormalStageSet[(cur + i) % db.curNormalStageSet.Length];
			if (PlayerPrefs.HasKey(key)) {
				continue;
			}

			db.curStage = key;
			int.TryParse(key, out db.curStageNum);
			db.curStageData = db.mapData[key];
			db.bigMapZoneNum = db.curStageData.bigMap ? NextPiece(key) : 0;
			Retry();
			return;
		}
		ReturnList();
	}

	public void StartPadMove(DIRECTION dir) {
	}

	public void StopPadMove() {
	}

	public void UsePadDrag() {
	}

	public void UsePenDrag() {
	}

	/// <summary>
	/// Ends the stroke; the next press starts a new one.
	/// </summary>
	public void TouchEnd() {
		dragList = null;
	}

	// LineSetting's auto X of a solved line's empty cells.
	public void CheckImageDraw(int x, int y) {
		myNote[x, y] = TILEINFO.X;
		TileDraw(x, y);
	}

	public void ChangeFillMode(bool fillMode) {
		tileFill = fillMode;
	}

	public void MapPosCheck() {
	}
}
