/*
 * Drives play in the main scene. Awake and Start bring up the shared systems, and SetupLevel
 * resets the counters and calls SetupRound, which picks or builds a Round, makes a seeded Drawing
 * and shows it on the grids. DrawingInstance passes taps to Tap, and a solved grid leads to
 * RoundDone, which sets up the next round, ends through End, or, in a battle, scores a point and
 * starts the area animation. Update counts that animation down and then calls SetupRound or
 * EndBattle. Update also runs the clock and the bomb, laser, quake and hint hazards, but only
 * while inGame and timerunning are set and pause is clear.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The main scene's game controller: starts the game, then plays levels round by round with their
/// clock, hazards and end.
/// </summary>
public class Game2 : MonoBehaviour {
	public enum EndReason {None, Won, Time, Skull, Bomb}

	public static Game2 instance;
	public static event System.Action<Round> onSetupRound;
	/// <summary>
	/// Shared with DrawingInstance, which ignores taps while this is false. Pause, End, EndBattle,
	/// Clean and a battle's RoundDone clear it.
	/// </summary>
	public static bool timerunning;
	public static bool blockInteractionForce;

	public DrawingInstance model_quad;
	public DrawingInstance[] reflex_quad;
	public GameObject tipPrefab;
	public GameObject bombPrefab;
	/// <summary>
	/// A battle ends once either player's points reach this; with 3, a 3-1 battle ends after its
	/// fourth solved round.
	/// </summary>
	public int battlePoints = 3;
	public float tipDelay = 5f;
	public float laserTime = 3f;
	public float quakeEvery = 4f;

	public Level currentLevel;
	public Round currentRound;
	public Drawing currentDrawing;
	public int roundsDone, errors, p1_points, p2_points;
	public float time, exitTime;
	public bool inGame, aborted, pause;
	public EndReason endReason;

	List<GameObject> bombs = new List<GameObject>();
	/// <summary>
	/// areaTime counts one second down after a battle round; areaP1 records whether player 1 won
	/// that round.
	/// </summary>
	float tipWait, areaTime;
	bool areaP1;

	/// <summary>
	/// Game2 is the scene's first object, so this runs before the other Awakes.
	/// </summary>
	void Awake() {
		instance = this;
		Level.Load();
		SaveCentral.Initialize();
		// Options comes before Localization, whose Initialize reads Options.language to choose its
		// file.
		Options.Initialize();
		Purchases.Initialize();
		Localization.Initialize();
	}

	void Start() {
		Profile.Initialize();
		AverageSystem.Initialize();
		Publi_IronSource.instance.Initialize();
		Ranking.Authenticate();
	}

	public void SetupLevel(Level _level) {
		currentLevel = _level;
		roundsDone = errors = p1_points = p2_points = 0;
		time = 0f;
		inGame = true;
		aborted = pause = false;
		endReason = EndReason.None;
		SetupRound();
		// The clock starts stopped whenever FilterStartGame returns true.
		timerunning = !Interface.instance.FilterStartGame();
	}

	public void SetupMultiplayerTutorial() {
		SetupLevel(Level.battle);
	}

	/// <summary>
	/// Time-attack levels cycle their rounds, the battle all but its first; survival grows.
	/// </summary>
	void SetupRound() {
		ClearBombs();
		DrawingInstance.shakeOffset = Vector3.zero;
		List<Round> rs = currentLevel.rounds;
		// first makes a battle's cycle skip its round 0: with 4 rounds, n 4 gives rs[1] and n 5
		// gives rs[2].
		int n = roundsDone, first = currentLevel == Level.battle ? 1 : 0;
		// Survival grows from rs[0]: n 1 adds a column and mirrors horizontally, n 2 adds a row, n
		// 3 adds a colour, and n 4 adds a skull, capped at 6 by 6 cells and 4 colours.
		if(currentLevel.sequencer == Level.Sequencer.SurvivalMode) {
			Round b = rs[0];
			currentRound = new Round {
				tWidth = Mathf.Min(b.tWidth + (n + 1) / 2, 6),
				tHeight = Mathf.Min(b.tHeight + n / 2, 6),
				colors = Mathf.Min(b.colors + n / 3, 4),
				pattern = new Round.Pattern {horizontal = n % 2 == 1},
				skulls = b.skulls + n / 4
			};
		} else currentRound = n < rs.Count ? rs[n] : rs[first + (n - first) % (rs.Count - first)];
		bool battle = currentRound.gameplay != Drawing.GamePlay.Normal;
		// The seed depends only on level index and round number, so a replay gives the same
		// drawings. Level 0, round 2 seeds 3*7919+2*131 = 24019, and the +3 keeps survival (-1)
		// and battle (-2) positive.
		currentDrawing = new Drawing(currentRound, (currentLevel.index + 3) * 7919 + n * 131, battle ? 2 : 1);
		model_quad.Show(currentDrawing.original, battle ? Vector3.zero : new Vector3(0f, 7f, 0f));
		reflex_quad[0].Show(currentDrawing.input[0], battle ? new Vector3(0f, 5f, 0f) : Vector3.zero);
		if(battle) reflex_quad[1].Show(currentDrawing.input[1], new Vector3(0f, -5f, 0f));
		else reflex_quad[1].Clear();
		// Bombs sit over player 1's grid only. Its instances were just rebuilt by Show, so index i
		// matches, and c.number links each Bomb to its bombTime slot.
		for (int i = 0; i < currentDrawing.input[0].Count; i++) {
			Cubi c = currentDrawing.input[0][i];
			if(!c.bomb) continue;
			GameObject go = Instantiate(bombPrefab);
			go.transform.position = reflex_quad[0].instances[i].Position().pos + Vector3.back;
			go.GetComponent<Bomb>().index = c.number;
			go.SetActive(true);
			bombs.Add(go);
		}
		tipWait = tipDelay;
		if(onSetupRound != null) onSetupRound(currentRound);
	}

	void ClearBombs() {
		foreach (GameObject b in bombs) {
			b.SetActive(false);
			Destroy(b);
		}
		bombs.Clear();
	}

	/// <summary>
	/// A tap moves the cell to the next colour; a skull ends the game. Taking a cell off its target colour is an error.
	/// </summary>
	public void Tap(DrawingInstance _grid, CubiInstance _cell) {
		Cubi c = _cell.original;
		if(c.skull) {
			endReason = EndReason.Skull;
			End(false);
			return;
		}
		// With 2 colours the states cycle 0, 1, 2, 0. If the target is 1, tapping 1 to 2 counts
		// one error, 2 to 0 counts none, and 0 to 1 resets the hint wait.
		bool wasRight = c.rstate == c.baseColor;
		c.rstate = (c.rstate + 1) % (currentRound.colors + 1);
		WoloAudio.WEvent("click_alternate");
		if(c.rstate > 0) _cell.DoWave();
		if(c.rstate == c.baseColor) tipWait = tipDelay;
		else if(wasRight) errors++;
		int p = System.Array.IndexOf(reflex_quad, _grid);
		if(currentDrawing.Solved(p)) RoundDone(p);
	}

	void RoundDone(int _player) {
		roundsDone++;
		WoloAudio.WEvent("click_positive");
		ExitWinAnim.AllWave();
		if(currentRound.gameplay != Drawing.GamePlay.Normal) {
			if(_player == 0) p1_points++;
			else p2_points++;
			areaP1 = _player == 0;
			areaTime = 1f;
			timerunning = false;
		} else if(currentLevel.sequencer == Level.Sequencer.Normal && roundsDone >= currentLevel.rounds.Count) {
			endReason = EndReason.Won;
			End(true);
		} else SetupRound();
	}

	void End(bool _won) {
		timerunning = false;
		if(currentLevel.index == -1) {
			// Read before ProcessSurvival, so the run is compared with the best held beforehand.
			bool record = roundsDone > Profile.currentProfile.endless.rounds;
			Profile.currentProfile.ProcessSurvival(roundsDone, time, errors);
			// Reported once it beats the score already submitted.
			if(roundsDone > SaveCentral.GetInt("sub_survival")) Ranking.ReportScore(roundsDone);
			if(record) ExitWinAnim.Show(true);
			else ExitLoseAnim.Show();
			return;
		}
		// A lost game keeps no time, as Level.Stars expects.
		_won = _won && CalcPoints() > 0;
		// A lost Normal level passes float.MaxValue as its time; a TimeAttack level passes its
		// clock even when lost.
		Record.RecordSyncResult r = Profile.currentProfile.RefreshRecord(currentLevel.index, _won, roundsDone,
			_won || currentLevel.sequencer == Level.Sequencer.TimeAttack ? time : float.MaxValue, errors);
		if(_won) ExitWinAnim.Show(r == Record.RecordSyncResult.BestNew);
		else ExitLoseAnim.Show();
	}

	/// <summary>
	/// No exit animation is shown here; the method only records the battle and clears the play
	/// flags.
	/// </summary>
	void EndBattle() {
		Profile.currentProfile.ProcessBattle();
		SaveCentral.SetInt("battlesPlayed", SaveCentral.GetInt("battlesPlayed") + 1);
		timerunning = false;
		aborted = false;
		inGame = false;
	}

	public int CalcPoints() {
		return currentLevel.Stars(time, roundsDone);
	}

	/// <summary>
	/// Pause stops only the clock and leaves pause as it is; Resume clears pause and restarts the
	/// clock.
	/// </summary>
	public void Pause() {
		timerunning = false;
	}

	public void Resume() {
		pause = false;
		timerunning = true;
	}

	public void Clean() {
		inGame = timerunning = pause = false;
		areaTime = 0f;
		DrawingInstance.shakeOffset = Vector3.zero;
		ClearBombs();
		model_quad.Clear();
		foreach (DrawingInstance d in reflex_quad) d.Clear();
	}

	void Update() {
		float dt = Time.deltaTime;
		// The exit animations step even after inGame is cleared.
		if(ExitWinAnim.running) ExitWinAnim.DoStep(dt);
		if(ExitLoseAnim.running) ExitLoseAnim.DoStep(dt);
		if(exitTime > 0f) exitTime -= dt;
		if(areaTime > 0f) {
			areaTime -= dt;
			// SetArea gets progress from 0 to 1 over the second; with 0.25 s left it gets 0.75.
			Interface.instance.SetArea(1f - Mathf.Max(areaTime, 0f), areaP1, false);
			if(areaTime <= 0f) {
				Interface.instance.SetArea(0f, areaP1, true);
				if(Mathf.Max(p1_points, p2_points) >= battlePoints) EndBattle();
				else {
					SetupRound();
					timerunning = true;
				}
			}
		}
		if(!inGame || !timerunning || pause) return;
		Drawing d = currentDrawing;
		time += dt;
		// Cells appear at 20 a second, so a 5 by 4 model is fully shown after one second of
		// running clock.
		d.revealed = Mathf.Min(d.revealed + dt * 20f, d.width * d.height);
		// Normal levels have no limit. Other levels stop at currentLevel.time through End(true),
		// where CalcPoints still decides the win.
		if(currentLevel.sequencer != Level.Sequencer.Normal && time >= currentLevel.time) {
			time = currentLevel.time;
			endReason = EndReason.Time;
			End(true);
			return;
		}
		// Each round's new Drawing brings fresh bomb timers; any bomb reaching zero loses the
		// game.
		for (int i = 0; i < d.bombTime.Length; i++) {
			d.bombTime[i] -= dt;
			if(d.bombTime[i] <= 0f) {
				d.bombTime[i] = 0f;
				endReason = EndReason.Bomb;
				End(false);
				return;
			}
		}
		if(currentRound.laser != Drawing.LaserType.None) {
			d.laserTime += dt;
			// With laserTime 3, the beam goes across in 3 s and back in the next 3.
			d.laserProg = Mathf.PingPong(d.laserTime / laserTime, 1f);
			Beam(d.laserProg);
			if(currentRound.laser == Drawing.LaserType.Double) Beam(1f - d.laserProg);
		}
		if(currentRound.quake) {
			// The first quake comes after Drawing's 3 s wait. Each shake lasts onInterQuakeMax
			// (1.5 s) and shrinks from 0.15 to 0, and the next waits quakeEvery after it ends.
			if(d.onInterQuake > 0f) {
				d.onInterQuake -= dt;
				DrawingInstance.shakeOffset = d.onInterQuake > 0f ? (Vector3)(Random.insideUnitCircle * 0.15f * d.onInterQuake / d.onInterQuakeMax) : Vector3.zero;
			} else if((d.quakeWait -= dt) <= 0f) {
				d.onInterQuake = d.onInterQuakeMax;
				d.quakeWait = quakeEvery;
			}
		}
		// Every tipDelay seconds without a correct tap, a tip marks the first wrong cell of player
		// 1's grid in row order.
		if(Options.hints.content && currentRound.gameplay == Drawing.GamePlay.Normal && (tipWait -= dt) <= 0f) {
			tipWait = tipDelay;
			foreach (CubiInstance c in reflex_quad[0].instances) {
				if(c.original.rstate != c.original.baseColor) {
					GameObject tip = Instantiate(tipPrefab);
					tip.transform.position = c.Position().pos + Vector3.back;
					tip.SetActive(true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clears the player's row (horizontal axis) or column under a beam, in cells from the emitters'
	/// start 0.6 of a cell before the grid to their end 0.6 after it, as LaserFX draws them.
	/// </summary>
	void Beam(float _prog) {
		bool h = currentRound.pattern.horizontal;
		int n = h ? currentDrawing.height : currentDrawing.width;
		float p = Mathf.Lerp(-0.6f, n - 0.4f, _prog);
		int line = Mathf.RoundToInt(p);
		if(Mathf.Abs(p - line) > 0.3f) return;
		foreach (Cubi c in currentDrawing.input[0]) {
			// This repeats each frame while the beam stays on the line, and no error is counted.
			if((h ? c.y : c.x) == line) c.rstate = 0;
		}
	}
}
