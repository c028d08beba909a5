// Stand-in for the AS_ account system client (login, registration form, register, download, upload).
// Requests go to the in-process account server AS_Server; every answer comes back through a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AS_MySQLField
{
    public string name;
    public string stringValue = string.Empty;
}

public class AS_CustomInfo
{
    public string entryGame = string.Empty;
}

public class AS_AccountInfo
{
    public List<AS_MySQLField> fields = new List<AS_MySQLField>();
    public AS_CustomInfo customInfo = new AS_CustomInfo();

    // Column values to send; customInfo travels in its own column.
    internal Dictionary<string, string> ToColumns()
    {
        Dictionary<string, string> columns = new Dictionary<string, string>();
        foreach (AS_MySQLField f in fields)
            columns[f.name] = f.stringValue;
        columns[AS_Server.customInfoColumn] = customInfo.entryGame;
        return columns;
    }

    internal void FromColumns(Dictionary<string, string> columns)
    {
        foreach (KeyValuePair<string, string> c in columns)
        {
            AS_MySQLField f = fields.Find(x => x.name == c.Key);
            if (f == null)
                fields.Add(new AS_MySQLField { name = c.Key, stringValue = c.Value });
            else
                f.stringValue = c.Value;
        }
        customInfo.entryGame = columns[AS_Server.customInfoColumn];
    }
}

public class AS_CoroutineCaller : MonoBehaviour
{
    public static AS_CoroutineCaller Create()
    {
        return new GameObject("AS_CoroutineCaller").AddComponent<AS_CoroutineCaller>();
    }
}

public static class AS_Methods
{
    public static void Destroy(AS_CoroutineCaller caller)
    {
        if (caller != null)
            UnityEngine.Object.Destroy(caller.gameObject);
    }

    // Waits a frame like a web request, asks the server, then answers.
    internal static IEnumerator Request(Func<string> ask, Action<string> callback, AS_CoroutineCaller caller = null)
    {
        // The answer comes after one frame, and the server is asked at once; the real client waits
        // as long as its web request takes.
        yield return null;
        string answer = ask();
        Destroy(caller);
        callback?.Invoke(answer);
    }

    // For calls made directly: runs the request on a fresh caller, destroyed when done.
    internal static void Start(Func<string> ask, Action<string> callback)
    {
        AS_CoroutineCaller caller = AS_CoroutineCaller.Create();
        caller.StartCoroutine(Request(ask, callback, caller));
    }
}

public static class AS_ErrorHandling
{
    public static bool IsAnError(string message)
    {
        return message != null && message.StartsWith("Error");
    }
}

// phpScriptsLocation names the real server's scripts; the in-process server ignores it.
public static class AS_Login
{
    public static IEnumerator TryToLogin(string username, string password, Action<string> callback, string phpScriptsLocation)
    {
        return AS_Methods.Request(() => AS_Server.Login(username, password), callback);
    }
}

public static class AS_MySQLFieldMethods
{
    public static void TryToDownloadRegistrationForm(AS_AccountInfo account, Action<string> callback, string phpScriptsLocation)
    {
        AS_Methods.Start(() =>
        {
            account.fields = new List<AS_MySQLField>();
            foreach (string column in AS_Server.columns)
                account.fields.Add(new AS_MySQLField { name = column });
            return "Registration form downloaded";
        }, callback);
    }

    public static void TryToRegister(AS_AccountInfo account, Action<string> callback, string phpScriptsLocation)
    {
        if (string.IsNullOrEmpty(account.customInfo.entryGame))
            account.customInfo.entryGame = Application.productName;
        Dictionary<string, string> columns = account.ToColumns();
        AS_Methods.Start(() => AS_Server.Register(columns), callback);
    }

    public static void TryToDownload(AS_AccountInfo account, int id, Action<string> callback, string phpScriptsLocation)
    {
        AS_Methods.Start(() =>
        {
            Dictionary<string, string> columns;
            string answer = AS_Server.Download(id, out columns);
            if (columns != null)
                account.FromColumns(columns);
            return answer;
        }, callback);
    }

    public static void TryToUpload(AS_AccountInfo account, int id, Action<string> callback, string phpScriptsLocation)
    {
        Dictionary<string, string> columns = account.ToColumns();
        AS_Methods.Start(() => AS_Server.Upload(id, columns), callback);
    }
}
