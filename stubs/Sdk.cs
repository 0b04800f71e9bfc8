// Stand-ins for the outside SDKs the game calls: analytics (LANRIDORFlurry), ads (GBNHZinit: no ad
// network, so a listener is answered false at once) and the online sheets (LANRIDORCloud: reads
// <sheet>.csv from SHEETS_DIR, default sheets beside the program; a missing sheet gives no rows).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;

public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

    public void pSetEventStr(string eventName) => Console.WriteLine($"[analytics] {eventName}");
}

public static class GBNHZinit
{
    public static void AddOnLoadListener(Action<bool> listener) => listener(false);

    public static void RemoveOnLoadListener(Action<bool> listener) { }
}

public static class LANRIDORCloud
{
    public static T[] ReadSheet<T>(string spreadsheetId, string sheet)
    {
        string folder = Environment.GetEnvironmentVariable("SHEETS_DIR") ?? Path.Combine(AppContext.BaseDirectory, "sheets");
        string file = Path.Combine(folder, sheet + ".csv");
        if (!File.Exists(file)) return new T[0];
        using var csv = new CsvReader(new StreamReader(file), new CsvConfiguration(CultureInfo.InvariantCulture) { MemberTypes = MemberTypes.Fields });
        T[] rows = csv.GetRecords<T>().ToArray();
        Console.WriteLine($"[sheets] {sheet}: {rows.Length} rows");
        return rows;
    }
}
