// Stand-in for the AS_ account server (its PHP scripts and MySQL table), run in-process.
// Accounts live in ACCOUNTS_DIR/accounts.json (memory only when ACCOUNTS_DIR is unset), re-read on every request
// under a file lock so game processes sharing the folder see each other's uploads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;

public static class AS_Server
{
    public const string customInfoColumn = "customInfo";
    public static readonly string[] columns = { "id", "username", "password", "cartesianSave", customInfoColumn, "isActive" };

    static List<Dictionary<string, string>> memory = new List<Dictionary<string, string>>();

    public static string Login(string username, string password)
    {
        return Query(table =>
        {
            Dictionary<string, string> row = table.Find(r => r["username"] == username);
            if (row == null || row["password"] != password)
                return "Error: Invalid Username / Password";
            return row["id"];
        }, false);
    }

    public static string Register(Dictionary<string, string> values)
    {
        string username, password;
        values.TryGetValue("username", out username);
        values.TryGetValue("password", out password);
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            return "Error: Username and password are required";
        return Query(table =>
        {
            if (table.Exists(r => r["username"] == username))
                return "Error: Username already taken";
            int id = 1;
            foreach (Dictionary<string, string> r in table)
                id = Math.Max(id, int.Parse(r["id"]) + 1);
            Dictionary<string, string> row = new Dictionary<string, string>();
            foreach (string c in columns)
                row[c] = values.ContainsKey(c) ? values[c] : string.Empty;
            row["id"] = id.ToString();
            row["isActive"] = "1";
            table.Add(row);
            return "Registration successful";
        }, true);
    }

    // Answers every column but the password.
    public static string Download(int id, out Dictionary<string, string> values)
    {
        Dictionary<string, string> found = null;
        string answer = Query(table =>
        {
            Dictionary<string, string> row = table.Find(r => r["id"] == id.ToString());
            if (row == null)
                return "Error: No account with id " + id;
            found = new Dictionary<string, string>(row);
            found.Remove("password");
            return "Account downloaded";
        }, false);
        values = found;
        return answer;
    }

    // Stores the known columns sent, except id and password.
    public static string Upload(int id, Dictionary<string, string> values)
    {
        return Query(table =>
        {
            Dictionary<string, string> row = table.Find(r => r["id"] == id.ToString());
            if (row == null)
                return "Error: No account with id " + id;
            foreach (KeyValuePair<string, string> v in values)
                if (v.Key != "id" && v.Key != "password" && row.ContainsKey(v.Key))
                    row[v.Key] = v.Value ?? string.Empty;
            return "Account uploaded";
        }, true);
    }

    static string Query(Func<List<Dictionary<string, string>>, string> work, bool write)
    {
        string dir = Environment.GetEnvironmentVariable("ACCOUNTS_DIR");
        if (string.IsNullOrEmpty(dir))
            lock (memory) return work(memory);

        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, "accounts.json");
        for (int attempt = 0; attempt < 500; attempt++)
        {
            try
            {
                using (new FileStream(path + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                {
                    List<Dictionary<string, string>> table = File.Exists(path)
                        ? JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(path))
                        : new List<Dictionary<string, string>>();
                    string answer = work(table);
                    if (write && !answer.StartsWith("Error"))
                    {
                        File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(table));
                        File.Move(path + ".tmp", path, true);
                    }
                    return answer;
                }
            }
            catch (IOException)
            {
                Thread.Sleep(10);
            }
        }
        return "Error: Account server busy";
    }
}
