/*
 * Fetches a per-language remote configuration of newline-separated key/value lines and caches it
 * in memory by language. TryConnect starts LoadMessage on Interface.instance unless a fetch is
 * running or the current language's entry is under an hour old. A successful, non-empty download
 * is parsed by Process into an OnlineConfig that becomes current, and then onProcessed is invoked.
 * The processing flag blocks overlapping fetches; it is cleared after parsing, or when a download
 * is empty or failed.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;

public static class ServerConfigs
{
    private static Dictionary<int, OnlineConfig> configs;

    public static OnlineConfig current;

    public static bool processing;
    private static int pending;

    public static bool hadConnection = false;
    public static Action onProcessed;

    public static void TryConnect()
    {
        if (configs == null)
            configs = new Dictionary<int, OnlineConfig>();

        if (!processing)
        {
            // For example, a config fetched at 1000s is reused until NowSeconds passes 4600.
            if(!configs.ContainsKey(Options.language.content) || NowSeconds() - configs[Options.language.content].time > 3600)
            {
                Interface.instance.StartCoroutine(LoadMessage());
            }
        }
    }

    private static IEnumerator LoadMessage()
    {
        processing = true;

        int lang = Options.language.content;

        string filePrefix = "c";
        filePrefix += "a";

        // The tick count in the query makes each request address differ, which avoids cached
        // responses.
        WWW www = new WWW("http://fendalor.com/cartesianConfig/" + filePrefix + lang + "?p=" + DateTime.Now.Ticks);

        // The coroutine waits one second, then three more if needed. A download still unfinished
        // after about four seconds is treated as a failure.
        yield return new WaitForSeconds(1);
        if (!www.isDone)
            yield return new WaitForSeconds(3);

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {

            string orig = Encoding.UTF8.GetString(www.bytes);
            if (orig.Length > 0)
            {
                Process(orig, lang);
                if (onProcessed != null)
                    onProcessed();
            }
            else
            {
                processing = false;
            }
        }
        else
        {
            processing = false;
        }
    }


    /// <summary>
    /// Returns the current UTC time as whole seconds since the Unix epoch; cache ages are measured
    /// in it.
    /// </summary>
    public static long NowSeconds()
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        TimeSpan span = (DateTime.Now.ToUniversalTime() - epoch);
        return (long)span.TotalSeconds;
    }

    private static void Process(string _orig, int _language)
    {
        OnlineConfig newConfig = new OnlineConfig();
        newConfig.language = _language;
        newConfig.original = _orig;
        newConfig.time = NowSeconds();

        // Lines alternate key, value. For example, "a\n1\nb\n2" gives a→1 and b→2, and an odd
        // trailing line is ignored because the loop stops before Length - 1.
        string[] values = _orig.Split(new char[] { '\n' });

        newConfig.values = new Dictionary<string, string>();
        for (int i = 0; i < values.Length - 1; i += 2)
        {
            // Keys lose trailing whitespace, while values also lose every space. Dictionary.Add
            // throws on a repeated key.
            newConfig.values.Add(values[i].TrimEnd(), values[i + 1].TrimEnd().Replace(" ", "").Replace("\n", ""));
        }

        // Replacing the entry also resets this language's one-hour age.
        if (configs.ContainsKey(_language)) configs[_language] = newConfig;
        else configs.Add(_language, newConfig);

        current = newConfig;
        hadConnection = true;
        processing = false;
    }
}

public class OnlineConfig
{
    public int language;
    public string original;
    public Dictionary<string, string> values;
    public long time;

    public OnlineConfig()
    {

    }

    public string GetString(string _id, string _default)
    {
        // A missing key returns the caller's default.
        if (!values.ContainsKey(_id)) return _default;
        return values[_id];
    }

    public int GetInt(string _id, int _default)
    {
        if (!values.ContainsKey(_id)) return _default;
        try
        {
            return Int32.Parse(values[_id]);
        }
        catch
        {
            // A value that does not parse as an integer also falls back to the default.
            return _default;
        }
    }

    public bool GetBool(string _id, bool _default)
    {
        if (!values.ContainsKey(_id)) return _default;
        // Only the exact string "0" reads as false; any other value, including an empty one, is
        // true.
        return (values[_id] == "0") ? false : true;
    }

}
