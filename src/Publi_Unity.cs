/*
 * Ad provider with no rewarded video: ready is always false and showing does nothing.
 */
using UnityEngine;
using SupersonicJSON;

public class Publi_Unity : MonoBehaviour {

	public static Publi_Unity instance;

    public bool ready
    {
        get
        {
            return false;
        }
    }

    public void Awake()
    {
        instance = this;
    }

    public void ShowRewardedAd()
    {
    }
}
