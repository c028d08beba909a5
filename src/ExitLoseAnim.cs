/*
 * Plays the losing end-of-round sequence as a chain of timed steps. Show resets the state and
 * blocks game input. DoStep is then called with each frame's delta: it counts down the current
 * step, animates it, and runs a one-off action when a step ends. The last step's action clears the
 * round, shows the result or survival screen, and frees input.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExitLoseAnim {

	const float labelHidden = 420f;

	static float[] times;
	public static bool running = false;
	public static int step = -1;

	public static bool lockUpBar => running && step < 4;
	public static bool lockCross => running && step < 5;

	public static void Show () {
		running = true;
		step = -1;
		Game2.blockInteractionForce = true;
		times = InitialTimes();
		ResetStuff();
		DrawingInstance.shakeOffset = Vector3.zero;
	}

	static void ResetStuff () {
		ifcIngame.instance.cartela.GetComponent<Image>().color = Game2.instance.currentLevel.sequencer == Level.Sequencer.SurvivalMode ? 
			new Color (149f/255f, 165f/255f, 166f/255f) : new Color (217f/255f, 84f/255f, 89f/255f);
		ifcIngame.instance.cartelaText.color = Color.white;
		int msg = 16;
		if (Game2.instance.endReason == Game2.EndReason.Skull) {
			msg = 17;
		}
		ifcIngame.instance.cartelaText.text = Localization.GetText(msg);
	}

	/// <summary>
	/// These are step durations in seconds. The array is rebuilt on each call because DoStep uses
	/// up its working copy but still needs the original lengths to compute progress.
	/// </summary>
	static float[] InitialTimes () {
		return new float[]{
			0.5f,//SHAKE
			1f,//APPEAR CARTELA
			0.01f,
			1f,//CLOUDS
			1f,//REVEALS
			0.35f,//EXITTIME HALF
			0.65f//LAST (remainder)
		};
	}

	public static void DoStep (float _delta) {
		if (step >= times.Length) {
			return;
		}
		int oldStep = step;
		if (step < 0) {
			step = 0;
		}
		float tOld = times[step];
		if (times[step] > 0f) {
			times[step] -= _delta;
		}
		// t is the fraction of the step already done: in step 1 with 0.25 s left of 1 s, t is
		// 0.75. Delta that runs past zero is not carried into the next step.
		var t = 1f - Mathf.Clamp01(times[step] / InitialTimes()[step]);
		float fac = 0f;
		float y = 0f;
		switch (step) {
			case 0:
				DrawingInstance.shakeOffset = 
					UnityEngine.Random.insideUnitCircle * 0.4f * (1f - t);
				break;
			case 1:
				fac = Easing.Elastic4.Out (t);
				y = (1f - fac) * labelHidden + fac * 0f;
				ifcIngame.instance.cartela.localPosition = new Vector3 (ifcIngame.instance.cartela.localPosition.x, 
					y, ifcIngame.instance.cartela.localPosition.z);
				break;
			case 2:
				break;
			case 3:
				fac = Easing.Elastic4.In (t);
				y = (1f - fac) * 0f + fac * -1f * labelHidden;
				ifcIngame.instance.cartela.localPosition = new Vector3 (ifcIngame.instance.cartela.localPosition.x, 
					y, ifcIngame.instance.cartela.localPosition.z);
				break;
			case 4:
				break;
			case 5:
				break;
			case 6:
				break;
		}
		//LEVEL UP
		if (tOld > 0f && times[step] <= 0f) {
			step++;
		}
		if (oldStep != step) {
			switch (oldStep) {
				case -1:
					ifcIngame.instance.FullWave (Color.red, 0f);
					ifcIngame.instance.FullWave (Color.red, 0.15f);
					ifcIngame.instance.FullWave (Color.red, 0.3f);
				break;
				case 0:
					DrawingInstance.shakeOffset = Vector3.zero;
					break;
				case 3:
					//FILL EVERYTHING
					Game2.instance.currentDrawing.revealed = Game2.instance.currentDrawing.width * Game2.instance.currentDrawing.height;
					break;
				case 5:
					Game2.instance.exitTime = 0.65f;
					break;
				case 6:
					Interface.instance.UberVeilFade ();
					Game2.instance.Clean ();
					if (Game2.instance.currentLevel.index >= 0) {
						Interface.instance.popupResult.Show (false);
					} else if (Game2.instance.currentLevel.index == -1) {
						Interface.instance.survival1.SetScore (Game2.instance.roundsDone, false);
						Interface.instance.survival1.gameObject.SetActive (true);
						WoloAudio.WEvent ("return_to_menu");
					}
					Interface.instance.UpdateVisible ();
					running = false;
					Game2.blockInteractionForce = false;
					break;
			}
		}
	}
}
