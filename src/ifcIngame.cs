using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game interface: clock and rounds, the pause panel, the end label (cartela) and the
/// palettes the cells are drawn with.
/// </summary>
public class ifcIngame : MonoBehaviour {
	public static ifcIngame instance;

	/// <summary>
	/// Index 0 is an empty cell, then one colour each. palleteMP: 1 to 5 the model's and player 1's
	/// colours, 6 to 10 player 2's, 11 and 12 the battle areas.
	/// </summary>
	public Color[] pallete1;
	public Color[] palleteMP;
	public Transform cartela;
	public Text cartelaText;
	public Text timeText;
	public Text roundsText;
	public ifcPause pausePanel;
	public GameObject fullWave;
	public bool lastIngame;

	void Awake() {
		instance = this;
	}

	public void Setup() {
		if(!lastIngame) {
			lastIngame = true;
			cartela.localPosition = new Vector3(cartela.localPosition.x, 420f, cartela.localPosition.z);
			pausePanel.HideInstant();
		}
		Update();
	}

	void Update() {
		Game2 g = Game2.instance;
		Level l = g.currentLevel;
		if(l == null) return;
		float t = l.sequencer == Level.Sequencer.Normal ? g.time : Mathf.Ceil(Mathf.Max(0f, l.time - g.time));
		timeText.text = ((int)t / 60).ToString("00") + ":" + ((int)t % 60).ToString("00");
		roundsText.text = g.currentRound.gameplay != Drawing.GamePlay.Normal ? g.p1_points + " - " + g.p2_points
			: l.sequencer == Level.Sequencer.Normal ? Mathf.Min(g.roundsDone + 1, l.rounds.Count) + "/" + l.rounds.Count : g.roundsDone.ToString();
	}

	public void Pause() {
		if(!Game2.timerunning || Game2.instance.pause || Game2.blockInteractionForce) return;
		WoloAudio.WEvent("click_alternate");
		Game2.instance.pause = true;
		Game2.instance.Pause();
		pausePanel.Show();
	}

	public void UnPause() {
		if(!Game2.instance.pause) return;
		WoloAudio.WEvent("click_alternate");
		pausePanel.Hide();
		Game2.instance.Resume();
	}

	/// <summary>
	/// Leaves the game to the screen it came from, without a result.
	/// </summary>
	public void Fermer() {
		WoloAudio.WEvent("click_negative");
		Game2.instance.aborted = true;
		Game2.instance.Clean();
		pausePanel.HideInstant();
		if(PopupBattleResult.onBattle && Interface.instance.popupBattleResult.stars1 != null) Interface.instance.popupBattleResult.Reset();
		PopupBattleResult.onBattle = false;
		Interface.instance.StartUberveil(0f, 0.5f, pallete1[0]);
		Interface.instance.UpdateVisible();
	}

	public void FullWave(Color _color, float _delay) {
		GameObject go = Instantiate(fullWave);
		go.transform.position = DrawingInstance.GetPlayfield().center;
		go.SetActive(true);
		go.GetComponent<fxFullWave>().Setup(_color, _delay);
	}
}
