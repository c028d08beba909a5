/*
 * Keeps every game setting and progress value as a typed Pref object, registered by key in one
 * static table. Each value is backed by SecurePlayerPrefs storage and is read from storage the
 * first time it is used. A write either goes to storage at once, or is deferred: it only marks the
 * pref, and SaveCentral.Save later writes every marked one. For cloud sync, each pref writes
 * itself as a key line followed by value lines, and GetAllString joins these blocks; Merge walks a
 * downloaded string of the same shape and hands each known key to its pref's Merge, which applies
 * the pref's MergeType and returns how many lines it used. Initialize must run before any other
 * call, since it creates the table; Merge then updates the save counters, uploads the merged
 * string and raises onMerge.
 */
using System.Collections.Generic;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Static access point: after Initialize, callers read and write values by key through the typed
/// Get/Set helpers, and Merge reconciles them with the cloud copy.
/// </summary>
public static class SaveCentral
{
    /// <summary>
    /// Pref objects indexed by each pref's own key field. The table is created in Initialize, so it
    /// is null until then. The order in which this dictionary enumerates sets the order of the
    /// blocks that GetAllString writes.
    /// </summary>
    private static Dictionary<string, Pref> prefs;
    /// <summary>
    /// Set true only as the last step of Initialize, after every pref is registered.
    /// </summary>
    public static bool initialized = false;
    /// <summary>
    /// Loaded from storage in Initialize, then replaced and persisted by Merge with the id it is
    /// given.
    /// </summary>
    public static string currentID = string.Empty;
    /// <summary>
    /// Counters of saves made on this device and as last recorded by the cloud; Incremental prefs
    /// compare them during Merge to decide how the cloud value and the local delta combine.
    /// </summary>
    public static PrefLong saveCount, saveCountServer;
    
	/// <summary>
	/// Raised at the very end of Merge, after the merged string has been handed to CloudSave.
	/// </summary>
	public static System.Action onMerge;
    
    //init
    public static void Initialize()
    {
        // Stored directly under its own key rather than as a Pref, so it never appears in the
        // cloud string.
        currentID = SecurePlayerPrefs.GetString("currentID", string.Empty);

        //needed from the start
        prefs = new Dictionary<string, Pref>();
        // Local merge: the cloud value is taken only when this device has never stored the key, so
        // otherwise this keeps counting this device's saves.
        saveCount = new PrefLong("saveCount", Pref.MergeType.Local, 0, false);
        prefs.Add("saveCount", saveCount);

        // Server merge: whatever number the cloud string carries replaces the local one, so after
        // a merge this holds the cloud's count.
        saveCountServer = new PrefLong("saveCountServer", Pref.MergeType.Server, 0, false);
        prefs.Add("saveCountServer", saveCountServer);


        //needed only for the current cloud save solution : last saved device is based on merge order
        PrefStringListUnique devices = new PrefStringListUnique("devices", Pref.MergeType.Greater, true); 
        // Called with the non-deferred default, so this device's identifier is written at once;
        // the list merges as a union, so it grows to hold every identifier it has synced with.
        devices.AddValue(Identifier.unique);
        prefs.Add(devices.key, devices);

        int def_version = 2;
        // Greater merge keeps the highest version seen on any side of a merge.
        PrefInt version = new PrefInt("version", Pref.MergeType.Greater, def_version, true);
        // The first SetValue always writes while the key is unconfirmed, even when the value
        // equals the default, so this marks the version pending and the next Save creates the key.
        version.SetValue(def_version, true);
        prefs.Add("version", version);


        //game
		GameInitialize();

        // Both hooks are empty here; they run after every pref is registered, so any reset logic
        // could read every key.
        CheckValuesEnd();
        //do something useful
        CheckAfterFirst();

        initialized = true;
    }

    //in case it needs to be done later
    public static void AddPref(Pref _pref)
    {
        // Registers a pref after Initialize has created the table; Dictionary.Add throws if the
        // key is already present, so each key can be registered only once.
        prefs.Add(_pref.key, _pref);
    }

    //------------------------------------------------------------------- init game
    private static void GameInitialize()
    {
        prefs.Add("music", new PrefBool("music", Pref.MergeType.Local, true, true));
        prefs.Add("sound", new PrefBool("sound", Pref.MergeType.Local, true, true));
        prefs.Add("hints", new PrefBool("hints", Pref.MergeType.Local, true, true));
        // The default language index is 1 when the system language is Spanish and 0 otherwise; it
        // applies only until a value is stored.
        prefs.Add("language", new PrefInt("language", Pref.MergeType.Local, Application.systemLanguage == SystemLanguage.Spanish ? 1 : 0, true));

        prefs.Add("rateDone", new PrefBool("rateDone", Pref.MergeType.Greater, false, true));
        prefs.Add("facebookDone", new PrefBool("facebookDone", Pref.MergeType.Greater, false, true));
        prefs.Add("twitterDone", new PrefBool("twitterDone", Pref.MergeType.Greater, false, true));

        prefs.Add("sub_survival", new PrefInt("sub_survival", Pref.MergeType.Greater, 0, true));

        // Incremental counters store a base agreed with the cloud plus a local delta, so Merge can
        // add the delta onto the cloud total instead of choosing one side.
        prefs.Add("ad_count", new PrefInt("ad_count", Pref.MergeType.Incremental, 0, true));
        prefs.Add("premiumTimes", new PrefInt("premiumTimes", Pref.MergeType.Local, 2, true));

        prefs.Add("lastDay", new PrefLong("lastDay", Pref.MergeType.Local, -1, true));
        prefs.Add("lastNotif", new PrefInt("lastNotif", Pref.MergeType.Local, -1, true));
        prefs.Add("gCenter", new PrefBool("gCenter", Pref.MergeType.Local, true, true));

        prefs.Add("colorHelp", new PrefBool("colorHelp", Pref.MergeType.Local, false, true));

        // One record per level, keyed by the level id; an id equal to any other key in the table
        // would make Add throw.
        for (int i = 0; i < Level.levels.Count; i++)
        {
            string id = Level.levels[i].id;
            prefs.Add(id, new PrefRecord(id, true));
        }
        
        prefs.Add("survival", new PrefRecord("survival", true));

        prefs.Add("battle", new PrefRecord("battle", true));

        prefs.Add("level", new PrefInt("level", Pref.MergeType.Greater, -1, true));

        prefs.Add("premium", new PrefBool("premium", Pref.MergeType.Greater, false, true));

        prefs.Add("battlesPlayed", new PrefInt("battlesPlayed", Pref.MergeType.Incremental, 0, true));

        Analytics.AddPrefs();

    }


    //get the pref, then use it with the save central pref methods (set implicitly saves normal int prefs, for optimization)
    public static Pref GetPref(string _key)
    {
        // Throws KeyNotFoundException for an unregistered key; every typed getter and setter below
        // indexes the table the same way.
        return prefs[_key];
    }
    public static void OpenLeaderboards()
    {
		Social.ShowLeaderboardUI ();
    }
    public static int GetInt(string _key)
    {
        // The as cast yields null when the key holds a different Pref type, so asking for the
        // wrong type fails with a NullReferenceException rather than converting.
        return (prefs[_key] as PrefInt).content;
    }
    public static int GetInt(string _key, int _index)
    {
        // The index selects an element of the array pref and must be below the length given at
        // construction.
        return (prefs[_key] as PrefIntArray).prefs[_index].content;
    }
    /// <summary>
    /// With _deferred false, a changed value is written to storage immediately; with true it is
    /// only marked and is written by the next Save.
    /// </summary>
    public static void SetInt(string _key, int _value, bool _deferred = false)
    {
        (prefs[_key] as PrefInt).SetValue(_value, _deferred);
    }
    public static void SetInt(string _key, int _index, int _value, bool _deferred = false)
    {
        (prefs[_key] as PrefIntArray).prefs[_index].SetValue(_value, _deferred);
    }

    public static float GetFloat(string _key)
    {
        return (prefs[_key] as PrefFloat).content;
    }
    public static void SetFloat(string _key, float _value, bool _deferred = false)
    {
        (prefs[_key] as PrefFloat).SetValue(_value, _deferred);
    }

    public static bool GetBool(string _key)
    {
        return (prefs[_key] as PrefBool).content;
    }
    public static bool GetBool(string _key, int _index)
    {
        return (prefs[_key] as PrefBoolArray).prefs[_index].content;
    }
    public static void SetBool(string _key, bool _value, bool _deferred = false)
    {
        (prefs[_key] as PrefBool).SetValue(_value, _deferred);
    }
    public static void SetBool(string _key, int _index, bool _value, bool _deferred = false)
    {
        (prefs[_key] as PrefBoolArray).prefs[_index].SetValue(_value, _deferred);
    }

    public static string GetString(string _key)
    {
        return (prefs[_key] as PrefString).content;
    }
    public static void SetString(string _key, string _value, bool _deferred = false)
    {
        (prefs[_key] as PrefString).SetValue(_value, _deferred);
    }

    public static bool HasKey(string _key)
    {
        // Asks storage once per pref and reuses that answer afterwards; a SetValue marks the key
        // present without a new lookup.
        return prefs[_key].HasKey();
    }

    //save all prefs with pending changes 
    public static void Save()
    {
        // Each pref writes only if it has a deferred change, so with nothing pending this writes
        // nothing.
        foreach (KeyValuePair<string, Pref> pair in prefs)
        {
            pair.Value.Save();
        }
    }

    //prepares the data for saving
    public static string GetAllString()
    {
        // The result is a sequence of blocks, each a key line followed by value lines, with every
        // line ending in a newline. Example: music true and ad_count 4 give
        // "music\n1\nad_count\n4\n".
        string ret = string.Empty;
        foreach (Pref pref in prefs.Values)
            ret += pref.ToSaveString();
        return ret;
    }

    //check values - can be used if outdated values needs to be reset
    private static void CheckValuesEnd()
    {
    }

    //erase all local values - we want to keep the new ones.
    private static void Clear()
    {
        // Erase resets each pref to its default and marks it pending, so the Save that follows
        // writes those defaults over the stored values.
        foreach (Pref pref in prefs.Values)
        {
            pref.Erase();
            pref.Save();
        }
    }

    //----------------------------------------------------------------------saving part ---------------------------------------------------------
    //merges save values with local values, right left to right using delimiters 
    public static void Merge(string _id)
    {
        //check if save date needs values reset
        bool check = false;

        //current id
        {
            // The id is kept in memory and written to storage before the cloud string is read.
            currentID = _id;
            SecurePlayerPrefs.SetString("currentID", _id);
        }

        // With an empty cloud string, no pref is merged and the counters stay as they are; the
        // current local values are still serialized and sent below.
        if (CloudSave.cartesianSave != null && !string.IsNullOrEmpty(CloudSave.cartesianSave.stringValue))
        {
            // Lines are split on newline only; the TrimEnd calls with an empty char array strip
            // trailing whitespace such as a carriage return. A first line of just "!" erases every
            // local pref instead of merging.
            string[] lines = CloudSave.cartesianSave.stringValue.Split(new char[] { '\n' });

            //clear local save if cloud save needs to override all
            if ((lines[0]).TrimEnd(new char[0]) == "!")
                Clear();
            else
            {
                int cursor = 0;
                // The final newline leaves an empty last element, so the loop stops before it.
                // Each pref's Merge returns how many lines its block used, and the cursor jumps by
                // that amount.
                while (cursor < lines.Length - 1)
                {
                    string key = lines[cursor].TrimEnd(new char[0]);
                    // A key line starting with "!" makes the pref take the cloud value regardless
                    // of its merge mode.
                    keyTrim trim = TrimKey(key);
                    //if for some reason cloud save reloads an old config (e.g. : cross backup changing ID), check will verify if everything is in sync
                    if (prefs.ContainsKey(trim.key))
                    {
                        // Unknown keys are skipped as a two-line key/value block.
                        cursor += prefs[trim.key].Merge(cursor, lines, trim.over);
                    }
                    else
                        cursor += 2;
                }
                //save all changes (cams only save if pending changes)
                Save();
            }
            //do something useful if needed
            if (check)
                CheckValuesEnd();

            // Both counters end at one more than the larger of the two. Example: local 5 and
            // server 7, the server value just taken from the cloud, give 8 for both, so the
            // uploaded string carries the new count.
            saveCount.SetValue(((saveCountServer.content > saveCount.content) ? saveCountServer.content : saveCount.content) + 1);
            saveCountServer.SetValue(saveCount.content);


        }

        // An empty hook that runs before serialization. After it, the merged string replaces the
        // cloud copy, is sent, SetProcessing is called with false, and onMerge fires.
        CheckUnlocksMerge();
        
        //set it in the cloud save
        CloudSave.cartesianSave.stringValue = GetAllString();

        //send it in the cloud
        CloudSave.Save();

        //processing done
        CloudSave.SetProcessing(false, true);

        //callback
        if(onMerge != null)
            onMerge();
    }

    private static void CheckUnlocksMerge()
    {
    }

    //do something here if needed - called after init
    private static void CheckAfterFirst()
    {

    }

    //--------------------------------------------------------------------- merge/save utilities-----
    //handle special keywords when merging, e.g. force override the pref
    public struct keyTrim
    {
        public string key;
        public bool over;
    }
    /// <summary>
    /// Splits the optional "!" override prefix from a cloud key line. Example: "!premium" gives key
    /// premium with over true, and "premium" gives over false.
    /// </summary>
    public static keyTrim TrimKey(string _key)
    {
        bool over = _key.StartsWith("!");

        //trim key
        string key = over ? _key.Substring(1) : _key;

        return new keyTrim() { key = key, over = over };
    }
}

//--------------------------------------------------------------------------------- All prefs types below ------------------------------------
public class Pref
{
    /// <summary>
    /// The storage key, which is also the key line written in the cloud string; array and list
    /// prefs derive their elements' keys from it.
    /// </summary>
    public string key;
    /// <summary>
    /// checkedKey and hasKey cache whether storage already holds this key; HasKey fills them, and
    /// SetValue sets both to true.
    /// </summary>
    protected bool checkedKey = false;
    public bool hasKey = false;
    public bool modified = false;

    /// <summary>
    /// Set by the first read of content; until then the value held in memory is not meaningful.
    /// </summary>
    protected bool loaded = false;
    /// <summary>
    /// How the numeric and bool prefs apply a cloud value. Greater keeps the larger number or the
    /// logical OR, and Lower the smaller or the AND. Local keeps the device value unless the key
    /// was never stored. Server and an override prefix always take the cloud value. Incremental
    /// adds local deltas onto the cloud total. SpecialUnlock is handled only by PrefInt. A mode
    /// missing from a subclass's switch leaves the value unchanged.
    /// </summary>
    public MergeType merge;

    /// <summary>
    /// True when a change was made in memory but not yet written; Save writes only then and clears
    /// the flag.
    /// </summary>
    protected bool deferred = false;

    //when cloud save is merging prefs : 
    public enum MergeType { Greater, Incremental, Local, Lower, SpecialUnlock, Server }

    public Pref() { }

    public virtual void Save() { }

    public bool HasKey()
    {
        // Cached after the first lookup; Erase clears checkedKey, so the next call asks storage
        // again.
        if (!checkedKey)
        {
            hasKey = SecurePlayerPrefs.HasKey(key);
            checkedKey = true;
        }
        return hasKey;
    }
    public virtual string ToSaveString()
    {
        return string.Empty;
    }
	//merges the content of a given save ith the local pref
    public virtual int Merge(int _cursor, string[] _save, bool _override = false)
    {
        // The base block is a key line plus one value line, so it uses two lines.
        return 2;
    }
    public virtual void Erase()
    {
        checkedKey = false;
        loaded = false;
        modified = false;
        // Marks the pref pending so a later Save writes the reset value; with loaded false, the
        // next read goes back to storage.
        deferred = true;
    }
}
public class PrefInt : Pref
{
    public int defaultContent;
    /// <summary>
    /// For Incremental, m_content is the local delta since the last merge and m_base the total
    /// agreed at that merge, and the visible value is their sum; other modes use m_content alone.
    /// </summary>
    private int m_content;
    private int m_base;

    public PrefInt(string _key, MergeType _merge, int _default, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        defaultContent = _default;

        merge = _merge;

        // Preloading reads storage now instead of at first access.
        if (_preload)
        {
            _ = content;
        }
    }
    public int content
    {
        get
        {
            // Loads from storage on first use; the base is stored under "base_" followed by the
            // key.
            if (!loaded)
            {
                m_content = SecurePlayerPrefs.GetInt(key, defaultContent);
                if (merge == MergeType.Incremental)
                    m_base = SecurePlayerPrefs.GetInt("base_" + key, 0);
                loaded = true;
            }
            // Example: a base of 10 and a delta of 3 read as 13.
            return (merge == MergeType.Incremental) ? (m_content + m_base) : m_content;
        }
    }
    /// <summary>
    /// Writes only a pending deferred change, including the base for Incremental.
    /// </summary>
    public override void Save()
    {
        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetInt(key, m_content);
            if (merge == MergeType.Incremental)
                SecurePlayerPrefs.SetInt("base_" + key, m_base);
        }
    }

    /// <summary>
    /// Loads first so the comparison uses stored data. It writes when the visible value differs or
    /// the key is not yet known to exist, so the first SetValue always creates the key. For
    /// Incremental it stores the value minus the base: base 10 and SetValue(15) leave a delta of 5.
    /// </summary>
    public void SetValue(int _value, bool _deferred = false)
    {
        if (!loaded)
        {
            _ = content;
        }
        //if value has changed
        if (_value != ((merge == MergeType.Incremental) ? (m_content + m_base) : m_content) || !checkedKey || !hasKey)
        {
            hasKey = true;
            checkedKey = true;
            m_content = (merge == MergeType.Incremental) ? (_value - m_base) : _value;
            // A non-deferred change clears any earlier pending flag, because it writes at once.
            deferred = _deferred;
            if (!_deferred)
                SecurePlayerPrefs.SetInt(key, m_content);
        }
    }

    public override string ToSaveString()
    {
        // Writes the visible total, so for Incremental the cloud sees base plus delta.
        return key + "\n" + content.ToString() + "\n";
    }

    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {
        
        // The value is the line after the key; text that does not parse leaves val at 0.
        string save = _save[_cursor + 1];
        int val = 0;
        
		int.TryParse (save, out val);

		// Override or Server replaces the local value. An Incremental pref takes the cloud number
		// as its new base with a zero delta, and both are written at once rather than deferred.
		if (_override || merge == MergeType.Server)
        {
            if (merge == MergeType.Incremental)
            {
                m_base = val;
                m_content = 0;
                SecurePlayerPrefs.SetInt("base_" + key, m_base);
                SecurePlayerPrefs.SetInt(key, m_content);
            }
            else
                SetValue(val, true);
        }
        else
        {
            switch (merge)
            {
                case MergeType.Greater:
                    SetValue(Mathf.Max(content, val), true);
                    break;
                case MergeType.Lower:
                    SetValue(Mathf.Min(content, val), true);
                    break;
                case MergeType.SpecialUnlock:
                    // Signs decide the result: both negative keeps the smaller, both positive
                    // keeps the larger, and opposite signs keep the positive one. A zero on either
                    // side changes nothing. Example: local -3 and cloud 2 give 2. These writes are
                    // immediate.
                    if (content < 0 && val < 0)
                        SetValue((content < val ? content : val));
                    else if (content > 0 && val > 0)
                        SetValue((content > val ? content : val));
                    else if (content > 0 && val < 0)
                        SetValue(content);
                    else if (content < 0 && val > 0)
                        SetValue(val);
                    break;
                //incremental : 1. launch from offline game : verify save value to not merge incremental values at once 2. when updated, check if value changed
                //introduced server save count as prefs can be reset by swa if sus connexion
                case MergeType.Incremental:
                    //if local save count is superior to server count (e.g. play sessions played offline during a work sessions)
                    //we check m_base or anything else than m_content is coherent
                    if (!loaded)
                    {
                        _ = content;
                    }
                    // The counters are compared as they stand at this point of the merge. If this
                    // device saved more than the cloud recorded, the delta folds into the base and
                    // the cloud value is ignored: base 10 and delta 3 give 13. Otherwise the base
                    // becomes the cloud value plus the delta: cloud 20 and delta 3 give 23.
                    if (SaveCentral.saveCount.content > SaveCentral.saveCountServer.content)
                        //deferred change, we save the current m_total (diff)
                        m_base += m_content;
                    //if local save count is lower than server count (e.g. only local playe
                    //or already played offline, but was aware playe session on server side reset by swa)
                    else if (SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content)
                        //direct change, we push the local change due to server reset
                        m_base = val + m_content;

                    // A negative base is raised to 0; the delta then restarts at the default, and
                    // both are written immediately.
                    if (m_base < 0)
                        m_base = 0;
                    //hack incremental : when we perform a merge, we save only, the m_base and not the difference (m_content)
                    //which should be null
                    m_content = defaultContent;
                    SecurePlayerPrefs.SetInt("base_" + key, m_base);
                    SecurePlayerPrefs.SetInt(key, m_content);
                    break;
                // Local accepts the cloud value only when this device never stored the key.
                case MergeType.Local:
                    if (!HasKey())
                        SetValue(val, true);
                    break;
            }
        }
        return 2;
    }

    /// <summary>
    /// Resets to the default, and the base to 0 for Incremental, before the base Erase marks the
    /// pref pending.
    /// </summary>
    public override void Erase()
    {
        if (merge == MergeType.Incremental)
            m_base = 0;

        m_content = defaultContent;
        base.Erase();
    }
}
/// <summary>
/// Same layout as PrefInt with 64-bit values, apart from the differences noted below.
/// </summary>
public class PrefLong : Pref
{
    public long defaultContent;
    private long m_content;
    private long m_base;

    public PrefLong(string _key, MergeType _merge, long _default, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        defaultContent = _default;

        merge = _merge;

        if (_preload)
        {
            _ = content;
        }
    }
    public long content
    {
        get
        {
            if (!loaded)
            {
                m_content = SecurePlayerPrefs.GetLong(key, defaultContent);
                if (merge == MergeType.Incremental)
                    m_base = SecurePlayerPrefs.GetLong("base_" + key, 0);
                loaded = true;
            }
            return (merge == MergeType.Incremental) ? (m_content + m_base) : m_content;
        }
    }
    /// <summary>
    /// Writes only m_content under the key.
    /// </summary>
    public override void Save()
    {
        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetLong(key, m_content);
        }
    }

    public void SetValue(long _value, bool _deferred = false)
    {
        if (!loaded)
        {
            _ = content;
        }
        //if value has changed
        if (_value != ((merge == MergeType.Incremental) ? (m_content + m_base) : m_content) || !checkedKey || !hasKey)
        {
            hasKey = true;
            checkedKey = true;
            m_content = (merge == MergeType.Incremental) ? (_value - m_base) : _value;
            deferred = _deferred;
            if (!_deferred)
                SecurePlayerPrefs.SetLong(key, m_content);
        }
    }

    public override string ToSaveString()
    {
        return key + "\n" + content.ToString() + "\n";
    }

    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {

        string save = _save[_cursor + 1];
        // Convert.ToInt64 throws on text that is not a whole number, where PrefInt's TryParse
        // falls back to 0.
        long val = System.Convert.ToInt64(save);

        if (_override || merge == MergeType.Server)
        {
            if (merge == MergeType.Incremental)
            {
                m_base = val;
                m_content = 0;
                SecurePlayerPrefs.SetLong("base_" + key, m_base);
                SecurePlayerPrefs.SetLong(key, m_content);
            }
            else
                SetValue(val, true);
        }
        else
        {
            switch (merge)
            {
                case MergeType.Greater:
                    // Keeps the larger value; a tie keeps the local one.
                    long gres = (content < val) ? val : content;
                    SetValue(gres, true);
                    break;
                case MergeType.Lower:
                    long lres = (content > val) ? val : content;
                    SetValue(lres, true);
                    break;
                //incremental : 1. launch from offline game : verify save value to not merge incremental values at once 2. when updated, check if value changed
                //introduced server save count as prefs can be reset by swa if sus connexion
                case MergeType.Incremental:
                    //if local save count is superior to server count (e.g. play sessions played offline during a work sessions)
                    //we check m_base or anything else than m_content is coherent
                    if (!loaded)
                    {
                        _ = content;
                    }
                    if (SaveCentral.saveCount.content > SaveCentral.saveCountServer.content)
                        //deferred change, we save the current m_total (diff)
                        m_base += m_content;
                    //if local save count is lower than server count (e.g. only local playe
                    //or already played offline, but was aware playe session on server side reset by swa)
                    else if (SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content)
                        //direct change, we push the local change due to server reset
                        m_base = val + m_content;

                    // Here the delta restarts at 0 rather than at the default, before the base is
                    // clamped and both are written.
                    m_content = 0;  

                    if (m_base < 0)
                        m_base = 0;
                    SecurePlayerPrefs.SetLong("base_" + key, m_base);
                    SecurePlayerPrefs.SetLong(key, m_content);
                    break;
                case MergeType.Local:
                    if (!HasKey())
                        SetValue(val, true);
                    break;
            }
        }
        return 2;
    }

    public override void Erase()
    {
        if (merge == MergeType.Incremental)
            m_base = 0;

        m_content = defaultContent;
        base.Erase();
    }
}
/// <summary>
/// Float variant; its Merge handles Greater, Incremental and Local, so Lower and SpecialUnlock
/// leave the value unchanged.
/// </summary>
public class PrefFloat : Pref
{
    public float defaultContent;
    private float m_content;
    private float m_base;

    public PrefFloat(string _key, MergeType _merge, float _default, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        defaultContent = _default;

        merge = _merge;

        if (_preload)
        {
            _ = content;
        }
    }
    public float content
    {
        get
        {
            if (!loaded)
            {
                m_content = SecurePlayerPrefs.GetFloat(key, defaultContent);
                if (merge == MergeType.Incremental)
                    m_base = SecurePlayerPrefs.GetFloat("base_" + key, 0);
                loaded = true;
            }
            return (merge == MergeType.Incremental) ? (m_content + m_base) : m_content;
        }
    }
    public override void Save()
    {
        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetFloat(key, m_content);
        }
    }

    public void SetValue(float _value, bool _deferred = false)
    {
        if (!loaded)
        {
            _ = content;
        }
        //if value has changed
        if (_value != ((merge == MergeType.Incremental) ? (m_content + m_base) : m_content) || !checkedKey || !hasKey)
        {
            hasKey = true;
            checkedKey = true;
            m_content = (merge == MergeType.Incremental) ? (_value - m_base) : _value;
            deferred = _deferred;
            if (!_deferred)
                SecurePlayerPrefs.SetFloat(key, m_content);
        }
    }

    public override string ToSaveString()
    {
        // Formatted with five decimal places; both this and float.Parse in Merge follow the
        // current culture's number format.
        return key + "\n" + content.ToString("0.00000") + "\n";
    }

    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {

        string save = _save[_cursor + 1];
        // float.Parse throws on text that is not a number.
        float val = float.Parse(save);

        if (_override || merge == MergeType.Server)
        {
            if (merge == MergeType.Incremental)
            {
                m_base = val;
                m_content = 0;
                SecurePlayerPrefs.SetFloat("base_" + key, m_base);
                SecurePlayerPrefs.SetFloat(key, m_content);
            }
            else
                SetValue(val, true);
        }
        else
        {
            switch (merge)
            {
                case MergeType.Greater:
                    SetValue(Mathf.Max(content, val), true);
                    break;
                //incremental : 1. launch from offline game : verify save value to not merge incremental values at once 2. when updated, check if value changed
                //introduced server save count as prefs can be reset by swa if sus connexion
                case MergeType.Incremental:
                    //if local save count is superior to server count (e.g. play sessions played offline during a work sessions)
                    //we check m_base or anything else than m_content is coherent
                    if (!loaded)
                    {
                        _ = content;
                    }
                    if (SaveCentral.saveCount.content > SaveCentral.saveCountServer.content)
                        //deferred change, we save the current m_total (diff)
                        m_base += m_content;
                    //if local save count is lower than server count (e.g. only local playe
                    //or already played offline, but was aware playe session on server side reset by swa)
                    else if (SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content)
                        //direct change, we push the local change due to server reset
                        m_base = val + m_content;

                    // Incremental works as in PrefInt, except that the base is not clamped at 0.
                    m_content = 0;  
                    
                    SecurePlayerPrefs.SetFloat("base_" + key, m_base);
                    SecurePlayerPrefs.SetFloat(key, m_content);
                    break;
                case MergeType.Local:
                    if (!HasKey())
                        SetValue(val, true);
                    break;
            }
        }
        return 2;
    }

    public override void Erase()
    {
        if (merge == MergeType.Incremental)
            m_base = 0;

        m_content = defaultContent;
        base.Erase();
    }
}
/// <summary>
/// Stored as the int 1 or 0.
/// </summary>
public class PrefBool : Pref
{
    public bool defaultContent;
    private bool m_content;

    public PrefBool(string _key, MergeType _merge, bool _default, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;

        defaultContent = _default;
        merge = _merge;

        if (_preload)
        {
            _ = content;
        }
    }
    public bool content
    {
        get
        {
            if (!loaded)
            {
                // Any nonzero stored int reads as true.
                m_content = SecurePlayerPrefs.GetInt(key, defaultContent ? 1 : 0) != 0;
                loaded = true;
            }
            return m_content;
        }
    }
    public override void Save()
    {
        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetInt(key, m_content ? 1 : 0);
        }
    }

    /// <summary>
    /// Follows the same write rule as PrefInt.SetValue: it writes on a change or when the key is
    /// not yet known to exist.
    /// </summary>
    public void SetValue(bool _value, bool _deferred = false)
    {
        if (!loaded)
        {
            _ = content;
        }
        //if value has changed or if pref doesnt exist
        if (_value != m_content || !checkedKey || !hasKey)
        {
            hasKey = true;
            checkedKey = true;
            m_content = _value;
            deferred = _deferred;
            if (!_deferred)
                SecurePlayerPrefs.SetInt(key, m_content ? 1 : 0);
        }
    }

    public override string ToSaveString()
    {
        return key + "\n" + (content ? "1" : "0") + "\n";
    }

    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {

        // Only "0", after trimming, means false; any other text, including an empty line, means
        // true.
        bool val = _save[_cursor + 1].Trim() != "0";
        if (_override || merge == MergeType.Server)
        {
            SetValue(val, true);
        }
        else
        {
            switch (merge)
            {
                // Greater is a logical OR and Lower a logical AND: once either side is true,
                // Greater stays true.
                case MergeType.Greater:
                    SetValue(content || val, true);
                    break;
                case MergeType.Lower:
                    SetValue(content && val, true);
                    break;
                case MergeType.Local:
                    if (!HasKey())
                        SetValue(val, true);
                    break;
            }
        }

        return 2;
    }

    public override void Erase()
    {
        m_content = defaultContent;
        base.Erase();
    }
}
public class PrefString : Pref
{
    private string defaultContent;
    private string m_content;

    public PrefString(string _key, MergeType _merge, string _default, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;
        defaultContent = _default;

        merge = _merge;

        if (_preload)
        {
            _ = content;
        }
    }
    public string content
    {
        get
        {
            if (!loaded)
            {
                m_content = SecurePlayerPrefs.GetString(key, defaultContent);
                loaded = true;
            }
            return m_content;
        }
    }
    public override void Save()
    {
        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetString(key, m_content);
        }
    }

    public void SetValue(string _value, bool _deferred = false)
    {
        if (!loaded)
        {
            _ = content;
        }
        //if value has changed or if pref doesnt exist
        if (_value != m_content || !checkedKey || !hasKey)
        {
            hasKey = true;
            checkedKey = true;
            m_content = _value;
            deferred = _deferred;
            if (!_deferred)
                SecurePlayerPrefs.SetString(key, m_content);
        }
    }

    public override string ToSaveString()
    {
        // Escaped so that newlines inside the text cannot break the line-based cloud format; Merge
        // unescapes it.
        return key + "\n" + WWW.EscapeURL(content) + "\n";
    }

    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {

        string save = _save[_cursor + 1];
        string val = WWW.UnEscapeURL(save);

        if (_override || merge == MergeType.Server)
        {
            SetValue(val, true);
        }
        else
        {
            switch (merge)
            {
                // Every mode except Local takes the cloud value; Local never takes it, even when
                // the key was never stored.
                default: SetValue(val, true); break;
                case MergeType.Local:
                    break;
            }
        }
        return 2;
    }

    public override void Erase()
    {
        m_content = defaultContent;
        base.Erase();
    }
}
public class PrefBoolArray : Pref
{
    public PrefBool[] prefs;

    /// <summary>
    /// Elements are separate PrefBool entries keyed by the array key plus an index, so "stars"
    /// gives "stars0" and "stars1"; nothing is stored under the array key itself.
    /// </summary>
    public PrefBoolArray(string _key, MergeType _merge, bool _default, int _length, bool _preload = false)
    {
        key = _key;
        prefs = new PrefBool[_length];
        for (int i = 0; i < _length; i++)
        {
            prefs[i] = new PrefBool(_key + i, _merge, _default, _preload);
        }
    }
    public override void Save()
    {
        for (int i = 0; i < prefs.Length; i++)
        {
            prefs[i].Save();
        }
    }

    /// <summary>
    /// The block is the key, the length, then each element's key/value pair, so length n uses 2 +
    /// 2n lines.
    /// </summary>
    public override string ToSaveString()
    {
        string ve = key + "\n" + prefs.Length + "\n";

        for (int i = 0; i < prefs.Length; i++)
        {
            ve += prefs[i].ToSaveString();
        }
        return ve;
    }

    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {
        // Starts past the array's key and length lines; the length line is never read, and
        // elements are matched by key prefix instead.
        int cursor = 2;
        for (int i = 0; i < prefs.Length; i++)
        {
            string save = _save[_cursor + cursor].TrimEnd(new char[0]);
            SaveCentral.keyTrim trim = SaveCentral.TrimKey(save);

            // When the expected line starts with the array key, the element merges from it and the
            // cursor moves past it. Otherwise the element merges against its own default, in a
            // synthetic two-line block, through its normal mode, and the cursor stays put.
            // Example: local length 4 and cloud length 2 leave elements 2 and 3 merged against
            // defaults.
            if (trim.key.StartsWith(key))
            {
                cursor += prefs[i].Merge(_cursor + cursor, _save, _override || trim.over);
            }
            else
            {
                prefs[i].Merge(0, new string[] { string.Empty, (prefs[i].defaultContent) ? "1" : "0" }, _override);
            }
        }
        // Returns the number of lines used, including the two header lines.
        return cursor;
    }
    public override void Erase()
    {
        for (int i = 0; i < prefs.Length; i++)
        {
            prefs[i].Erase();
        }
    }
}
/// <summary>
/// The int counterpart of PrefBoolArray, with the same block layout and merge walk.
/// </summary>
public class PrefIntArray : Pref
{
    public PrefInt[] prefs;

    public PrefIntArray(string _key, MergeType _merge, int _default, int _length, bool _preload = false)
    {
        key = _key;
        prefs = new PrefInt[_length];
        for (int i = 0; i < _length; i++)
        {
            prefs[i] = new PrefInt(_key + i, _merge, _default, _preload);
        }
    }
    public override void Save()
    {
        for (int i = 0; i < prefs.Length; i++)
        {
            prefs[i].Save();
        }
    }

    public override string ToSaveString()
    {
        string ve = key + "\n" + prefs.Length + "\n";

        for (int i = 0; i < prefs.Length; i++)
        {
            ve += prefs[i].ToSaveString();
        }
        return ve;
    }

    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {
        int cursor = 2;
        for (int i = 0; i < prefs.Length; i++)
        {
            string elementKey = _save[_cursor + cursor];
            SaveCentral.keyTrim trim = SaveCentral.TrimKey(elementKey);
            
            if (trim.key.StartsWith(key))
            {
                bool over = (trim.over) ? true : _override;
                cursor += prefs[i].Merge(_cursor + cursor, _save, over);
                //merge different arrays, fill up missing values with default
            }
            else
            {
                // The default is written as text so that PrefInt.Merge parses it back.
                prefs[i].Merge(0, new string[] { string.Empty, prefs[i].defaultContent.ToString() }, _override);
                //fill up missing values with default
            }

        }
        return cursor;
    }
    public override void Erase()
    {
        for (int i = 0; i < prefs.Length; i++)
        {
            prefs[i].Erase();
        }
    }
}

//delete unique identical values, start a suite, don't edit save outside this class
public class PrefIntIncrementalUniqueList : Pref
{
    
    /// <summary>
    /// Element prefs, each Greater with default 0; created by Load on first access.
    /// </summary>
    private List<PrefInt> m_prefs;

    //needed
    public PrefIntIncrementalUniqueList(string _key, MergeType _merge, bool _preload = false)
    {
        key = _key;
        merge = _merge;

        if (_preload)
        {
            Load(_preload);
        }
    }
    public List<PrefInt> prefs
    {
        get
        {
            if (!loaded)
                Load();
            return m_prefs;
        }
    }
    /// <summary>
    /// The count is stored under the key plus "_count" and the values under the key plus an index.
    /// loaded is set first because the loop adds through the prefs getter, which would otherwise
    /// call Load again.
    /// </summary>
    void Load(bool _preload = false)
    {
        loaded = true;
        m_prefs = new List<PrefInt>();
        int count = SecurePlayerPrefs.GetInt(key + "_count", 0);

        for (int i = 0; i < count; i++)
        {
            prefs.Add(new PrefInt(key + i, MergeType.Greater, 0, _preload));
        }
    }
    /// <summary>
    /// Rewrites the count and every value at indices 0 to Count-1; keys past the count stay in
    /// storage, but Load never reads them.
    /// </summary>
    public override void Save()
    {

        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetInt(key + "_count", prefs.Count);
            for (int i = 0; i < prefs.Count; i++)
            {
                SecurePlayerPrefs.SetInt(key + i, prefs[i].content);
            }
        }
    }

    public override string ToSaveString()
    {
        string ve = key + "\n" + prefs.Count + "\n";

        for (int i = 0; i < prefs.Count; i++)
        {
            ve += prefs[i].ToSaveString();
        }
        return ve;
    }

    /// <summary>
    /// Scans linearly for the value; a new value gets the key plus the current count, and the whole
    /// list is marked pending and saved now unless _deferred is set.
    /// </summary>
    public void AddUnique(int _content, bool _deferred)
    {
        bool exist = false;
        for (int i = 0; i < prefs.Count; i++)
        {
            if (prefs[i].content == _content)
            {
                exist = true;
            }
        }
        if (!exist)
        {
            deferred = true;
            PrefInt p = new PrefInt(key + m_prefs.Count, MergeType.Greater, 0);
            p.SetValue(_content, true);
            m_prefs.Add(p);
            if (!_deferred) Save();
        }
    }

    /// <summary>
    /// Later entries shift down one index; the next Save rewrites them under the keys of their new
    /// indices.
    /// </summary>
    public void RemoveAt(int _index, bool _deferred)
    {

        m_prefs.RemoveAt(_index);

        deferred = true;
        if (!_deferred) Save();

    }

    /// <summary>
    /// The block is the key, the count, then count key/value pairs, so it uses 2 + 2 * count lines;
    /// a count of 3 uses 8.
    /// </summary>
    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {
        int cursor = 2;

        int count = int.Parse(_save[_cursor + 1]);

        // Local skips the whole block without touching the list.
        if (merge == MergeType.Local) return cursor + count * 2;
        
        // An override empties the list, using the List's own Clear rather than this class's, so
        // the list becomes the cloud's values; otherwise cloud values are added if absent, which
        // gives a union.
        if (_override)
            prefs.Clear();
        for (int i = 0; i < count; i++)
        {
            // Reads each pair's value line; int.Parse throws on non-numeric text.
            int save = int.Parse(_save[_cursor + cursor + 1]);
            cursor += 2;
            bool exist = false;
            for (int j = 0; j < prefs.Count; j++)
            {
                if (prefs[j].content == save)
                {
                    exist = true;
                }
            }
            if (!exist)
            {
                PrefInt p = new PrefInt(key + m_prefs.Count, MergeType.Greater, 0);
                p.SetValue(save, true);
                m_prefs.Add(p);
            }

        }
        // Saved immediately, whatever the mode.
        deferred = true;
        Save();
        return cursor;
    }
    /// <summary>
    /// Erases every element, empties the list and writes a count of 0 at once.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < prefs.Count; i++)
        {
            prefs[i].Erase();
        }
        m_prefs.Clear();
        deferred = true;
        Save();
    }
    public bool Contains(int _obj)
    {
        bool res = false;
        for (int i = 0; i < prefs.Count; i++)
        {
            // Scans every entry, with no early exit.
            res = res || prefs[i].content == _obj;
        }
        return res;
    }
    public void Remove(int _obj)
    {
        // The index ends at the last match, so only one entry is removed, and it is saved
        // immediately.
        int index = -1;
        for (int i = 0; i < prefs.Count; i++)
        {
            if (prefs[i].content == _obj)
            {
                index = i;
            }
        }
        if (index >= 0)
        {
            RemoveAt(index, false);
        }
    }
    //super careful, destroys this 
    public override void Erase()
    {
        for (int i = 0; i < prefs.Count; i++)
        {
            prefs[i].Erase();
        }
        // base.Erase clears loaded, so the next access of prefs reloads from storage.
        m_prefs = null;
        base.Erase();
    }
}

/// <summary>
/// An ordered set of strings: the count is stored under the key itself and the entries under the
/// key plus "_" plus an index.
/// </summary>
public class PrefStringListUnique : Pref
{
    /// <summary>
    /// Null until Load runs.
    /// </summary>
    public List<string> list;

    public PrefStringListUnique(string _key, MergeType _merge, bool _preload = false)
    {
        key = _key;
        checkedKey = false;
        loaded = false;

        merge = _merge;

        if (_preload)
        {
            Load();
        }

    }
    
    /// <summary>
    /// Writes the count, then every entry.
    /// </summary>
    public override void Save()
    {
        if (deferred)
        {
            deferred = false;
            SecurePlayerPrefs.SetInt(key, list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                SecurePlayerPrefs.SetString(key + "_" + i, list[i]);
            }
        }
    }
    /// <summary>
    /// Duplicates in storage are dropped while loading; an existing list is kept and only receives
    /// the values it lacks.
    /// </summary>
    public void Load()
    {
        int count = SecurePlayerPrefs.GetInt(key, 0);
        if (list == null)
            list = new List<string>(count);
        for (int i = 0; i < count; i++)
        {
            string content = SecurePlayerPrefs.GetString(key + "_" + i, string.Empty);
            if (!list.Contains(content))
                list.Add(content);
        }
        loaded = true;
    }
    /// <summary>
    /// Loads first, adds only if absent, and returns whether it added. The list is marked pending
    /// even when nothing was added, so a non-deferred call always rewrites storage.
    /// </summary>
    public bool AddValue(string _content, bool _deferred = false)
    {
        bool ret = false;

        if (!loaded)
            Load();
        
            if (!list.Contains(_content))
            {
                list.Add(_content);
                ret = true;
            }

        deferred = true;
        if (!_deferred) Save();
        return ret;
    }
    /// <summary>
    /// Entries are written raw, one per line, without the escaping that PrefString uses.
    /// </summary>
    public override string ToSaveString()
    {
        string ve = key + "\n" + list.Count + "\n";

        for (int i = 0; i < list.Count; i++)
        {
            ve += list[i] + "\n";
        }
        return ve;
    }

    /// <summary>
    /// The block is the key, the count, then count entry lines, so it uses 2 + count lines; a count
    /// that does not parse reads as 0.
    /// </summary>
    public override int Merge(int _cursor, string[] _save, bool _override = false)
    {
        string save = _save[_cursor + 1].Trim();
        int count = 0;

		int.TryParse (save, out count);

        // Only Greater merges, as a union: each cloud entry missing locally is appended and, since
        // AddValue is called non-deferred, saved at once. Other modes skip the block.
        if (merge == MergeType.Greater)
            for (int i = 0; i < count; i++)
                AddValue(_save[_cursor + 2 + i].Trim());
        //(assuming that cloud always has less devices than one local saves)

        return 2 + count;
    }

    /// <summary>
    /// Empties the list and marks it pending, so the next Save writes a count of 0.
    /// </summary>
    public override void Erase()
    {
        list.Clear();
        base.Erase();
    }
}
