/*
 * Runs the turn loop of a board game with planes, dice and an orthographic camera, both for local
 * play with AI players and for online play through peer messages. A turn moves from the dice pulse
 * to the roll and its animation, then to Rolled, which picks a plane from a human tap, an AI
 * choice or a timeout substitute. MovePlane and PlaneMovementEnded follow, and ContinueGame either
 * grants a bonus roll or calls SwtichPlayer. The flags canRollDice, canClickPlane, isMoving and
 * gotRollBonus decide which step may run next. Online messages that arrive while a plane moves are
 * buffered and replayed afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	/// <summary>
	/// When false, taps still select planes and show player info, but double-tap zoom, pinch zoom
	/// and board dragging are all off.
	/// </summary>
	public bool canZoom = true;
	public bool autoZoomOut = true;
	/// <summary>
	/// Change in orthographic size per second while pinching, scaled by Time.deltaTime each frame.
	/// </summary>
	private int pinchZoomSpeed = 600;
	private float minPinchSpeed = 5.0f;
	/// <summary>
	/// Bias added to the frame's change in finger distance before it is compared with 1. Fingers
	/// must close by at least 4 pixels (touchDelta &lt;= -4) to zoom out. A change of -3 gives 2
	/// &gt; 1 and zooms in.
	/// </summary>
	private float varianceInDistances = 5.0f;
	private Vector2 prevDist = new Vector2(0,0);
	private Vector2 curDist	= new Vector2(0,0);
	/// <summary>
	/// Both tap times start at -1, so the first tap's gap equals Time.time + 1, which is at least 1
	/// and above the 0.3 s threshold; the first tap never counts as a double tap.
	/// </summary>
	private float lastTapTime = -1.0f;
	private float tapTime = -1.0f;
	private float doubleTapTheshold = 0.3f;
	private float doubleTapZoomSpeed = 500.0f;
	/// <summary>
	/// Camera position bounds at full zoom-in. They are multiplied by currentScale, so they shrink
	/// toward the origin as the view zooms out: x stays in [rightPosX, leftPosX] and y in [topPosY,
	/// bottomPosY].
	/// </summary>
	private int rightPosX = -300;
	private int leftPosX = 300;
	private int topPosY = -220;
	private int bottomPosY = 390;
	/// <summary>
	/// Orthographic size when fully zoomed out (480) and fully zoomed in (240); all zoom paths keep
	/// the size within this range.
	/// </summary>
	private int camSizeX1 = 480;
	private int camSizeX2 = 240;
	
	public GameObject btnDice;
	public GameObject aniDice;
	public SimpleSprite imgCurrentPlayer;
	public GameObject guiHUD;
	public UIPanelManager menuManager;
	public GameObject dialogSettings;
	public GameObject dialogPlayerWin;
	public DialogMessage dialogMessage;

	public Camera mainCamera;
	public SpriteText lblPlayerNameRed;
	public SpriteText lblPlayerNameYellow;
	public SpriteText lblPlayerNameBlue;
	public SpriteText lblPlayerNameGreen;
	private SpriteText lblMyPlayerName;
	public GameObject msgBubble;
	public SpriteText lblPlayerInfoWin;
	public SpriteText lblPlayerInfoDraw;
	public SpriteText lblPlayerInfoLoss;
	public SimpleSprite imgTimerBg;
	public SpriteText lblTimer;
	public SimpleSprite imgOverlay;
	public SimpleSprite imgBottomBG2;
	
	public SimpleSprite imgPlaneGlow1;
	public SimpleSprite imgPlaneGlow2;
	public SimpleSprite imgPlaneGlow3;
	public SimpleSprite imgPlaneGlow4;
	/// <summary>
	/// Glow sprite i is placed over the current player's plane i, so this list needs one entry per
	/// plane.
	/// </summary>
	private SimpleSprite[] imgPlaneGlowList;
	
	public SimpleSprite msgBonusRoll;
	public SimpleSprite msg6x3;
	public PackedSprite aniExplode;
	
	private PlaneController planeController;
	private GameUtil gameUtil;
	private AudioUtil audioUtil;
	private GUIUtil guiUtil;
	private GameDataUtil gameDataUtil;
	private MultiplayerUtil multiplayerUtil;
	private AdsUtil adsUtil;
	
	//Camera ray
	private Ray ray ;
	private RaycastHit raycastHit ;
	
	// Dice calc
	private PackedSprite diceSprite;
	/// <summary>
	/// Faces shown one after another during the roll animation; the last entry is the rolled value.
	/// </summary>
	private int[] rollIndexes;
	private bool canRollDice;
	private bool canClickPlane;
	/// <summary>
	/// Face value from 1 to 6; dice animations are indexed by rolledNumber - 1.
	/// </summary>
	private int rolledNumber;

	private GameObject objectHit;
	private GameObject currentPlane;
	/// <summary>
	/// Set when a 6 grants another roll. ContinueGame reads it to decide between a bonus roll and a
	/// player switch.
	/// </summary>
	public bool gotRollBonus = false;
	/// <summary>
	/// True while a plane is moving this turn. LateUpdate then makes the camera follow the plane,
	/// incoming online roll or plane-select messages are buffered, and ContinueGame does not switch
	/// players or roll.
	/// </summary>
	private bool isMoving;
	
	/// <summary>
	/// hasRolled and hasSelectedPlane let BackToGame decide where to resume after a pause.
	/// </summary>
	private bool hasRolled;
	private bool hasSelectedPlane;

	// touch scale	
	private float touchDelta = 0f;		
	private float speedTouch0 = 0f;
	private float speedTouch1 = 0f;
	
	// Drag board
	private bool isDragging = false;
	private Vector3 mouseDownPos;
	/// <summary>
	/// Zoom level, with 0 fully zoomed out (size 480) and 1 fully zoomed in (size 240). At 0 the
	/// scaled bounds all collapse to 0, so dragging is skipped.
	/// </summary>
	private float currentScale = 1.0f;
	
	private Vector3 dragTargetPos;
	
	public SpriteText lblMyInfo;
	public SpriteText lblMyStats;
	
	/// <summary>
	/// Registers this controller with the GameUtil singleton and caches the other singletons before
	/// any Start runs.
	/// </summary>
	void Awake() {
		canClickPlane = false;
		canRollDice = false;
		
		gameUtil = GameUtil.GetInstance() ;
		gameUtil.gameController = this;
		
		multiplayerUtil = MultiplayerUtil.GetInstance();
		
		audioUtil = AudioUtil.GetInstance() ;
		guiUtil = GUIUtil.GetInstance() ;
		gameDataUtil = GameDataUtil.GetInstance() ;
		adsUtil = AdsUtil.GetInstance() ;
	}
	
	// Use this for initialization
	void Start() {
		// aniDice must carry a PackedSprite, whose animations 0 to 5 show faces 1 to 6.
		diceSprite = aniDice.GetComponent(typeof(PackedSprite)) as PackedSprite;
		rollIndexes = new int[9] ;
		
		guiUtil.RegisterMessageObjects( msgBonusRoll, msg6x3 ) ;
		
		imgPlaneGlowList = new SimpleSprite[4];
		imgPlaneGlowList[0] = imgPlaneGlow1;
		imgPlaneGlowList[1] = imgPlaneGlow2;
		imgPlaneGlowList[2] = imgPlaneGlow3;
		imgPlaneGlowList[3] = imgPlaneGlow4;
		
		// The second top cloud is shown only in the iPad layout.
		if (gameUtil.isIPadVersion) {
			imgHUDTopCloud2.Hide(false);
		} else {
			imgHUDTopCloud2.Hide(true);
		}
	}
	
	/// <summary>
	/// Reads touch and zoom input only while the game runs, and only when the local human is the
	/// one acting; AI turns and online opponents' turns ignore taps.
	/// </summary>
	void Update() {
		if (gameUtil.status == GameStatus.RUNNING) {
			if (multiplayerUtil.isOnlineMultiplayer) {
				if (multiplayerUtil.isMyTurn) {
					DoZoomming();
				}
			} else if (gameUtil.isCurrentPlayerHuman()) {
				DoZoomming();
			}
		}
	}
	
	/// <summary>
	/// Has two modes. With zoom on, it tracks double taps and two-finger pinches as well as single
	/// taps. With zoom off, every tap goes straight to CheckGameObjectHit.
	/// </summary>
	private void DoZoomming() {
		if (canZoom) {
			// detect double tap
			if(Input.GetMouseButtonDown(0) && Input.touchCount < 2) {
				ray = Camera.main.ScreenPointToRay( Input.mousePosition ) ;
				// Only colliders within 15 units along the camera ray count as hits.
				if (Physics.Raycast(ray , out raycastHit , 15)) {
					lastTapTime = tapTime;
           			tapTime = Time.time;
           			// A second tap within 0.3 s toggles the zoom around the hit point and is not
           			// passed on as a click, so a quick second tap on a plane zooms instead of
           			// selecting it.
           			if (tapTime - lastTapTime <= doubleTapTheshold) {
        				StartCoroutine(DoubleTapped(ray.GetPoint(raycastHit.distance)));
           			} else {
						objectHit = raycastHit.transform.gameObject ;
						CheckGameObjectHit(objectHit, canZoom);
					}
				}
			}
			
			// do pichZooming
			if (Input.touchCount == 2) {
				// Pinch is handled only in frames where both fingers moved.
				if (Input.GetTouch (0).phase == TouchPhase.Moved && Input.GetTouch (1).phase == TouchPhase.Moved) {
					curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
					// Rebuilds last frame's finger separation by subtracting each touch's
					// deltaPosition from its current position.
					prevDist = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);				
			
					touchDelta = curDist.magnitude - prevDist.magnitude;
					// Finger speeds in pixels per second; both must exceed minPinchSpeed, so slow
					// finger drift does not zoom.
					speedTouch0 = Input.GetTouch (0).deltaPosition.magnitude / Input.GetTouch (0).deltaTime;
					speedTouch1 = Input.GetTouch (1).deltaPosition.magnitude / Input.GetTouch (1).deltaTime;
					
					if (touchDelta + varianceInDistances <= 1 && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed) {
						//Zoom out
						mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize + Time.deltaTime * pinchZoomSpeed, camSizeX2, camSizeX1);
					}
					if (touchDelta + varianceInDistances > 1 && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed) {
						//Zoom in
						mainCamera.orthographicSize = Mathf.Clamp(mainCamera.orthographicSize - Time.deltaTime * pinchZoomSpeed, camSizeX2, camSizeX1);
					}
					// Converts the new size to a scale. For example, size 360 gives 1 - 120/240 =
					// 0.5. The result is stored on the current player so ZoomToCurrentPlayer can
					// restore it on their next turn.
					currentScale = 1.0f - ((mainCamera.orthographicSize  - camSizeX2)/camSizeX2);
					gameUtil.CurrentPlayer.lastScale = currentScale;
					// The zoom changes the allowed bounds, so the camera is pulled back inside
					// them.
					AutoTranslateCamera();
				}
			}
		} else {
			if(Input.GetMouseButtonDown(0) && Input.touchCount < 2) {
				ray = Camera.main.ScreenPointToRay( Input.mousePosition ) ;
				if (Physics.Raycast(ray , out raycastHit , 15)) {
					objectHit = raycastHit.transform.gameObject ;
					CheckGameObjectHit(objectHit, canZoom);
				}
			}
		}
	}

	/// <summary>
	/// Local copy of the online mode. StartGame and RestoreGame set it together with
	/// multiplayerUtil.isOnlineMultiplayer.
	/// </summary>
	private bool isOnlineMultiplayer = false;
	/// <summary>
	/// Runs after Update, so the camera follows the plane's position for this frame, and then runs
	/// the online turn timer.
	/// </summary>
	void LateUpdate() {
		if (gameUtil.status == GameStatus.RUNNING) {
			// The camera follows the plane only while it is zoomed in (lastScale > 0); at full
			// view the whole board is already visible.
			if (isMoving && gameUtil.CurrentPlayer.lastScale > 0 && currentPlane != null) {
				// move with plane
				mainCamera.transform.position = new Vector3(currentPlane.transform.position.x, currentPlane.transform.position.y, mainCamera.transform.position.z);
			}
		}
		
		// countDownStartTime is -1 when no countdown is running; StartCountDown sets it to the
		// current time.
		if (isOnlineMultiplayer && countDownStartTime > 0) {	
			// Seconds left equals 20 minus the time elapsed since the countdown started. For
			// example, 7.4 s after the start it is 12.6, shown as "13" by the "#" format.
			timerTime = timeLimitForAutoMove - Time.time + countDownStartTime;
			if (timerTime > 1) {
				lblTimer.Text = (timeLimitForAutoMove - Time.time + countDownStartTime).ToString("#");
			} else {
				// Once one second or less remains, the countdown ends as a timeout, and the
				// player's label is marked idle.
				StopCountDown(true);
				if (isToAutoRollDice) {
					// Counts consecutive timeouts spent waiting for a roll. TryToRollDice and
					// plane taps reset it to 0, and the sixth timeout in a row is treated as a
					// disconnect.
					idealTimes++;
					if (idealTimes > 5) {
						// Means that I have been disconnect
						dialogMessage.SetMessageName("msg_you_disconnected");
						guiUtil.ShowDialog(dialogMessage.gameObject);
						multiplayerUtil.IHaveDisconnected(menuManager, guiUtil);
					} else {
						// Rolls on the player's behalf; canRollDice is cleared first so the dice
						// button cannot start a second roll.
						StopDicePulse();
						canRollDice = false;
						RollDiceNow();
					}
				} else {
					// The timeout came during plane choice, so the glows are removed and an
					// easy-difficulty choice moves a plane.
					canClickPlane = false;
					StopPlaneGlows();
					// AI auto move for timer
					AISubstituteToMove();
				}
			}
		}
	}
		
	/// <summary>
	/// Routes a tapped object by tag or name: to plane selection, to an opponent's info bubble
	/// (online only), or to the start of a board drag.
	/// </summary>
	private void CheckGameObjectHit(GameObject objectHit, bool canZoom) {
		if (objectHit.tag.Equals("Plane")) {
			if (isOnlineMultiplayer) {
				// A real tap on a plane resets the idle counter and stops the timer without the
				// idle marker.
				idealTimes = 0;
				StopCountDown(false);
			}
			PlaneClicked(objectHit) ;	
		} else if (multiplayerUtil.isOnlineMultiplayer && objectHit.tag.Equals("BtnPlayerInfo")) {
			MyColour colour = GetClickedHomeAreaColour(objectHit.name);
			if (colour != MyColour.NONE) {
				ShowPlayerInfo(colour);
			}
		} else if (canZoom && objectHit.name.Equals("ImgBoard") && !isDragging) {
			// The world point under the finger is the anchor that the drag keeps under the finger.
			mouseDownPos = ray.GetPoint(raycastHit.distance);
			isDragging = true;
			StartCoroutine(DragBoard());			
		}
	}

	public void SetCurrenPlane(GameObject gameObject) {
		currentPlane = gameObject;
	}
	
	/// <summary>
	/// canClickPlane is cleared before the coroutine starts, so further taps during its waits
	/// cannot start another move; TryToMovePlane sets it back only if this plane cannot move.
	/// </summary>
	private void PlaneClicked(GameObject objectHit) {
		if (canClickPlane) {
			canClickPlane = false;
			StartCoroutine(TryToMovePlane(objectHit));
		}
	}
	
	/// <summary>
	/// Moves the camera each frame while one finger or the mouse button stays down, so the anchored
	/// board point follows the finger. It ends when the press is released or a second touch
	/// appears.
	/// </summary>
	IEnumerator DragBoard() {
		if (currentScale > 0) {
			while(Input.GetMouseButton(0) && Input.touchCount < 2) {
				ray = mainCamera.ScreenPointToRay( Input.mousePosition ) ;
				Physics.Raycast(ray , out raycastHit , 15);
				// Shifts the camera by the offset between the anchor and the point now under the
				// finger.
				dragTargetPos = mainCamera.transform.position + (mouseDownPos - ray.GetPoint(raycastHit.distance));
				// Clamps to the scaled bounds. At currentScale 0.5, x stays within [-150, 150] and
				// y within [-110, 195].
				dragTargetPos.x = Mathf.Clamp(dragTargetPos.x, rightPosX * currentScale, leftPosX * currentScale);
				dragTargetPos.y = Mathf.Clamp(dragTargetPos.y, topPosY * currentScale, bottomPosY * currentScale);
				dragTargetPos.z = mainCamera.transform.position.z;
				mainCamera.transform.position = dragTargetPos;
				yield return null; 
			}
		}
		// Cleared here so the next press on the board can start a new drag.
		isDragging = false;
	}
	
	/// <summary>
	/// Checks each axis on its own and animates back over 0.2 s only if the camera is outside the
	/// scaled bounds. For example, at scale 0.5 with x = -200, the camera moves to x = -150 and y
	/// stays unchanged.
	/// </summary>
	private void AutoTranslateCamera() {
		bool isToTranslate = false;
		float jumpToX = mainCamera.transform.position.x;
		float jumpToY = mainCamera.transform.position.y;
		
		if (mainCamera.transform.position.x < rightPosX * currentScale) {
			isToTranslate = true;
			jumpToX = (rightPosX * currentScale);
		} else if (mainCamera.transform.position.x > leftPosX * currentScale) {
			isToTranslate = true;
			jumpToX = (leftPosX * currentScale);
		}
		
		if (mainCamera.transform.position.y < topPosY * currentScale) {
			isToTranslate = true;
			jumpToY = (topPosY * currentScale);
		} else if (mainCamera.transform.position.y > bottomPosY * currentScale) {
			isToTranslate = true;
			jumpToY = (bottomPosY * currentScale);
		}
			
		if (isToTranslate) {
			TranslateCamera(new Vector3(jumpToX, jumpToY, mainCamera.transform.position.z), 0.2f);
		}
	}
	
	/// <summary>
	/// Toggles zoom. If the camera is not fully zoomed in, it centres on the tap (clamped to the
	/// scale-1 bounds) and shrinks to size 240. Otherwise it returns to the origin at size 480.
	/// </summary>
	IEnumerator DoubleTapped(Vector3 tapPos) {
		if(mainCamera.orthographicSize > camSizeX2) {
			tapPos.x = Mathf.Clamp(tapPos.x, rightPosX, leftPosX);
			tapPos.y = Mathf.Clamp(tapPos.y, topPosY, bottomPosY);
			TranslateCamera(new Vector3(tapPos.x, tapPos.y, mainCamera.transform.position.z), 0.2f);
			while(mainCamera.orthographicSize > camSizeX2) {
				// Each frame changes the size by 500 × deltaTime. The last step usually
				// overshoots, so the size is set to the exact limit after the loop.
				mainCamera.orthographicSize = mainCamera.orthographicSize - doubleTapZoomSpeed * Time.deltaTime ;
				yield return null;
			}
			mainCamera.orthographicSize = camSizeX2;			
		} else if(mainCamera.orthographicSize < camSizeX1) {
			TranslateCamera(new Vector3(0, 0, mainCamera.transform.position.z), 0.2f);
			while(mainCamera.orthographicSize < camSizeX1) {
				mainCamera.orthographicSize = mainCamera.orthographicSize + doubleTapZoomSpeed * Time.deltaTime ;
				yield return null;
			}
			mainCamera.orthographicSize = camSizeX1;
		}
		
		// Updates currentScale and the player's stored scale from the final size, giving 1 after
		// zooming in or 0 after zooming out.
		RefreshCureentScale();
	}
	
	private void RefreshCureentScale() {
		currentScale = 1.0f - ((mainCamera.orthographicSize - camSizeX2)/camSizeX2);
		gameUtil.CurrentPlayer.lastScale = currentScale;
	}
	
	public void StartToZoomOut() {
		StartCoroutine(ZoomOut());
	}
	
	/// <summary>
	/// Always recentres the camera, but zooms out only when it is not already at size 480.
	/// </summary>
	IEnumerator ZoomOut() {
		TranslateCamera(new Vector3(0, 0, mainCamera.transform.position.z), 0.2f);
		if(mainCamera.orthographicSize < camSizeX1) {
			while(mainCamera.orthographicSize < camSizeX1) {
				mainCamera.orthographicSize = mainCamera.orthographicSize + doubleTapZoomSpeed * Time.deltaTime ;
				yield return null;
			}
			mainCamera.orthographicSize = camSizeX1;
		}

		RefreshCureentScale();
	}
	
	/// <summary>
	/// Animates the camera to targetPos with quadratic-in easing, no delay and no completion
	/// callback.
	/// </summary>
	private void TranslateCamera(Vector3 targetPos, float time) {
		AnimatePosition.Do(mainCamera.gameObject, EZAnimation.ANIM_MODE.To, targetPos, 
			EZAnimation.quadraticIn, time, 0.0f, null, null);
	}
	
	/// <summary>
	/// Sets both online flags before the rest of setup, so UpdatePlayerInfo, InitPlayerStats and
	/// the turn start see the right mode. InitGame(false) starts a new game, whereas RestoreGame
	/// passes true.
	/// </summary>
	public void StartGame(bool isOnlineMultiplayer) {
		multiplayerUtil.isOnlineMultiplayer = isOnlineMultiplayer;
		this.isOnlineMultiplayer = isOnlineMultiplayer;
		InitCommonThings();
		gameUtil.finishedPlayers = null;
		
		if (isOnlineMultiplayer) {
			// Buffers for opponent messages that arrive while a plane is moving; they are created
			// only for online games.
			opponentMessageQueue = new List<string>();
			opponentMessageType = new List<string>();
		}
		gameUtil.InitGame(false);
		UpdatePlayerInfo();
		InitPlayerStats();
		// StopPlaneGlows parks the glows at x = -721, so a glow to the right of -300 was left on
		// the board and the dice and glows are reset.
		if (imgPlaneGlowList[0].transform.position.x > -300) {
			ResetDice();
			StopPlaneGlows();
		}
		gameUtil.SaveTempData();
		// An AI player who goes first rolls by itself. Online, only the player whose turn it is
		// gets the pulsing dice button.
		if (!gameUtil.isCurrentPlayerHuman()) {
			AIAutoRollDice();
		} else if(isOnlineMultiplayer) {
			if (multiplayerUtil.isMyTurn) {
				ResetBtnDice();
				PulseDiceWithDelay(0.5f);
			} else {
				canRollDice = false;
			}
		} else {
			ResetBtnDice();
			PulseDiceWithDelay(0.5f);
		}
	}
	
	private void ResetBtnDice() {
		// Scale 1.4 is the pulse's resting size, and z 9 matches ResetDice's button depth.
		btnDice.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f);
		btnDice.transform.localPosition = new Vector3(btnDice.transform.localPosition.x, btnDice.transform.localPosition.y, 9.0f);
	}
	
	public void AIAutoRollDice() {
		// Rolling is blocked during the one-second delay so the button cannot start a second roll.
		canRollDice = false;
		StartCoroutine(RollDiceWithDelay(1.0f));
	}
	
	public void RestoreGame() {
		// a saved game is a local one, also after an online game
		multiplayerUtil.isOnlineMultiplayer = isOnlineMultiplayer = false;
		gameUtil.CleanGame();
		gameUtil.CleanPlayers();
		InitCommonThings();
		gameUtil.InitGame(true);
		UpdatePlayerInfo();
		InitPlayerStats();
		gameUtil.SaveTempData();
	}
	
	private void ResetCamera() {
		mainCamera.orthographicSize = camSizeX1;
		// A scale of 0 matches size 480, fully zoomed out.
		currentScale = 0;
	}
	
	/// <summary>
	/// Shared reset for new and restored games. It clears the turn flags, returns the camera to
	/// full view, sets the status to running and hides the turn timer.
	/// </summary>
	private void InitCommonThings() {
		SetAudio();
		canClickPlane = false;
		canRollDice = false;
		hasRolled = false;
		hasSelectedPlane = false;
		ShowAds();
		gameUtil.SetCurrentPlayerImage(imgCurrentPlayer, imgOverlay);
		ResetCamera();
		gameUtil.status = GameStatus.RUNNING;
		imgTimerBg.Hide(true);
		lblTimer.Hide(true);
	}
	
	private void SetAudio() {
		audioUtil.StopBackgroundMusic();
	}
	
	public void UpdatePlayerInfo() {
		// The array is indexed by (int)player.colour, so the order red, yellow, blue, green must
		// match those enum values.
		var playerLabels = new SpriteText[4]{ lblPlayerNameRed, lblPlayerNameYellow, 
			lblPlayerNameBlue, lblPlayerNameGreen };
		foreach(SpriteText lbl in playerLabels) {
			lbl.Hide(true);
		}
		
		if (isOnlineMultiplayer && gameUtil.players != null) {
			foreach(Player player in gameUtil.players) {
				int index = (int)player.colour;
				// Colours outside 0 to 3 get no label. Offline, all four labels stay hidden.
				if (index > -1 && index < 4) {
					SpriteText lbl = playerLabels[index];
					if (multiplayerUtil.IsMe(player.ID)) {
						lbl.Text = Language.Get("me");
						// Keeps the local player's label so the countdown can switch it between
						// "me" and the idle marker.
						lblMyPlayerName = lbl;
					} else {
						lbl.Text = player.Name;
					}
					lbl.Hide(false);
				}
			}
		}
		
		// The bottom HUD bar is 1.2 times wider in the iPad layout; ResetHUDBottomBG restores it
		// to 1.
		if (gameUtil.isIPadVersion) {
			imgHUDBottom1.transform.localScale = new Vector3(1.2f, 1.0f, 1.0f);
		} else {
			imgHUDBottom1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
	
	private void InitPlayerStats() {
		// Online, shows the local player's win, draw and loss counts in place of the second bottom
		// background.
		if(isOnlineMultiplayer) {
			lblMyStats.Hide(false);
			lblMyInfo.Hide(false);
			imgBottomBG2.Hide(true);
			lblMyStats.Text = Language.Get("win") + ": " + multiplayerUtil.me.winCount 
				+ "    " + Language.Get("draw") + ": " + multiplayerUtil.me.drawCount 
				+ "    " + Language.Get("loss") + ": " + multiplayerUtil.me.lossCount;
		} else {
			lblMyStats.Hide(true);
			lblMyInfo.Hide(true);
			imgBottomBG2.Hide(false);
		}
	}
	
	/// <summary>
	/// When ads are enabled, they appear two seconds after the game starts.
	/// </summary>
	private void ShowAds() {
		if (adsUtil.displayAds) {
			StartCoroutine(DisplayAds(2.0f));
		}
	}
	
	IEnumerator DisplayAds(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		adsUtil.DisplayAds();
	}
	
	/// <summary>
	/// Checks the tapped plane against the current roll. If it can move, the glows are removed, the
	/// camera zooms out first if needed, and the plane moves. If it cannot, plane taps are
	/// re-enabled after 0.2 s.
	/// </summary>
	IEnumerator TryToMovePlane(GameObject plane) {
		PlaneController controller = plane.GetComponent(typeof(PlaneController)) as PlaneController;
		if (controller != null && controller.CanMove(rolledNumber)) {
			canClickPlane = false;
			// Uses the objectHit field, which DoZoomming set to the same tapped object before the
			// click reached here.
			currentPlane = objectHit;
			StopPlaneGlows();
			if (autoZoomOut && mainCamera.orthographicSize < camSizeX1) {
				StartToZoomOut();
				// Waits half a second for the zoom-out before the move starts.
				yield return new WaitForSeconds(0.5f);
			} else {
				yield return null;
			}
			MovePlane();
		} else {
			yield return new WaitForSeconds(0.2f);
			canClickPlane = true;
		}
	}
	
	/// <summary>
	/// Acts only when rolling is allowed and the game is running. Online, it also clears the idle
	/// counter and the timer.
	/// </summary>
	public void TryToRollDice() {
		if (canRollDice && gameUtil.status == GameStatus.RUNNING) {
			if (isOnlineMultiplayer) {
				idealTimes = 0;
				StopCountDown(false);
			}
			StopDicePulse();
			StartCoroutine(RollDice());
		}
	}
	
	IEnumerator RollDiceWithDelay(float delay) {
		yield return new WaitForSeconds(delay);
		RollDiceNow();
	}

	public void RollDiceNow() {
		StartCoroutine(RollDice());
	}
	
	public void BtnInGameSettingsClicked() {
		if (gameUtil.status == GameStatus.RUNNING) {
			audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
			gameUtil.status = GameStatus.PAUSED;
			guiHUD.SetActiveRecursively(false);
			guiUtil.ShowDialog(dialogSettings);
		}
	}
	
	public int toRoll;
	/// <summary>
	/// Fills nine random faces, each drawn with the previous face as input, and applies overrides
	/// to the last one. It plays the faces 0.05 s apart, then waits another 0.45 s before calling
	/// Rolled. previousIndex always holds the face that becomes the result.
	/// </summary>
	IEnumerator RollDice() {
		// Random.Range with int arguments excludes the maximum, so the seed face is from 1 to 6.
		int previousIndex = Random.Range(1, 7);
		canRollDice = false;
		canClickPlane = false;
		audioUtil.PlaySoundEffect(SoundEffectType.RollDice);
		
		for (int i = 0; i < rollIndexes.Length; i++) {
			rollIndexes[i] = gameUtil.GetARandomIndex(previousIndex);
			previousIndex = rollIndexes[i];
		}
		// Any positive toRoll forces the final face.
		if (toRoll > 0) {
			rollIndexes[rollIndexes.Length-1] = toRoll;
			previousIndex = toRoll;
		}
		
		// Offline, when a human on a difficulty other than hard already has two sixes and the
		// final face is 6, the last face is drawn again from the eighth face.
		if (previousIndex == 6 && !multiplayerUtil.isOnlineMultiplayer) {
			Player player = gameUtil.CurrentPlayer;
			if(player.rolled6Count == 2 && gameUtil.difficulty != Difficulty.HARD && player.isHuman) {
				previousIndex = gameUtil.GetARandomIndex(rollIndexes[rollIndexes.Length - 2]);
				rollIndexes[rollIndexes.Length-1] = previousIndex;
			}
		}
		
		// show dice & do animation
		ShowDiceAni();
		
		for (int i = 0; i < rollIndexes.Length; i++) {
			// Nine frames × 0.05 s gives 0.45 s of animation.
			diceSprite.PlayAnim(rollIndexes[i] - 1);
			yield return new WaitForSeconds(0.05f);
		}
		
		rolledNumber = previousIndex;
		gameDataUtil.rolledNumber = rolledNumber;
		// rolledNumber is set before the delay, so Rolled reads the value that was shown last.
		StartCoroutine(RolledWithDelay(0.05f * rollIndexes.Length));
	}
	
	IEnumerator RolledWithDelay(float delay) {
		yield return new WaitForSeconds(delay);
		Rolled();
	}
	
	/// <summary>
	/// Shows the given face and then applies the normal roll handling to it.
	/// </summary>
	public void Rolled(int _rolledNumber) {
		ShowDiceAt(_rolledNumber);
		Rolled();
	}
	
	public void ShowDiceAt(int _rolledNumber) {
		rolledNumber = _rolledNumber;
		ShowDiceAni();
		diceSprite.PlayAnim(rolledNumber - 1);
	}

	/// <summary>
	/// Applies a roll to the current player. A third 6 in a row forfeits the turn. A 6 or any
	/// movable roll enables plane choice, with a 6 also setting the bonus. With no legal move, the
	/// turn passes after one second. Humans then pick from glowing planes; AI players move the
	/// plane that GetSuitablePlaneToMove returns.
	/// </summary>
	private void Rolled() {
		Player curPlayer = gameUtil.CurrentPlayer;
		hasRolled = true;
		multiplayerUtil.RolledRounds++;
		canRollDice = false;
		// To see if I should roll bonus
		if (rolledNumber == 6) {
			// Counts consecutive sixes; ContinueGame resets it to 0 when no bonus is pending.
			curPlayer.rolled6Count++;
			
			if (curPlayer.rolled6Count > 2) {
				audioUtil.PlaySoundEffect(SoundEffectType.Rolled6x3);
				guiUtil.ShowMessage(MessageType.RolledS6x3);
				if (isOnlineMultiplayer) {
					// Tells peers to switch player and flags the triple six.
					OMRolled(rolledNumber, true, true);
				}
				// Forfeit the 3rd 6 and change to next player
				curPlayer.Roll3Six();
			} else {
				canClickPlane = true;
				gotRollBonus = true;
				audioUtil.PlaySoundEffect(SoundEffectType.Rolled6);
				guiUtil.ShowMessage(MessageType.BonusRoll);
				if (isOnlineMultiplayer) {
					OMRolled(rolledNumber, false, false);
				}
			}
		} else if (curPlayer.CanMove(rolledNumber)) {
			canClickPlane = true;
			gotRollBonus = false;
			if (isOnlineMultiplayer) {
				OMRolled(rolledNumber, false, false);
			}
		} else if (isOnlineMultiplayer) {
			// OMRolled sets nextPlayerId, so it must run before the switch that reads it.
			OMRolled(rolledNumber, true, false);
			StartCoroutine(SwitchPlayerWithDelay(nextPlayerId));
		} else {
			// An empty id makes SwtichPlayer use the local turn order.
			StartCoroutine (SwitchPlayerWithDelay(string.Empty));
		}
		
		if (canClickPlane) {
			if (curPlayer.isHuman) {
                ShowPlaneGlows();
                // A countdown that does not roll, so a timeout hands the plane choice to
                // AISubstituteToMove.
                StartCountDown(false);
			} else {
				canClickPlane = false;
				PlaneController plane = curPlayer.GetSuitablePlaneToMove(rolledNumber);
				if (plane != null) {
					currentPlane = plane.gameObject;
					if (rolledNumber == 6) {
						// when roll 6 delay for a while and then auto move the plane
						StartCoroutine(MovePlaneWithDelay(0.2f));
					} else {
						MovePlane();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Leaves the roll result visible for one second before the dice reset and the turn passes.
	/// </summary>
	IEnumerator SwitchPlayerWithDelay(string playerId) {
		yield return new WaitForSeconds(1.0f);
		ResetDice();
		SwtichPlayer(playerId);
	}
	
	/// <summary>
	/// Passes the turn: online with a known id it jumps to that player, otherwise it advances the
	/// local order, then saves. If a local human now acts, the camera returns to their last view
	/// and the dice pulse. Otherwise it zooms out if needed and calls PlayerSwitched, which rolls
	/// for an AI.
	/// </summary>
	public void SwtichPlayer(string playerId) {
		hasRolled = false;
		canRollDice = false;
		hasSelectedPlane = false;
		
		bool autoRoll = false;
		if (isOnlineMultiplayer && !playerId.Equals(string.Empty)) {
			gameUtil.OMSwtichToPlayer(playerId);
		} else {
			gameUtil.SwitchPlayer();
		}
		
		gameUtil.SaveTempData();
		
		if (gameUtil.isCurrentPlayerHuman()) {
			if (isOnlineMultiplayer) {
				if (multiplayerUtil.isMyTurn) {
					autoRoll = true;
				}
			} else {
				autoRoll = true;
			}
		}

		if (autoRoll) {
			ZoomToCurrentPlayer();
			PulseDiceWithDelay(0);
		} else {
			if (currentScale > 0) {
				StartToZoomOut();
				StartCoroutine(PlayerSwitchedWithDelay(0.5f));
			} else {
				PlayerSwitched();
			}
		}
	}
	
	/// <summary>
	/// Restores the incoming player's camera view. With autoZoomOut on, the stored scale is forced
	/// to 0, so the camera returns to the full board at the origin.
	/// </summary>
	private void ZoomToCurrentPlayer() {
		Player curPlayer = gameUtil.CurrentPlayer;
		if (autoZoomOut) {
			curPlayer.lastScale = 0;
		}
		Vector2 lastPosition = curPlayer.LastPosition;
		
		// A positive scale and a stored position mean the player was zoomed in last turn.
		// PlayerSwitched runs after the 0.5 s animation; it rolls only if the current player is an
		// AI.
		if (curPlayer.lastScale > 0 && lastPosition != Vector2.zero) {
			// Means I have moved
			AnimatePosition.Do(mainCamera.gameObject, EZAnimation.ANIM_MODE.To, 
				new Vector3(lastPosition.x, lastPosition.y, mainCamera.transform.position.z), 
				EZAnimation.cubicOut, 0.5f, 0.0f, null, PlayerSwitchedDelegate);
		} else if (curPlayer.lastScale <= 0) {
			// Means that haven't scroll before, then there need to go back to default place.
			if (mainCamera.transform.position.x != 0 || mainCamera.transform.position.y != 0) {
				TranslateCamera(new Vector3(0.0f, 0.0f, mainCamera.transform.position.z), 0.2f);
			}
		}
		
		if (currentScale != curPlayer.lastScale) {
			StartCoroutine(ZoomTo(curPlayer.lastScale));
		}
	}
	
	/// <summary>
	/// Inverse of the scale formula: size = (1 - scale) × 240 + 240. Scale 1 gives 240, 0.5 gives
	/// 360 and 0 gives 480. The size steps toward the target by 500 × deltaTime per frame and then
	/// snaps to it.
	/// </summary>
	IEnumerator ZoomTo(float targetScale) {
		float targetCamSize = (1.0f - targetScale) * camSizeX2 + camSizeX2;
		if(mainCamera.orthographicSize > targetCamSize) {
			while(mainCamera.orthographicSize > targetCamSize) {
				mainCamera.orthographicSize = mainCamera.orthographicSize - doubleTapZoomSpeed * Time.deltaTime ;
				yield return null;
			}
			mainCamera.orthographicSize = targetCamSize;			
		} else if(mainCamera.orthographicSize < targetCamSize) {
			while(mainCamera.orthographicSize < targetCamSize) {
				mainCamera.orthographicSize = mainCamera.orthographicSize + doubleTapZoomSpeed * Time.deltaTime ;
				yield return null;
			}
			mainCamera.orthographicSize = targetCamSize;
		}
		currentScale = targetScale;
	}
	
	private void PlayerSwitchedDelegate(EZAnimation anim) {
		PlayerSwitched();
	}
	
	IEnumerator PlayerSwitchedWithDelay(float delay) {
		yield return new WaitForSeconds(delay);
		PlayerSwitched();
	}
	
	/// <summary>
	/// Only AI players roll on their own here; humans wait for the pulsing button.
	/// </summary>
	private void PlayerSwitched() {
		if (!gameUtil.isCurrentPlayerHuman()) {
			canRollDice = false;
			RollDiceNow();
		}
	}
	
	IEnumerator MovePlaneWithDelay(float delay) {
		yield return new WaitForSeconds(delay);
		MovePlane();
	}
	
	/// <summary>
	/// Records the selected plane and the bonus state in gameDataUtil, announces the move to peers
	/// when online (target -1), then starts the move with the current roll.
	/// </summary>
	private void MovePlane() {
		hasSelectedPlane = true;
		gameDataUtil.hasRollBonus = gotRollBonus;
		planeController = currentPlane.GetComponent(typeof(PlaneController)) as PlaneController;
		gameDataUtil.seletedPlaneIndex = planeController.index;
		isMoving = true;
        if (isOnlineMultiplayer) {
            OMPlaneSelected(planeController.index, rolledNumber, -1);
        }
		planeController.Move(rolledNumber);
	}
	
	/// <summary>
	/// Stores the plane's landing point for the player's next camera view. Each call with more than
	/// one plane still flying only decrements planesFlyingCount. A call with a count of 0 or 1
	/// finishes the turn: it checks for a finished player or game end, continues or pauses the
	/// game, and replays a buffered roll message.
	/// </summary>
	public void PlaneMovementEnded() {
		gameUtil.CurrentPlayer.LastPosition = new Vector2(currentPlane.transform.position.x, currentPlane.transform.position.y);
		
		if (gameUtil.planesFlyingCount > 1) {
			gameUtil.planesFlyingCount --;
		} else {
			// When finished all planes reaction of this turn
			if (gameUtil.planesFlyingCount > 0) {		
				gameUtil.planesFlyingCount = 0;
	
				// no rolling bonus after capture 3 planes
				if (gameUtil.CurrentPlayer.rolled6Count > 2) {
					gotRollBonus = false;
				}		
			}
			
			if (isOnlineMultiplayer && multiplayerUtil.isMyTurn) {
				// Online, only the player who moved sends the final landing index to the others.
				OMPlaneMoved(planeController);
			}
				
			// Check if current player has finished?
			if (planeController != null && planeController.hasReachedDestination 
			    && gameUtil.CurrentPlayer.CheckHasFinished()) {
				audioUtil.PlaySoundEffect(SoundEffectType.Won);
				// Finished all planes, game over
				gameUtil.AddToFinishedPlayer(gameUtil.CurrentPlayer);
				gotRollBonus = false; // a finished player gets no bonus roll
				if (multiplayerUtil.isOnlineMultiplayer) {
					gameUtil.SaveAndSubmitOnlinePlayerStats();
				}
				
				// When the game is over, the ranking panel opens. Otherwise the game pauses on the
				// win dialog; BackToGame later resumes it, because hasSelectedPlane is still true.
				if (gameUtil.IsGameEnded()) {
					if (multiplayerUtil.isOnlineMultiplayer) {
						gameUtil.OMUpdatePlayedTimes();
					} else {
						gameUtil.CleanContinueStatus();
					}
					gameUtil.NotifyCleanGame();
						
					guiHUD.SetActiveRecursively(false);
					menuManager.BringIn("GUIRanking");
				} else {
					gameUtil.status = GameStatus.PAUSED;
					guiHUD.SetActiveRecursively(false);
					guiUtil.ShowDialog(dialogPlayerWin);
				}
			} 
			
			// A pause set just above blocks this continuation.
			if (gameUtil.status == GameStatus.RUNNING) {
				StartCoroutine(ContinueGameWithDelay());
			}
			// Cleared before the delayed ContinueGame runs, so the switch or roll there is not
			// blocked.
			isMoving = false;
			// Execute messages that might have come before Player Rolled
			if (multiplayerUtil.isOnlineMultiplayer) {
				// Only a roll message at the head is replayed here; a buffered plane selection
				// waits for PlayerRolledResponse.
				if (opponentMessageQueue.Count > 0 && opponentMessageType.Count > 0) {
					string data = opponentMessageQueue[0];
					string type = opponentMessageType[0];
				
					if (type.Equals("rolled_num")) {
						opponentMessageQueue.RemoveAt(0);
						opponentMessageType.RemoveAt(0);
						PlayerRolledResponse(data);
					}
				}
			}
		}
	}
	
	IEnumerator ContinueGameWithDelay() {
		// wait playing explodeAni finish!
        yield return new WaitForSeconds(0.5f);
        ContinueGame();
	}
	
	/// <summary>
	/// Resets the dice and re-enables rolling for whoever acts locally. Without a bonus it clears
	/// the six count and switches player. With a bonus, an AI rolls again and an online human gets
	/// a roll countdown. The switch and the AI roll are skipped while isMoving is true.
	/// </summary>
	private void ContinueGame() {
		ResetDice();
		if (isOnlineMultiplayer && !multiplayerUtil.isMyTurn) {
			canRollDice = false;
		} else {
			canRollDice = true;
		}
		
		if (gotRollBonus) {
			gameUtil.SaveTempData();
		}
		if (!gotRollBonus) { // Means 'rolled6Count' has NOT been added in rollBonus
			gameUtil.CurrentPlayer.rolled6Count = 0;
			if (!isMoving) {
				SwtichPlayer(nextPlayerId);
			}
		} else if (!gameUtil.isCurrentPlayerHuman()) {
			canRollDice = false;
			if (!isMoving) {
				RollDiceNow();
			}
		} else if (isOnlineMultiplayer) {
			StartCountDown(true);
		}
	}
	
	/// <summary>
	/// Resumes from a pause. Before a roll it re-enables the dice, and an AI rolls by itself. After
	/// a roll with a plane already selected, it continues the turn. After a roll with no plane
	/// selected, it changes nothing.
	/// </summary>
	public void BackToGame() {
		gameUtil.status = GameStatus.RUNNING;
		if (!hasRolled) {
			if (isOnlineMultiplayer && !multiplayerUtil.isMyTurn) {
				canRollDice = false;
			} else {
				canRollDice = true;
			}
			if (!gameUtil.isCurrentPlayerHuman()) {
				canRollDice = false;
				AIAutoRollDice();
			}
		} else if (hasSelectedPlane) {
			ContinueGame();
		}
	}
	
		
	/// <summary>
	/// Swaps depths with ResetDice: the button goes to z 20 and the animated dice to z 9.
	/// </summary>
	private void ShowDiceAni(){
		var aniPosition = btnDice.transform.localPosition;
		btnDice.transform.localPosition = new Vector3(aniPosition.x, aniPosition.y, 20.0f);
		
		aniPosition = aniDice.transform.localPosition;
		aniDice.transform.localPosition = new Vector3(aniPosition.x, aniPosition.y, 9.0f);
	}
	
	public void ResetDice() {
		Vector3 aniPosition = btnDice.transform.localPosition;
		btnDice.transform.localPosition = new Vector3(aniPosition.x, aniPosition.y, 9.0f);
		
		aniPosition = aniDice.transform.localPosition;
		aniDice.transform.localPosition = new Vector3(aniPosition.x, aniPosition.y, 15.0f);
	}
	
	public void PlayExplodeAnimation(float posX, float posY) {
		// Depth 16 places the explosion between the dice's resting depths.
		aniExplode.transform.localPosition = new Vector3(posX, posY, 16) ;
		aniExplode.PlayAnim(0, 0);
	}
	
	/// <summary>
	/// Enables rolling before the pulse starts, so the button works immediately.
	/// </summary>
	public void PulseDiceWithDelay(float waitTime) {
		canRollDice = true;
		PulseDice(waitTime);
	}

	private void PulseDice(float waitTime) {
		// The IsInvoking check keeps repeated calls from stacking several repeating pulses. Each
		// pulse runs every 3 s after the first waitTime delay.
		if (!IsInvoking("AnimateDice")) {
			InvokeRepeating("AnimateDice", waitTime, 3.0f);
		}
        // Online on this player's turn, a timeout will roll for them.
        StartCountDown(true);
	}

	/// <summary>
	/// Starts a double beat: 1.4 to 1.6 in 0.3 s, then back in 0.2 s. After a 0.1 s delay it rises
	/// again in 0.2 s and settles in 0.3 s, about 1.1 s in all within each 3 s period.
	/// </summary>
	private void AnimateDice() {
		AnimateScale.Do(btnDice, EZAnimation.ANIM_MODE.FromTo, new Vector3(1.4f, 1.4f, 1.0f), 
			new Vector3(1.6f, 1.6f, 1.0f),
			EZAnimation.linear, 0.3f, 0.0f, null, ScaleBack);
	}

	private void ScaleBack(EZAnimation anim) {
		AnimateScale.Do(btnDice, EZAnimation.ANIM_MODE.To, new Vector3(1.4f, 1.4f, 1.0f),
			EZAnimation.linear, 0.2f, 0.0f, null, ScaleUp);
	}
	
	private void ScaleUp(EZAnimation anim) {
		AnimateScale.Do(btnDice, EZAnimation.ANIM_MODE.To, new Vector3(1.6f, 1.6f, 1.0f),
			EZAnimation.linear, 0.2f, 0.1f, null, ScaleBack2);
	}
	
	private void ScaleBack2(EZAnimation anim) {
		AnimateScale.Do(btnDice, EZAnimation.ANIM_MODE.To, new Vector3(1.4f, 1.4f, 1.0f),
			EZAnimation.linear, 0.3f, 0.0f, null, null);
	}

	/// <summary>
	/// Stops the repeating pulse and restores the button's resting depth and its 1.4 scale.
	/// </summary>
	private void StopDicePulse() {
		CancelInvoke("AnimateDice");
		btnDice.transform.localPosition = new Vector3(btnDice.transform.localPosition.x, 
			btnDice.transform.localPosition.y, 20.0f);
		ResetDice();
		ResetBtnDice();
	}

    private float countDownStartTime = -1;
    private float timeLimitForAutoMove = 20.0f;
    /// <summary>
    /// Starts the countdown only online on the local player's turn. isAboutToRollDice decides
    /// whether a timeout rolls the dice or moves a plane. It also removes any idle marker from the
    /// player's label.
    /// </summary>
    private void StartCountDown(bool isAboutToRollDice) {
		if (isOnlineMultiplayer && multiplayerUtil.isMyTurn) {
            isToAutoRollDice = isAboutToRollDice;
	        countDownStartTime = Time.time;
			if (lblMyPlayerName != null) {
				lblMyPlayerName.Text = Language.Get("me");
			}
			imgTimerBg.Hide(false);
			lblTimer.Hide(false);
		}
    }

    /// <summary>
    /// Does nothing when no countdown is running. isAutoMove true means a timeout, so the label
    /// gets the idle marker.
    /// </summary>
    private void StopCountDown(bool isAutoMove) {
    	if (countDownStartTime > 0) {
    		countDownStartTime = -1;
			if (isAutoMove && lblMyPlayerName != null) {
				lblMyPlayerName.Text = Language.Get("me") + " (zzz.zz..)";
			}
    		lblTimer.Text = "0";
			imgTimerBg.Hide(true);
			lblTimer.Hide(true);
    	}
    }
	

	/// <summary>
	/// Index i advances for every plane, including finished ones, so glow i always sits on plane i;
	/// finished planes get no glow.
	/// </summary>
	private void ShowPlaneGlows() {
		if (gameUtil.CurrentPlayer.planes != null) {
			int index = 0;
			foreach (PlaneController plane in gameUtil.CurrentPlayer.planes) {
				if (!plane.hasReachedDestination) {
					// show plane glow capturing
					imgPlaneGlowList[index].transform.position = plane.transform.position;
					// Spins the glow one full turn about z every 4 seconds, looping.
					iTween.RotateBy(imgPlaneGlowList[index].gameObject, iTween.Hash("z",1, "easeType","linear","loopType","loop","time",4));
				}
				index++;
			}
		}
	}
	
	private void StopPlaneGlows() {
		for (int i = 0; i < 4; i ++) {
			iTween.Stop(imgPlaneGlowList[i].gameObject);
			// Parks each glow off the board at x = -721, the position StartGame's check relies on.
			imgPlaneGlowList[i].transform.position = new Vector3(-721, 0, 0);
		}
	}
	
	// ----------- Online multiplayer calls ---------
	private string nextPlayerId = string.Empty;
	private void OMRolled(int rolledNumber, bool switchPlayer, bool rolled3Six) {
		OMMessage message = new OMMessage(multiplayerUtil.MyPlayerId);
		message.AddInteger("rolled_num", rolledNumber);
		message.AddBoolean("switch_player", switchPlayer);
		message.AddBoolean("rolled_3_six", rolled3Six);
		nextPlayerId = gameUtil.GetNextPlayerId();
		message.AddString("next_player_id", nextPlayerId);
		// Addresses the "Board" object's PlayerRolledResponse method on every peer, the handler
		// defined below.
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Board", "PlayerRolledResponse", message.ToString(), true);
	}
	
	private void OMPlaneSelected(int planeIndex, int rolledNumber, int targetLandIndex) {
		OMMessage message = new OMMessage(multiplayerUtil.MyPlayerId);
		message.AddInteger("plane_id", planeIndex);
		message.AddInteger("rolled_num", rolledNumber);
		message.AddInteger("t_land_id", targetLandIndex);
		// t_land_id is sent as -1 here; OMPlaneMoved sends the real landing index once the move
		// ends.
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Board", "PlaneSelectedResponse", message.ToString(), true);
	}
	
	private void OMPlaneMoved(PlaneController plane) {
		OMMessage message = new OMMessage(multiplayerUtil.MyPlayerId);
		message.AddInteger("plane_id", plane.index);
		message.AddInteger("t_land_id", plane.currentLandIndex);
		message.AddInteger("colour", (int)plane.colour);
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Board", "PlaneMovedResponse", message.ToString(), true);
	}
	
	// When receive a message conatins info about player's move
	public void PlayerRolledResponse(string data) {
		// While this flag is set, PlaneSelectedResponse buffers plane selections instead of
		// applying them.
		isOpponentRolling = true;
		OMMessage message = OMMessage.GetMessageObject(data);
		if (message != null) {
			if (isMoving) {
				// Buffer the message
				opponentMessageQueue.Add(data);
				opponentMessageType.Add("rolled_num");
			} else {
				int rolledNum = message.GetInteger("rolled_num", 1);
				bool switchPlayer = message.GetBoolean("switch_player", false);
				bool rolled3Six = message.GetBoolean("rolled_3_six", false);
				// Cleared for every received roll and set again only for an opponent's 6.
				gotRollBonus = false;
				multiplayerUtil.RolledRounds++;
				
				// Show rolled number only when it's not my turn
				// (Beacuse when it's my term I've already rolled and know the result
				if (!multiplayerUtil.isMyTurn) {
					ShowDiceAt(rolledNum);
					
					if (rolled3Six) {
						audioUtil.PlaySoundEffect(SoundEffectType.Rolled6x3);
						guiUtil.ShowMessage(MessageType.RolledS6x3);
						gameUtil.CurrentPlayer.Roll3Six();
					} else if (rolledNum == 6) {
						gotRollBonus = true;
						audioUtil.PlaySoundEffect(SoundEffectType.Rolled6);
						guiUtil.ShowMessage(MessageType.BonusRoll);
					}
				}
					
				nextPlayerId = message.GetString("next_player_id", string.Empty);
				if (switchPlayer && !nextPlayerId.Equals(string.Empty)) {
					StartCoroutine(SwitchPlayerWithDelay(nextPlayerId));
				}
				
				// Cleared before the replay below, so the replayed selection is applied and not
				// buffered again.
				isOpponentRolling = false;

				// Execute messages that might have come before Player Select Plane
				if (opponentMessageQueue.Count > 0 && opponentMessageType.Count > 0) {
					string data1 = opponentMessageQueue[0];
					string type = opponentMessageType[0];
					
					if (type.Equals("plane_id")) {
						opponentMessageQueue.RemoveAt(0);
						opponentMessageType.RemoveAt(0);
						PlaneSelectedResponse(data1);
					}
				}
			}
		}
		isOpponentRolling = false;
	}

	/// <summary>
	/// Moves an opponent's chosen plane with the roll sent in the message. It buffers the message
	/// while a plane is moving or a roll is being applied. Out-of-range plane indexes are ignored.
	/// </summary>
	public void PlaneSelectedResponse(string data) {
		OMMessage message = OMMessage.GetMessageObject(data);
		if (message != null) {
			if (isMoving || isOpponentRolling) {
				// Buffer the message 
				opponentMessageQueue.Add(data);
				opponentMessageType.Add("plane_id");
			} else {
				int planeIndex = message.GetInteger("plane_id", -1);
				int rolledNum = message.GetInteger("rolled_num", -1);
				List<PlaneController> planes = gameUtil.CurrentPlayer.planes;
				if (planeIndex > -1 && planes != null && planeIndex < planes.Count) {
					planeController = planes[planeIndex];
					if (planeController != null) {
						currentPlane = planeController.gameObject;
						planeController = currentPlane.GetComponent(typeof(PlaneController)) as PlaneController;
						gameDataUtil.seletedPlaneIndex = planeController.index;
						isMoving = true;
						planeController.Move(rolledNum);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Saves an opponent's landing index on the plane with the same colour and index. The message
	/// is ignored if either index is missing (-1).
	/// </summary>
	public void PlaneMovedResponse(string data) {
		OMMessage message = OMMessage.GetMessageObject(data);
		if (message != null) {
			int planeIndex = message.GetInteger("plane_id", -1);
			int targetLandIndex = message.GetInteger("t_land_id", -1);
			int colourInt = message.GetInteger("colour", -1);
			if (planeIndex > -1 && targetLandIndex > -1 && gameUtil.players != null) {
				// Opponent has moved a plane, save its target landing position
				foreach (Player player in gameUtil.players) {
					if ((int)player.colour == colourInt && player.planes != null 
					    && player.planes.Count > planeIndex) {
						player.planes[planeIndex].omTargetLandIndex = targetLandIndex;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Matches the sender id to a player and stores their record, with 0 for any missing count.
	/// ShowPlayerInfo later displays these counts.
	/// </summary>
	public void PlayerInfoReceivedResponse(string data) {
		OMMessage message = OMMessage.GetMessageObject(data);
		if (message != null && gameUtil.players != null) {
			string playerId = message.sender;
			int winNum = message.GetInteger("win_count", 0);
			int drawNum = message.GetInteger("draw_count", 0);
			int lossNum = message.GetInteger("loss_count", 0);
			
			foreach (Player player in gameUtil.players) {
				if (player.ID.Equals(playerId)) {
					player.winCount = winNum;
					player.drawCount = drawNum;
					player.lossCount = lossNum;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns a colour only for an opponent's home area that has a player. The local player's own
	/// area, an empty seat or any other name gives NONE, which CheckGameObjectHit ignores.
	/// </summary>
	private MyColour GetClickedHomeAreaColour(string areaName) {
		if (areaName.Equals("BtnPlayerInfoRed")) {
			if (multiplayerUtil.me.colour != MyColour.RED 
				&& gameUtil.HasPlayerOfColour(MyColour.RED)) {
				return MyColour.RED;
			}
		} else if (areaName.Equals("BtnPlayerInfoYellow")) {
			if (multiplayerUtil.me.colour != MyColour.YELLOW
				&& gameUtil.HasPlayerOfColour(MyColour.YELLOW)) {
				return MyColour.YELLOW;
			}
		} else if (areaName.Equals("BtnPlayerInfoBlue")) {
			if (multiplayerUtil.me.colour != MyColour.BLUE
				&& gameUtil.HasPlayerOfColour(MyColour.BLUE)) {
				return MyColour.BLUE;
			}
		} else if (areaName.Equals("BtnPlayerInfoGreen")) {
			if (multiplayerUtil.me.colour != MyColour.GREEN
				&& gameUtil.HasPlayerOfColour(MyColour.GREEN)) {
				return MyColour.GREEN;
			}
		}
		return MyColour.NONE;
	}
	
	/// <summary>
	/// Moves the bubble to the tapped player's corner and fills in their record. The bubble grows
	/// from 0 in 0.3 s, shrinks again after a 2 s delay, and is then parked off-screen.
	/// </summary>
	private void ShowPlayerInfo(MyColour colour) {
		switch (colour) {
		case MyColour.RED:
			msgBubble.transform.localPosition = new Vector3(-227.5244f, -42.84824f, msgBubble.transform.localPosition.z);
			break;
		case MyColour.YELLOW:
			msgBubble.transform.localPosition = new Vector3(-227.5244f, 375.7566f, msgBubble.transform.localPosition.z);
			break;
		case MyColour.BLUE:
			msgBubble.transform.localPosition = new Vector3(226f, 375.7566f, msgBubble.transform.localPosition.z);
			break;
		case MyColour.GREEN:
			msgBubble.transform.localPosition = new Vector3(226f, -42.84824f, msgBubble.transform.localPosition.z);
			break;
		}
		
		if (gameUtil.players != null) {
			foreach (Player player in gameUtil.players) {
				if (player.colour == colour) {
					lblPlayerInfoWin.Text = Language.Get("win") + ": " + player.winCount;
					lblPlayerInfoDraw.Text = Language.Get("draw") + ": " + player.drawCount;
					lblPlayerInfoLoss.Text = Language.Get("loss") + ": " + player.lossCount;
					break;
				}
			}
		}

		AnimateScale.Do(msgBubble, EZAnimation.ANIM_MODE.FromTo, new Vector3(0, 0, 1), 
			new Vector3(1, 1, 1), EZAnimation.bounceInOut, 0.3f, 0.0f, null, ShowBubbleAnimEnded);
	}
	
	private void ShowBubbleAnimEnded(EZAnimation anim) {
		AnimateScale.Do(msgBubble, EZAnimation.ANIM_MODE.To, new Vector3(0, 0, 1), 
			EZAnimation.bounceInOut, 0.3f, 2, null, HideBubbleAnimEnded);
	}
	
	private void HideBubbleAnimEnded(EZAnimation anim) {
		msgBubble.transform.localPosition = new Vector3(-650.0f, -37.98325f, msgBubble.transform.localPosition.z);
	}
	
	/// <summary>
	/// Picks a plane for a timed-out human at easy difficulty; if no plane is returned, nothing
	/// moves.
	/// </summary>
	private void AISubstituteToMove() {
		PlaneController plane = gameUtil.CurrentPlayer.GetSuitablePlaneToMove(rolledNumber, Difficulty.EASY);
		if (plane != null) {
			currentPlane = plane.gameObject;
			MovePlane();
		}
	}
	
	/// <summary>
	/// Undoes the iPad widening from UpdatePlayerInfo.
	/// </summary>
	public void ResetHUDBottomBG() {
		imgHUDBottom1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	// -------------- Disconnect me ----------
	public void DisconnectMeWithDelay() {
		StartCoroutine(DisconnectMeCoroutine());
	}
	
	/// <summary>
	/// Waits two seconds before GameUtil disconnects the player.
	/// </summary>
	IEnumerator DisconnectMeCoroutine() {
		yield return new WaitForSeconds(2.0f);
		gameUtil.DisconnectPlayer();
	}

	public SimpleSprite imgHUDBottom1;
	public SimpleSprite imgHUDTopCloud2;

	/// <summary>
	/// Two parallel lists: entry i of opponentMessageType is "rolled_num" or "plane_id" and tags
	/// the raw message at entry i of opponentMessageQueue. Each replay removes from both lists,
	/// which keeps them aligned.
	/// </summary>
	private List<string> opponentMessageQueue;
	private List<string> opponentMessageType;
	private bool isOpponentRolling = false;
	/// <summary>
	/// Seconds left on the turn timer, recomputed each LateUpdate while it runs.
	/// </summary>
	private float timerTime = 0;
	private bool isToAutoRollDice = false;
	/// <summary>
	/// Consecutive timeouts while waiting for a roll; over 5 ends the online game for this player.
	/// </summary>
	private int idealTimes = 0;
	
}
