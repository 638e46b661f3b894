/*
 * Builds a picture-puzzle board on top of GameManager's data: it derives the solution grid from
 * colour alpha, creates one clue label per column and per row, and draws the grid lines. Start
 * waits one frame, then fills answer and creates the labels in TextSetting, computing each clue
 * once through AxisXCheck and AxisYCheck. Those two methods are public and can be re-run for a
 * single line; they colour the run-length numbers against gameManager.myNote and may start a
 * coroutine that calls CheckImageDraw on leftover cells. TextObjMove runs every frame to keep the
 * label strips aligned with the board. SetMapSize, TextPosChange and LineSizeSetting respond to
 * zoom, and the two toggle methods slide the label strips in and out.
 */
using System.Text.RegularExpressions;
using UnityEngine.UI;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LineSetting : MonoBehaviour {

	public GameObject gameParent;
	public GameObject gamePanel;
	public GameObject gameBoard;
	public Camera mainCamera;
	public GameObject line;
	public Sprite selectLineSpr;
	public Sprite nonSelectLineSpr;
	public GameManager gameManager;

	/// <summary>
	/// Product of the relevant transform x-scales. LineSettingStart includes gameParent in the
	/// product; TextSetting and TextPosChange leave it out.
	/// </summary>
	private float mapSize;
	private int width;
	private int height;
	/// <summary>
	/// Shared with gameManager (the same array reference). A cell belongs to the picture when its
	/// alpha is non-zero.
	/// </summary>
	public Color[,] colorSet;
	/// <summary>
	/// Solution grid indexed [x, y], with y = 0 at the bottom row of lines. It is filled column by
	/// column inside TextSetting.
	/// </summary>
	public bool[,] answer;

	/// <summary>
	/// Holds only the thin (normal) lines, so LineSizeSetting never resizes the border lines or the
	/// lines at every fifth cell.
	/// </summary>
	public List<Transform> lineXSet = new List<Transform>();
	public List<Transform> lineYSet = new List<Transform>();

	public GameObject xTextSet;
	public GameObject yTextSet;
	public GameObject xTextObj;
	public GameObject yTextObj;
	public GameObject textLineObj;

	public Sprite[] numSpr;

	/// <summary>
	/// Clue label objects, one per column and one per row. Their child 0 carries the highlight
	/// sprite swapped by SelectTextColorChange.
	/// </summary>
	public GameObject[] xTextObjSet;
	public GameObject[] yTextObjSet;
	/// <summary>
	/// Divider markers between groups of five clues. They are hidden until the board is zoomed
	/// (scale not 1).
	/// </summary>
	public GameObject[] xTextLineObjSet;
	public GameObject[] yTextLineObjSet;

	/// <summary>
	/// Handle of the slide step that is currently running, so a toggle can stop it. Each step
	/// replaces this handle when it restarts itself.
	/// </summary>
	public Coroutine xTextSetPosChange;
	public Coroutine yTextSetPosChange;

	/// <summary>
	/// Records which way the next toggle slides: false means the next call slides up, true means it
	/// slides down.
	/// </summary>
	private bool xTextSetPosChangeOn = false;
	private bool yTextSetPosChangeOn= false;

	/// <summary>
	/// Grid line thickness in local units. It is derived from the camera's orthographic size and
	/// the screen height.
	/// </summary>
	public float lineSize;

	[SerializeField] private Color answerTextColor;
	[SerializeField] private Color normalTextColor1;
	[SerializeField] private Color normalTextColor2;
	public Color normalLineColor;
	public Color midLineColor;
	public Color endLineColor;

	/// <summary>
	/// Rich-text colour tags placed around clue numbers. TextColorSetting rebuilds them from the
	/// serialized colours.
	/// </summary>
	private string color_1 = "<color=#ffffff>";
	private string color_2 = "<color=#ffffff>";
	private string answerColor = "<color=#000000>";

	/// <summary>
	/// The one-frame yield comes before reading gameManager's width, height and colorSet.
	/// TextSetting must run before anything calls AxisXCheck or AxisYCheck, because it both
	/// allocates the label arrays and fills answer.
	/// </summary>
	IEnumerator Start () {
		TextColorSetting ();
		yield return null;

		lineXSet.Clear ();
		lineYSet.Clear ();

		width = gameManager.width;
		height = gameManager.height;

		colorSet = gameManager.colorSet;
		// A fresh all-false grid. TextSetting sets cells to true as it scans colorSet.
		answer = new bool[width, height];

		TextSetting (width, height);
		LineSettingStart (width, height);

		// Starts the per-frame loop that follows the board's position.
		StartCoroutine (TextObjMove ());
	}

	/// <summary>
	/// Converts each serialized Color to a hex string with ColorUtility.ToHtmlStringRGBA and wraps
	/// it as a "&lt;color=#...&gt;" rich-text tag for the TextMesh labels.
	/// </summary>
	private void TextColorSetting() {
		string textHtml = ColorUtility.ToHtmlStringRGBA (answerTextColor);
		textHtml.Remove (textHtml.Length-1);
		textHtml.Remove (textHtml.Length-1);
		answerColor = "<color=#" + textHtml + ">";

		string textHtml1 = ColorUtility.ToHtmlStringRGBA (normalTextColor1);
		textHtml1.Remove (textHtml.Length-1);
		textHtml1.Remove (textHtml.Length-1);
		color_1 = "<color=#" + textHtml1 + ">";

		string textHtml2 = ColorUtility.ToHtmlStringRGBA (normalTextColor2);
		textHtml2.Remove (textHtml.Length-1);
		textHtml2.Remove (textHtml.Length-1);
		color_2 = "<color=#" + textHtml2 + ">";
	}

	/// <summary>
	/// Rebuilds row yPos's clue text from left to right. lightCount is the length of the current
	/// run of answer cells, checkLightCount counts how many of that run the player marked TRUE, and
	/// checkCount numbers the runs so that colours alternate. Example, width 5 with answer T T F T
	/// F: the result is " 2 1", where 2 is run 1 (color_2) and 1 is run 2 (color_1).
	/// </summary>
	public void AxisYCheck(int yPos) {
		int checkCount = 0;
		int lightCount = 0;
		int checkLightCount = 0;

		int totalCount = 0;
		int totalLightCount = 0;

		// Counts cells whose mark agrees with the answer: marked TRUE on an answer cell, or
		// anything other than TRUE on an empty cell. When it reaches width, the whole row matches.
		int myNoteInputCount = 0;
		int myNoteInputLightCount = 0;

		TextMesh yText = yTextObjSet[yPos].GetComponent<TextMesh> ();
		yText.text = string.Empty;

		for (int x = 0; x < width; x++) {
			if (answer [x, yPos]) {
				lightCount++;
				totalLightCount++;

				if (gameManager.myNote [x, yPos] == GameManager.TILEINFO.TRUE) {
					checkLightCount++;
					myNoteInputLightCount++;
					myNoteInputCount++;
				}

			} else {
				if (gameManager.myNote [x, yPos] != GameManager.TILEINFO.TRUE) {
					myNoteInputCount++;
				}

				// An empty cell with no open run before it adds nothing. A run is closed only by
				// the first empty cell after it.
				if (lightCount == 0 && yText.text == string.Empty) {

				} else if (lightCount != 0) {
					checkCount++;
					yText.text += " ";

					// A fully marked run is shown in answerColor only when the cells bounding it
					// are not marked TRUE: the current cell x, and x - lightCount - 1 just before
					// the run. When the run starts at column 0, only cell x is checked.
					if (checkLightCount == lightCount && gameManager.partNumMark) {
						if (x - lightCount != 0) {
							if (gameManager.myNote [x, yPos] != GameManager.TILEINFO.TRUE && gameManager.myNote [x - lightCount - 1, yPos] != GameManager.TILEINFO.TRUE) {
								yText.text += answerColor + lightCount.ToString () + "</color>";
							} else {
								if (checkCount % 2 == 0) {
									yText.text += color_1 + lightCount.ToString () + "</color>";
								} else {
									yText.text += color_2 + lightCount.ToString () + "</color>";
								}
							}
						} else {
							if (gameManager.myNote [x, yPos] != GameManager.TILEINFO.TRUE) {
								yText.text += answerColor + lightCount.ToString () + "</color>";
							} else {
								if (checkCount % 2 == 0) {
									yText.text += color_1 + lightCount.ToString () + "</color>";
								} else {
									yText.text += color_2 + lightCount.ToString () + "</color>";
								}
							}
						}
					} else {
						if (checkCount % 2 == 0) {
							yText.text += color_1 + lightCount.ToString () + "</color>";
						} else {
							yText.text += color_2 + lightCount.ToString () + "</color>";
						}
					}

					lightCount = 0;
					checkLightCount = 0;
				}
			}

            // The last column closes a run that reaches the right edge. Such a run spans x -
            // lightCount + 1 through x, so x - lightCount is the cell just before it. If that
            // index is negative, the run fills the whole row.
            if (x == width - 1) {
				if (lightCount != 0) {
					checkCount++;
					yText.text += " ";

					if (checkLightCount == lightCount && gameManager.partNumMark) {
						if (x - lightCount >= 0) {
							if (gameManager.myNote [x - lightCount, yPos] != GameManager.TILEINFO.TRUE) {
								yText.text += answerColor + lightCount.ToString () + "</color>";
							} else {
								if (checkCount % 2 == 0) {
									yText.text += color_1 + lightCount.ToString () + "</color>";
								} else {
									yText.text += color_2 + lightCount.ToString () + "</color>";
								}
							}
						} else {
							yText.text += answerColor + lightCount.ToString () + "</color>";
						}
					} else {
						if (checkCount % 2 == 0) {
							yText.text += color_1 + lightCount.ToString () + "</color>";
						} else {
							yText.text += color_2 + lightCount.ToString () + "</color>";
						}
					}

					lightCount = 0;
					checkLightCount = 0;
				} else if(lightCount == 0 && yText.text == string.Empty) {
					// A row with no answer cells shows a single "0" in answerColor.
					yText.text = answerColor +"0" + "</color>";
				}

				// Once every cell matches, the regex strips all colour tags and the whole clue is
				// re-wrapped in answerColor.
				if (myNoteInputCount == width) {
					string removeColor = Regex.Replace (yText.text, @"<.*?>", string.Empty);
					yText.text = answerColor + removeColor + "</color>";
				}

				if (myNoteInputCount == width && gameManager.autoFillCloss && gameManager.tileFill) {
					StartCoroutine (AutoFillCrossY (yPos));
				}
			}
		}
	}

	/// <summary>
	/// Deferred to the end of the frame. It then calls CheckImageDraw on every cell of the row that
	/// is still NON and is not part of the answer.
	/// </summary>
	IEnumerator AutoFillCrossY(int yPos) {
		yield return new WaitForEndOfFrame ();
		for (int x = 0; x < width; x++) {
			if(gameManager.myNote [x, yPos] == GameManager.TILEINFO.NON && !answer[x, yPos]) {
				gameManager.CheckImageDraw (x, yPos);
			}
		}
	}

	/// <summary>
	/// Column counterpart of AxisYCheck. It walks from y = height - 1 down to 0, so the numbers
	/// read from the top of the column, and it separates them with newlines instead of spaces.
	/// </summary>
	public void AxisXCheck(int xPos) {
		int checkCount = 0;
		int lightCount = 0;
		int checkLightCount = 0;

		int totalCount = 0;
		int totalLightCount = 0;

		int myNoteInputCount = 0;
		int myNoteInputLightCount = 0;

		TextMesh xText = xTextObjSet[xPos].GetComponent<TextMesh> ();
		xText.text = string.Empty;

		for (int y = height - 1; y >= 0; y--) {
			if (answer [xPos, y]) {
				lightCount++;
				totalLightCount++;

				if (gameManager.myNote [xPos, y] == GameManager.TILEINFO.TRUE) {
					checkLightCount++;
					myNoteInputLightCount++;
					myNoteInputCount++;
				}

			} else {
				if (gameManager.myNote [xPos, y] != GameManager.TILEINFO.TRUE) {
					myNoteInputCount++;
				}

				if (lightCount == 0 && xText.text == string.Empty) {

				} else if (lightCount != 0) {
					checkCount++;
					xText.text += "\n";

					if (checkLightCount == lightCount && gameManager.partNumMark) {
						// The run that just closed spans y + 1 through y + lightCount. The cell
						// above it is y + checkLightCount + 1, and that cell exists only while
						// this test holds. Otherwise only the current cell y is checked.
						if (y + checkLightCount < height - 1) {
							if (gameManager.myNote [xPos, y] != GameManager.TILEINFO.TRUE && gameManager.myNote [xPos, y + checkLightCount + 1] != GameManager.TILEINFO.TRUE) {
								xText.text += answerColor + lightCount.ToString () + "</color>";
							} else {
								if (checkCount % 2 == 0) {
									xText.text += color_1 + lightCount.ToString () + "</color>";
								} else {
									xText.text += color_2 + lightCount.ToString () + "</color>";
								}
							}
						} else {
							if (gameManager.myNote [xPos, y] != GameManager.TILEINFO.TRUE) {
								xText.text += answerColor + lightCount.ToString () + "</color>";
							} else {
								if (checkCount % 2 == 0) {
									xText.text += color_1 + lightCount.ToString () + "</color>";
								} else {
									xText.text += color_2 + lightCount.ToString () + "</color>";
								}
							}
						}
					} else {
						if (checkCount % 2 == 0) {
							xText.text += color_1 + lightCount.ToString () + "</color>";
						} else {
							xText.text += color_2 + lightCount.ToString () + "</color>";
						}
					}

					lightCount = 0;
					checkLightCount = 0;
				}
			}

			if (y == 0) {
				if (lightCount != 0) {
					checkCount++;
					xText.text += "\n";

					if (checkLightCount == lightCount && gameManager.partNumMark) {
						// A run touching y = 0 covers 0 through lightCount - 1, so index
						// lightCount is the cell above it. When the run fills the whole column,
						// this branch falls back to the alternating colours.
						if (y + checkLightCount < height) {
							if (gameManager.myNote [xPos, y + checkLightCount] != GameManager.TILEINFO.TRUE) {
								xText.text += answerColor + lightCount.ToString () + "</color>";
							} else {
								if (checkCount % 2 == 0) {
									xText.text += color_1 + lightCount.ToString () + "</color>";
								} else {
									xText.text += color_2 + lightCount.ToString () + "</color>";
								}
							}
						} else {
							if (checkCount % 2 == 0) {
								xText.text += color_1 + lightCount.ToString () + "</color>";
							} else {
								xText.text += color_2 + lightCount.ToString () + "</color>";
							}
						}
					} else {
						if (checkCount % 2 == 0) {
							xText.text += color_1 + lightCount.ToString () + "</color>";
						} else {
							xText.text += color_2 + lightCount.ToString () + "</color>";
						}
					}

					lightCount = 0;
					checkLightCount = 0;
				} else if(lightCount == 0 && xText.text == string.Empty) {
					xText.text = answerColor +"0" + "</color>";
				}

				if (myNoteInputCount == height) {
					string removeColor = Regex.Replace (xText.text, @"<.*?>", string.Empty);
					xText.text = answerColor + removeColor + "</color>";
				}

				if (myNoteInputCount == height && gameManager.autoFillCloss && gameManager.tileFill) {
					StartCoroutine (AutoFillCrossX (xPos));
				}
			}
		}
	}

	/// <summary>
	/// Column version of AutoFillCrossY. It calls CheckImageDraw on each cell in column xPos that
	/// is NON and empty in the answer.
	/// </summary>
	IEnumerator AutoFillCrossX(int xPos) {
		yield return new WaitForEndOfFrame ();
		for (int y = 0; y < height; y++) {
			if (gameManager.myNote [xPos, y] == GameManager.TILEINFO.NON && !answer [xPos, y]) {
				gameManager.CheckImageDraw (xPos, y);
			}
		}
	}

	void LineSettingStart(int width, int height) {
		// Grid spacing example: a combined scale of 1 with width 10 gives xSize 0.1.
		mapSize = gameParent.transform.localScale.x*gamePanel.transform.localScale.x*gameBoard.transform.localScale.x;
		float xSize = (mapSize / width);
		float ySize = (mapSize / height);

		// Thickness example: orthographic size 5 on a 1000-pixel-high screen gives lineSize 1.
		lineSize = mainCamera.orthographicSize * 200 / Screen.height;

		// 가로줄 세로줄 만들기
		for (int y = 0; y <= height; y++) {
			// The y = 0 through height loop creates height + 1 horizontal lines.
			GameObject xLine = Instantiate (line);
			xLine.transform.position = new Vector3 (mapSize / 2, y * ySize, -2) + gameParent.transform.position;
			xLine.transform.localScale = new Vector3 (mapSize * 100, lineSize, 0);
			
			// Border lines and every fifth line are drawn twice as thick. Their z offsets (0.02
			// for borders, 0.01 for fifth lines) give each kind its own depth, separate from the
			// normal lines.
			if(y == 0 || y == height) {
				xLine.GetComponent<SpriteRenderer> ().color = endLineColor;
				xLine.transform.localScale += new Vector3 (0, lineSize, 0);
				xLine.transform.localPosition -= new Vector3 (0, 0, 0.02f);
			}else if (y % 5 == 0) {
				xLine.GetComponent<SpriteRenderer> ().color = midLineColor;
				xLine.transform.localScale += new Vector3 (0, lineSize, 0);
				xLine.transform.localPosition -= new Vector3 (0, 0, 0.01f);
			} else {
				xLine.GetComponent<SpriteRenderer> ().color = normalLineColor;
				lineXSet.Add (xLine.transform);
			}

			xLine.transform.SetParent (gameBoard.transform);
		}

		for (int x = 0; x <= width; x++) {
			GameObject yLine = Instantiate (line);
			yLine.transform.position = new Vector3 (x * xSize, mapSize / 2, -2) + gameParent.transform.position;
			yLine.transform.localScale = new Vector3 (lineSize, mapSize * 100, 0);

			if (x == 0 || x == width) {
				yLine.GetComponent<SpriteRenderer> ().color = endLineColor;
				yLine.transform.localScale += new Vector3 (lineSize, 0, 0);
				yLine.transform.localPosition -= new Vector3 (0, 0, 0.02f);
			}else if (x % 5 == 0) {
				yLine.GetComponent<SpriteRenderer> ().color = midLineColor;
				yLine.transform.localScale += new Vector3 (lineSize, 0, 0);
				yLine.transform.localPosition -= new Vector3 (0, 0, 0.01f);
			} else {
				yLine.GetComponent<SpriteRenderer> ().color = normalLineColor;
				lineYSet.Add (yLine.transform);
			}

			yLine.transform.SetParent (gameBoard.transform);
		}
	}

	/// <summary>
	/// Applies a uniform board zoom and sets the mini-map view object to the inverse scale. For
	/// example, size 2 gives a mini-map scale of 0.5. It then re-places the labels.
	/// </summary>
	public void SetMapSize(float size) {
		gameBoard.transform.localScale = new Vector3 (size, size, 1);
		gameManager.miniMapViewObj.localScale = new Vector3 (1 / size, 1 / size, 1);
		gameManager.MapPosCheck ();
		TextPosChange ();
	}

	/// <summary>
	/// Moves the labels to match the current board scale, using the same centring formula as
	/// TextSetting. Example: mapSize 1 with width 10 puts column 0 at -0.45.
	/// </summary>
	public void TextPosChange(){
		mapSize = gamePanel.transform.localScale.x*gameBoard.transform.localScale.x;
		float xSize = (mapSize / width);
		float ySize = (mapSize / height);

		for (int x = 0; x < width; x++) {
			xTextObjSet [x].transform.localPosition = new Vector3 (-mapSize / 2 + xSize * x + xSize / 2, 0, 0);

			int j = x + 1;

			// A marker sits after every fifth column but never on the last border. With width 10
			// only j = 5 qualifies (index 0), which matches the array length (10 - 1) / 5 = 1.
			if (j % 5 == 0 && j != width) {
				int lineIndex = j / 5 - 1;
				xTextLineObjSet [lineIndex].transform.localPosition = new Vector3 (-mapSize / 2 + xSize * j, -0.15f, 2.5f);

				if (gameBoard.transform.localScale.x == 1) {
					xTextLineObjSet [lineIndex].SetActive (false);
				} else {
					xTextLineObjSet [lineIndex].SetActive (true);
				}
			}
		}

		for (int y = 0; y < height; y++) {
			yTextObjSet [y].transform.localPosition = new Vector3 (0, -mapSize / 2 + ySize/ 2 + ySize * y, 0);

			int j = y + 1;

			// Row markers count every fifth row from the top, as their numbers do.
			if ((height - j) % 5 == 0 && j != height) {
				// Example with height 12: j = 2 gives index 1 and j = 7 gives index 0.
				int lineIndex = (height - j) / 5 - 1;
				yTextLineObjSet [lineIndex].transform.localPosition = new Vector3 (0.15f, -mapSize / 2 + ySize * j, 2.5f);

				// Markers appear only while the board is zoomed away from scale 1.
				if (gameBoard.transform.localScale.x == 1) {
					yTextLineObjSet [lineIndex].SetActive (false);
				} else {
					yTextLineObjSet [lineIndex].SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// Creates the clue labels and markers and fills answer. It needs gameManager's colorSet to be
	/// sized [width, height].
	/// </summary>
	void TextSetting(int width, int height) {
		mapSize = gamePanel.transform.localScale.x*gameBoard.transform.localScale.x;

		xTextObjSet = new GameObject[width];
		yTextObjSet = new GameObject[height];

		// (n - 1) / 5 markers per axis: a puzzle of 10 gets 1 and a puzzle of 11 gets 2.
		xTextLineObjSet = new GameObject[(width - 1) / 5];
		yTextLineObjSet = new GameObject[(height - 1) / 5];

		float xSize = (mapSize / width);
		float ySize = (mapSize / height);

		int area = 0;

		for (int x = 0; x < width; x++) {
			xTextObjSet [x] = Instantiate (xTextObj);
			xTextObjSet [x].transform.SetParent (xTextSet.transform);
			xTextObjSet [x].transform.localPosition = new Vector3 (-mapSize / 2 + xSize * x + xSize / 2, 0, 0);
			xTextObjSet [x].transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = nonSelectLineSpr;

			// 20 / width is integer division. Width 10 gives 0.065, and widths 11 to 20 give
			// 0.055. Boards wider than 20 use 0.037 with font size 32.
			float size = 0.045f + 0.01f* (20/width);

			if (width > 20) {
				size = 0.037f;
				xTextObjSet [x].GetComponent<TextMesh> ().fontSize = 32;
			}

			xTextObjSet [x].transform.localScale = new Vector3 (size, size, 1);

			int j = x + 1;

			if (j % 5 == 0 && j != width) {
				int lineIndex = j / 5 - 1;
				xTextLineObjSet [lineIndex] = Instantiate (textLineObj);
				xTextLineObjSet [lineIndex].transform.SetParent (xTextSet.transform);
				xTextLineObjSet [lineIndex].transform.localPosition = new Vector3 (-mapSize / 2 + xSize * j, -0.15f, 2);
				xTextLineObjSet [lineIndex].GetComponent<SpriteRenderer> ().sprite = numSpr [lineIndex];
				xTextLineObjSet [lineIndex].SetActive (false);
			}

			// This column's answer cells are filled just before AxisXCheck reads them. AxisYCheck
			// runs only in the second loop, after every column has been filled, because a row
			// reads cells from all columns.
			for(int y = height - 1; y >= 0; y--) {
				if (colorSet [x, y].a != 0) {
					area++;
					answer[x, y] = true;
				}
			}

			AxisXCheck (x);
		}

		for (int y = 0; y < height; y++) {
			yTextObjSet [y] = Instantiate (yTextObj);
			yTextObjSet [y].transform.SetParent (yTextSet.transform);
			yTextObjSet [y].transform.localPosition = new Vector3 (0, -mapSize / 2 + ySize/ 2 + ySize * y, 0);
			yTextObjSet [y].transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = nonSelectLineSpr;

			float size = 0.045f + 0.01f* (20/height);

			if (height > 20) {
				size = 0.037f;
				yTextObjSet [y].GetComponent<TextMesh> ().fontSize = 32;
			}

			yTextObjSet [y].transform.localScale = new Vector3 (size, size, 1);

			int j = y + 1;

			if ((height - j) % 5 == 0 && j != height) {
				int lineIndex = (height - j) / 5 - 1;
				yTextLineObjSet [lineIndex] = Instantiate (textLineObj);
				yTextLineObjSet [lineIndex].transform.SetParent (yTextSet.transform);
				yTextLineObjSet [lineIndex].transform.localPosition = new Vector3 (0.15f, -mapSize / 2 + ySize * j, 2);
				yTextLineObjSet [lineIndex].GetComponent<SpriteRenderer> ().sprite = numSpr [lineIndex];

				yTextLineObjSet [lineIndex].SetActive (false);
			}

			// The row clue is computed only here, after the column loop has filled every answer
			// column.
			AxisYCheck (y);
		}
	}

	/// <summary>
	/// Swaps the highlight sprite on both the column label and the row label of a cell. Nothing
	/// changes unless both labels have a child.
	/// </summary>
	public void SelectTextColorChange(int posX, int posY, bool selectColor) {
		Sprite selectSpr = null;

		if (!selectColor) {
			selectSpr = nonSelectLineSpr;
		} else {
			selectSpr = selectLineSpr;
		}

		if (xTextObjSet [posX].transform.childCount != 0 && yTextObjSet [posY].transform.childCount != 0) {
			xTextObjSet [posX].transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = selectSpr;
			yTextObjSet [posY].transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = selectSpr;
		}
	}

	/// <summary>
	/// Places the label strips to follow the board's local x and y, scaled by the panel. It hides
	/// column labels whose shifted x falls below -2.5 and row labels whose shifted y rises above
	/// 2.5. It then waits a frame and restarts itself, so it runs for the whole life of the
	/// component.
	/// </summary>
	IEnumerator TextObjMove() {
		float xTextSetPosY = xTextSet.transform.localPosition.y;
		float yTextSetPosX = yTextSet.transform.localPosition.x;
		
		float changeXtextSetXpos = (gameBoard.transform.localPosition.x)* gamePanel.transform.localScale.x;
		float changeYtextSetYpos = (gameBoard.transform.localPosition.y)* gamePanel.transform.localScale.y;
		// The z coordinate of both strips is reset to 0 here every frame.
		xTextSet.transform.localPosition = new Vector3 (changeXtextSetXpos, xTextSetPosY, 0);
		yTextSet.transform.localPosition = new Vector3 (yTextSetPosX, changeYtextSetYpos, 0);

		for(int x = 0; x < xTextObjSet.Length; x++) {
			bool setActive = xTextObjSet [x].transform.localPosition.x + changeXtextSetXpos < -2.5f ? false : true;
			xTextObjSet [x].SetActive (setActive);
		}

		for(int y = 0; y < yTextObjSet.Length; y++) {
			bool setActive = yTextObjSet [y].transform.localPosition.y + changeYtextSetYpos > 2.5f ? false : true;
			yTextObjSet [y].SetActive (setActive);
		}

		yield return null;
		StartCoroutine (TextObjMove ());
	}

	/// <summary>
	/// Each call reverses direction. It first stops any slide step that is still running, so two
	/// steps never move the strip at the same time.
	/// </summary>
	public void YTextSetPosChangeStart() {
		//setPos true ---> false
		//setPos false ---> true

		if (!yTextSetPosChangeOn) {
			if (yTextSetPosChange != null) {
				StopCoroutine (yTextSetPosChange);
				yTextSetPosChange = null;
			}

			yTextSetPosChange = StartCoroutine (_yTextSetPosUp ());
			yTextSetPosChangeOn = true;
		} else {
			if (yTextSetPosChange != null) {
				StopCoroutine (yTextSetPosChange);
				yTextSetPosChange = null;
			}

			yTextSetPosChange = StartCoroutine (_yTextSetPosDown ());
			yTextSetPosChangeOn = false;
		}
	}

	/// <summary>
	/// Moves the row-label strip right by 2 × Time.deltaTime per step, with steps 0.02 s apart,
	/// until x reaches 0.55, where it is clamped. Each step starts the next one and stores its
	/// handle so the toggle can stop it.
	/// </summary>
	IEnumerator _yTextSetPosUp() {
		Vector3 yTextSetPos = yTextSet.transform.localPosition;

		if (yTextSetPos.x < 0.55f) {
			yTextSet.transform.localPosition = new Vector3 (yTextSetPos.x + Time.deltaTime * 2, yTextSetPos.y, yTextSetPos.z);
		} else {
			yTextSet.transform.localPosition = new Vector3 (0.55f, yTextSetPos.y, yTextSetPos.z);
			//yTextSetPosChange 지워주기
			yTextSetPosChange = null;
			yield break;
		}

		yield return new WaitForSeconds (0.02f);

		yTextSetPosChange = null;
		yTextSetPosChange = StartCoroutine (_yTextSetPosUp ());
	}

	/// <summary>
	/// Reverse of _yTextSetPosUp: it moves the strip back left until x reaches 0 and clamps it
	/// there.
	/// </summary>
	IEnumerator _yTextSetPosDown() {
		Vector3 yTextSetPos = yTextSet.transform.localPosition;

		if (yTextSetPos.x > 0f) {
			yTextSet.transform.localPosition = new Vector3 (yTextSetPos.x - Time.deltaTime * 2, yTextSetPos.y, yTextSetPos.z);
		} else {
			yTextSet.transform.localPosition = new Vector3 (0f, yTextSetPos.y, yTextSetPos.z);
			//yTextSetPosChange 지워주기
			yTextSetPosChange = null;
			yield break;
		}

		yield return new WaitForSeconds (0.02f);

		yTextSetPosChange = null;
		yTextSetPosChange = StartCoroutine (_yTextSetPosDown ());
	}

	/// <summary>
	/// Same toggle as YTextSetPosChangeStart, applied to the column-label strip and its own flag
	/// and handle.
	/// </summary>
	public void XTextSetPosChangeStart() {
		//setPos true ---> false
		//setPos false ---> true

		if (!xTextSetPosChangeOn) {
			if (xTextSetPosChange != null) {
				StopCoroutine (xTextSetPosChange);
				xTextSetPosChange = null;
			}

			xTextSetPosChange = StartCoroutine (_xTextSetPosUp ());
			xTextSetPosChangeOn = true;
		} else {
			if (xTextSetPosChange != null) {
				StopCoroutine (xTextSetPosChange);
				xTextSetPosChange = null;
			}

			xTextSetPosChange = StartCoroutine (_xTextSetPosDown ());
			xTextSetPosChangeOn = false;
		}
	}

	/// <summary>
	/// Moves the column-label strip down until y reaches -0.55, stepping the same way as
	/// _yTextSetPosUp.
	/// </summary>
	IEnumerator _xTextSetPosUp() {
		Vector3 xTextSetPos = xTextSet.transform.localPosition;

		if (xTextSetPos.y > -0.55f) {
			xTextSet.transform.localPosition = new Vector3 (xTextSetPos.x, xTextSetPos.y - Time.deltaTime * 2, xTextSetPos.z);
		} else {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, -0.55f, xTextSetPos.z);
			xTextSetPosChange = null;
			yield break;
		}

		yield return new WaitForSeconds (0.02f);

		xTextSetPosChange = null;
		xTextSetPosChange = StartCoroutine (_xTextSetPosUp ());
	}

	/// <summary>
	/// Moves the column-label strip back up until y reaches 0.
	/// </summary>
	IEnumerator _xTextSetPosDown() {
		Vector3 xTextSetPos = xTextSet.transform.localPosition;

		if (xTextSetPos.y < 0f) {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, xTextSetPos.y + Time.deltaTime * 2, xTextSetPos.z);
		} else {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, 0f, xTextSetPos.z);
			xTextSetPosChange = null;
			yield break;
		}

		yield return new WaitForSeconds (0.02f);

		xTextSetPosChange = null;
		xTextSetPosChange = StartCoroutine (_xTextSetPosDown ());
	}

	/// <summary>
	/// Divides the base thickness by the combined scale so that thin lines keep the same on-screen
	/// width while zoomed. Example: orthographic size 5, screen height 1000 and scales 1 × 1 × 2
	/// give 0.5. Only the lines stored in lineXSet and lineYSet are resized.
	/// </summary>
	public void LineSizeSetting() {
		lineSize = mainCamera.orthographicSize * 200 / Screen.height;
		lineSize = lineSize / (gameParent.transform.localScale.x*gamePanel.transform.localScale.x*gameBoard.transform.localScale.x);

		for (int i = 0; i < lineXSet.Count; i++) {
			lineXSet [i].localScale = new Vector3 (lineXSet [i].localScale.x, lineSize, 0);
		}

		for (int i = 0; i < lineYSet.Count; i++) {
			lineYSet [i].localScale = new Vector3 (lineSize, lineYSet [i].localScale.y, 0);
		}
	}
}
