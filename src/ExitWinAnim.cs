/*
 * Plays the winning end-of-round sequence in the same way. Show places the label off-screen above,
 * sets its text from the points earned and blocks input. DoStep then counts down six timed steps
 * frame by frame: the label drops in, a short pause, the label drops out, a delay, and two exit
 * phases. Ending step 2 reveals the whole drawing, ending step 4 sets the exit time, and ending
 * step 5 shows the result or survival screen with the record flag and frees input.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExitWinAnim {

	const float labelHidden = 420f;

	static float[] times;
	public static bool running = false;
	public static int step = -1;

	static bool lastRecord;

	public static bool lockUpBar => running && step < 3;
	public static bool lockCross => running && step < 4;

	public static void Show(bool _lastRecord) {
		running = true;
		step = -1;
		Game2.blockInteractionForce = true;
		times = InitialTimes();
		ResetStuff();
		lastRecord = _lastRecord;
		DrawingInstance.shakeOffset = Vector3.zero;
	}

	static void ResetStuff() {
		ifcIngame.instance.cartela.localPosition = new Vector3(ifcIngame.instance.cartela.localPosition.x, labelHidden, ifcIngame.instance.cartela.localPosition.z);
		ifcIngame.instance.cartela.GetComponent<Image>().color = new Color(149f / 255f, 165f / 255f, 166f / 255f);
		ifcIngame.instance.cartelaText.color = Color.white;
		int cp = Game2.instance.CalcPoints();
		// Text 13 is the default, 14 is for two points and 15 for three. A level index of -1
		// overrides all of these with 16, so three points in survival still shows 16.
		int t = 13;
		switch (cp) {
			case 2:
				t = 14;
				break;
			case 3:
				t = 15;
				break;
		}
		if (Game2.instance.currentLevel.index == -1) {
			t = 16;
		}
		var txt = Localization.GetText(t);
		ifcIngame.instance.cartelaText.text = txt;
	}

	/// <summary>
	/// Starts a wave on every model instance and every reflected instance whose source cell has a
	/// positive rstate. reflex_quad needs one entry for each drawing input.
	/// </summary>
	public static void AllWave () {
		if (Game2.instance.model_quad.instances != null) {
			for (int i = 0; i < Game2.instance.model_quad.instances.Count; i++) {
				if (Game2.instance.model_quad.instances [i].original.rstate > 0) {
					Game2.instance.model_quad.instances [i].DoWave ();
				}
			}
		}
		for (int i = 0; i < Game2.instance.currentDrawing.input.Count; i++) {
			for (int j = 0; j < Game2.instance.reflex_quad[i].instances.Count; j++) {
				if (Game2.instance.reflex_quad[i].instances[j].original.rstate > 0) {
					Game2.instance.reflex_quad[i].instances[j].DoWave ();
				}
			}
		}
	}

	static float[] InitialTimes () {
		return new float[]{
			1f,//APPEAR CARTELA
			0.01f,//CLOUDS
			1f,//REVEALS
			1f,//DELAY
			0.35f,//EXITTIME HALF
			0.65f//LAST (remainder)
		};
	}

	public static void DoStep (float _delta) {
		// After the last step, each call only clears running.
		if (step >= times.Length) {
			running = false;
			return;
		}
		int oldStep = step;
		if (step < 0) {
			step = 0;
		}
		var tOld = times[step];
		if (times[step] > 0f) {
			times[step] -= _delta;
		}
		// As in the losing sequence, t is the fraction of the step's original length already done:
		// with 0.4 s left of step 2's 1 s, t is 0.6 and the label eases from 0 toward -420.
		var t = 1f - Mathf.Clamp01(times[step] / InitialTimes()[step]);
		float fac = 0f;
		float y = 0f;
		switch (step) {
			case 0:
				fac = Easing.Elastic4.Out (t);
				y = (1f - fac) * labelHidden + fac * 0f;
				ifcIngame.instance.cartela.localPosition = new Vector3 (ifcIngame.instance.cartela.localPosition.x, 
					y, ifcIngame.instance.cartela.localPosition.z);
				break;
			case 1:
                break;
            case 2:
				fac = Easing.Elastic4.In (t);
				y = (1f - fac) * 0f + fac * -1f * labelHidden;
				ifcIngame.instance.cartela.localPosition = new Vector3 (ifcIngame.instance.cartela.localPosition.x, 
					y, ifcIngame.instance.cartela.localPosition.z);
				break;
			case 3:
				break;
			case 4:
				break;
			case 5:
				break;
		}
		//LEVEL UP
		if (tOld > 0f && times[step] <= 0f) {
            step++;
		}
		if (oldStep != step) {
			switch (oldStep) {
				case 2:
					//FILL EVERYTHING
					Game2.instance.currentDrawing.revealed = Game2.instance.currentDrawing.width * Game2.instance.currentDrawing.height;
					break;
				case 4:
					Game2.instance.exitTime = 0.65f;
					break;
				case 5:
					Interface.instance.UberVeilFade ();
					if (Game2.instance.currentLevel.index >= 0) {
						Interface.instance.popupResult.Show (true);
					} else if (Game2.instance.currentLevel.index == -1) {
						Interface.instance.survival1.SetScore (Game2.instance.roundsDone, lastRecord);
						Interface.instance.survival1.gameObject.SetActive (true);
						WoloAudio.WEvent ("return_to_menu");
					}
					Game2.instance.Clean ();
					Interface.instance.UpdateVisible ();
					running = false;
					Game2.blockInteractionForce = false;
					break;
			}
		}
	}
}
