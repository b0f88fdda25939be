// Stand-in for MAUI Essentials Preferences: kept in preferences.json under the app-data folder, so a second launch finds them.
using System.Globalization;
using System.Text.Json;

namespace Microsoft.Maui.Storage;

public static class Preferences
{
    // One table a file; the folder is read at each use, so a test can point LocalApplicationData elsewhere.
    static readonly Dictionary<string, Dictionary<string, string[]>> files = new();

    static Dictionary<string, string[]> Open(string sharedName, out string path)
    {
        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            sharedName == null ? "preferences.json" : $"preferences.{sharedName}.json");
        if (!files.TryGetValue(path, out var table))
            files[path] = table = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : new();
        return table;
    }

    static void Change(string sharedName, Action<Dictionary<string, string[]>> change)
    {
        lock (files)
        {
            var table = Open(sharedName, out var path);
            change(table);
            File.WriteAllText(path, JsonSerializer.Serialize(table));
        }
    }

    public static bool ContainsKey(string key, string sharedName = null)
    {
        lock (files) return Open(sharedName, out _).ContainsKey(key);
    }

    public static void Remove(string key, string sharedName = null) => Change(sharedName, t => t.Remove(key));

    public static void Clear(string sharedName = null) => Change(sharedName, t => t.Clear());

    // Each value is kept with its type ([type, text]); DateTime as ToBinary, so its Kind survives.
    public static void Set<T>(string key, T value, string sharedName = null) => Change(sharedName, t =>
    {
        if (value == null) t.Remove(key);
        else t[key] = new[] { value.GetType().FullName, value is DateTime d ? d.ToBinary().ToString(CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture) };
    });

    public static T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        string[] entry;
        lock (files)
            if (!Open(sharedName, out _).TryGetValue(key, out entry)) return defaultValue;
        var type = Type.GetType(entry[0]);
        object value = type == typeof(DateTime) ? DateTime.FromBinary(long.Parse(entry[1], CultureInfo.InvariantCulture)) : Convert.ChangeType(entry[1], type, CultureInfo.InvariantCulture);
        if (value is T same) return same;
        try { return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture); }
        catch (Exception e) when (e is InvalidCastException or FormatException or OverflowException) { return defaultValue; }
    }
}
