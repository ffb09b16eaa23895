// Stands in for I2 Localization (I2.Loc): terms per language, imported from I2's CSV format
// ("Key;Type;Desc;Language1;Language2;..." with a header row).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc;

public enum eSpreadsheetUpdateMode { Replace }

public class LanguageData
{
    public string Name;
}

public class LanguageSource
{
    public List<LanguageData> mLanguages = new List<LanguageData>();
    readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

    // Replace: the CSV's languages and terms replace everything the source held. One line a row, no quoting.
    public void Import_CSV(string category, string csv, eSpreadsheetUpdateMode mode, char separator)
    {
        List<string[]> rows = csv.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).Select(l => l.Split(separator)).ToList();
        mLanguages.Clear();
        terms.Clear();
        if (rows.Count == 0) return;
        for (int c = 3; c < rows[0].Length; c++) mLanguages.Add(new LanguageData { Name = rows[0][c] });
        foreach (string[] row in rows.Skip(1))
        {
            var texts = new string[mLanguages.Count];
            for (int c = 0; c < texts.Length; c++) texts[c] = c + 3 < row.Length ? row[c + 3] : string.Empty;
            terms[row[0]] = texts;
        }
    }

    internal string Get(string term, string language)
    {
        int i = mLanguages.FindIndex(l => l.Name == language);
        return i >= 0 && terms.TryGetValue(term, out string[] texts) ? texts[i] : null;
    }
}

public static class LocalizationManager
{
    static List<LanguageSource> sources;
    static string current;

    public static List<LanguageSource> Sources { get { Init(); return sources; } }

    // A language that no source has is ignored.
    public static string CurrentLanguage
    {
        get { Init(); return current; }
        set { if (Sources.Exists(s => s.mLanguages.Exists(l => l.Name == value))) current = value; }
    }

    public static string GetTermTranslation(string term)
    {
        foreach (LanguageSource s in Sources)
        {
            string text = s.Get(term, current);
            if (text != null) return text;
        }
        return null;
    }

    // Refreshes I2's Localize components; the game has none (it reads terms with GetTermTranslation).
    public static void LocalizeAll() { }

    static void Init()
    {
        if (sources != null) return;
        var source = new LanguageSource();
        source.Import_CSV(string.Empty, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv")), eSpreadsheetUpdateMode.Replace, ';');
        sources = new List<LanguageSource> { source };
        current = source.mLanguages.Count > 0 ? source.mLanguages[0].Name : null;
    }
}
