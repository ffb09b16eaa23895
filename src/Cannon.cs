/*
 * Runs the shooter of a hexagonal bubble board: it aims the loaded ball at the pointer, fires it,
 * refills the loaded and next slots from the "level" pool, and draws a dotted aiming line along a
 * bounced ray. The board is a 0-based Grid array of Ball components, while Col, Row, GetBall,
 * GridPos and the neighbour helpers use 1-based coordinates in which even rows sit half a cell to
 * the right and hold one column fewer. Every grid ball is parented to TopWall, whose height is
 * TopWallOffsetBase minus TopWallOffset, so scrolling the board means changing TopWallOffset and
 * then calling UpdateTopWallPosition. A slow coroutine keeps the loaded balls inside
 * AvailableBalls and runs ProcuraBolasSoltas, which re-marks which balls are held from the top row
 * and takes the others out of the grid. The same component serves the level editor, where Update
 * only scrolls and zooms and returns before aiming or firing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;
using DarkTonic.MasterAudio;
using System;
using PathologicalGames;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Cannon : MonoBehaviour {

	public GameObject BallPos;
	public GameObject Ball2Pos;
	/// <summary>
	/// Ball is the loaded ball parked under BallPos and Ball2 the next one under Ball2Pos; firing
	/// hands Ball to FiringBall and sets Ball to null, which makes the next Update promote Ball2.
	/// </summary>
	public Ball Ball;
	public Ball Ball2;
	public GameObject TopWall;
	public Ball FiringBall;
	public BallType BallTypeRemoved = BallType.Empty;
	/// <summary>
	/// Countdown in seconds, reduced in FixedUpdate; while it is above zero UpdateAvailableBalls
	/// leaves the list as it is and CheckShiftColors keeps waiting.
	/// </summary>
	public float CannotUpdateAvailableBalls = 0;
	public float angle = 0;
	[Header("Editor")]
	public List<Sprite> Sprites = new List<Sprite>();
	public Vector2 GridSize = new Vector2(12, 12);
	public bool LevelEditor = false;
	public static bool TestingFromEditor = false;
	public bool DebugCannon = false;
	private byte[,] gridArray;
	/// <summary>
	/// Indexed [column, row] from 0, so the ball at 1-based (Col, Row) lives in Grid[Col-1, Row-1].
	/// </summary>
	public Ball[,] Grid;
	public Ball LastActiveBall;
	public static bool TestFromEditor = false;
	public LayerMask WallLayerMask;
	public LayerMask BallLayerMask;
	public Camera CameraBoard;
	public Slider ZoomSlider;

	public CannonInfo Info;
	public List<BallType> AvailableBalls;
	public CannonStatistics Statistics;
	[Header("Runtime")]
	public CannonObjectives Objectives = new CannonObjectives();

	public float CheckNeedFallTickCount = 0f;
	public float LoadedTickCount;
	public List<Ball> Bubbles;
	public List<Ball> IceBalls;
	public List<Ball> Whells;
	public List<Ball> ShiftColors;
	/// <summary>
	/// Counts moves down to the next SpawnBubbles call; AddSpawnBubbleCount lowers it and
	/// SpawnBubbles resets it to 3.
	/// </summary>
	public int SpawnBubbleIn = 3;
	public bool CanFire = true;
	public float oldangle = 0;

	public float LastBallInGridChangeStatus;

	/// <summary>
	/// Fifty pooled hint sprites built in Start; UpdateHint places and hides them each frame.
	/// </summary>
	public SpriteRenderer[] BallHint;
	public ParticleSystem HintParticle;
	public float DontCheckHintTickCount;

	public bool NeedUpdateBallsColors = false;
	/// <summary>
	/// Counts down in Update; RotateWheel holds the wheels until it reaches zero.
	/// </summary>
	internal float AnimatingTickCount;
	public float MinOffSetTopWall = 0f;
	public float TopWallOffset = 0f;
	public float TopWallOffsetBase = 0f;
	internal Ball DiamondBall;
	public float BonusMultiplierTickCount = 10f;

	private bool RotatingWhells = false;
	private float LastRotatedWheelTickCount;
	public float LastSoundTickCount = 0;
	public float LastSoundTickCountBigCombo = 0;

	private List<Ball> CheckFall = new List<Ball>();
	private List<Ball> CheckFallJaChecou = new List<Ball>();

	public List<Ball> Balls = new List<Ball>();

	public List <Vector2> HintPoints = new List<Vector2>();
	public List<Vector2> HintPointsAnim = new List<Vector2>();
	/// <summary>
	/// Animation phase between 0 and 1, looped every 0.25 s by the tween started in OnEnable;
	/// UpdateHint uses it to slide the first dot of each segment.
	/// </summary>
	public float DistanceAnim = 30f;

	public bool SuperHint = true;

	public static Cannon instance = null;

	/// <summary>
	/// Turns every grid ball sharing the given ball's type into an unlocked, non-shifting Empty
	/// ball, the given ball included if it sits in the grid; a null argument does nothing.
	/// </summary>
	internal void DeleteBall(Ball _focusedBall) {
		if (_focusedBall == null) {
			return;
		}	
		BallType tipo = _focusedBall.Tipo;
		for (int c = 1; c <= GridSize.x; c++) {
			for (int r = 1; r <= GridSize.y; r++) {
				Ball b = GetBall(c, r);
				if (b != null && b.Tipo == tipo) {
					b.Tipo = BallType.Empty;
					b.Locked = false;
					b.ShiftColor = false;
					b.UpdateBallType(null, BallType.Empty);
				}
			}
		}
	}

	public void OnEnable() {
		// The routine is stored so OnDisable can stop this exact instance; the tween is tagged
		// with this component so DOTween.Kill(this) removes it as well.
		StartCoroutine(SlowUpdateRoutine = SlowUpdate());
		DistanceAnim = 0;
		DOTween.To(() => DistanceAnim, x => DistanceAnim = x, 1,0.25f)
		.SetEase(Ease.Linear)
		.SetLoops(-1, LoopType.Restart)
		.SetTarget(this);
	}

	IEnumerator SlowUpdateRoutine;

	public void OnDisable() {
		StopCoroutine(SlowUpdateRoutine);
		DOTween.Kill(this);
	}

	void Awake() {
		Bubbles = new List<Ball>();
		IceBalls = new List<Ball>();
		Whells = new List<Ball>();
		ShiftColors = new List<Ball>();
		AvailableBalls = new List<BallType>();
	}

	/// <summary>
	/// Statistics start fresh for each level; the 50 hint sprites are only spawned outside the
	/// editor, so UpdateHint must not run there.
	/// </summary>
	public void Start() {
		Statistics = new CannonStatistics();
		LastBallInGridChangeStatus = 1;
        BallHint = new SpriteRenderer[50];
        if (!LevelEditor)
        {
            for (int i = 1; i <= 50; i++)
            {
                Transform t = PoolManager.Pools["level"].Spawn("BallHint");
                BallHint[i-1] = t.GetComponent<SpriteRenderer>();
            }
        }
	}

	/// <summary>
	/// Re-scans the grid every 0.1 s while no wheel rotates; once LastActiveBall is set, a cell
	/// replaces it only if active, non-empty, in the grid for over 0.3 s and at the same or a lower
	/// Row, so it ends on the lowest such ball, with later columns winning ties.
	/// </summary>
	public IEnumerator CheckLastActiveBall() {
		while (true) {
			if (!RotatingWhells) {
				if (LastActiveBall != null) {
					// A ball that was deactivated or left the grid is dropped so the scan below
					// can pick a new one.
					if (!LastActiveBall.gameObject.activeSelf  || !LastActiveBall.InGrid) {
						LastActiveBall = null;
					}
				}

				for (int col = 0; col < Grid.GetLength(0); col++) {
					for (int row = 0; row < Grid.GetLength(1); row++) {
						Ball b = Grid[col, row];
						if (LastActiveBall == null || (b != null && b.gameObject.activeSelf && b.Tipo != BallType.Empty && b.Row >= LastActiveBall.Row && b.InGridTickCount > 0.3f)) {
							LastActiveBall = b;
						}
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Turns a local position back into a column and row. Example: (-200, 0) gives PosY =
	/// ceil(40/43) = 1, odd so no shift, then (-265+200)/48 = -1 by integer division, negated to 1,
	/// plus 1 gives column 2, and the result is (2, 0).
	/// </summary>
	public Vector2 GridPosFromReal(int _x, int _y) {
		int PosY = (int)Math.Ceiling((float)(40 - _y)/43);
		if (PosY % 2 == 0) {
			_x += 24;
		}
		// The division is between ints, so it truncates toward zero before the float multiply and
		// the ceiling have any effect.
		int PosX = (int)Math.Ceiling((-265-_x)/48 * -1f) + 1;
		// Clamps a column one past the right edge back onto the last column.
		if (PosX > GridSize.x) {
			PosX--;
		}
		return new Vector2(
			PosX,
			PosY-1
		);
	}

	/// <summary>
	/// Local position of a 1-based cell under TopWall: 48 units per column, 43 per row downward,
	/// even rows shifted 24 right. Example: (1,1) gives (-262, -30) and (2,2) gives (-190, -73).
	/// </summary>
	public Vector2 GridPos(int Col, int Row) {
		int PosX = -265 + 48 * (Col - 1);
		int PosY = 40 - 43 * (Row - 1);
		if (Row % 2 == 0){
			PosX = PosX + 24;
		}
		return new Vector2(
			PosX + 3,
			PosY - 70);
	}

	public void Update() {
		LastRotatedWheelTickCount += Time.deltaTime;
		LastSoundTickCount-=Time.deltaTime;
		LastSoundTickCountBigCombo-=Time.deltaTime;
		if (AnimatingTickCount > 0) {
			AnimatingTickCount -= Time.deltaTime;
		}

		// Level time only grows while playing with no modal dialog open.
		if (Level.instance && Level.instance.Status == LevelStatus.Playing && Dialogs.Modals.Count == 0) {
			Statistics.LevelTime += Time.deltaTime;
		}

		if (!LevelEditor) {
			UpdateHint();
			if (Main.main.MainConfig.CheatMode && Ball != null) {
	            if (Input.GetKeyDown(KeyCode.C))
	            {
	                Ball.Tipo = BallType.Booster_Joker;
	                Ball.UpdateBallType();
	            }
	            if (Input.GetKeyDown(KeyCode.F))
	            {
	                Ball.Tipo = BallType.Booster_Fire;
	                Ball.UpdateBallType();
	            }
	            if (Input.GetKeyDown(KeyCode.W))
	            {
	                Ball.Tipo = BallType.Booster_Fireworks;
	                Ball.UpdateBallType();
	            }
	            if (Input.GetKeyDown(KeyCode.N))
	            {
	                for (int c = 0; c <= GridSize.x - 1; c++)
	                {
	                    for (int r = 0; r <= GridSize.y - 1; r++)
	                    {
	                        // Cheat that takes every grid ball out of the grid by clearing InGrid.
	                        if (GetBall(c + 1, r + 1) != null && GetBall(c + 1, r + 1).InGrid) GetBall(c + 1, r + 1).InGrid = false;
	                    }
	                }
	            }
			}
		}

		BonusMultiplierTickCount += Time.deltaTime;
		LoadedTickCount += Time.deltaTime;
		LastBallInGridChangeStatus += Time.deltaTime;		
		CheckNeedFallTickCount -= Time.deltaTime;
		// Wraps the countdown back to half a second each time it runs out.
		if (CheckNeedFallTickCount <= 0)
		{
			CheckNeedFallTickCount = 0.5f;
		}

		//Move Wall
		if (!LevelEditor && !RotatingWhells && !FiringBall && Level.instance.Status != LevelStatus.Pause) {
			if ((LastActiveBall != null && LastActiveBall.InGrid && LastActiveBall.transform.position.y > -50) || TopWallOffset < MinOffSet()) {
	            DOTween.To(() => TopWallOffset, x => TopWallOffset = x, (int)MinOffSet(), 0.5f)
	                 .SetEase(Ease.InOutSine)
	                 .OnUpdate(() => { UpdateTopWallPosition(); });
			}
			else if ((LastActiveBall != null && LastActiveBall.InGrid && LastActiveBall.transform.position.y < -100) || TopWallOffset > 0) {
				DOTween.To(() => TopWallOffset, x => TopWallOffset = x, (int)MinOffSet(), 0.5f)
                 .SetEase(Ease.InOutSine)
                 .OnUpdate(() => { UpdateTopWallPosition(); });	
			 }
		}

		// TopWallOffset is kept at or below zero, so the wall never rises above its base position.
		if (TopWallOffset > 0) {
			TopWallOffset = 0;
			UpdateTopWallPosition();
		}

		if (LevelEditor) {
			// Editor scrolling by wheel (100 per notch) and arrow keys (800 per second), always
			// clamped between MinOffSet() and 0.
			TopWallOffset = Mathf.Clamp(TopWallOffset + Input.GetAxis("Mouse ScrollWheel") * 100, MinOffSet(), 0);
			if (Input.GetKey(KeyCode.UpArrow)) {
				TopWallOffset = Mathf.Clamp(TopWallOffset + (Time.deltaTime * 800), MinOffSet(), 0);
			}
			if (Input.GetKey(KeyCode.DownArrow)) {
				TopWallOffset = Mathf.Clamp(TopWallOffset - (Time.deltaTime * 800), MinOffSet(), 0);
			}
			if (Input.GetKey(KeyCode.End)) {
				GoToBottomWall();
			}
			if (Input.GetKey(KeyCode.Home)) {
				GoToTopWall();
			}
			if (Input.GetKey(KeyCode.Equals)) {
				// Zoom changes by 250 per second within 360 to 720 and is mirrored on the slider.
				CameraBoard.orthographicSize = Mathf.Clamp(CameraBoard.orthographicSize + (Time.deltaTime*250), 360,720);
				ZoomSlider.value = CameraBoard.orthographicSize;
			}
			if (Input.GetKey(KeyCode.Minus)) {
				CameraBoard.orthographicSize = Mathf.Clamp(CameraBoard.orthographicSize - (Time.deltaTime*250), 360,720);
				ZoomSlider.value = CameraBoard.orthographicSize;
			}
			UpdateTopWallPosition();
			// Leaving here means aiming, reloading, firing and swapping never run in the editor.
			return;
		}

		//Rotate
		Vector3 ConversionScreenPos = Camera.main.WorldToScreenPoint(transform.position);
		Vector3 MousePosition = Input.mousePosition - ConversionScreenPos;
		if (Ball2) {
	        // Aiming only follows the pointer above the bottom 90 pixels of the screen, and only
	        // once a next ball exists.
	        if (Input.mousePosition.y > 90) {
	            angle = Mathf.Atan2(MousePosition.y, MousePosition.x) * Mathf.Rad2Deg;
	            angle -= 90;
	            // valor sempre negativo,corrigi aqui
	            if (angle < 0)
	            {
	                angle = 360 + angle;
	            }
	            // Angles from 80 to 280 point downward and snap to the nearer limit. Example: a
	            // pointer level and to the right gives atan2 0, minus 90 is -90, wrapped to 270,
	            // and since the pointer is right of the cannon it becomes 280.
	            if (angle > 80 && angle < 280) {
	            	if (ConversionScreenPos.x >= Input.mousePosition.x) {
	            		angle = 80;
	            	} else {
	            		angle = 280;
	            	}
	            }
	            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
	            oldangle = angle;
	        }
	    }

		//Ball test
	    if (NeedUpdateBallsColors)
		    instance.UpdateAvailableBalls();
		
		// Reload: the next ball moves to the loaded slot over 0.2 s, a new next ball is spawned,
		// and the hint colour follows the new loaded ball.
		if (!Ball) {
	    	if (Ball2 == null) SpawnBall2();
	    	Ball = Ball2;
	    	Ball.transform.parent = BallPos.transform;
	    	Ball.transform.DOLocalMove(new Vector3(0,0,0), 0.2f);
	    	Ball.transform.DOLocalRotate(new Vector3(0,0,0), 0.2f, DG.Tweening.RotateMode.Fast);
	    	MasterAudio.PlaySound("sfx-newball");
	    	SpawnBall2();
	    	Ball.InGrid = false;
	    	UpdateHintColor();
	    }
	    //Firing
	    else if (Level.instance.Status == LevelStatus.Playing && !EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0) && CanFire)
	    {
	    	if (Ball.Tipo == BallType.Booster_Fireworks) {
	    		MasterAudio.PlaySound("sfx_firework");
	    	}
	        FiringBall = Ball;
	        FiringBall.GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.Interpolate;
	        // The collider is switched on as a solid body and the ball is reparented to TopWall so
	        // it lives in the same space as the grid.
	        Ball.GetComponent<Collider2D>().enabled = true;
	        Ball.GetComponent<Collider2D>().isTrigger = false;
	        Ball.transform.SetParent(TopWall.transform);
	    	// The cannon's z rotation plus 90 gives the travel angle, so an unrotated cannon
	    	// shoots straight up.
	    	Ball.Move(transform.localEulerAngles.z + 90);
	        Ball = null;
	        MasterAudio.PlaySound("sfx-shoot");
            Statistics.Movements++;

            // Hides the aiming dots for 0.3 s after a shot.
            DontCheckHintTickCount = 0.3f;
	    }

	    //Swap
	    if (CanFire && Input.GetMouseButtonDown(1))
	    {
	        SwapBalls1and2();
	    }
	}

	public void SwapBalls1and2() {
		// A Booster_Morphing loaded ball does not swap; it cycles the next ball to the following
		// entry of AvailableBalls, wrapping to the first. Example: with [Yellow, Red, Blue] and
		// Red next, it becomes Blue; a type missing from the list gives IndexOf -1, so it becomes
		// Yellow. An empty list is not expected here.
		if (Ball.Tipo == BallType.Booster_Morphing) {
			int index = AvailableBalls.IndexOf(Ball2.Tipo);
			index = index + 1;
			if (index > AvailableBalls.Count-1) index = 0;
			Ball2.Tipo = AvailableBalls[index];
			Ball2.UpdateBallType();
			return;
		}
		// Firing stays off until the 0.5 s swap tween completes and re-enables it.
		CanFire = false;
		Ball copy = Ball;
        DontCheckHintTickCount = 0.5f;
        UpdateHint();
		this.Ball = Ball2;
		Ball2 = copy;
		Ball.transform.parent = BallPos.transform;
		Ball2.transform.parent = Ball2Pos.transform;
		Ball.transform.DOLocalMove(new Vector3(0,0,0), 0.5f).SetEase(Ease.InOutSine);
		Ball2.transform.DOLocalMove(new Vector3(0,0,0), 0.5f).SetEase(Ease.InOutSine).OnComplete(() => {
			CanFire = true;
			UpdateHintColor();
		});
		MasterAudio.PlaySound("sfx-swap");
	}

	//Show Hint
    public void UpdateHintColor() {
    	// With no loaded ball the hint keeps its previous colour; other types fall back to white.
    	if (!Ball) return;
    	switch (Ball.Tipo) {
    		case BallType.Yellow_Marble:
    			HintParticle.startColor = Color.yellow;
    		break;
    		case BallType.Red_Marble:
    			HintParticle.startColor = Color.red;
    		break;
    		case BallType.Pink_Marble:
    			HintParticle.startColor = Color.magenta;
    		break;
    		case BallType.Green_Marble:
    			HintParticle.startColor = Color.green;
    		break;
    		case BallType.Blue_Marble:
    			HintParticle.startColor = Color.cyan;
    		break;
    		default:
    			HintParticle.startColor = Color.white;
    		break;
    	}
    }

	/// <summary>
	/// Rebuilds the dotted aiming line each frame from bounce points returned by BounceRay.Cast,
	/// which fills HintPoints starting at BallPos along the cannon direction, up to 1000 units,
	/// against the wall and ball layers.
	/// </summary>
	private void UpdateHint() {
		HintPoints.Clear();
		BounceRay.Cast(ref HintPoints, new Vector2(BallPos.transform.position.x, BallPos.transform.position.y), Quaternion.Euler(0, 0, transform.localEulerAngles.z + 90) * Vector2.right, 1000, WallLayerMask, BallLayerMask);

        HintPointsAnim.Clear();
        int ball = 0;
        int lastBallPos = -1;
        // While the post-shot or post-swap delay is running no dots are placed, and the loops
        // below hide them all.
        DontCheckHintTickCount -= Time.deltaTime;
        if (DontCheckHintTickCount <= 0)
        {
            for (int i = 0; i < HintPoints.Count; i++)
            {
                Vector2 v = HintPoints[i];

                if (i < HintPoints.Count - 1)
                {
                    Vector2 v2 = HintPoints[i + 1];
                    // The first dot of each segment slides from the segment start toward 30 units
                    // along it as DistanceAnim runs from 0 to 1, giving the marching effect.
                    HintPointsAnim.Add(Vector2.Lerp(v,Vector2.MoveTowards(v, v2, 30), DistanceAnim));

                    BallHint[ball].gameObject.SetActive(true);
                    BallHint[ball].color = HintParticle.startColor.ChangeAlpha(0.7f);
                    BallHint[ball].transform.position = HintPointsAnim[HintPointsAnim.Count - 1];

                    // Hides the last dot of the previous segment so a bounce corner doesn't hold
                    // two dots.
                    if (ball > 0) BallHint[ball - 1].gameObject.SetActive(false);

                    ball++;

                    // Further dots follow every 30 units until one is within 20 of the segment
                    // end. Example: on a 100-unit segment with DistanceAnim 0, dots land at 0, 30,
                    // 60 and 90, leaving 10.
                    while (Vector2.Distance(HintPointsAnim[HintPointsAnim.Count - 1], v2) > 20)
                    {
                        HintPointsAnim.Add(Vector2.MoveTowards(HintPointsAnim[HintPointsAnim.Count - 1], v2, 30));

                        BallHint[ball].gameObject.SetActive(true);
                        BallHint[ball].color = HintParticle.startColor.ChangeAlpha(0.7f);
                        BallHint[ball].transform.position = HintPointsAnim[HintPointsAnim.Count - 1];
                        ball++;
                    }

                }
            }
            if (lastBallPos != -1)
            {
                BallHint[ball-1].gameObject.SetActive(false);
            }
        }

        // During play only sprites past the ones used this frame are hidden; in any other status
        // all 50 are hidden.
        for (int i = (Level.instance.Status == LevelStatus.Playing ? ball : 0); i <= 49; i++)
        {
            SpriteRenderer spr = BallHint[i];
            if (Level.instance.Status != LevelStatus.Playing || i > HintPointsAnim.Count - 1) {
	            spr.gameObject.SetActive(false);
            }
        }

        BallHint[0].gameObject.SetActive(false);

        // The last five placed dots fade out, losing 0.15, 0.30, 0.45, 0.60 and 0.75 alpha in
        // turn, so the dot furthest along the line is the faintest.
        float c = 0.15f;
        for (int i = ball - 5; i <= ball-1; i++) {
        	if (i >= 0) {
	            BallHint[i].color = BallHint[i].color.ChangeAlpha(BallHint[i].color.a - c);
	        }
            c += 0.15f;
        }
	}

	/// <summary>
	/// Lowest allowed TopWallOffset. With no lowest ball in the grid it comes from grid height, for
	/// example 12 rows gives -(588 - 539) = -49; otherwise it is the lowest ball's local y plus
	/// 434, for example -600 gives -166. Positive results are clamped to 0.
	/// </summary>
	public float MinOffSet() 
	{
		if (LastActiveBall == null || !LastActiveBall.InGrid)
		{
			MinOffSetTopWall = -(GridSize.y * 49 - 539);
		} else {
			MinOffSetTopWall = LastActiveBall.transform.localPosition.y + 434;
		}
		if (MinOffSetTopWall > 0) MinOffSetTopWall = 0;
		return MinOffSetTopWall;
	}
	
	public void SpawnBubbles() 
	{
		SpawnBubbleIn = 3;
		// Bubbles are tried in random order and the loop stops at the first one whose
		// SpawnMoreBubble returns true, so at most one succeeds per call.
		Utils.Shuffle(Bubbles,new System.Random());
		foreach (Ball B in Bubbles)
		{
			if (B.SpawnMoreBubble()) break;
		}
	}

	/// <summary>
	/// Wall height is TopWallOffsetBase minus TopWallOffset, so with the base of 380 an offset of
	/// -166 places the wall at 546.
	/// </summary>
	public void UpdateTopWallPosition()
	{
		TopWall.transform.localPosition = new Vector3(
				TopWall.transform.localPosition.x, 
				TopWallOffsetBase - TopWallOffset,
				TopWall.transform.localPosition.z);
	}
	public void GoToBottomWall() {
		TopWallOffset = MinOffSet();
	}

	public void GoToTopWall() {
		TopWallOffset = 0;
	}

	/// <summary>
	/// Firing is re-enabled only when the scale-in finishes. Even then it needs Adventure mode or
	/// fewer moves made than MaxMovements.
	/// </summary>
	private void SpawnBall2() {
    	// Firing is blocked from the moment the new next ball spawns.
    	CanFire = false;
    	Ball2 = PoolManager.Pools["level"].Spawn("Ball").GetComponent<Ball>();
    	Ball2.Spawn();

    	// A next ball matching the loaded one is re-rolled once at random when more than one
    	// colour is available, so a repeat is still possible.
    	if (Ball2 && Ball && Ball2.Tipo == Ball.Tipo && AvailableBalls.Count > 1) {
    		Ball2.Tipo = AvailableBalls[UnityEngine.Random.Range(0,AvailableBalls.Count)];
    	}

    	bool found = false;
    	for (int c = 0; c <= GridSize.x - 1; c++) {
    		// Looks for the next ball's type in the bottom ten rows; a miss re-rolls the type from
    		// AvailableBalls.
    		for (int r = (int)GridSize.y - 1; r >= Math.Max(0, GridSize.y - 10); r--) {
    			if (instance.Grid[c,r] != null && instance.Grid[c,r].Tipo == Ball2.Tipo) {
    				found = true;
    				break;
    			}
    		}
    	}

    	if (!found && AvailableBalls.Count > 0) {
    		Ball2.Tipo = AvailableBalls[UnityEngine.Random.Range(0,AvailableBalls.Count)];
    	}

		Ball2.transform.parent = Ball2Pos.transform;
    	Ball2.transform.localPosition = new Vector3(0,0,0);
    	Ball2.GetComponent<Collider2D>().enabled = false;
    	// The next ball starts at zero scale with its collider off and grows in over 0.4 s.
    	Ball2.transform.localScale = Vector3.zero;
    	Ball2.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).OnComplete(() => {
    		if (Main.main.player.SaveData.GameMode == GameMode.Adventure || instance.Statistics.Movements < instance.Info.MaxMovements) {
    			CanFire = true;	
    		}
    	});
    	Ball2.UpdateBallType();
   		// A 10-unit collider radius is set on every newly spawned next ball.
   		Ball2.GetComponent<CircleCollider2D>().radius = 10f;
	}

	/// <summary>
	/// Every 0.2 s, any loaded or next ball whose type has left AvailableBalls gets a random type
	/// from it, then, outside the editor and once wheels stop, ProcuraBolasSoltas runs again.
	/// </summary>
	public IEnumerator SlowUpdate() {
		while (true) {

			if (AvailableBalls.Count > 0) {
		    	// A disabled collider marks the loaded ball as still sitting in the cannon rather
		    	// than flying; only colour balls are re-rolled for this slot.
		    	if (Ball && Ball.IsColorBall() && !Ball.GetComponent<Collider2D>().enabled && !AvailableBalls.Contains(Ball.Tipo)) {
		    		Ball.Tipo = AvailableBalls[UnityEngine.Random.Range(0,AvailableBalls.Count)];
		    		Ball.UpdateBallType();
		    	}

		    	if (Ball2 && !Ball2.GetComponent<Collider2D>().enabled && !AvailableBalls.Contains(Ball2.Tipo)) {
		    		Ball2.Tipo = AvailableBalls[UnityEngine.Random.Range(0,AvailableBalls.Count)];
		    		Ball2.UpdateBallType();
		    	}
	    	}

			yield return new WaitForSeconds(0.2f);
			if (!LevelEditor) {
				// ProcuraBolasSoltas must not run while wheels are moving balls between cells.
				while (RotatingWhells) {
					yield return new WaitForSeconds(0.1f);
				}
				ProcuraBolasSoltas();
			}
		}
	}

	/// <summary>
	/// Keeps the loaded ball's collider off and the next ball's on every physics step.
	/// </summary>
	public void FixedUpdate()
	{
	    if (CannotUpdateAvailableBalls > 0) {
	    	CannotUpdateAvailableBalls -= Time.fixedDeltaTime;
	    }

		//Lock balls
		if (Ball) {
	        Ball.GetComponent<Collider2D>().enabled = false;
	    }

	    if (Ball2) {
	        Ball2.GetComponent<Collider2D>().enabled = true;
	    }

	    if (LevelEditor) return;
	}

	/// <summary>
	/// Bounds-checked 1-based lookup for ProcuraBolasSoltas; Blocked balls count as absent, and a
	/// deactivated ball is removed from its slot and marked out of the grid as a side effect.
	/// </summary>
	private Ball PegaBola(int col, int row) 
	{
		if (col <= 0 || row <= 0) return null;
		if (col > GridSize.x || row > GridSize.y) return null;
		if (Grid[col-1,row-1] && Grid[col-1,row-1].Blocked) return null;
		if (Grid[col-1,row-1] && !Grid[col-1,row-1].gameObject.activeSelf) {
			Grid[col-1,row-1].InGrid = false;
			Grid[col-1,row-1] = null;
		}

		return Grid[col-1,row-1];
	}

	/// <summary>
	/// True only for a ball that exists, is in the grid and is not currently marked Solta.
	/// </summary>
	private bool TemGrudado(int _col, int _row) {
		Ball b = PegaBola(_col, _row);
		return b != null && b.InGrid && !b.Solta;
	}

	/// <summary>
	/// Every ball below the top row starts marked Solta and top-row balls start unmarked; the three
	/// passes below clear the mark from balls touching an unmarked neighbour, balls still marked at
	/// the end leave the grid, and their count picks a voice line.
	/// </summary>
	private void ProcuraBolasSoltas()
	{
 		CheckFallJaChecou.Clear();

 		Ball B;

 		for (int c = 0; c <= GridSize.x - 1; c++) {
 			for (int r = 1; r <= GridSize.y - 1; r++) {
 				B = Grid[c,r];
 				if (B != null) B.Solta = true;
 			}
 		}

 		for (int c = 0; c <= GridSize.x - 1; c++) {
 			if (Grid[c,0] != null) Grid[c,0].Solta = false;
 		}

 		// One top-to-bottom pass cannot carry support upward or sideways past balls not yet
 		// visited, so the scan repeats three times, each pass spreading it further.
 		for (int c2 = 1; c2 <= 3; c2++) {
 			for (int r = 1; r <= GridSize.y - 1; r++) {
 				for (int c = 0; c <= GridSize.x - 1; c++) {
 					 B = Grid[c,r];
 					if (B == null) continue;

 					if (!B.gameObject.activeSelf) {
		    			Grid[c,r] = null;
 						continue;
 					}

		    		// Only in-grid, non-empty balls still parented to TopWall look at neighbours;
		    		// each also stores its four diagonal neighbours for later use.
		    		if (B.Tipo != BallType.Empty && B.InGrid && B.transform.parent == TopWall.transform) {
		    			// Even rows are shifted right, so their upper and lower neighbours are at
		    			// Col and Col+1; odd rows use Col-1 and Col.
		    			if (B.Row % 2 == 0) {
				    		B.UpLeftBall = PegaBola(B.Col, B.Row-1);
				    		B.UpRighttBall = PegaBola(B.Col+1, B.Row-1);
				    		B.DownLeftBall = PegaBola(B.Col, B.Row+1);
				    		B.DownRightBall = PegaBola(B.Col+1, B.Row+1);

				    		if (TemGrudado(B.Col, B.Row-1)) B.Solta = false;
				    		if (TemGrudado(B.Col+1, B.Row-1)) B.Solta = false;
				    		if (TemGrudado(B.Col, B.Row+1)) B.Solta = false;
				    		if (TemGrudado(B.Col+1, B.Row+1)) B.Solta = false;
				    	} else {
				    		B.UpLeftBall = PegaBola(B.Col-1, B.Row-1);
				    		B.UpRighttBall = PegaBola(B.Col, B.Row-1);
				    		B.DownLeftBall = PegaBola(B.Col-1, B.Row+1);
				    		B.DownRightBall = PegaBola(B.Col, B.Row+1);

				    		if (TemGrudado(B.Col-1, B.Row-1)) B.Solta = false;
				    		if (TemGrudado(B.Col, B.Row-1)) B.Solta = false;
				    		if (TemGrudado(B.Col-1, B.Row+1)) B.Solta = false;
				    		if (TemGrudado(B.Col, B.Row+1)) B.Solta = false;
				    	}

			    		if (TemGrudado(B.Col-1, B.Row)) B.Solta = false;
			    		if (TemGrudado(B.Col+1, B.Row)) B.Solta = false;
		    		}

	    			// An unmarked ball clears the mark along the unbroken run of in-grid balls on
	    			// both sides in its own row; B.Row is 1-based, so B.Row-1 is that row's index.
	    			if (!B.Solta) {
	    				for (int c3 = c+1; c3 <= GridSize.x - 1; c3++) {
	    					if (Grid[c3, B.Row-1] != null && Grid[c3, B.Row-1].InGrid) {
		    					Grid[c3, B.Row-1].Solta = false;
		    				} else {
		    					break;
		    				}
	    				}
	    				for (int c3 = c-1; c3 >= 0; c3--) {
	    					if (Grid[c3, B.Row-1] != null && Grid[c3, B.Row-1].InGrid) {
		    					Grid[c3, B.Row-1].Solta = false;
		    				} else {
		    					break;
		    				}
	    				}
	    			}
 				}
 			}
 		}

 		// Bottom-up, each unmarked ball calls EspalhaSolta.
 		for (int r = (int)GridSize.y - 1; r >= 1; r--) {
 			for (int c = 0; c <= GridSize.x - 1; c++) {
 				B = Grid[c,r];
 				if (B == null) continue;
 				if (!B.Solta) {
 					B.EspalhaSolta();
 				}
 			}
 		}

 		int Cont = 0;

 		// Remaining marked balls are taken out of the grid and counted; row 0 is never touched.
 		for (int c = 0; c <= GridSize.x - 1; c++) {
 			for (int r = 1; r <= GridSize.y - 1; r++) {
 				B = Grid[c,r];
 				if (B == null) continue;

 				if (B.Solta) {
 					B.InGrid = false;
 					Cont++;
 				}
 			}
 		}

 		// With voice enabled: over 15 plays one line, 11 to 15 another, 6 to 10 a third, and 1 to
 		// 5 nothing.
 		if (Main.main.SaveData.Voice && Cont > 0) {
	 		if (Cont > 15) {
	        	MasterAudio.PlaySound("fannntastic", 1, null,1);
	        } else if (Cont > 10) {
	        	MasterAudio.PlaySound("fantastic", 1, null,1);
	        } else if (Cont > 5) {
	        	MasterAudio.PlaySound("nice_shot", 1, null,1);
	        }
	    }
 	}

	/// <summary>
	/// 1-based bounds test; even rows have one column fewer, so with 12 columns column 12 is out on
	/// row 2 but in on row 1. OnlyX skips the row check.
	/// </summary>
	internal bool OutOfBounds(int col, int row, bool OnlyX = false)
	{
		if (col < 1) return true;
		if (col > (row % 2 == 0 ? GridSize.x - 1 : GridSize.x)) return true;

		if (!OnlyX) {
			if (row - 1 < 0) return true;
			if (row - 1 >= GridSize.y) return true;
		}

		return false;
	}
		
	/// <summary>
	/// Returns null outside the board instead of throwing, so callers may probe any neighbour.
	/// </summary>
	public Ball GetBall(int col, int row) {
		if (OutOfBounds(col, row)) return null;
		return Grid[col - 1, row - 1];
	}

	/// <summary>
	/// LimpaGrid runs first because it walks the old grid with the old GridSize; the array is then
	/// rebuilt at the new height and the wall moved to its base.
	/// </summary>
	public void StartGrid(int _SizeY) {
		LimpaGrid();
		GridSize  = new Vector2(GridSize.x, _SizeY);
		Grid = new Ball[(int)GridSize.x, _SizeY];

		StartGridCreateMissingBalls();

		CalculateTopWallOffSetBase();
		TopWall.transform.localPosition = new Vector3(
				TopWall.transform.localPosition.x,
				TopWallOffsetBase, 
				TopWall.transform.localPosition.z);
	}

	/// <summary>
	/// search flips on every visited cell and carries from the debug loop into the editor loop;
	/// alternate cells are skipped only from column 12 on.
	/// </summary>
	public void StartGridCreateMissingBalls() {
		bool search = false;
		if (DebugCannon) {
			for (int c = 1; c <= GridSize.x; c++) {
				for (int r = 1; r <= GridSize.y+10; r++) {
					if (!search || c < 12) SpawnDebugBall(c, r);
					search = !search;
				}
			}
		}

		if (SceneManager.GetActiveScene().name == "leveleditor") {
			for (int c = 1; c <= GridSize.x; c++) {
				for (int r = 1; r <= GridSize.y; r++) {
					if (Grid[c-1,r-1] == null) {
						if (!search || c < 12) SpawnBall(c, r, true);
					}
					search = !search;
				}
			}
		}
	}

	/// <summary>
	/// Returns every grid ball to the pool and empties each slot; a null grid is left alone.
	/// </summary>
	public void LimpaGrid()
	{
		if (Grid != null) {
		 	for (int c = 0; c <= GridSize.x - 1; c++) {
		 		for (int r = 0; r <= GridSize.y - 1; r++) {
		 			Ball b = Grid[c,r];
		 			if (b != null) {
			 			PoolManager.Pools["level"].Despawn(b.transform);
		 			}
					Grid[c,r] = null;
			 	}
			 }
		}
	}

	public void SpawnDebugBall(int col, int row)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/DebugBall"));
		Vector2 v2 = GridPos(col, row);
		go.transform.parent = TopWall.transform;
		go.transform.localPosition = new Vector3(v2.x, v2.y, 50);
		go.transform.localEulerAngles = new Vector3(0,0,0);
	}

	/// <summary>
	/// Reuses the ball already in the slot or takes one from the pool, places it with GridPos under
	/// TopWall and records it in Grid.
	/// </summary>
	public Ball SpawnBall(int col, int row, bool Empty = false)
	{
		Ball B;
		if (Grid[col-1, row-1] != null) {
			B = Grid[col-1, row-1];
		} else {
			B = PoolManager.Pools["level"].Spawn("Ball").GetComponent<Ball>();
		}
		
		Vector2 v2 = GridPos(col, row);
		B.transform.parent = TopWall.transform;
		B.transform.localPosition = new Vector3(v2.x, v2.y);
		B.transform.localEulerAngles = new Vector3(0,0,0);

		B.Col = col;
		B.Row = row;
		B.InGrid = true;

		// Empty requests reset the type and hide the debug label.
		if (Empty) {
			B.Tipo = BallType.Empty;
			B.UpdateBallType();
			B.labelDebugMatch.gameObject.SetActive(false);
		}
		Grid[col-1, row-1] = B;

		return B;
	}

	/// <summary>
	/// Called once per move: every third call spawns bubbles, wheels turn unless already turning,
	/// and colour-shifting balls are rechecked.
	/// </summary>
	public void AddSpawnBubbleCount() {
		SpawnBubbleIn--;

		if (SpawnBubbleIn <= 0) {
			SpawnBubbles();
		}

		if (!RotatingWhells) {
			StartCoroutine(RotateWheel());
		}

		StartCoroutine(CheckShiftColors());
	}

   	/// <summary>
   	/// Waits frame by frame until the CannotUpdateAvailableBalls countdown ends, then asks each
   	/// colour-shifting ball to check itself.
   	/// </summary>
   	private IEnumerator CheckShiftColors() {
        while (CannotUpdateAvailableBalls > 0)
            yield return null;
        foreach (Ball b in ShiftColors) {
            b.CheckShiftColor();
		}
        yield return null;
    }

	private IEnumerator RotateWheel() {
		ProcuraBolasSoltas();
		// Rotations closer than 0.5 s apart are skipped, after the re-scan above has already run.
		if (LastRotatedWheelTickCount < 0.5f) {
			yield break;
		}
		// RotatingWhells pauses wall scrolling, the LastActiveBall scan and SlowUpdate until the
		// 0.45 s wait below ends.
		RotatingWhells = true;

		yield return new WaitForSeconds(0.1f);
		while (AnimatingTickCount > 0) {
			yield return new WaitForSeconds(0.1f);
		}

		foreach (Ball B in Whells)
		{
			StartCoroutine(B.GiraBolasAoLado());
		}

		if (Whells.Count > 0) {
			MasterAudio.PlaySound("sfx-rotate");
		}

		yield return new WaitForSeconds(0.45f);
		CheckLastActiveBall();
		RotatingWhells = false;
		LastRotatedWheelTickCount = 0;
	}

	/// <summary>
	/// Adds one empty row at the bottom by growing GridSize.y and resizing Grid.
	/// </summary>
	public void AddOneFreeLine()
	{
		this.GridSize  = new Vector2(this.GridSize.x, this.GridSize.y + 1);
    	Grid = Extensions.ResizeArray(Grid, (int)GridSize.x, (int)GridSize.y);
	}
	
	/// <summary>
	/// Returns the bottom row's balls to the pool before shrinking, so none remain under TopWall
	/// without a slot.
	/// </summary>
	public void RemoveLastLine()
	{
		for (int c = 1; c <= GridSize.x; c++) 
		{
			if (Grid[c-1, (int)GridSize.y-1] != null) 
			{
    			PoolManager.Pools["level"].Despawn(Grid[c-1, (int)GridSize.y-1].transform);
			}
		}
		this.GridSize  = new Vector2(this.GridSize.x, this.GridSize.y - 1);
    	Grid = Extensions.ResizeArray(Grid, (int)GridSize.x, (int)GridSize.y);
	}

	/// <summary>
	/// The wall base is a fixed 380, which StartGrid and UpdateTopWallPosition both use.
	/// </summary>
	public void CalculateTopWallOffSetBase() 
	{
		TopWallOffsetBase = 380;
	}

	/// <summary>
	/// Rebuilds the list of colours present on the board, skipping BallTypeRemoved; order follows
	/// the first sighting, scanning each column top to bottom, which is the order a Morphing swap
	/// cycles through.
	/// </summary>
	public void UpdateAvailableBalls()
	{
		if (CannotUpdateAvailableBalls > 0) { 
			return;
		}
		AvailableBalls.Clear();
 		for (int c = 0; c <= instance.GridSize.x - 1; c++) {
	 		for (int r = 0; r <= instance.GridSize.y - 1; r++) {
				Ball B = Grid[c,r];
				// Colour balls are the BallType values from Yellow_Marble to Blue_Marble
				// inclusive.
				if (B != null && B.Tipo >= BallType.Yellow_Marble && B.Tipo <= BallType.Blue_Marble) {
					if (!AvailableBalls.Contains(B.Tipo) && B.Tipo != BallTypeRemoved) AvailableBalls.Add(B.Tipo);
				}
			}
		}
	}

	/// <summary>
	/// Recounts the collectable types over Balls, starting each counter from zero.
	/// </summary>
	public void UpdateStatistics()
	{
		Statistics.Nugget = 0;
		Statistics.NuggetDiamond = 0;
		Statistics.Diamond = 0;
		Statistics.Coin = 0;
		Statistics.PotOfGold = 0;
		foreach (Ball B in Balls) {
			if (B.Tipo == BallType.Nugget) Statistics.Nugget++;
			if (B.Tipo == BallType.Nugget_Diamond) Statistics.NuggetDiamond++;
			if (B.Tipo == BallType.Diamond) Statistics.Diamond++;
			if (B.Tipo == BallType.Coin) Statistics.Coin++;
			if (B.Tipo == BallType.PotOfGold) Statistics.PotOfGold++;
		}
	}

	/// <summary>
	/// Copies the left half onto the right half. Odd rows map c to GridSize.x - c + 1 and even
	/// rows, one column shorter, to GridSize.x - c; with 12 columns, column 1 goes to 12 on row 1
	/// and to 11 on row 2.
	/// </summary>
	internal void Mirror() {
		for (int c = 1; c <= GridSize.x / 2; c++) {
			for (int r = 1; r <= GridSize.y; r++) {
				Ball original = GetBall(c, r);
				Ball final;
				if (r % 2 != 0) {
					final = GetBall(((int)GridSize.x - c + 1),r);
				} else {
					final = GetBall(((int)GridSize.x - c),r);
				}
	    		if (original != null && final != null) {
	    			final.Tipo = original.Tipo;
	    			final.ShiftColor = original.ShiftColor;
	    			final.Locked = original.Locked;
	  				final.UpdateBallType();
				}
			}
		}
	}

	/// <summary>
	/// Re-colours the board at random. Colours come from those already present, or the default five
	/// when none are present or a count is given; 3 drops two at random and 4 drops one.
	/// </summary>
	public void Fill(bool _OnlyRandom = false, int _colors = -1) 
	{
		List<BallType> Cores = new List<BallType>();
		if (Grid != null) 
		{
			Ball B;
			for (int c = 0; c <= GridSize.x - 1; c++) {
		 		for (int r = 0; r <= GridSize.y - 1; r++) {
					B = Grid[c,r];
					if (B != null && B.Tipo >= BallType.Yellow_Marble && B.Tipo <= BallType.Blue_Marble) {
						if (!Cores.Contains(B.Tipo)) Cores.Add(B.Tipo);
					}
				}
			}
			if (_colors != -1) {
				Cores.Clear();
			}
			if (Cores.Count == 0) {
				Cores.Add(BallType.Yellow_Marble);
				Cores.Add(BallType.Red_Marble);
				Cores.Add(BallType.Green_Marble);
				Cores.Add(BallType.Blue_Marble);
				Cores.Add(BallType.Pink_Marble);
			}
			if (_colors == 3) {			
				Cores.RemoveAt(UnityEngine.Random.Range(0, Cores.Count));
				Cores.RemoveAt(UnityEngine.Random.Range(0, Cores.Count));
			}
			if (_colors == 4) {			
				Cores.RemoveAt(UnityEngine.Random.Range(0, Cores.Count));
			}

	 		for (int c = 0; c <= GridSize.x - 1; c++) {
		 		for (int r = 0; r <= GridSize.y - 1; r++) {
					B = GetBall(c+1, r+1);
					if (B != null) {
						// Colour balls are always re-rolled; Empty cells are also filled unless
						// _OnlyRandom is set. Other types stay unchanged.
						if (!_OnlyRandom && (B.Tipo == BallType.Empty || (B.Tipo >= BallType.Yellow_Marble && B.Tipo <= BallType.Blue_Marble))
							|| ((B.Tipo >= BallType.Yellow_Marble && B.Tipo <= BallType.Blue_Marble))) {
							B.Tipo = Cores[UnityEngine.Random.Range(0,Cores.Count)];
	    					B.UpdateBallType();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Jumps straight to the lowest allowed offset without a tween.
	/// </summary>
	public void StartTopWallPosition()
	{
		TopWallOffset = MinOffSet();
		UpdateTopWallPosition();
	}

	/// <summary>
	/// Linear search by sprite name; null when none matches.
	/// </summary>
	public Sprite getSprite(string Sprite) 
   	{
	    foreach (Sprite s in Sprites)
	    {
	        if (s.name == Sprite) return s;
	    }
	    return null;
   	}

	/// <summary>
	/// Down-left from odd rows moves one column left, from even rows stays in the column; example
	/// (3,1) becomes (2,2). Ref values change only on success.
	/// </summary>
	public bool DownLeftValid(ref int Col, ref int Row) {
		int col = Col;
		int row = Row;
     	if (row % 2 != 0) col -= 1;
     	row += 1;
     	// Only columns are checked here and GetBall returns null past the last row, so a step
     	// below the last row counts as valid.
     	if (OutOfBounds(col, row, true)) {
			return false;
     	}
     	if (GetBall(col, row) != null) {
			return false;
     	}
    	Col = col;
    	Row = row;
    	return true;
	}

	/// <summary>
	/// Down-right from even rows moves one column right, from odd rows stays; example (3,2) becomes
	/// (4,3).
	/// </summary>
	public bool DownRightValid(ref int Col, ref int Row) {
		int col = Col;
		int row = Row;
     	if (row % 2 == 0) col += 1;
     	row += 1;
     	if (OutOfBounds(col, row, true)) {
			return false;
     	}
     	if (GetBall(col, row) != null) {
			return false;
     	}
    	Col = col;
    	Row = row;
    	return true;
	}

	/// <summary>
	/// Left and right keep the row and check both column and row bounds, then require the target to
	/// be empty.
	/// </summary>
	public bool LeftValid(ref int Col, ref int Row) {
		int col = Col;
		int row = Row;
     	col -= 1;
     	if (OutOfBounds(col, row, false)) {
			return false;
     	}
     	if (GetBall(col, row) != null) {
			return false;
     	}
    	Col = col;
    	Row = row;
    	return true;
	}

	public bool RightValid(ref int Col, ref int Row) {
		int col = Col;
		int row = Row;
    	col += 1;
    	if (OutOfBounds(col, row, false)) {
			return false;
    	}
    	if (GetBall(col, row) != null) {
			return false;
    	}
    	Col = col;
    	Row = row;
    	return true;
	}

	/// <summary>
	/// Succeeds when the given cell has a valid column for its row and holds no ball; a row past
	/// the board also passes, as GetBall returns null there.
	/// </summary>
	public bool CurrentValid(ref int Col, ref int Row) {
		int col = Col;
		int row = Row;

    	if (OutOfBounds(col, row, true)) {
			return false;
    	}
    	if (GetBall(col, row) != null) {
			return false;
    	}
    	Col = col;
    	Row = row;
    	return true;
	}
}
