/*
 * Runs the credits screen, whose public methods are button handlers. Show and Back swap visibility
 * between this object and the parent of Interface.instance.zonesT, and Show also fully hides the
 * options panel. Each link handler plays a click sound and then opens an address. The social links
 * run a coroutine that first tries an app URL scheme and falls back to a web page, using the
 * leftApp flag that OnApplicationFocus sets.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour
{
    public void Show()
    {
        // Back re-enables this same zones parent, so the two methods must stay paired.
        Interface.instance.zonesT.parent.gameObject.SetActive(false);
        Interface.instance.options.FullHide();
        gameObject.SetActive(true);
    }

    public void Back()
    {
        gameObject.SetActive(false);
        Interface.instance.zonesT.parent.gameObject.SetActive(true);

        WoloAudio.WEvent("click_negative");
    }

    public void Web()
    {
        WoloAudio.WEvent("click_positive");
        Application.OpenURL("http://www.fendalor.com");
    }

    public void WebGarrovex()
    {
        WoloAudio.WEvent("click_positive");
        Application.OpenURL("http://www.elretro.com");
    }

    public void NormalTwitter()
    {
        WoloAudio.WEvent("click_positive");
        StartCoroutine(OpenTwitterPage());
    }

    public void NormalFacebook()
    {
        WoloAudio.WEvent("click_positive");
        StartCoroutine(OpenFacebookPage());
    }

    public void NovaTwitter()
    {
        WoloAudio.WEvent("click_positive");
        StartCoroutine(OpenTwitterPageNova());
    }

    public void VallezoTwitter()
    {
        WoloAudio.WEvent("click_positive");
        StartCoroutine(OpenTwitterPageVallezo());
    }

    /// <summary>
    /// All four link coroutines share this flag. True means the application regained focus since
    /// the coroutine cleared it, which is taken to mean the app link opened.
    /// </summary>
    private bool leftApp;
    System.Collections.IEnumerator OpenFacebookPage()
    {
        leftApp = false;
        Application.OpenURL("fb://page/100000000000001");
        // The two-second wait gives the app scheme time to take focus away. If focus returns
        // during this wait, leftApp is set and the web fallback is skipped.
        yield return new WaitForSeconds(2f);
        if (!leftApp)
        {
            Application.OpenURL("https://www.facebook.com/100000000000001/");
        }

        // The flag is cleared again so that a later focus gain cannot suppress the fallback of the
        // next link attempt.
        leftApp = false;
    }

    System.Collections.IEnumerator OpenTwitterPage()
    {
        leftApp = false;
        Application.OpenURL("twitter:///user?screen_name=FendaLor");
        yield return new WaitForSeconds(2f);
        if (!leftApp)
        {
            Application.OpenURL("https://www.twitter.com/FendaLor/");
        }

        leftApp = false;
    }

    System.Collections.IEnumerator OpenTwitterPageNova()
    {
        leftApp = false;
        Application.OpenURL("twitter:///user?screen_name=Fenvifen");
        yield return new WaitForSeconds(2f);
        if (!leftApp)
        {
            Application.OpenURL("https://www.twitter.com/Fenvifen/");
        }

        leftApp = false;
    }

    System.Collections.IEnumerator OpenTwitterPageVallezo()
    {
        leftApp = false;
        Application.OpenURL("twitter:///user?screen_name=Vallezo");
        yield return new WaitForSeconds(2f);
        if (!leftApp)
        {
            Application.OpenURL("https://www.twitter.com/Vallezo/");
        }

        leftApp = false;
    }

    /// <summary>
    /// Only a gain of focus (status true) sets the flag; losing focus leaves it unchanged.
    /// </summary>
    void OnApplicationFocus(bool status)
    {
        if (status)
        {
            leftApp = true;
        }
    }
}
