// Stand-in for the promo-code redemption service (PromoCodeServer).
// Every code is refused unless a test registered it with RegisterCodeForTest (an unknown code is not valid, a withdrawn
// one no longer available); a code redeems once per device
// (remembered in PlayerPrefs). Answers synchronously through the events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PromoCodeServer
{
    static PromoCodeServer created;
    static Dictionary<string, string> codes = new Dictionary<string, string>();
    static HashSet<string> withdrawn = new HashSet<string>();

    public static PromoCodeServer instance
    {
        get { return created ?? (created = new PromoCodeServer()); }
    }

    public event Action<string> OnCodeRedeemSuccess;
    public event Action<string> OnCodeRedeemFailure;

    // TEST-ONLY hook: makes `code` redeemable, granting `payload` (e.g. "iap_symmetria.spremium", "pref_music|0");
    // a null payload withdraws it. Nothing else registers codes.
    public static void RegisterCodeForTest(string code, string payload)
    {
        code = Normalize(code);
        if (payload != null)
            codes[code] = payload;
        else if (codes.Remove(code))
            withdrawn.Add(code);
    }

    public void RedeemPromoCode(string code)
    {
        code = Normalize(code);
        string payload;
        string usedKey = "promocode_used_" + code;
        if (!codes.TryGetValue(code, out payload))
        {
            Fail(withdrawn.Contains(code) ? "This code is no longer available" : "This code is not valid");
        }
        else if (PlayerPrefs.GetInt(usedKey, 0) == 1)
        {
            Fail("This code was already used on this device");
        }
        else
        {
            PlayerPrefs.SetInt(usedKey, 1);
            PlayerPrefs.Save();
            OnCodeRedeemSuccess?.Invoke(payload);
        }
    }

    void Fail(string message)
    {
        OnCodeRedeemFailure?.Invoke(message);
    }

    static string Normalize(string code)
    {
        return (code ?? string.Empty).Trim().ToUpperInvariant();
    }
}
