/*
 * Shows the multiplayer score result and keeps a row of star objects for each player to tally won
 * rounds. Stars are pooled: AddStar reactivates hidden ones before cloning a stub, and Reset only
 * hides them. Back and Retry both do their work inside an Interface veil fade, so the popup is
 * hidden and the game cleaned only once the screen is covered.
 */
#define SIGN

using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupBattleResult : PopUp
{
    public Text p1_label1, p1_label2, p2_label1, p2_label2;

    public Transform nova;

    public static bool onBattle = false;
	
	public GameObject starStub1, starStub2;
	
	public List<GameObject> stars1, stars2;
	
	public void AddStar(bool _p2)
	{
        if (stars1 == null)
        {
            stars1 = new List<GameObject>(30);
            stars2 = new List<GameObject>(30);
        }

        // Scans for the first inactive star and reactivates it, and clones the stub only if there
        // is none. For example, with 3 active and 1 inactive, index 3 is reused. With 30 active,
        // nothing is added, which caps each row at 30.
        bool reused = false;
		int lit = 0;
		List<GameObject> list = (_p2 ? stars2 : stars1);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].activeSelf)
			{
				lit++;
			}
			else
			{
				reused = true;
				list[i].SetActive(true);
				break;
			}
		}
		if (!reused && lit < 30)
		{
			GameObject star = Instantiate((!_p2) ? starStub1 : starStub2);
			list.Add(star);
			// The clone goes under its stub's parent with the stub's local scale, so it joins the
			// same layout.
			star.transform.parent = ((!_p2) ? starStub1 : starStub2).transform.parent;
			star.transform.localScale = ((!_p2) ? starStub1 : starStub2).transform.localScale;
			star.SetActive(true);
		}
	}
	
	public void Reset()
	{
		for (int i = 0; i < stars1.Count; i++)
		{
			stars1[i].SetActive(false);
		}
		for (int j = 0; j < stars2.Count; j++)
		{
			stars2[j].SetActive(false);
		}
	}

    public override void Show()
    {
        if (stars1 == null)
        {
            stars1 = new List<GameObject>(30);
            stars2 = new List<GameObject>(30);
        }

        base.Show();

        var p1w = Localization.GetText("interface", 31);
        var p2w = Localization.GetText("interface", 32);

        // On a tie p1 is not ahead, so the labels swap and nova turns 180 degrees, just as when p2
        // leads.
        p1_label1.text = Game2.instance.p1_points > Game2.instance.p2_points ? p1w : p2w;
        p2_label1.text = Game2.instance.p1_points > Game2.instance.p2_points ? p2w : p1w;
        p1_label2.text = Game2.instance.p1_points.ToString();
        p2_label2.text = Game2.instance.p2_points.ToString();

        nova.localRotation = Quaternion.Euler(0, 0, Game2.instance.p1_points > Game2.instance.p2_points ? 0f : 180f);
    }

    public override void ClickedVeil()
    {
    }

    public void Back()
    {
        MelvovexAudio.WEvent("click_negative", 0f, 1f, 1f);

        // Cleared before the fade so that UpdateVisible, which runs at the end of the fade, can
        // reactivate the zones.
        onBattle = false;

        Interface.instance.StartUberveil(0.5f, 0.5f, ifcIngame.instance.pallete1[0], () => {
            Hide(true);
            Game2.instance.Clean();
            Interface.instance.UpdateVisible();
            Reset();
        });
    }

    public void Retry()
    {
        MelvovexAudio.WEvent("click_positive", 0f, 1f, 1f);

        // Unlike Back, this keeps onBattle and the stars, so the tallies carry into the rematch.
        Interface.instance.StartUberveil(0.5f, 0.5f, ifcIngame.instance.pallete1[0], () => {
            Hide(true);
            Game2.instance.Clean();
            MelvovexAudio.WEvent("enter_game", 0f, 1f, 1f);
            Game2.instance.SetupMultiplayerTutorial();
            Interface.instance.UpdateVisible();
        });
    }
}
