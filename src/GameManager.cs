using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Puzzle board of the Game scene: the answer colours, the player's marks, touch marking, hearts,
/// winning, losing and leaving; the pad, the pen, pinch zoom and cancelling a stroke.
/// </summary>
public class GameManager : MonoBehaviour {
	// Mark of a cell; NON (0) is an empty cell, X a cell crossed out.
	public enum TILEINFO { NON, TRUE, X }
	// Stored in PlayerPrefs "ControlMode", where 1 is the pad and 2 the pen.
	public enum CONTROLLERTYPE { TOUCH, PAD, PEN }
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

	// Only the chosen mode's controls show; the select tile marks the pad's cursor and the pen's tip.
	public GameObject padControllerObj;
	public GameObject penControllerObj;
	public GameObject selectTileObj;
	public PenMove penMove;
	public CancelObj cancelObj;
	public Image scrollPadImg;
	public Sprite scrollPadOnSpr;
	public Sprite scrollPadOffSpr;

	private SpriteRenderer[,] tileSet;
	private TILEINFO strokeFrom;
	private TILEINFO strokeTo;
	private int lastX;
	private int lastY;
	private bool gameEnd = false;
	// Set by the player's marks or a restored save; LineSetting's auto X alone is not progress.
	private bool noteChanged = false;

	// Each cell the stroke changed as {x, y, mark before}, so a cancel can put it back.
	private List<int[]> strokeUndo;
	private CONTROLLERTYPE shownType = (CONTROLLERTYPE)(-1);
	private int selectX = -1;
	private int selectY;
	private int padX;
	private int padY;
	private bool padClickWas = false;
	private Coroutine padMoveRoutine;
	private bool pinchOn = false;
	private float pinchDist;
	private Vector2 pinchMid;
	private bool zoomed = false;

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

		// The options kept in PlayerPrefs; auto check and auto fill start on.
		controllerType = (CONTROLLERTYPE)PlayerPrefs.GetInt("ControlMode");
		partNumMark = PlayerPrefs.GetInt("AutoCheck", 1) == 1;
		autoFillCloss = PlayerPrefs.GetInt("AutoFill", 1) == 1;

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
		// The pad's cursor starts on the top-left cell.
		padY = height - 1;
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				GameObject tile = Instantiate(tileObj, lineSetting.gameBoard.transform);
				tile.name = "Tile_" + x + "_" + y;
				CellPlace(tile.transform, x, y, 0);
				tileSet[x, y] = tile.GetComponent<SpriteRenderer>();
				TileDraw(x, y);
			}
		}
	}

	// Puts an object on a cell: the board is one unit wide in its own space, centred on it.
	void CellPlace(Transform t, int x, int y, float z) {
		t.localPosition = new Vector3((x + 0.5f) / width - 0.5f, (y + 0.5f) / height - 0.5f, z);
		t.localScale = new Vector3(1f / width, 1f / height, 1);
	}

	// Marks wait for the clues, built a frame after Start, and end with the game.
	bool BoardReady() {
		return !gameEnd && lineSetting.xTextObjSet != null;
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			DataBase.GetInstance.BackButtonClickEvent();
		}

		if (controllerType != shownType) {
			ControllerShow();
		}

		if (!BoardReady()) {
			return;
		}

		PinchZoom();

		// A mouse stroke released on the cancel object is undone.
		if (Input.GetMouseButtonUp(0) && dragList != null && OnCancelObj()) {
			CancelStroke();
		}

		if (controllerType == CONTROLLERTYPE.PAD) {
			PadUpdate();
			return;
		}
		if (controllerType == CONTROLLERTYPE.PEN) {
			PenUpdate();
			return;
		}

		// A second finger during a stroke undoes it.
		if (dragList != null && Input.touchCount > 1) {
			CancelStroke();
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
		// A zoomed board shows only the part on its panel, which is one unit wide.
		Vector3 panel = lineSetting.gamePanel.transform.InverseTransformPoint(world);
		x = Mathf.FloorToInt((local.x + 0.5f) * width);
		y = Mathf.FloorToInt((local.y + 0.5f) * height);
		return x >= 0 && x < width && y >= 0 && y < height && Mathf.Abs(panel.x) <= 0.5f && Mathf.Abs(panel.y) <= 0.5f;
	}

	void TouchStart() {
		int x, y;
		if (BoardCell(Input.mousePosition, out x, out y)) {
			StrokeStart(x, y);
		}
	}

	/// <summary>
	/// The first cell picks the stroke's change: fill or clear in fill mode, X or clear in X mode.
	/// Only cells in the first cell's state take it.
	/// </summary>
	void StrokeStart(int x, int y) {
		TILEINFO mark = tileFill ? TILEINFO.TRUE : TILEINFO.X;
		strokeFrom = myNote[x, y] == mark ? mark : TILEINFO.NON;
		strokeTo = myNote[x, y] == mark ? TILEINFO.NON : mark;

		dragList = new List<GameObject>();
		strokeUndo = new List<int[]>();
		lastX = x;
		lastY = y;
		cancelObj.CancelOn();
		DragCell(x, y);
	}

	void TouchMove() {
		int x, y;
		if (BoardCell(Input.mousePosition, out x, out y)) {
			StrokeMoveTo(x, y);
		}
	}

	/// <summary>
	/// Walks every cell between the last one and the given one, so a fast drag skips none.
	/// </summary>
	void StrokeMoveTo(int x, int y) {
		if (x == lastX && y == lastY) {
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
			strokeUndo.Add(new int[] { x, y, (int)myNote[x, y] });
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
			int pieceCount = PieceCount(db.curStageData);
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
		db.backButtonClickDelegate = null;
		StartCoroutine(SuccessBackKey());
	}

	// The back key leaves as the list button does, once that takes taps (after a due ad).
	IEnumerator SuccessBackKey() {
		Button listBtn = successPanel.listBtn.GetComponent<Button>();
		yield return new WaitUntil(() => listBtn.interactable);
		DataBase.GetInstance.backButtonClickDelegate = ReturnList;
	}

	/// <summary>
	/// The first playable piece of a map not yet won, or 0 when every one is (completeDivision
	/// pieces start won).
	/// </summary>
	int NextPiece(string key) {
		DataBase.MapData data = DataBase.GetInstance.mapData[key];
		for (int i = 1; i <= PieceCount(data); i++) {
			if (!data.completeDivision.Contains(i) && !PlayerPrefs.HasKey(key + "_" + i)) {
				return i;
			}
		}
		return 0;
	}

	int PieceCount(DataBase.MapData data) {
		return data.width * data.height / (data.size * data.size);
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

	// Shows only the chosen mode's controls; a change ends the stroke and the pad's move.
	void ControllerShow() {
		shownType = controllerType;
		padControllerObj.SetActive(controllerType == CONTROLLERTYPE.PAD);
		penControllerObj.SetActive(controllerType == CONTROLLERTYPE.PEN);
		StopPadMove();
		TouchEnd();
		if (controllerType == CONTROLLERTYPE.TOUCH) {
			SelectCell(-1, 0);
		}
	}

	// Puts the select tile on a cell and lights its column and row clues; x -1 clears it.
	void SelectCell(int x, int y) {
		if (x == selectX && y == selectY) {
			return;
		}
		if (selectX >= 0) {
			lineSetting.SelectTextColorChange(selectX, selectY, false);
		}
		selectX = x;
		selectY = y;
		selectTileObj.SetActive(x >= 0);
		if (x >= 0) {
			lineSetting.SelectTextColorChange(x, y, true);
			CellPlace(selectTileObj.transform, x, y, -3);
		}
	}

	/// <summary>
	/// The cursor shows its cell; a press of the fill or X button marks it (with the scroll pad's
	/// drag on, PadTouch has already done so) and its release ends the stroke.
	/// </summary>
	void PadUpdate() {
		SelectCell(padX, padY);
		if (padClickOn && !padClickWas && dragList == null) {
			UsePadDrag();
		}
		else if (!padClickOn && padClickWas) {
			TouchEnd();
		}
		padClickWas = padClickOn;
	}

	/// <summary>
	/// Moves the cursor a cell at once, then every 0.1 s after 0.3 s while held.
	/// </summary>
	public void StartPadMove(DIRECTION dir) {
		StopPadMove();
		padMoveRoutine = StartCoroutine(PadMove(dir));
	}

	IEnumerator PadMove(DIRECTION dir) {
		PadStep(dir);
		yield return new WaitForSeconds(0.3f);
		while (true) {
			PadStep(dir);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void StopPadMove() {
		if (padMoveRoutine != null) {
			StopCoroutine(padMoveRoutine);
			padMoveRoutine = null;
		}
	}

	// One cell on, kept on the board; with the scroll pad's drag on, a held button marks it too.
	void PadStep(DIRECTION dir) {
		if (!BoardReady()) {
			return;
		}
		padX = Mathf.Clamp(padX + (dir == DIRECTION.RIGHT ? 1 : dir == DIRECTION.LEFT ? -1 : 0), 0, width - 1);
		padY = Mathf.Clamp(padY + (dir == DIRECTION.UP ? 1 : dir == DIRECTION.DOWN ? -1 : 0), 0, height - 1);
		SelectCell(padX, padY);
		if (padDragOn && padClickOn && dragList != null) {
			StrokeMoveTo(padX, padY);
		}
	}

	// Starts a stroke on the pad's cursor cell.
	public void UsePadDrag() {
		if (!BoardReady()) {
			return;
		}
		StrokeStart(padX, padY);
	}

	// The scroll pad: while on, a held fill or X button marks every cell the cursor moves onto.
	public void PadDragChange() {
		SoundManager.GetInstance.ButtonClick();
		padDragOn = !padDragOn;
		scrollPadImg.sprite = padDragOn ? scrollPadOnSpr : scrollPadOffSpr;
	}

	/// <summary>
	/// The cell under the pen's tip shows; during the pen button's stroke every cell the tip passes
	/// takes its mark, until a finger is lifted.
	/// </summary>
	void PenUpdate() {
		int x, y;
		if (BoardCell(penMove.penObj.transform.position, out x, out y)) {
			SelectCell(x, y);
			if (dragList != null) {
				StrokeMoveTo(x, y);
			}
		}
		else {
			SelectCell(-1, 0);
		}

		bool fingerUp = Input.GetMouseButtonUp(0);
		foreach (Touch touch in Input.touches) {
			fingerUp |= touch.phase == TouchPhase.Ended;
		}
		if (fingerUp && dragList != null) {
			TouchEnd();
		}
	}

	// The pen button starts a stroke on the cell under the pen's tip.
	public void UsePenDrag() {
		int x, y;
		if (!BoardReady() || !BoardCell(penMove.penObj.transform.position, out x, out y)) {
			return;
		}
		StrokeStart(x, y);
	}

	/// <summary>
	/// Ends the stroke; the next press starts a new one.
	/// </summary>
	public void TouchEnd() {
		dragList = null;
		strokeUndo = null;
		cancelObj.CancelOff();
	}

	/// <summary>
	/// Undoes the stroke: its cells, and the auto X they brought, back as they were.
	/// </summary>
	void CancelStroke() {
		List<int[]> undo = strokeUndo;
		TouchEnd();
		for (int i = undo.Count - 1; i >= 0; i--) {
			myNote[undo[i][0], undo[i][1]] = (TILEINFO)undo[i][2];
			TileDraw(undo[i][0], undo[i][1]);
		}
		foreach (int[] cell in undo) {
			lineSetting.AxisXCheck(cell[0]);
			lineSetting.AxisYCheck(cell[1]);
		}
	}

	// Whether the pointer is on the cancel object, which takes raycasts only while shown.
	bool OnCancelObj() {
		List<RaycastResult> hits = new List<RaycastResult>();
		EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = Input.mousePosition }, hits);
		return hits.Exists(hit => hit.gameObject == cancelObj.cancelUIObj.gameObject);
	}

	// The options' reset: every mark cleared; the caller updates the clues.
	public void ResetNote() {
		TouchEnd();
		noteChanged = false;
		PlayerPrefs.DeleteKey(SaveKey());
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				myNote[x, y] = TILEINFO.NON;
				TileDraw(x, y);
			}
		}
	}

	// LineSetting's auto X of a solved line's empty cells.
	public void CheckImageDraw(int x, int y) {
		if (strokeUndo != null) {
			strokeUndo.Add(new int[] { x, y, (int)myNote[x, y] });
		}
		myNote[x, y] = TILEINFO.X;
		TileDraw(x, y);
	}

	public void ChangeFillMode(bool fillMode) {
		tileFill = fillMode;
	}

	/// <summary>
	/// Two fingers on the board pinch to zoom it, up to five cells across, and move it with their
	/// midpoint. The clue bars slide in when the zoom leaves 1 and back when it returns.
	/// </summary>
	void PinchZoom() {
		if (Input.touchCount != 2 || Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended) {
			pinchOn = false;
			return;
		}

		Vector2 p0 = Input.GetTouch(0).position;
		Vector2 p1 = Input.GetTouch(1).position;
		Vector2 mid = (p0 + p1) / 2;
		if (!pinchOn) {
			// Fingers on the pen, the pad or a button do not pinch.
			if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) || EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId)) {
				return;
			}
			pinchOn = true;
		}
		else {
			Transform board = lineSetting.gameBoard.transform;
			float scale = board.localScale.x;
			float size = Mathf.Clamp(scale * Vector2.Distance(p0, p1) / Mathf.Max(pinchDist, 1), 1, Mathf.Max(1, Mathf.Max(width, height) / 5f));
			// The board's point under the old midpoint goes under the new one.
			Vector3 from = PanelPoint(pinchMid);
			board.localPosition = PanelPoint(mid) + (board.localPosition - from) * (size / scale);
			lineSetting.SetMapSize(size);
			lineSetting.LineSizeSetting();

			if (zoomed != size > 1) {
				zoomed = size > 1;
				lineSetting.XTextSetPosChangeStart();
				lineSetting.YTextSetPosChangeStart();
			}
		}
		pinchDist = Vector2.Distance(p0, p1);
		pinchMid = mid;
	}

	// A screen point in the panel's space, where the board at zoom 1 is one unit wide.
	Vector3 PanelPoint(Vector2 screenPos) {
		Vector3 local = lineSetting.gamePanel.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
		return new Vector3(local.x, local.y, 0);
	}

	/// <summary>
	/// Keeps the zoomed board over its whole panel, and moves the minimap's view frame (its size at
	/// zoom 1 the minimap's) over the part in view.
	/// </summary>
	public void MapPosCheck() {
		Transform board = lineSetting.gameBoard.transform;
		float size = board.localScale.x;
		float limit = (size - 1) / 2;
		board.localPosition = new Vector3(Mathf.Clamp(board.localPosition.x, -limit, limit), Mathf.Clamp(board.localPosition.y, -limit, limit), board.localPosition.z);

		Vector2 frame = ((RectTransform)miniMapViewObj).sizeDelta;
		miniMapViewObj.localPosition = new Vector3(-board.localPosition.x / size * frame.x, -board.localPosition.y / size * frame.y, 0);
	}
}
