// Stand-in for I2 Localization's I2.Loc.LocalizationManager: terms from the plain CSV Data/Localization.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }

    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;

        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        static List<string> s_languages;
        static Dictionary<string, string[]> s_terms;
        static int s_current;

        static void load()
        {
            if (s_terms != null) return;
            s_languages = new List<string>();
            s_terms = new Dictionary<string, string[]>();
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "Localization.csv");
            if (!File.Exists(path)) return;
            List<List<string>> rows = parseCsv(File.ReadAllText(path));
            if (rows.Count == 0) return;
            for (int i = 1; i < rows[0].Count; i++) s_languages.Add(rows[0][i].Trim());
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || row[0].Length == 0) continue;
                string[] texts = new string[s_languages.Count];
                for (int i = 0; i < texts.Length; i++) texts[i] = i + 1 < row.Count ? row[i + 1] : "";
                s_terms[row[0]] = texts;
            }
        }

        // RFC 4180 style: quoted fields may hold commas, line breaks and doubled quotes.
        static List<List<string>> parseCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') { quoted = true; any = true; }
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
                else if (c == '\r') { }
                else if (c == '\n') { if (any || field.Length > 0) row.Add(field.ToString()); rows.Add(row); row = new List<string>(); field.Clear(); any = false; }
                else { field.Append(c); any = true; }
            }
            if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
            rows.RemoveAll(r => r.Count == 0);
            return rows;
        }

        public static string CurrentLanguage
        {
            get { load(); return s_current < s_languages.Count ? s_languages[s_current] : ""; }
            set
            {
                load();
                int i = s_languages.IndexOf(value);
                if (i < 0 || i == s_current) return;
                s_current = i;
                LocalizeAll(true);
            }
        }

        /// <summary>
        /// SkipDisabled is ignored in this stub, so every language column of the CSV is returned.
        /// I2 Localization leaves out languages disabled in its sources.
        /// </summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            load();
            return new List<string>(s_languages);
        }

        /// <summary>
        /// FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers and localParametersRoot are ignored in
        /// this stub. I2 Localization uses them to reshape right-to-left text and to find local
        /// parameter providers.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            load();
            string[] texts;
            if (Term == null || !s_terms.TryGetValue(Term, out texts)) return null;
            int lang = overrideLanguage != null && s_languages.Contains(overrideLanguage) ? s_languages.IndexOf(overrideLanguage) : s_current;
            string translation = lang < texts.Length ? texts[lang] : "";
            // A missing translation falls back to the first language that has one.
            if (string.IsNullOrEmpty(translation)) translation = Array.Find(texts, t => !string.IsNullOrEmpty(t));
            if (translation != null && applyParameters) ApplyLocalizationParams(ref translation);
            return translation;
        }

        // Replaces each {[NAME]} with the value the first parameter manager knows for NAME.
        public static void ApplyLocalizationParams(ref string translation)
        {
            if (translation == null) return;
            int start = 0;
            while ((start = translation.IndexOf("{[", start, StringComparison.Ordinal)) >= 0)
            {
                int end = translation.IndexOf("]}", start + 2, StringComparison.Ordinal);
                if (end < 0) break;
                string param = translation.Substring(start + 2, end - start - 2), value = null;
                foreach (ILocalizationParamsManager manager in ParamManagers)
                    if ((value = manager.GetParameterValue(param)) != null) break;
                if (value == null) { start = end + 2; continue; }
                translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                start += value.Length;
            }
        }

        /// <summary>
        /// In this stub LocalizeAll only raises OnLocalizeEvent, and Force is ignored. I2
        /// Localization also refreshes every Localize component in the loaded scenes.
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
            OnLocalizeEvent?.Invoke();
        }
    }
}
