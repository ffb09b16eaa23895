/*
 * Drives one pooled bubble in a hex-grid shooter. It flies from the cannon, bounces off the side
 * walls, and snaps into a cell of the shared Cannon.instance.Grid when it reaches the top wall or
 * a ball already in the grid. Then it resolves whatever that landing sets off. Col and Row are
 * 1-based while Grid is indexed [Col-1, Row-1], and every six-neighbour helper below uses one
 * pattern for even rows and another, one column to the left, for odd rows. A landing first runs
 * the neighbour reactions (bubbles, stones, nuggets, powder barrels, padlocks); once the snap
 * tween ends, it runs the colour-combo flood fill and the ice spread. Leaving the grid always goes
 * through the InGrid setter, and the pool's OnDespawned then pays out bonuses and unregisters the
 * ball from Cannon's lists.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;
using System.Collections;
using Thinksquirrel.CShake;

public class Ball : MonoBehaviour {
	
	[Header("Editor")]
	public Rigidbody2D Body;
	/// <summary>
	/// Set by DerrubaBola once the ball is falling. While it is true, a top-wall contact cannot
	/// snap the ball and contacts with grid balls are ignored. OnSpawned and OnDespawned clear it.
	/// </summary>
	private bool Caindo = false;
	/// <summary>
	/// Shown by Update whenever ShiftColor is true; CheckShiftColor spins it during a colour step.
	/// </summary>
	public GameObject ShiftColorSprite;
	/// <summary>
	/// Overlay that ChangeTo and CheckShiftColor fade from alpha 0 to 1 with the target colour's
	/// sprite before the type is committed.
	/// </summary>
	public GameObject ShiftColorEffect;
	public SpriteRenderer Sprite;
	/// <summary>
	/// Overlay faded in by CheckTemIceNear when this ball freezes, and reused when the oldest
	/// frozen ball thaws.
	/// </summary>
	public SpriteRenderer BallEffect;
	public SpriteRenderer Bubble;
	/// <summary>
	/// Pulsing icon shown instead of Sprite for Diamond, Coin and PotOfGold; UpdateBallType hides
	/// it at the start of every refresh.
	/// </summary>
	public SpriteRenderer BubbleSprite;
	public TMPro.TextMeshPro labelDebugMatch;
	public ParticleSystem Fire;

	[Header("Runtime")]
	public int Col;
	/// <summary>
	/// Backing field that OnSpawned writes directly, so resetting a pooled ball does not run the
	/// setter's grid clearing, falling or shaking.
	/// </summary>
	private bool _inGrid = false;
	public bool InGrid {
		get {
			return _inGrid;
		}
		// The setter carries side effects: true ends the shot and shakes neighbours, and a
		// true-to-false change empties the cell and makes the ball burst or fall. Callers that set
		// Blocked first (FezCombo, chained barrels) keep the ball from falling.
		set {
			if (value == true) {
				// Landing ends the shot: if this is the cannon's FiringBall, its interpolation is
				// switched off and the cannon stops tracking it.
				if (Cannon.instance.FiringBall == this) {
					Cannon.instance.FiringBall.GetComponent<Rigidbody2D> ().interpolation = RigidbodyInterpolation2D.None;
					Cannon.instance.FiringBall = null;
				}
			}
			// Zeroed on every write, whether the value is true or false and even when it does not
			// change.
			Cannon.instance.LastBallInGridChangeStatus = 0;
			// Only a real true-to-false change runs this block. Writing false to a ball already
			// out of the grid only zeroes the counter above and sets the collider radius.
			if (value == false && _inGrid) {
				if (Cannon.instance.Grid [Col - 1, Row - 1]) {
					if (Cannon.instance.Grid [Col - 1, Row - 1].Tipo == BallType.Powder_Barrel)
						Cannon.instance.Grid [Col - 1, Row - 1] = null;
				}
				Cannon.instance.Grid [Col - 1, Row - 1] = null;
				
				// Diamond, Coin and PotOfGold do not fall. They burst in place with a
				// BubbleExplode effect, which goes back to the pool after 2 s, and despawn at
				// once, so OnDespawned pays out their bonus.
				if (Tipo == BallType.Diamond || Tipo == BallType.Coin || Tipo == BallType.PotOfGold) {
					PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("BubbleExplode", transform.position, Quaternion.identity), 2);
					PoolManager.Pools ["level"].Despawn (transform);
					// Keeps the cannon's animation counter at 2 or more while the special burst
					// plays.
					if (Cannon.instance.AnimatingTickCount < 2) {
						Cannon.instance.AnimatingTickCount = 2;
					}
					MasterAudio.PlaySound ("sfx_specialball");
				} else {
					// Every other type drops through DerrubaBola unless Blocked; popping combo
					// balls and exploding barrels are Blocked, so they vanish in place instead.
					if (!Blocked)
						DerrubaBola ();
				}
			}

			// A landing shakes the neighbouring balls through CheckTremeLaterais, but only when
			// LoadedTickCount is above 1 and never in the level editor.
			if (value == true) {
				if (Cannon.instance.LoadedTickCount > 1) {
					Cannon.instance.oldangle = -1;
					if (!Cannon.instance.LevelEditor) {
						CheckTremeLaterais ();
					}
				}
			}

			_inGrid = value;
			// Radius 10 while loose and 24 in a cell. At unit scale, a shot touches a grid ball
			// when their centres are about 10 + 24 = 34 units apart.
			GetComponent<CircleCollider2D> ().radius = _inGrid ? 24 : 10;
		}
	}

	public int Row;
	/// <summary>
	/// Backing field of Solta; EspalhaSolta clears it across linked neighbours.
	/// </summary>
	private bool _solta = false;
	public GameObject BallSelected;
	public bool ShiftColor = false;
	/// <summary>
	/// Result list of the last CheckBallCombo flood fill; it can include this ball itself.
	/// </summary>
	public List<Ball> CombinandoCom = new List<Ball>();
	/// <summary>
	/// Previous grid cell the flying ball passed through. ColideComAchaNovaPosicao compares its y
	/// with the hit row to tell whether the ball came from below.
	/// </summary>
	public Vector2 LastPos;
	/// <summary>
	/// Last cell crossed in flight that had no ball and was a valid column for its row. A landing
	/// prefers this cell when something is adjacent to it.
	/// </summary>
	public Vector2 LastEmptyPos;
	public BallType Tipo;
	/// <summary>
	/// Target type of a pending colour tween; committed to Tipo when the fade completes.
	/// </summary>
	public BallType NewTipo;
	/// <summary>
	/// Marks a ball that is popping or about to explode. PegaBola and CombinaCom treat it as
	/// absent, and the InGrid setter will not make it fall.
	/// </summary>
	public bool Blocked = false;
	public bool Locked = false;
	public GameObject LockedSprite;
	/// <summary>
	/// Set after the firing ball bounces off a side wall, so the next non-top wall contact is
	/// skipped once instead of reflecting the velocity again.
	/// </summary>
	bool AcabouQuicar = false;

	/// <summary>
	/// An Empty-type ball always reads as loose, whatever value is assigned.
	/// </summary>
	public bool Solta {
		get {
			return _solta;	
		}
		set {
			if (Tipo == BallType.Empty) {
				_solta = true;
			} else {
				_solta = value;
			}
		}
	}

	/// <summary>
	/// Grid cell currently under a flying ball, recomputed from its local position by
	/// UpdatePosLastPos.
	/// </summary>
	public Vector2 Pos;

	/// <summary>
	/// Moves this ball's Grid entry to a new cell. It updates Col, Row and the array but not the
	/// transform, which the caller animates.
	/// </summary>
	public void SetGridPos (int _col, int _row) {
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a
		// destroyed ball is left alone.
		if (this == null) {
			return;
		}
		// The old cell is cleared only while it still points at this ball. When the balls of a
		// ring shift one after another, a neighbour that already moved into that cell is therefore
		// not erased.
		if (Cannon.instance.Grid [Col - 1, Row - 1] == this)
			Cannon.instance.Grid [Col - 1, Row - 1] = null;
		Col = _col;
		Row = _row;
		Cannon.instance.Grid [Col - 1, Row - 1] = this;
	}

	void Start () {
		
	}

	/// <summary>
	/// Cannon.Balls is the registry of every active ball, whether flying, snapped or falling;
	/// PodeBola, TemTypeBall and TemBola scan it by the Col and Row fields.
	/// </summary>
	void OnEnable () {
		Cannon.instance.Balls.Add (this);
	}

	void OnDisable () {
		Cannon.instance.Balls.Remove (this);
	}
		
	/// <summary>
	/// Seconds spent in the grid, counted from 1 by Update; OnSpawned resets it to 1.
	/// </summary>
	public float InGridTickCount = 1;
	[Header("Debug")]
	public Ball UpLeftBall;
	public Ball UpRighttBall;
	public Ball DownLeftBall;
	public Ball DownRightBall;
	/// <summary>
	/// Wall contacts counted for booster balls; the first one bounces, and any later one detonates
	/// the booster.
	/// </summary>
	int Quicou = 0;
	/// <summary>
	/// Grid balls destroyed by a fire or fireworks booster during its flight; above 10 the booster
	/// ends.
	/// </summary>
	int BallsKilled = 0;
	/// <summary>
	/// True while GiraBolasAoLado carries this ball around a ring; PegaBola and the shake chain
	/// ignore such balls.
	/// </summary>
	bool Rodando = false;

	/// <summary>
	/// Runs after Update. A loose, unblocked ball gets the stored rotation back; a snapped or
	/// blocked ball keeps storing its current rotation.
	/// </summary>
	public void LateUpdate () {
		// Corrigindo a rotação % FPS	
		if (!InGrid && !Blocked) {
			transform.localEulerAngles = RotationBeforeFalls;
		} else {
			RotationBeforeFalls = transform.localEulerAngles;
		}
	}

	/// <summary>
	/// Turns a moving ball to face along its velocity, despawns Empty balls during play, tracks its
	/// cell, syncs the marker sprites and despawns balls far off to the side.
	/// </summary>
	void Update () {
		if (InGrid)
			InGridTickCount += Time.deltaTime;
		// Corrigindo a rotação % FPS
		Vector2 velocity = gameObject.GetComponent<Rigidbody2D> ().velocity;
		if (velocity != Vector2.zero) {
			// The sprite's up axis is aimed along the motion: a velocity of (0, 1) gives atan2 =
			// 90°, so the rotation is 90 - 90 = 0°.
			float angle = Mathf.Atan2 (velocity.y, velocity.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis (angle - 90, Vector3.forward);
		}

		// Empty is only a placeholder in the editor; during play such a ball is returned to the
		// pool on its first frame.
		if (!Cannon.instance.LevelEditor) {
			if (Tipo == BallType.Empty)
				PoolManager.Pools ["level"].Despawn (transform);
		}

		// Update Pos
		UpdatePosLastPos ();
		LockedSprite.gameObject.SetActive (Locked);
		ShiftColorSprite.gameObject.SetActive (ShiftColor);
		// In the editor, placeholder cells that show the "empty-ball" sprite are drawn only while
		// the editor grid is visible.
		if (Cannon.instance.LevelEditor) {
			GetComponent<Renderer> ().enabled = LevelEditor.instance.GridVisible || GetComponent<SpriteRenderer>().sprite.name != "empty-ball";
		}
		// A ball with x beyond ±400 is treated as gone and returned to the pool.
		if (transform.position.x<-400 || transform.position.x>400) {
			PoolManager.Pools ["level"].Despawn (transform);
		}
	}

	/// <summary>
	/// For a loose ball, it updates Pos, LastPos and LastEmptyPos from the cell under it. For a
	/// snapped ball, it checks that the grid still holds this ball.
	/// </summary>
	void UpdatePosLastPos () {
		if (!InGrid) {
			Vector2 _pos = Cannon.instance.GridPosFromReal ((int)transform.localPosition.x, (int)transform.localPosition.y);
			if (_pos != Pos) {
				LastPos = Pos;
				Pos = _pos;
			}
			Ball b = Cannon.instance.GetBall ((int)_pos.x, (int)_pos.y);
			if (b == null) {
				// Odd rows accept any column; even rows accept only columns up to 11, matching
				// PodeBola's row widths of 12 and 11.
				if (Pos.y % 2 != 0 || Pos.x <= 11) {
					LastEmptyPos = Pos;
				}
			}
		} else if (Cannon.instance.Grid [Col - 1, Row - 1] != this) {
			InGrid = false;
		}
	}

	/// <summary>
	/// Resets the local rotation to zero when a ball is spawned.
	/// </summary>
	public void Spawn () {
		/* Pegando rotacao antiga quando spawnou em espelho.. #issue */
		transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Pool callback that clears all per-flight state, so a reused ball starts loose, upright,
	/// unlocked and with no bounce or kill counts. It then gives the ball a random type.
	/// </summary>
	public void OnSpawned () {
		BallsKilled = 0;
		AcabouQuicar = false;
		InGridTickCount = 1;
		Rodando = false;
		Quicou = 0;
		Sprite.color = Color.white;
		_solta = false;
		FirePower = 5;
		// Spawned balls use trigger colliders; only DerrubaBola switches to solid collisions for
		// falling.
		GetComponent<Collider2D> ().isTrigger = true;
		BallEffect.gameObject.SetActive (false);
		gameObject.layer = LayerMask.NameToLayer ("Default");
		Blocked = false;
		Body.gravityScale = 0;
		Locked = false; 
		ShiftColor = false;
		Sprite.sortingOrder = 0;
		Tipo = BallType.Empty;
		Caindo = false;
		// Written to the backing field so the reset does not run the setter's grid removal.
		_inGrid = false;
		// Picks uniformly among the colours the cannon reports as available; if that list is
		// empty, it picks from BallType values 1 to 5.
		if (Cannon.instance.AvailableBalls.Count > 0) {
			// Selecionando um tipo de bola antes
			Tipo = Cannon.instance.AvailableBalls [Random.Range (0, Cannon.instance.AvailableBalls.Count)];
		} else {
			// The integer Random.Range excludes its upper bound, so this yields 1, 2, 3, 4 or 5.
			Tipo = (BallType)Random.Range (1, 6);
		}
		// Passing Empty makes UpdateBallType draw the type just chosen in Tipo.
		UpdateBallType (null, BallType.Empty);
		// Shortens pool-generated names, so "Ball(Clone)" becomes "B".
		name = name.Replace ("Ball(Clone)", "B");
	}


	/// <summary>
	/// Fills a neighbouring cell with an invisible DiamondBorder ball, ringing a special ball so
	/// shots stop against the ring. Cells outside the grid are skipped.
	/// </summary>
	public void SpawnDiamondBorder (int Col, int Row) {
		if (Cannon.instance.OutOfBounds (Col, Row))
			return;
		Ball _Ball = Cannon.instance.SpawnBall (Col, Row, false);
		_Ball.Tipo = BallType.DiamondBorder;
		_Ball.Locked = false;
		_Ball.ShiftColor = false;
		_Ball.UpdateBallType ();
	}

	/// <summary>
	/// Burn(false) is the only burn that removes a DiamondBorder; fire and explosions pass true and
	/// are turned away by Burn's guard.
	/// </summary>
	public void RemoveDiamondBorder (int Col, int Row) {
		if (PegaBola (Col, Row) != null) {
			PegaBola (Col, Row).Burn (false);
		}
	}

	/// <summary>
	/// Pool callback. In play it counts and spawns the bonus for special balls, clears their border
	/// rings and breaks nuggets. It then drops the ball from Cannon's per-type lists and resets its
	/// type to Empty.
	/// </summary>
	public void OnDespawned () {
		// Any despawn changes which colours are on the board, so the cannon is asked to recompute
		// them.
		Cannon.instance.NeedUpdateBallsColors = true;
		Fire.gameObject.SetActive (false);
		if (!Cannon.instance.LevelEditor) {
			if (Tipo == BallType.Diamond) {
				Cannon.instance.Statistics.Diamond++;
				BubbleBonus.SpawnDiamond (this);
				RemoveInvisibleBubbles ();
			}
			if (Tipo == BallType.Coin) {
				Cannon.instance.Statistics.Coin++;
				BubbleBonus.SpawnCoin (this);
				RemoveInvisibleBubbles ();
			}
			if (Tipo == BallType.PotOfGold) {
				Cannon.instance.Statistics.PotOfGold++;
				BubbleBonus.SpawnPotOfGold (this);
				RemoveInvisibleBubbles ();
			}
			if (Tipo == BallType.Nugget) {
				BreakNugget ();
			}
			if (Tipo == BallType.Nugget_Diamond) {
				BreakNuggetDiamond ();
			}
		}
		// Removed unconditionally, since a pooled ball may have joined any of these lists in an
		// earlier use.
		Cannon.instance.IceBalls.Remove (this);
		Cannon.instance.Bubbles.Remove (this);
		Cannon.instance.Whells.Remove (this);
		Cannon.instance.ShiftColors.Remove (this);
		ShiftColor = false;
		Sprite.sortingOrder = 0;
		Tipo = BallType.Empty;
		Caindo = false;
	}

	/// <summary>
	/// Removes the six DiamondBorder cells that UpdateBallType spawned around a special ball, using
	/// the same parity pattern.
	/// </summary>
	void RemoveInvisibleBubbles () {
		if (Row % 2 == 0) {
			RemoveDiamondBorder (Col, Row - 1);
			RemoveDiamondBorder (Col + 1, Row - 1);
			RemoveDiamondBorder (Col - 1, Row);
			RemoveDiamondBorder (Col + 1, Row);
			RemoveDiamondBorder (Col, Row + 1);
			RemoveDiamondBorder (Col + 1, Row + 1);
		} else {
			RemoveDiamondBorder (Col - 1, Row - 1);
			RemoveDiamondBorder (Col, Row - 1);
			RemoveDiamondBorder (Col - 1, Row);
			RemoveDiamondBorder (Col + 1, Row);
			RemoveDiamondBorder (Col - 1, Row + 1);
			RemoveDiamondBorder (Col, Row + 1);
		}
	}

	/// <summary>
	/// Sets the visible sprite for a type and registers the ball in Cannon's per-type lists. A
	/// non-Empty _Tipo only previews that type without changing Tipo, which the editor's hover
	/// preview relies on. Passing Empty means "use Tipo".
	/// </summary>
	public void UpdateBallType (Sprite Sprite = null, BallType _Tipo = BallType.Empty) {
		if (Sprite == null)
			Sprite = this.Sprite.sprite;
		this.Sprite.enabled = true;
		this.BubbleSprite.gameObject.SetActive (false);
		// Because Empty means "use Tipo", an Empty placeholder cannot be forced through _Tipo; it
		// shows its empty sprite only while Tipo itself is Empty.
		if (_Tipo == BallType.Empty)
			_Tipo = Tipo;
		switch (_Tipo) {
		case BallType.Empty: this.Sprite.sprite = Cannon.instance.getSprite ("empty-ball"); break;
		case BallType.Yellow_Marble: this.Sprite.sprite = Cannon.instance.getSprite ("yellow_marble"); break;
		case BallType.Red_Marble: this.Sprite.sprite = Cannon.instance.getSprite ("red_marble"); break;
		case BallType.Pink_Marble: this.Sprite.sprite = Cannon.instance.getSprite ("pink_marble"); break;
		case BallType.Green_Marble: this.Sprite.sprite = Cannon.instance.getSprite ("green_marble"); break;
		case BallType.Blue_Marble: this.Sprite.sprite = Cannon.instance.getSprite ("blue_marble"); break;
		case BallType.Powder_Barrel: this.Sprite.sprite = Cannon.instance.getSprite ("blocker_barrel_of_powder"); break;
		case BallType.Magic: this.Sprite.sprite = Cannon.instance.getSprite ("blocker_barrel_of_powder"); break;
		// The Contains check keeps the ice list free of duplicates when a ball is refreshed more
		// than once.
		case BallType.Ice: 
			this.Sprite.sprite = Cannon.instance.getSprite ("blocker_ice"); 
			if (!Cannon.instance.IceBalls.Contains (this))
				Cannon.instance.IceBalls.Add (this);
			break;
		case BallType.Bubble:
			this.Sprite.sprite = Cannon.instance.getSprite ("bubble_empty");
			if (!Cannon.instance.Bubbles.Contains (this))
				Cannon.instance.Bubbles.Add (this);
			break;
		case BallType.Iron: this.Sprite.sprite = Cannon.instance.getSprite ("block_steel"); break;
		case BallType.Stone: this.Sprite.sprite = Cannon.instance.getSprite ("blocker_rock"); break;
		// Picks one of three variants: the integer Random.Range(1, 4) returns 1, 2 or 3.
		case BallType.Nugget: this.Sprite.sprite = Cannon.instance.getSprite ("pepita" + Random.Range (1, 4)); break;
		case BallType.Nugget_Diamond: this.Sprite.sprite = Cannon.instance.getSprite ("pepita_diamond" + Random.Range (1, 4)); break;
		case BallType.Booster_Joker: this.Sprite.sprite = Cannon.instance.getSprite ("booster_color"); break;
		case BallType.Booster_Fire: 
			this.Sprite.sprite = Cannon.instance.getSprite ("booster_fire");
			Fire.gameObject.SetActive (true);
			break;
		case BallType.Booster_Fireworks: this.Sprite.sprite = Cannon.instance.getSprite ("booster_fireworks"); break;
		case BallType.Booster_Morphing: this.Sprite.sprite = Cannon.instance.getSprite ("booster_bomb"); break;
		// Especiais
		case BallType.Diamond: 
			// The main sprite is hidden, and BubbleSprite pulses forever: it scales to 1.04 over 1
			// s and back (yoyo, loops -1).
			Cannon.instance.DiamondBall = this;
			this.Sprite.enabled = false;
			BubbleSprite.gameObject.SetActive (true);
			this.BubbleSprite.transform.DOScale (Vector3.one * 1.04f, 1).SetEase (Ease.OutBounce).SetLoops (-1, LoopType.Yoyo);
			this.BubbleSprite.sprite = Cannon.instance.getSprite ("diamond"); 
			break;
		case BallType.Coin:
			this.Sprite.enabled = false;
			BubbleSprite.gameObject.SetActive (true);
			this.BubbleSprite.transform.DOScale (Vector3.one * 1.04f, 1).SetEase (Ease.OutBounce).SetLoops (-1, LoopType.Yoyo);
			this.BubbleSprite.sprite =  Cannon.instance.getSprite ("coin"); 
			break;
		case BallType.PotOfGold:
			this.Sprite.enabled = false;
			BubbleSprite.gameObject.SetActive (true);
			this.BubbleSprite.transform.DOScale (Vector3.one * 1.04f, 1).SetEase (Ease.OutBounce).SetLoops (-1, LoopType.Yoyo);
			this.BubbleSprite.sprite = Cannon.instance.getSprite ("pot_of_gold"); 
			break;
		// A border cell takes up a grid slot but draws nothing.
		case BallType.DiamondBorder: 
			this.Sprite.enabled = false;
			break;
		case BallType.Lock: this.Sprite.sprite = Cannon.instance.getSprite ("blocker_locker"); break;
		case BallType.Whell: this.Sprite.sprite = Cannon.instance.getSprite ("blocker_wheel"); Cannon.instance.Whells.Add (this); break;
		}
		// A ball carrying the ShiftColor modifier joins Cannon.ShiftColors at most once.
		if (ShiftColor) {
			if (!Cannon.instance.ShiftColors.Contains (this)) {
				Cannon.instance.ShiftColors.Add (this);	
			}
		}

		// Keys off Tipo rather than _Tipo, so an editor preview of a special type spawns no border
		// ring.
		if (Tipo == BallType.Diamond || Tipo == BallType.Coin || Tipo == BallType.PotOfGold) {
			if (Row % 2 == 0) {
				SpawnDiamondBorder (Col, Row - 1);
				SpawnDiamondBorder (Col + 1, Row - 1);
				SpawnDiamondBorder (Col - 1, Row);
				SpawnDiamondBorder (Col + 1, Row);
				SpawnDiamondBorder (Col, Row + 1);
				SpawnDiamondBorder (Col + 1, Row + 1);
			} else {
				SpawnDiamondBorder (Col - 1, Row - 1);
				SpawnDiamondBorder (Col, Row - 1);
				SpawnDiamondBorder (Col - 1, Row);
				SpawnDiamondBorder (Col + 1, Row);
				SpawnDiamondBorder (Col - 1, Row + 1);
				SpawnDiamondBorder (Col, Row + 1);
			}
		}
		// The editor's statistics are recomputed after every paint.
		if (Cannon.instance.LevelEditor) {
			Cannon.instance.UpdateStatistics ();
		}

		// Every type refresh also updates the cannon's hint colour.
		Cannon.instance.UpdateHintColor ();
	}

	/// <summary>
	/// Sets a constant velocity from a firing angle in degrees: an angle of 90 with Speed 1000
	/// gives (0, 1000).
	/// </summary>
	public void Move (float _shootingAngle) {
		float x = Mathf.Cos (_shootingAngle * Mathf.Deg2Rad);
		float y = Mathf.Sin (_shootingAngle * Mathf.Deg2Rad);
		Body.velocity = new Vector2 (x, y) * Speed;
	}

	/// <summary>
	/// Handles contacts while the ball flies or falls. A wall contact bounces the ball, snaps it to
	/// the top or sets off a booster. A contact with a grid ball applies booster effects or snaps
	/// the ball next to the one it hit and starts the landing reactions.
	/// </summary>
	public void OnTriggerEnter2D (Collider2D other) {
		// o Firing nao colide com o firing2 e ele nao colide com firing
		if (Cannon.instance.Ball == this)
			return;
		if (Cannon.instance.Ball2 == this)
			return;
		// Refreshes Pos and LastEmptyPos before deciding anything, because a fast ball can cross a
		// cell within a frame.
		UpdatePosLastPos ();
		if (other.gameObject.CompareTag ("Quicar")) {
			MasterAudio.PlaySound ("sfx-wood1");
		}
			
		// Se bateu na parede
		if (other.CompareTag ("Wall") && !_inGrid) {
			// The hit cell, which the fireworks below burn around.
			Col = System.Math.Max (1, (int)Pos.x);
			Row = System.Math.Max (1, (int)Pos.y);
			// Fire, fireworks and morphing boosters end at the top wall: fireworks explode like a
			// powder barrel, and the others burn without snapping.
			if (other.name == "TopWall" && (Tipo == BallType.Booster_Fire || Tipo == BallType.Booster_Fireworks || Tipo == BallType.Booster_Morphing)) {
				if (Tipo == BallType.Booster_Fireworks) {
					StartCoroutine (ExplodePowerBarrel ());
					return;
				}
				Burn ();
				return;
			}
			// A non-top wall contact right after a side bounce of the firing ball is skipped once.
			// This keeps one wall from reflecting the velocity twice.
			if (AcabouQuicar && other.name != "TopWall") {
				AcabouQuicar = false;
				return;
			}
			// Booster example: the first wall contact raises Quicou to 1 and the ball bounces; the
			// next wall contact finds Quicou > 0 and the booster goes off at that wall.
			if (Tipo == BallType.Booster_Fire || Tipo == BallType.Booster_Fireworks || Tipo == BallType.Booster_Morphing) {
				if (Quicou > 0) {
					if (Tipo == BallType.Booster_Fireworks) {
						StartCoroutine (ExplodePowerBarrel ());
						return;
					}
					Burn ();
					return;
				} else {
					Quicou++;
				}
			}
			// verificar se bateu na cima, senao faz magica :)
			if (other.name == "TopWall" && !Caindo) {
				// From here on, the ball's local coordinates are relative to TopWall, the same
				// frame GridPos uses for its target.
				GetComponent<Collider2D> ().isTrigger = true;
				transform.parent = Cannon.instance.TopWall.transform;
				// Clamps a cell read above or left of the grid into the first row and column.
				if (Pos.x < 1) {
					Pos = new Vector2 (1, Pos.y);
				}
				if (Pos.y < 1) {
					Pos = new Vector2 (Pos.x, 1);
				}
				Col = (int)Pos.x;
				Row = (int)Pos.y;

				// Bateu na parede de cima
				float x = transform.position.x;
				// Probes the cell under the ball and then its neighbours, trying first the side of
				// the cell centre the ball is on. Each probe takes Col and Row by reference, and
				// the first one that returns true ends the search.
				if (x < Cannon.instance.GridPos (Col, Row).x) {
					if (!Cannon.instance.CurrentValid (ref Col, ref Row)) {
						if (!Cannon.instance.LeftValid (ref Col, ref Row)) {
							Cannon.instance.RightValid (ref Col, ref Row);
						}
					}
				} else {
					if (!Cannon.instance.CurrentValid (ref Col, ref Row)) {
						if (!Cannon.instance.RightValid (ref Col, ref Row)) {
							Cannon.instance.LeftValid (ref Col, ref Row);
						}
					}
				}
				// The cell is written before InGrid = true; UpdatePosLastPos sets InGrid back to
				// false whenever the cell does not hold this ball.
				Cannon.instance.Grid [Col - 1, Row - 1] = this;
				InGrid = true;
				Body.velocity = Vector2.zero;
				// Combos are checked only after the 0.3 s snap tween, so popping starts with the
				// ball drawn in its cell.
				transform.DOLocalMove (Cannon.instance.GridPos (Col, Row), 0.3f).SetEase (Ease.OutBack).OnComplete (() => {
					Cannon.instance.AddSpawnBubbleCount ();
					CheckBallCombo ();
				});
				MasterAudio.PlaySound ("sfx-hittop");
			} else {
				// bateu na lateral e mudou a direcao
				Body.velocity = other.GetComponent<Wall> ().FlipX ? new Vector2 (-Body.velocity.x, Body.velocity.y) : new Vector2 (Body.velocity.x, -Body.velocity.y);
				// Wall.FlipX decides which velocity component is reflected: x for side walls, y
				// otherwise.
				MasterAudio.PlaySound ("sfx-hitwall");
				if (Cannon.instance.FiringBall == this) {
					AcabouQuicar = true;
				}
			}
		}
		// Se bateu na outra bola
		if (!Caindo && other.gameObject.CompareTag ("Ball") && other.GetComponent<Ball> ().InGrid) {
			
			// Morphing booster: on hitting a grid ball whose type is at or before Nugget_Diamond
			// in the enum, every grid ball of that colour changes to another available colour,
			// that colour leaves AvailableBalls, and the booster burns.
			if (Tipo == BallType.Booster_Morphing && other.GetComponent<Ball> ().Tipo <= BallType.Nugget_Diamond) {
				if (Cannon.instance.AvailableBalls.Count > 0) {
					Cannon.instance.CannotUpdateAvailableBalls = 1;
					// Acertou uma bola
					BallType BallToChange = other.GetComponent<Ball> ().Tipo;
					// Records the removed colour and holds off UpdateAvailableBalls through the
					// flag just set.
					Cannon.instance.BallTypeRemoved = BallToChange;
					BallType _NewType = Cannon.instance.Ball.Tipo;
					// The replacement starts as the cannon's loaded colour and is re-rolled until
					// it differs from the colour being removed; the loop needs at least two
					// available colours, so with one it keeps the first pick.
					while (Cannon.instance.AvailableBalls.Count > 1 && _NewType == BallToChange) {
						_NewType = Cannon.instance.AvailableBalls [Random.Range (0, Cannon.instance.AvailableBalls.Count)];
					}
					// The colour is removed before the grid walk, so later picks cannot return it.
					Cannon.instance.AvailableBalls.Remove (BallToChange);
					// Walks every cell of the 0-based Grid. Each matching ball fades to the new
					// colour over 0.5 s through ChangeTo.
					for (int col = 0; col <= Cannon.instance.GridSize.x - 1; col++) {
						for (int row = 0; row <= Cannon.instance.GridSize.y - 1; row++) {
							Ball _Ball = Cannon.instance.Grid [col, row];
							if (_Ball != null) {
								if (_Ball.Tipo == BallToChange) {
									_Ball.ChangeTo (_NewType);
								}
							}
						}
					}
					MasterAudio.PlaySound ("sfx_change");
					Burn ();
				}
			}
			// Fireworks booster: each hit burns a grid ball for 500 points. On the 11th hit, the
			// struck ball explodes like a powder barrel instead and the booster burns. The return
			// keeps it from ever snapping.
			if (Tipo == BallType.Booster_Fireworks) {
				BallsKilled++;
				if (BallsKilled>10) {
					other.GetComponent<Ball> ().StartCoroutine ( other.GetComponent<Ball> ().ExplodePowerBarrel());
					Burn ();
				} else {
					ScoreBonus.Spawn (other.GetComponent<Ball>(), 500, false);
					other.GetComponent<Ball> ().Burn ();
				}
				return;
			}
			// Fire booster: it burns every grid ball it touches for 500 points and keeps flying.
			// After its 11th kill it explodes and burns, the cannon checks the last active ball,
			// and FiringBall is released after 0.6 s.
			if (Tipo == BallType.Booster_Fire) {
				ScoreBonus.Spawn (other.GetComponent<Ball>(), 500, false);
				other.GetComponent<Ball> ().Burn ();
				BallsKilled++;
				if (BallsKilled>10) {
					PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("GenericExplode", transform.position, Quaternion.identity), 2);
					Burn ();
					Cannon.instance.StartCoroutine (Cannon.instance.CheckLastActiveBall ());
					DOVirtual.DelayedCall (0.6f, () => {
						Cannon.instance.FiringBall = null;
					});
				}
				MasterAudio.PlaySound ("sfx_burn");
				return;
			}
			// A plain shot snaps next to the ball it hit: it uses LastEmptyPos if anything is
			// adjacent to that cell, and otherwise searches around the hit ball.
			if (!_inGrid) {
				// verificar se bateu em algo, senao faz magica :X
				GetComponent<Collider2D> ().isTrigger = true;
				Ball ColisionBall = other.gameObject.GetComponent<Ball> ();
				transform.parent = Cannon.instance.TopWall.transform;
				// The search starts from the hit ball's own cell; ColideComAchaNovaPosicao moves
				// it to a free neighbour.
				Col = other.GetComponent<Ball> ().Col;
				Row = other.GetComponent<Ball> ().Row;
				// tem algo na volta?
				if (TemAlgoEmVolta (LastEmptyPos)) {
					Col = (int)LastEmptyPos.x;
					Row = (int)LastEmptyPos.y;
				} else {
					ColideComAchaNovaPosicao (ref Col, ref Row, ColisionBall);
				}
				Body.velocity = Vector2.zero;
				MasterAudio.PlaySound ("sfx-impact");
				// A landing in the last row or beyond asks the cannon for an extra free line.
				if (Row >= Cannon.instance.GridSize.y) {
					Cannon.instance.AddOneFreeLine ();
				}
				// Order matters here: the cell is claimed and InGrid set first, and the neighbour
				// checks then run from the final Col and Row.
				Cannon.instance.Grid [Col - 1, Row - 1] = this;
				InGrid = true;
				// Reactions of the adjacent blockers: bubbles pop, stones crack, nuggets break,
				// powder barrels explode, and padlocks fall off.
				CheckTemBubbleNear ();
				CheckTemStoneNear ();
				CheckTemPepitaNear ();
				CheckTemPowderBarrel ();
				// Releasing a padlock uses up this landing, so no combo is checked for it.
				bool TeveLocked = CheckTemLocked ();
				// Runs after the 0.3 s snap: combo (unless a padlock fell), freezing from adjacent
				// ice, then the cannon's spawn counter and available colours.
				transform.DOLocalMove (Cannon.instance.GridPos (Col, Row), 0.3f).SetEase (Ease.OutBounce).OnComplete (() => {
					if (!TeveLocked) {
						CheckBallCombo ();
					}
					CheckTemIceNear ();
					Cannon.instance.AddSpawnBubbleCount ();
					Cannon.instance.UpdateAvailableBalls ();
				});
			}
		}
	}

	/// <summary>
	/// Fades the target colour's overlay in over 0.5 s and commits Tipo only when the fade
	/// completes. Only the five marbles set an overlay sprite; other targets reuse whatever sprite
	/// it already had.
	/// </summary>
	private void ChangeTo (BallType changeTo) {
		NewTipo = changeTo;
		switch (NewTipo) {
		case BallType.Yellow_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("yellow_marble"); break;
		case BallType.Red_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("red_marble"); break;
		case BallType.Pink_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("pink_marble"); break;
		case BallType.Green_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("green_marble"); break;
		case BallType.Blue_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("blue_marble"); break;
		}
		ShiftColorEffect.gameObject.SetActive (true);
		ShiftColorEffect.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 0);
		DOTween.ToAlpha (() => {
			return ShiftColorEffect.GetComponent<SpriteRenderer> ().color;
		}, x => {
			ShiftColorEffect.GetComponent<SpriteRenderer> ().color = x;
		}, 1, 0.5f).SetEase (Ease.InOutSine).OnComplete (() => {
			ShiftColorEffect.gameObject.SetActive (false);
			Tipo = NewTipo;
			UpdateBallType ();
		});
	}

	/// <summary>
	/// Reports whether any of the six cells around LastEmptyPos holds a ball that PegaBola returns,
	/// meaning not blocked and not rotating. The Unity Object-to-bool conversion turns each lookup
	/// into a presence test.
	/// </summary>
	bool TemAlgoEmVolta (Vector2 lastEmptyPos) {
		bool Result = false;

		int col = (int)LastEmptyPos.x;
		int row = (int)LastEmptyPos.y;

		if (lastEmptyPos.y % 2 == 0) {
			Result = PegaBola (col, row - 1) || PegaBola (col + 1, row - 1) || PegaBola (col + 1, row) || PegaBola (col + 1, row + 1) || PegaBola (col, row + 1) || PegaBola (col - 1, row);
		} else {
			Result = PegaBola (col - 1, row - 1) || PegaBola (col, row - 1) || PegaBola (col + 1, row) || PegaBola (col, row + 1) || PegaBola (col - 1, row + 1) || PegaBola (col - 1, row);
		}
		return Result;
	}

	/// <summary>
	/// Relies on enum order: every type from Yellow_Marble through Blue_Marble counts as a colour
	/// ball.
	/// </summary>
	internal bool IsColorBall () {
		return Tipo >= BallType.Yellow_Marble && Tipo <= BallType.Blue_Marble;
	}

	/// <summary>
	/// Picks the landing cell around the hit ball by probing neighbours in an order set by
	/// approach. A ball coming from below (LastPos.y greater than row) prefers the lower cells;
	/// otherwise it prefers the same row. Within each case it tries the side the ball is on first.
	/// Each probe updates col and row by reference, and the first true result ends the search.
	/// </summary>
	private void ColideComAchaNovaPosicao (ref int col, ref int row, Ball _ball, int LinhasAbaixo = 1, bool PrimeiraPassada = true) {
		// Se veio de baixo (usa LastPos para encontrar a posicao de baixo)
		if (LastPos.y > row) {
			// From below, the ball must be more than 15 units right of the hit ball's centre to
			// count as coming from the right.
			if (transform.position.x > _ball.transform.position.x + 15) {
				
				if (Cannon.instance.DownRightValid (ref col, ref row)) {
					return;
				}
				
				if (Cannon.instance.RightValid (ref col, ref row)) {
					return;
				}
				
				if (Cannon.instance.DownLeftValid (ref col, ref row)) {
					return;
				}
				if (Cannon.instance.LeftValid (ref col, ref row)) {
					return;
				}

				// When all four side cells fail, the row is advanced by 2 and the cell found there
				// is tried.
				row += 2;
				if (Cannon.instance.CurrentValid (ref col, ref row)) {
					return;
				}
			} else {
				if (Cannon.instance.DownLeftValid (ref col, ref row)) {
					return;
				}
				if (Cannon.instance.LeftValid (ref col, ref row)) {
					return;
				}

				if (Cannon.instance.DownRightValid (ref col, ref row)) {
					return;
				}

				if (Cannon.instance.RightValid (ref col, ref row)) {
					return;
				}
				row += 2;
				if (Cannon.instance.CurrentValid (ref col, ref row)) {
					return;
				}
			}
		} else {
			// From the side or above there is no 15-unit margin; any position right of the hit
			// ball's centre prefers the right.
			if (transform.position.x > _ball.transform.position.x) {
				if (Cannon.instance.RightValid (ref col, ref row)) {
					return;
				}

				if (Cannon.instance.DownRightValid (ref col, ref row)) {
					return;
				}
				if (Cannon.instance.LeftValid (ref col, ref row)) {
					return;
				}
				if (Cannon.instance.DownLeftValid (ref col, ref row)) {
					return;
				}
				row += 2;
                if (Cannon.instance.CurrentValid (ref col, ref row)) {
					return;
				}
			} else {
				if (Cannon.instance.LeftValid (ref col, ref row)) {
					return;
				}

				if (Cannon.instance.DownLeftValid (ref col, ref row)) {
					return;
				}

				if (Cannon.instance.RightValid (ref col, ref row)) {
					return;
				}
				if (Cannon.instance.DownRightValid (ref col, ref row)) {
					return;
				}
				row += 2;
				if (Cannon.instance.CurrentValid (ref col, ref row)) {
					return;
				}
			}
		}
	}

	/// <summary>
	/// Reports whether the diagonal cell one row up is free and, if so, moves the reference
	/// arguments there. Example: (5, 4) with XMaior true becomes column 6 (even-row shift), then
	/// row 3 and column 7, so (7, 3) is tested.
	/// </summary>
	public bool PodeCairEsquerdaDireita (ref int _col, ref int _row, bool XMaior) {
		int col = _col;
		int row = _row;

		// The even-row shift fails at once when it would pass column 11.
		if(row%2==0){
			col++;
			if(col>11){
				return false;
			}
		}
		row--;
		if (XMaior) {
			col += 1;
		} else {
			col -= 1;
		}
		if (Cannon.instance.GetBall (col, row)) {
			return false;
		}
		_col = col;
		_row = row;
		return true;
	}

	/// <summary>
	/// Clears the loose flag here and spreads through the four diagonal links. It recurses only
	/// into balls still flagged, so each ball is visited once and cycles end.
	/// </summary>
	internal void EspalhaSolta () {
		_solta = false;
		if (UpLeftBall != null) {
			if (UpLeftBall._solta) {
				UpLeftBall.EspalhaSolta ();	
			}
		}
		if (UpRighttBall != null) {
			if (UpRighttBall._solta) {
				UpRighttBall.EspalhaSolta ();	
			}
		}
		if (DownLeftBall != null) {
			if (DownLeftBall._solta) {
				DownLeftBall.EspalhaSolta ();	
			}
		}
		if (DownRightBall != null) {
			if (DownRightBall._solta) {
				DownRightBall.EspalhaSolta ();	
			}
		}
	}

	/// <summary>
	/// Despawns every nugget next to the landing. OnDespawned then plays the break effects, awards
	/// the bonus and counts it, depending on the nugget kind.
	/// </summary>
	private void CheckTemPepitaNear () {
		List<Ball> Balls = new List<Ball> ();
		PegaBolasAoLado (ref Balls, BallType.Nugget);
		foreach (Ball _ball in Balls) {
			PoolManager.Pools ["level"].Despawn (_ball.transform);
		}
		Balls.Clear ();
		PegaBolasAoLado (ref Balls, BallType.Nugget_Diamond);
		foreach (Ball _ball in Balls) {
			PoolManager.Pools ["level"].Despawn (_ball.transform);
		}
	}

	/// <summary>
	/// Called from OnDespawned. It plays rock break and dust effects (each returned after 3 s),
	/// clears the cell through InGrid, spawns a 100-point nugget bonus and counts the nugget.
	/// </summary>
	private void BreakNugget () {
		PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("NuggetBreak", transform.position, Quaternion.identity), 3);
		InGrid = false;
		MasterAudio.PlaySound ("sfx-rock");
		PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("NuggetDust", transform.position, Quaternion.identity), 3);
		NuggetBonus.Spawn (this, 100);
		Cannon.instance.Statistics.Nugget++;
	}

	private void BreakNuggetDiamond () {
		PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("NuggetBreakDiamond", transform.position, Quaternion.identity), 3);
		InGrid = false;
		MasterAudio.PlaySound ("sfx-rock");
		PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("NuggetDustDiamond", transform.position, Quaternion.identity), 3);
		NuggetBonusDiamond.Spawn (this, 100);
		Cannon.instance.Statistics.NuggetDiamond++;
	}

	/// <summary>
	/// Each adjacent powder barrel starts its own explosion coroutine with no delay.
	/// </summary>
	private void CheckTemPowderBarrel () {
		List<Ball> Balls = new List<Ball> ();
		PegaBolasAoLado (ref Balls, BallType.Powder_Barrel);
		foreach (Ball _ball in Balls) {
			_ball.StartCoroutine (_ball.ExplodePowerBarrel (0));
		}
	}

	/// <summary>
	/// Coroutine that clears a two-ring blast radius: each of the six neighbours and each of their
	/// own neighbours. It then removes this barrel and sets off any barrels caught in the blast 0.2
	/// s later.
	/// </summary>
	IEnumerator ExplodePowerBarrel (float Delay = 0) {
		yield return new WaitForSeconds (Delay);
		// Lance o nitro para impedir que a movimentação de tiro comece depois do explode power.
		Cannon.instance.AnimatingTickCount = 1f;
		
		// Every shaker the library knows about is shaken.
		CameraShake.ShakeAll ();
		List<Ball> Balls = new List<Ball> ();
		// Each neighbour is added and followed by its own neighbours, so the list holds duplicates
		// and nulls. Nulls are stripped next, and a ball burnt once has InGrid false, which the
		// filter below skips.
		if (Row % 2 == 0) {
			Balls.Add (PegaBola (Col, Row - 1));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col, Row - 1);
			
			Balls.Add (PegaBola (Col + 1, Row - 1));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col + 1, Row - 1);
			
			Balls.Add (PegaBola (Col + 1, Row));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col + 1, Row);
			
			Balls.Add (PegaBola (Col + 1, Row + 1));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col + 1, Row + 1);
			
			Balls.Add (PegaBola (Col, Row + 1));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col, Row + 1);

			Balls.Add (PegaBola (Col - 1, Row));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col - 1, Row);
		} else {
			Balls.Add (PegaBola (Col - 1, Row - 1));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col - 1, Row - 1);
			
			Balls.Add (PegaBola (Col, Row - 1));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col, Row - 1);
			
			Balls.Add (PegaBola (Col + 1, Row));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col + 1, Row);
			
			Balls.Add (PegaBola (Col, Row + 1));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col, Row + 1);

			Balls.Add (PegaBola (Col - 1, Row + 1));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col - 1, Row + 1);

			Balls.Add (PegaBola (Col -1, Row));
			PegaBolasAoLado (ref Balls, BallType.AnyType, Col - 1, Row);
		}
		// Walks backwards so RemoveAt does not shift entries that are still to be checked.
		for (int index = Balls.Count - 1; index >= 0; index--) {
			Ball _ball = Balls [index];
			if (_ball == null) {
				Balls.RemoveAt (index);
			}
		}
		PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("PowerBarrelExplode", transform.position, Quaternion.identity), 2);

		MasterAudio.PlaySound ("sfx_explosion");
		// Only snapped, unblocked, non-barrel balls burn here, each for 500 points; barrels are
		// left for the chain below.
		foreach (Ball _ball in Balls) {
			if (_ball != null && _ball.InGrid && !_ball.Blocked && _ball.Tipo != BallType.Powder_Barrel) {
				_ball.Burn ();
				ScoreBonus.Spawn (_ball, 500, false);
			}
		}
		// This barrel's cell is cleared and the ball despawned only if the pool still lists it,
		// since a chain or burn may have already removed it.
		PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("Burn", transform.position, Quaternion.identity), 3);
		InGrid = false;
		if (PoolManager.Pools ["level"].IsSpawned (transform)) {
			PoolManager.Pools ["level"].Despawn (transform);	
		}
		// Chained barrels are marked Blocked before their delayed explosion, so a second nearby
		// blast will not pick them up again.
		foreach (Ball _ball in Balls) {
			if (_ball != null && _ball.InGrid && !_ball.Blocked && _ball.Tipo == BallType.Powder_Barrel) {
				_ball.Blocked = true;
				_ball.StartCoroutine (_ball.ExplodePowerBarrel (0.2f));
			}
		}
		// Once the blast is done, the cannon checks its last active ball and the firing slot is
		// released.
		Cannon.instance.StartCoroutine (Cannon.instance.CheckLastActiveBall ());
		if (Cannon.instance.FiringBall == this) {
			Cannon.instance.FiringBall.GetComponent<Rigidbody2D> ().interpolation = RigidbodyInterpolation2D.None;
		}
		Cannon.instance.FiringBall = null;
	}

	/// <summary>
	/// Destroys a ball with particle effects. It clears its cell through InGrid and returns it to
	/// the pool if it is still spawned. WithFire false skips the fire effect and is the only way to
	/// remove a DiamondBorder.
	/// </summary>
	private void Burn (bool WithFire = true) {
		// Border cells survive every fire burn, so explosions and fire boosters cannot strip a
		// special ball's ring.
		if (Tipo == BallType.DiamondBorder && WithFire) {
			return;
		}
		if (WithFire) {
			Transform trans = PoolManager.Pools ["level"].Spawn ("FireBurn", transform.position, Quaternion.identity);
			trans.GetComponent<ParticleSystem> ().randomSeed = (uint)Random.Range (0f, 10f);
		}
		Transform Burnd = PoolManager.Pools ["level"].Spawn ("Burn", transform.position, Quaternion.identity);
		Burnd.GetComponent<ParticleSystem> ().randomSeed = (uint)Random.Range (0f, 10f);
		PoolManager.Pools ["level"].Despawn (Burnd, 3);
		// Setting InGrid only when true avoids running the setter's side effects for a ball that
		// is already loose.
		if (InGrid) {
			InGrid = false;
		}
		if (PoolManager.Pools ["level"].IsSpawned (transform)) {
			PoolManager.Pools ["level"].Despawn (transform);	
		}
	}

	/// <summary>
	/// Steps a ShiftColor ball to the next available colour, wrapping around. Example: with
	/// available [Red, Blue, Green] and Tipo Green, index 2 + 1 = 3 goes past the end and wraps to
	/// 0, giving Red.
	/// </summary>
	public void CheckShiftColor () {
		if (!InGrid) {
			return;
		}
		NewTipo = Tipo;
		// A colour not in the list gives IndexOf -1, which becomes 0, so such a ball moves to the
		// first available colour.
		int index = Cannon.instance.AvailableBalls.IndexOf (Tipo);
		index++;
		if (index > Cannon.instance.AvailableBalls.Count - 1) {
			index = 0;
		}
		NewTipo = Cannon.instance.AvailableBalls [index];
		switch (NewTipo) {
		case BallType.Yellow_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("yellow_marble"); break;
		case BallType.Red_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("red_marble"); break;
		case BallType.Pink_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("pink_marble"); break;
		case BallType.Green_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("green_marble"); break;
		case BallType.Blue_Marble: ShiftColorEffect.GetComponent<SpriteRenderer> ().sprite = Cannon.instance.getSprite ("blue_marble"); break;
		}
		ShiftColorEffect.gameObject.SetActive (true);
		ShiftColorEffect.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 0);
		// The marker spins one full turn relative to its current angle over 0.5 s while the new
		// colour fades in.
		ShiftColorSprite.transform.DOLocalRotate (new Vector3 (0, 0, 360), 0.5f, RotateMode.FastBeyond360).SetRelative ().SetEase (Ease.InOutBack);
		MasterAudio.PlaySound ("sfx_colorchange", 1f);
		DOTween.ToAlpha (() => {
			return ShiftColorEffect.GetComponent<SpriteRenderer> ().color;
		}, x => {
			ShiftColorEffect.GetComponent<SpriteRenderer> ().color = x;
		}, 1, 0.5f).SetEase (Ease.InOutSine).OnComplete (() => {
			// The list may change during the 0.5 s fade, so a colour removed meanwhile falls back
			// to the first available one.
			if (!Cannon.instance.AvailableBalls.Contains (NewTipo)) {
				NewTipo = Cannon.instance.AvailableBalls [0];
			}
			ShiftColorEffect.gameObject.SetActive (false);
			Tipo = NewTipo;
			UpdateBallType ();
		});
	}

	/// <summary>
	/// Removes the padlock from every adjacent locked ball (TemTypeBall matches Lock by the Locked
	/// flag), drops a padlock effect for each and reports whether any came off.
	/// </summary>
	private bool CheckTemLocked () {
		List<Ball> GrudadasComPadLock = new List<Ball> ();
		bool TirouAlgumPad = false; 

		PegaBolasAoLado (ref GrudadasComPadLock, BallType.Lock);
		foreach (Ball _ball in GrudadasComPadLock) {
			_ball.Locked = false;
			PoolManager.Pools ["level"].Spawn ("PadLockFall", _ball.transform.position, Quaternion.identity).GetComponent<PadLockFall> ().Fall (false);
			TirouAlgumPad = true;
		}
		return TirouAlgumPad;
	}

	/// <summary>
	/// Freezes this ball if any neighbour is Ice, remembering its colour in TipoBeforeIce. Once
	/// more than 10 balls are frozen, the oldest in the list thaws back to its remembered type.
	/// </summary>
	private void CheckTemIceNear () {
		List<Ball> GrudadasComgelo = new List<Ball> ();
		PegaBolasAoLado (ref GrudadasComgelo, BallType.Ice);
		if (GrudadasComgelo.Count > 0) {
			// Tipo changes at once, so the ball reads as Ice immediately; the ice sprite appears
			// only after the 1 s overlay fade, when UpdateBallType runs.
			TipoBeforeIce = Tipo;
			Tipo = BallType.Ice;
			BallEffect.gameObject.SetActive (true);
			BallEffect.color = new Color (1, 1, 1, 0);
			DOTween.ToAlpha (() => {
				return BallEffect.color;
			}, x => {
				BallEffect.color = x;
			}, 1f, 1f).OnComplete (() => {
				UpdateBallType (Sprite.sprite);
			});
			// Utils.Translate is given the gap between the ball's grid cell and its current local
			// position, so the smoke appears where the ball ends up.
			Transform t = PoolManager.Pools ["level"].Spawn ("IceSmoke", Utils.Translate(transform.position, (int)(Cannon.instance.GridPos (Col, Row).x - transform.localPosition.x), (int)(Cannon.instance.GridPos (Col, Row).y - transform.localPosition.y)), Quaternion.identity);
			PoolManager.Pools ["level"].Despawn (t, 3);
			MasterAudio.PlaySound ("sfx-ice");
			if (!Cannon.instance.IceBalls.Contains (this)) {
				Cannon.instance.IceBalls.Add (this);
			}
		}
		// The list works as a queue: entry 0 is the longest-frozen ball, and only one thaws per
		// call.
		if (Cannon.instance.IceBalls.Count > 10) {
			Ball Ball = Cannon.instance.IceBalls [0];
			Cannon.instance.IceBalls.RemoveAt (0);
			Ball.Tipo = Ball.TipoBeforeIce;
			Ball.UpdateBallType ();
			Ball.BallEffect.gameObject.SetActive (true);
			Ball.BallEffect.color = new Color (1, 1, 1, 0);
			Ball.BallEffect.DOFade (0f, 1f).OnComplete (() => {
				Ball.BallEffect.gameObject.SetActive (false);
			});
			Transform t = PoolManager.Pools ["level"].Spawn ("IceSmoke", Utils.Translate(Ball.transform.position, (int)(Cannon.instance.GridPos (Ball.Col, Ball.Row).x - Ball.transform.localPosition.x), (int)(Cannon.instance.GridPos (Ball.Col, Ball.Row).y - Ball.transform.localPosition.y)), Quaternion.identity);

			PoolManager.Pools ["level"].Despawn (t, 3);
			MasterAudio.PlaySound ("sfx_ice_melt");
		}
	}

	// Gira o Grude
	public IEnumerator GiraBolasAoLado () {
		// Coroutine that turns the six neighbours one slot around this ball. The balls are snapped
		// to their cells, parented to this ball and marked Rodando; this ball then rotates 60°
		// over 0.3 s, after which each ball takes over the Grid cell of the slot before it and is
		// unparented.
		FillBallsToRotate ();
		List<Ball> BallsToRotate = new List<Ball> ();
		BallsToRotate.AddRange (this.BallsToRotate);
		foreach (Ball _ball in BallsToRotate) {
			// FillBallsToRotate uses PegaBola, so empty, blocked or already rotating cells come
			// back as null and are skipped here.
			if (_ball) {
				if (!_ball.Blocked) {
					DOTween.Kill (_ball.transform);
					_ball.transform.localPosition = Cannon.instance.GridPos (_ball.Col, _ball.Row);
					_ball.transform.SetParent (transform);
					_ball.Rodando = true;
				}
			}
		}
		// A short pause lets the re-parenting settle before the turn starts.
		yield return new WaitForSeconds (0.05f);
		transform.DOLocalRotate (new Vector3 (0, 0, 60), 0.3f, RotateMode.FastBeyond360).SetRelative ().SetEase (Ease.InOutSine);
		yield return new WaitForSeconds (0.3f);
		// Slot i moves to the cell of slot i - 1 and slot 0 to slot 5. Because SetGridPos clears a
		// cell only if it still holds that ball, the sequence never erases a ball that has already
		// moved in.
		if (Row % 2 == 0) {
			if (BallsToRotate [1] != null)
				BallsToRotate [1].SetGridPos (Col, Row - 1);
			if (BallsToRotate [2] != null)
				BallsToRotate [2].SetGridPos (Col + 1, Row - 1);
			if (BallsToRotate [3] != null)
				BallsToRotate [3].SetGridPos (Col + 1, Row);
			if (BallsToRotate [4] != null)
				BallsToRotate [4].SetGridPos (Col + 1, Row + 1);
			if (BallsToRotate [5] != null)
				BallsToRotate [5].SetGridPos (Col, Row + 1);
			if (BallsToRotate [0] != null)
				BallsToRotate [0].SetGridPos (Col - 1, Row);
		} else {
			if (BallsToRotate [1] != null)
				BallsToRotate [1].SetGridPos (Col - 1, Row - 1);
			if (BallsToRotate [2] != null)
				BallsToRotate [2].SetGridPos (Col, Row - 1);
			if (BallsToRotate [3] != null)
				BallsToRotate [3].SetGridPos (Col + 1, Row);
			if (BallsToRotate [4] != null)
				BallsToRotate [4].SetGridPos (Col, Row + 1);
			if (BallsToRotate [5] != null)
				BallsToRotate [5].SetGridPos (Col - 1, Row + 1);
			if (BallsToRotate [0] != null)
				BallsToRotate [0].SetGridPos (Col - 1, Row);
		}
		// The balls go back to this ball's parent and are placed at their new cells; Rodando is
		// cleared so lookups see them again.
		foreach (Ball _ball in BallsToRotate) {
			if (_ball) {
				_ball.transform.SetParent (transform.parent);
				_ball.Rodando = false;
				_ball.transform.localPosition = Cannon.instance.GridPos (_ball.Col, _ball.Row);
			}
		}
		if (BallsToRotate [0] != null)
			BallsToRotate [0].transform.DOLocalMove (Cannon.instance.GridPos (BallsToRotate [0].Col, BallsToRotate [0].Row), 0.1f).SetEase (Ease.OutBack);
		if (BallsToRotate [1] != null)
			BallsToRotate [1].transform.DOLocalMove (Cannon.instance.GridPos (BallsToRotate [1].Col, BallsToRotate [1].Row), 0.1f).SetEase (Ease.OutBack);
		if (BallsToRotate [2] != null)
			BallsToRotate [2].transform.DOLocalMove (Cannon.instance.GridPos (BallsToRotate [2].Col, BallsToRotate [2].Row), 0.1f).SetEase (Ease.OutBack);
		if (BallsToRotate [3] != null)
			BallsToRotate [3].transform.DOLocalMove (Cannon.instance.GridPos (BallsToRotate [3].Col, BallsToRotate [3].Row), 0.1f).SetEase (Ease.OutBack);
		if (BallsToRotate [4] != null)
			BallsToRotate [4].transform.DOLocalMove (Cannon.instance.GridPos (BallsToRotate [4].Col, BallsToRotate [4].Row), 0.1f).SetEase (Ease.OutBack);
		if (BallsToRotate [5] != null)
			BallsToRotate [5].transform.DOLocalMove (Cannon.instance.GridPos (BallsToRotate [5].Col, BallsToRotate [5].Row), 0.1f).SetEase (Ease.OutBack);
		yield return null;
	}

	/// <summary>
	/// Slot order for both parities is up-left, up-right, right, down-right, down-left, left of
	/// this ball. GiraBolasAoLado depends on this ring order.
	/// </summary>
	private void FillBallsToRotate () {
		if (Row % 2 == 0) {
			BallsToRotate [0] = PegaBola (Col, Row - 1);
			BallsToRotate [1] = PegaBola (Col + 1, Row - 1);
			BallsToRotate [2] = PegaBola (Col + 1, Row);
			BallsToRotate [3] = PegaBola (Col + 1, Row + 1);
			BallsToRotate [4] = PegaBola (Col, Row + 1);
			BallsToRotate [5] = PegaBola (Col - 1, Row);
		} else {
			BallsToRotate [0] = PegaBola (Col - 1, Row - 1);
			BallsToRotate [1] = PegaBola (Col, Row - 1);
			BallsToRotate [2] = PegaBola (Col + 1, Row);
			BallsToRotate [3] = PegaBola (Col, Row + 1);
			BallsToRotate [4] = PegaBola (Col - 1, Row + 1);
			BallsToRotate [5] = PegaBola (Col - 1, Row);
		}
	}

	/// <summary>
	/// Each landing next to a stone advances it one stage: blocker_rock becomes blocker_rock01,
	/// then blocker_rock02, and the next hit breaks it. Dust is shown on every hit.
	/// </summary>
	private void CheckTemStoneNear () {
		List<Ball> GrudadasComStone = new List<Ball> ();
		PegaBolasAoLado (ref GrudadasComStone, BallType.Stone);
		foreach (Ball _ball in GrudadasComStone) {
			// The stage is read from the current sprite's name, so the sprite names above must
			// stay as they are.
			if (_ball.Sprite.sprite.name == "blocker_rock") {
				_ball.Sprite.sprite = Cannon.instance.getSprite ("blocker_rock01");
			} else if (_ball.Sprite.sprite.name == "blocker_rock01") {
				_ball.Sprite.sprite = Cannon.instance.getSprite ("blocker_rock02");
			} else {
				PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("RockBreak", _ball.transform.position, Quaternion.identity), 3);
				_ball.InGrid = false;
				PoolManager.Pools ["level"].Despawn (_ball.transform);
			}
			MasterAudio.PlaySound ("sfx-rock");
			PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("RockDust", _ball.transform.position, Quaternion.identity), 3);
		}
	}

	/// <summary>
	/// Pops every adjacent Bubble-type ball with two effects, clears its cell through InGrid and
	/// returns it to the pool.
	/// </summary>
	private void CheckTemBubbleNear () {
		List<Ball> GrudadasComBubble = new List<Ball> ();
		PegaBolasAoLado (ref GrudadasComBubble, BallType.Bubble);
		foreach (Ball _ball in GrudadasComBubble) {
			PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("BallExplode", _ball.transform.position, Quaternion.identity), 1);
			PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("BubblePop", _ball.transform.position, Quaternion.identity), 3);
			_ball.InGrid = false;
			PoolManager.Pools ["level"].Despawn (_ball.transform);
		}
	}

	/// <summary>
	/// Flood-fills same-colour neighbours and pops the group if it holds 3 or more balls. It also
	/// updates the combo streak, the bonus multiplier and the voice lines.
	/// </summary>
	private void CheckBallCombo () {
		CombinandoCom.Clear ();

		bool ComAlgoEmVolta = CheckCombo (ref CombinandoCom);
		// A landing with no neighbours at all also takes this branch. With fewer than 3 matches it
		// resets the streak, yet still counts a pop and pops nothing.
		if (CombinandoCom.Count >= 3 || (!ComAlgoEmVolta)) {
			if (CombinandoCom.Count >= 3) {
				Cannon.instance.Statistics.BonusMultiplier++;
				Cannon.instance.Statistics.Combo++;
				if (Cannon.instance.Statistics.Combo > 3) {
					Level.instance.ShowCombo (Cannon.instance.Statistics.Combo);
				}
			} else {
				Cannon.instance.Statistics.BonusMultiplier = 1;
				if (Main.main.SaveData.Voice && Cannon.instance.Statistics.Combo > 5) {
					MasterAudio.PlaySound ("awesome_combo", 1f);
				}
				Cannon.instance.Statistics.Combo = 1;
			}
			Cannon.instance.Statistics.Pops++;
			// The voice lines are throttled by two cooldowns, each set to 30 when its line plays:
			// the short line for 4–6 balls, the long one otherwise. Each line also needs the other
			// cooldown at 20 or below.
			if (Main.main.SaveData.Voice) {
				if (CombinandoCom.Count >= 4) {
					if (CombinandoCom.Count <= 6 && Cannon.instance.LastSoundTickCount <= 0 && Cannon.instance.LastSoundTickCountBigCombo <= 20) {
						Cannon.instance.LastSoundTickCount = 30;
						MasterAudio.PlaySound ("wow", 1f);
					} else if (Cannon.instance.LastSoundTickCountBigCombo <= 0 && Cannon.instance.LastSoundTickCount <= 20) {
						Cannon.instance.LastSoundTickCountBigCombo = 30;
						MasterAudio.PlaySound ("wooow", 1f);
					}
				}
			}
			// Pops are staggered by distance. A ball 100 units away gets a delay of 100 × 0.0045 =
			// 0.45, so the group pops outward from the landing.
			foreach (Ball _ball in CombinandoCom) {
				_ball.FezCombo (Vector3.Distance (transform.position, _ball.transform.position) * 0.0045f);
			}
		} else {
			if (Main.main.SaveData.Voice && Cannon.instance.Statistics.Combo > 5) {
				MasterAudio.PlaySound ("awesome_combo", 1f);
			}
			Cannon.instance.Statistics.BonusMultiplier = 1;
			Cannon.instance.Statistics.Combo = 1;
		}
	}

	/// <summary>
	/// Blocked is set before InGrid = false, so the setter does not make the popping ball fall.
	/// AnimatingTickCount holds the cannon at least until 0.2 s past this ball's delay.
	/// </summary>
	private void FezCombo (float _delay) {
		if (Cannon.instance.AnimatingTickCount < _delay + 0.2f) {
			Cannon.instance.AnimatingTickCount = _delay + 0.2f;
		}
		Blocked = true;
		InGrid = false;
		// For a delay of 0.45, the fade starts after 0.45 × 0.7 ≈ 0.32 s, lasts 0.2 s, and the pop
		// sound plays at pitch 1 + 0.9 = 1.9.
		Sprite.DOFade (0, 0.2f).OnComplete (() => {
			
			MasterAudio.PlaySound ("sfx-pop", 1f, 1f + _delay * 2f);
			ScoreBonus.Spawn (this, Mathf.RoundToInt (10 * Cannon.instance.Statistics.BonusMultiplier), false);
			PoolManager.Pools ["level"].Despawn (transform);
		}).OnStart(() => {
			// Balls effect on demolishing
			PoolManager.Pools ["level"].Despawn (PoolManager.Pools ["level"].Spawn ("BallExplode", transform.position, Quaternion.identity), 1);
		}).SetDelay (_delay * 0.7f);
	}

	/// <summary>
	/// A cell can take a new ball when its column fits its row (1–12 on odd rows, 1–11 on even
	/// rows) and no active ball, loose or snapped, has those Col and Row values.
	/// </summary>
	private bool PodeBola (int _col, int _row) {
		if (_col < 1) {
			return false;
		}
		if (_col > (_row % 2 == 0 ? 11 : 12)) {
			return false;
		}
		for (int index = 0; index < Cannon.instance.Balls.Count; index++) {
			Ball _ball = Cannon.instance.Balls [index];
			if (_ball.Col == _col && _ball.Row == _row) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds every active ball whose Col and Row match and whose type matches. AnyType matches
	/// everything, and Lock also matches any ball with the Locked flag. Balls are matched by their
	/// fields, not by the Grid array.
	/// </summary>
	private bool TemTypeBall (ref List<Ball> ResultBalls, int _col, int _row, BallType _type) {
		for (int index = 0; index < Cannon.instance.Balls.Count; index++) {
			Ball _ball = Cannon.instance.Balls [index];
			if (_ball.Col == _col && _ball.Row == _row) {
				if (_ball.Tipo == _type || _type == BallType.AnyType || (_type == BallType.Lock && _ball.Locked)) {
					ResultBalls.Add (_ball);
				}
			}
		}
		// The result is true when the list is non-empty, including entries added by earlier calls,
		// not only matches at this cell.
		return ResultBalls.Count > 0;
	}

	/// <summary>
	/// Collects the whole connected cluster around this ball into Bolas by mutual recursion with
	/// AdicionaSeExisteENaoTemAinda.
	/// </summary>
	public void PegaBolasGrudadas (ref List<Ball> Bolas) {
		if (Row % 2 == 0) {
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col, Row - 1);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col + 1, Row - 1);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col - 1, Row);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col + 1, Row);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col, Row + 1);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col + 1, Row + 1);
		} else {
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col - 1, Row - 1);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col, Row - 1);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col - 1, Row);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col + 1, Row);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col - 1, Row + 1);
			AdicionaSeExisteENaoTemAinda (ref Bolas, Col, Row + 1);
		}
	}

	/// <summary>
	/// The Contains check both prevents duplicates and ends the recursion, since each ball expands
	/// its neighbours only once.
	/// </summary>
	public void AdicionaSeExisteENaoTemAinda (ref List<Ball> Bolas, int Col, int Row) {
		Ball _ball = PegaBola (Col, Row);
		if (_ball != null & !Bolas.Contains (_ball)) {
			Bolas.Add (_ball);
			_ball.PegaBolasGrudadas (ref Bolas);
		}
	}

	/// <summary>
	/// Returns the ball in a 1-based cell, or null when the cell is outside the grid, empty,
	/// blocked or mid-rotation.
	/// </summary>
	private Ball PegaBola (int col, int row) {
		if (col <= 0 || row <= 0) {
			return null;
		}
		if (col > Cannon.instance.GridSize.x || row > Cannon.instance.GridSize.y) {
			return null;
		}
		if (Cannon.instance.Grid [col - 1, row - 1]) {
			if (Cannon.instance.Grid [col - 1, row - 1].Blocked || Cannon.instance.Grid [col - 1, row - 1].Rodando) {
				return null;
			}
		}
		return Cannon.instance.Grid [col - 1, row - 1];
	}

	/// <summary>
	/// Columns outside 1–12 count as occupied. Inside them, a cell counts as occupied when any
	/// active ball carries those Col and Row values.
	/// </summary>
	private bool TemBola (int _col, int _row, int SetaPrecisaChecarCaiu = -1) {
		if (_col > 12) {
			return true;
		}
		if (_col < 1) {
			return true;
		}
		foreach (Ball _ball in Cannon.instance.Balls) {
			if (_ball.Col == _col)
				if (_ball.Row == _row) {
					return true;
				}
		}
		return false;
	}

	/// <summary>
	/// Solid collisions happen only while falling, since DerrubaBola turns the trigger off; wood
	/// bumpers then play a knock.
	/// </summary>
	public void OnCollisionEnter2D (Collision2D other) {
		if (other.gameObject.CompareTag ("Quicar")) {
			MasterAudio.PlaySound ("sfx-wood1");
		}
	}

	/// <summary>
	/// Turns a grid ball into a falling physics body. It sheds its padlock and colour-shift marker
	/// as falling effects and throws the ball with random gravity and impulse. The ball moves to
	/// the falling layer with Caindo set, so it no longer snaps.
	/// </summary>
	public void DerrubaBola () {
		if (Locked) {
			Locked = false;
			PoolManager.Pools ["level"].Spawn ("PadLockFall", transform.position, Quaternion.identity).GetComponent<PadLockFall> ().Fall (false);
		}
		if (ShiftColor) {
			ShiftColor = false;
			PoolManager.Pools ["level"].Spawn ("PadLockFall", transform.position, Quaternion.identity).GetComponent<PadLockFall> ().Fall (true);
			DOTween.Kill (this);
			ShiftColorEffect.gameObject.SetActive (false);
			NewTipo = Tipo;
		}
		AoLadoChecaSePrecisaCair ();
		// The integer Random.Range gives a gravity scale of 40–69; the impulse has x in −150 to
		// 149 and y from 0 to 200.
		Body.gravityScale = Random.Range (40, 70);
		Body.AddForce (new Vector2 (Random.Range (-150, 150), Random.Range (0f, 200f)), ForceMode2D.Impulse);
		// A non-trigger collider lets the falling ball bounce off solid objects, which
		// OnCollisionEnter2D handles.
		Body.GetComponent<Collider2D> ().isTrigger = false;
		Sprite.sortingOrder = 1;
		Caindo = true;
		AcabouQuicar = false;
		gameObject.layer = LayerMask.NameToLayer("BolaCaindo");
	}

	private void AoLadoChecaSePrecisaCair () {
		if (Row % 2 == 0) {
			TemBola (Col, Row - 1, 2);
			TemBola (Col + 1, Row - 1, 2);
			TemBola (Col - 1, Row, 2);
			TemBola (Col + 1, Row, 2);
			TemBola (Col, Row + 1, 2);
			TemBola (Col + 1, Row + 1, 2);
		} else {
			TemBola (Col - 1, Row - 1, 2);
			TemBola (Col, Row - 1, 2);
			TemBola (Col - 1, Row, 2);
			TemBola (Col + 1, Row, 2);
			TemBola (Col - 1, Row + 1, 2);
			TemBola (Col, Row + 1, 2);
		}
	}

	/// <summary>
	/// Depth-first walk over Grid cells, including blocked balls, that sets EstaGrudado when any
	/// reachable ball sits in row 1. It does not stop early; the whole cluster is added to the
	/// visited list.
	/// </summary>
	public void CheckEstaGrudadoComUmaBolaQueChegaNoTopo (ref List<Ball> _BolasQueJaChecou, ref bool EstaGrudado) {
		if (Row % 2 == 0) {
			VerificaBolaGrudada (Col, Row - 1, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col + 1, Row - 1, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col - 1, Row, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col + 1, Row, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col, Row + 1, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col + 1, Row + 1, ref _BolasQueJaChecou, ref EstaGrudado);
		} else {
			VerificaBolaGrudada (Col - 1, Row - 1, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col, Row - 1, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col - 1, Row, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col + 1, Row, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col - 1, Row + 1, ref _BolasQueJaChecou, ref EstaGrudado);
			VerificaBolaGrudada (Col, Row + 1, ref _BolasQueJaChecou, ref EstaGrudado);
		}
	}

	/// <summary>
	/// Bounds check and visited check come first, so every cell is expanded at most once per walk.
	/// </summary>
	private void VerificaBolaGrudada (int col, int row, ref List<Ball> _BolasQueJaChecou, ref bool EstaGrudado) {
		if (col <= 0 || row <= 0) {
			return;
		}
		if (col > Cannon.instance.GridSize.x || row > Cannon.instance.GridSize.y) {
			return;
		}
		Ball _ball = Cannon.instance.Grid [col - 1, row - 1];
		if (_ball != null & !_BolasQueJaChecou.Contains (_ball)) {
			_BolasQueJaChecou.Add (_ball);
			if (_ball.EstaGrudadaNoTopo ()) {
				EstaGrudado = true;
			}
			_ball.CheckEstaGrudadoComUmaBolaQueChegaNoTopo (ref _BolasQueJaChecou, ref EstaGrudado);
		}
	}

	/// <summary>
	/// Row 1 is the row that counts as attached.
	/// </summary>
	private bool EstaGrudadaNoTopo () {
		return Row == 1;
	}

	/// <summary>
	/// Adds matching neighbours to _combinandoCom, recursing through each one added, and returns
	/// whether any neighbour cell holds a ball at all.
	/// </summary>
	public bool CheckCombo (ref List<Ball> _combinandoCom) {
		bool ComAlgoEmVolta = false;
		if (Row % 2 == 0) {
			VerificaCombina (Col, Row - 1, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col + 1, Row - 1, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col - 1, Row, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col + 1, Row, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col, Row + 1, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col + 1, Row + 1, ref _combinandoCom, ref ComAlgoEmVolta);
		} else {
			VerificaCombina (Col - 1, Row - 1, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col, Row - 1, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col - 1, Row, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col + 1, Row, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col - 1, Row + 1, ref _combinandoCom, ref ComAlgoEmVolta);
			VerificaCombina (Col, Row + 1, ref _combinandoCom, ref ComAlgoEmVolta);
		}
		return ComAlgoEmVolta;
	}

	/// <summary>
	/// Any occupied cell sets ComAlgoEmVolta, whether it matches or not; only matching balls not
	/// yet listed are added and expanded.
	/// </summary>
	private void VerificaCombina (int col, int row, ref List<Ball> combinandoCom, ref bool ComAlgoEmVolta) {
		if (col <= 0 || row <= 0) {
			return;
		}
		if (col > Cannon.instance.GridSize.x || row > Cannon.instance.GridSize.y) {
			return;
		}
		Ball _ball = Cannon.instance.Grid [col - 1, row - 1];
		if (_ball != null) {
			ComAlgoEmVolta = true;
			if (_ball && _ball.CombinaCom (this) && (!combinandoCom.Contains (_ball))) {
				
				combinandoCom.Add (_ball);
				_ball.CheckCombo (ref combinandoCom);
			}
		}
	}

	/// <summary>
	/// Two unblocked balls match when they have the same type at or below Blue_Marble in the enum,
	/// or when one is a Booster_Joker and the other is such a type or also a joker.
	/// </summary>
	private bool CombinaCom (Ball _ball) {
		return ((_ball.Tipo == Tipo && Tipo <= BallType.Blue_Marble) || ((Tipo <= BallType.Blue_Marble || Tipo == BallType.Booster_Joker) && _ball.Tipo == BallType.Booster_Joker) || ((_ball.Tipo <= BallType.Blue_Marble || _ball.Tipo == BallType.Booster_Joker) && Tipo == BallType.Booster_Joker)) && (!Blocked && !_ball.Blocked);
	}

	/// <summary>
	/// In the editor, the right button clears a cell to Empty and removes its lock and shift flags,
	/// while the left button paints the active tool. In play, clicking the second loaded ball swaps
	/// it with the first when the cannon may fire.
	/// </summary>
	private void OnMouseDown () {
		if (Cannon.instance.LevelEditor) {
			if (Input.GetMouseButton (1)) {
				Tipo = BallType.Empty;
				ClearLockedShiftColor ();
				UpdateBallType ();
			} else {
				Tipo = LevelEditor.instance.ActiveOperation;
				UpdateBallType ();
			}
		}

		if (!Cannon.instance.LevelEditor) {
			if (Cannon.instance.CanFire) {
				if (Cannon.instance.Ball2 == this) {
					Cannon.instance.SwapBalls1and2 ();
				}
			}
		}
	}

	private void ClearLockedShiftColor () {
		Locked = false;
		ShiftColor = false;
	}

	/// <summary>
	/// Keeps the editor highlight on the focused ball. When running inside the Unity editor but not
	/// in level-edit mode, holding the right button over a snapped ball drops it.
	/// </summary>
	public void OnMouseOver () {
		if (Cannon.instance.LevelEditor) {
			if (Input.GetMouseButton (1)) {
				BallSelected.gameObject.SetActive (false);
			} else {
				BallSelected.gameObject.SetActive (LevelEditor.instance.FocusedBall == this);
			}
		}
		if (!Cannon.instance.LevelEditor && Application.isEditor && Input.GetMouseButton (1) && InGrid) {
			InGrid = false;
		}
	}

	/// <summary>
	/// Editor hover: the previously focused ball goes back to its real type, and this one previews
	/// the active tool. Entering with a button held paints at once, which allows drag painting.
	/// </summary>
	private void OnMouseEnter () {
		if (Cannon.instance.LevelEditor) {
			if (Input.GetMouseButton (1)) {
				BallSelected.gameObject.SetActive (false);
			} else {
				BallSelected.gameObject.SetActive (true);
			}
			if (LevelEditor.instance.FocusedBall) {
				LevelEditor.instance.FocusedBall.UpdateBallType (null, BallType.Empty);
			}
			LevelEditor.instance.FocusedBall = this;
			LevelEditor.instance.FocusedBall.UpdateBallType (LevelEditor.instance.FocusedBall.BallSelected.GetComponent<SpriteRenderer> ().sprite, LevelEditor.instance.ActiveOperation);
			if (Input.GetMouseButton (0) || Input.GetMouseButton (1)) {
				OnMouseDown ();
			}
		}
	}

	private void OnMouseExit () {
		if (Cannon.instance.LevelEditor) {
			BallSelected.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Tries the six neighbours in order and stops at the first one that takes a bubble, since
	/// &amp;&amp; short-circuits. So at most one bubble is spawned per call, and the result tells
	/// whether one was.
	/// </summary>
	public bool SpawnMoreBubble () {
		if (Row % 2 == 0) {
			if (!CheckSpawnBubble (Col, Row - 1) && !CheckSpawnBubble (Col + 1, Row - 1) && !CheckSpawnBubble (Col - 1, Row) && !CheckSpawnBubble (Col + 1, Row) && !CheckSpawnBubble (Col, Row + 1) && !CheckSpawnBubble (Col + 1, Row + 1)) {
				return false;
			}
		} else {
			if (!CheckSpawnBubble (Col - 1, Row - 1) && !CheckSpawnBubble (Col, Row - 1) && !CheckSpawnBubble (Col - 1, Row) && !CheckSpawnBubble (Col + 1, Row) && !CheckSpawnBubble (Col - 1, Row + 1) && !CheckSpawnBubble (Col, Row + 1)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Spawns a Bubble in a cell that is inside the grid, empty or Empty-typed, and free by
	/// PodeBola. The bubble scales up from zero over 0.5 s.
	/// </summary>
	public bool CheckSpawnBubble (int Col, int Row) {
		if (!Cannon.instance.OutOfBounds (Col, Row)) {
			if (Cannon.instance.Grid [Col - 1, Row - 1] == null || Cannon.instance.Grid [Col - 1, Row - 1].Tipo == BallType.Empty) {
				if (PodeBola (Col, Row)) {
					Ball ball = Cannon.instance.SpawnBall (Col, Row, false);
					ball.Tipo = BallType.Bubble;
					ball.UpdateBallType ();
					ball.transform.localScale = Vector3.zero;
					ball.transform.DOScale (Vector3.one, 0.5f).SetEase (Ease.OutBounce);
					MasterAudio.PlaySound ("sfx-bubble");
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rotation stored by LateUpdate while the ball is snapped or blocked, and reapplied while it
	/// is loose.
	/// </summary>
	Vector2 RotationBeforeFalls = Vector2.zero;
	/// <summary>
	/// Flight speed in units per second; Move scales the unit direction vector by it.
	/// </summary>
	public float Speed = 1000;
	/// <summary>
	/// Type that a frozen ball returns to when it thaws; only CheckTemIceNear sets it.
	/// </summary>
	public BallType TipoBeforeIce = BallType.Blue_Marble;
	/// <summary>
	/// Six fixed ring slots that FillBallsToRotate refills before each turn.
	/// </summary>
	private Ball[] BallsToRotate = new Ball[6];
	/// <summary>
	/// OnSpawned resets it to 5.
	/// </summary>
	public int FirePower = 5;
	public int FirePowerLastRow = -100;

	/// <summary>
	/// Shakes the neighbours outward from this ball in up to three rings. The default call doubles
	/// Forca to 2 for the first ring, and TremeInerciaSeTiver passes 0.5 and then 0.25, which
	/// double to 1 and 0.5.
	/// </summary>
	private void CheckTremeLaterais (float Forca = 1) {
		Forca *= 2;
		if (Row % 2 == 0) {
			TremeInerciaSeTiver (Col, Row - 1, Forca);
			TremeInerciaSeTiver (Col + 1, Row - 1, Forca);
			TremeInerciaSeTiver (Col - 1, Row, Forca);
			TremeInerciaSeTiver (Col + 1, Row, Forca);
			TremeInerciaSeTiver (Col, Row + 1, Forca);
			TremeInerciaSeTiver (Col + 1, Row + 1, Forca);
		} else {
			TremeInerciaSeTiver (Col - 1, Row - 1, Forca);
			TremeInerciaSeTiver (Col, Row - 1, Forca);
			TremeInerciaSeTiver (Col - 1, Row, Forca);
			TremeInerciaSeTiver (Col + 1, Row, Forca);
			TremeInerciaSeTiver (Col - 1, Row + 1, Forca);
			TremeInerciaSeTiver (Col, Row + 1, Forca);
		}
	}

	/// <summary>
	/// Shakes one neighbour and spreads the shake further. Balls already tweening are skipped, so
	/// the ring just shaken is not shaken again by the next ring, and wheels, nuggets and rotating
	/// balls never shake.
	/// </summary>
	private void TremeInerciaSeTiver (int col, int row, float Forca) {
		Ball _Ball = PegaBola (col, row);
		if (_Ball != null) {
			if (!DOTween.IsTweening (_Ball.transform) && _Ball.Tipo != BallType.Nugget && !_Ball.Rodando) {
				if (_Ball.Tipo == BallType.Whell) {
					return;
				}
				if (_Ball.Tipo == BallType.Nugget) {
					return;
				}
				if (_Ball.Tipo == BallType.Nugget_Diamond) {
					return;
				}

				_Ball.TremeInercia (this, Forca);
				// Strength 2 spreads with strength 1 and strength 1 with 0.5; a strength of 0.5
				// does not spread further.
				if (Forca == 2) {
					_Ball.CheckTremeLaterais (0.5f);
				}
				if (Forca == 1) {
					_Ball.CheckTremeLaterais (0.25f);
				}
			}
		}
	}

	/// <summary>
	/// Nudges this ball away from Origem on both axes and back: a 0.1 s yoyo of 7 × Forca units,
	/// delayed by (1 − Forca) × 0.1 s. Example: Forca 0.5 moves 3.5 units after a 0.05 s delay.
	/// </summary>
	public void TremeInercia (Ball Origem, float Forca = 1) {
		float xPush = transform.localPosition.x < Origem.transform.localPosition.x ? -7 : 7;
		float yPush = transform.localPosition.y < Origem.transform.localPosition.y ? -7 : 7;
		transform.DOLocalMove (new Vector3 (xPush * Forca, yPush * Forca), 0.1f).SetLoops (2, LoopType.Yoyo).SetEase (Ease.OutSine).SetRelative ().SetDelay ((1f - Forca) * 0.1f);

		// The cannon's animation counter is raised to cover the delay plus 0.1 s, 0.15 for Forca
		// 0.5, and is never lowered.
		if (Cannon.instance.AnimatingTickCount < (1f - Forca) * 0.1f + 0.1f) {
			Cannon.instance.AnimatingTickCount = (1f - Forca) * 0.1f + 0.1f;
		}
	}

	/// <summary>
	/// Same six-cell scan as the overload below, but around a given cell; ExplodePowerBarrel uses
	/// it to reach the second ring.
	/// </summary>
	public void PegaBolasAoLado (ref List<Ball> ResultBalls, BallType _ballType, int Col, int Row) {
		if (Row % 2 == 0) {
			TemTypeBall (ref ResultBalls, Col, Row - 1, _ballType);
			TemTypeBall (ref ResultBalls, Col + 1, Row - 1, _ballType);
			TemTypeBall (ref ResultBalls, Col - 1, Row, _ballType);
			TemTypeBall (ref ResultBalls, Col + 1, Row, _ballType);
			TemTypeBall (ref ResultBalls, Col, Row + 1, _ballType);
			TemTypeBall (ref ResultBalls, Col + 1, Row + 1, _ballType);
		} else {
			TemTypeBall (ref ResultBalls, Col - 1, Row - 1, _ballType);
			TemTypeBall (ref ResultBalls, Col, Row - 1, _ballType);
			TemTypeBall (ref ResultBalls, Col - 1, Row, _ballType);
			TemTypeBall (ref ResultBalls, Col + 1, Row, _ballType);
			TemTypeBall (ref ResultBalls, Col - 1, Row + 1, _ballType);
			TemTypeBall (ref ResultBalls, Col, Row + 1, _ballType);
		}
	}

	/// <summary>
	/// Collects balls of the given type from the six cells around this ball through TemTypeBall,
	/// appending to ResultBalls.
	/// </summary>
	public void PegaBolasAoLado (ref List<Ball> ResultBalls, BallType _ballType) {
		if (Row % 2 == 0) {
			TemTypeBall (ref ResultBalls, Col, Row - 1, _ballType);
			TemTypeBall (ref ResultBalls, Col + 1, Row - 1, _ballType);
			TemTypeBall (ref ResultBalls, Col - 1, Row, _ballType);
			TemTypeBall (ref ResultBalls, Col + 1, Row, _ballType);
			TemTypeBall (ref ResultBalls, Col, Row + 1, _ballType);
			TemTypeBall (ref ResultBalls, Col + 1, Row + 1, _ballType);
		} else {
			TemTypeBall (ref ResultBalls, Col - 1, Row - 1, _ballType);
			TemTypeBall (ref ResultBalls, Col, Row - 1, _ballType);
			TemTypeBall (ref ResultBalls, Col - 1, Row, _ballType);
			TemTypeBall (ref ResultBalls, Col + 1, Row, _ballType);
			TemTypeBall (ref ResultBalls, Col - 1, Row + 1, _ballType);
			TemTypeBall (ref ResultBalls, Col, Row + 1, _ballType);
		}
	}
}
