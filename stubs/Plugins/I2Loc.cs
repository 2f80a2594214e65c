// Stand-in for the I2 Localization plug-in: Localize, LocalizationManager, SetLanguage and TermsPopup.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static string currentLanguage, languageFolder;

        // I2 keeps the player's language between runs: here a file "I2 Language" in the data folder, read at a start's first
        // look (English without it). Setting the language saves it and localizes the live Localize components again.
        public static string CurrentLanguage
        {
            get
            {
                if (languageFolder != Application.persistentDataPath)
                {
                    languageFolder = Application.persistentDataPath;
                    string saved = Path.Combine(languageFolder, "I2 Language");
                    currentLanguage = File.Exists(saved) ? File.ReadAllText(saved) : "English (United States)";
                }
                return currentLanguage;
            }
            set
            {
                currentLanguage = value;
                languageFolder = Application.persistentDataPath;
                File.WriteAllText(Path.Combine(languageFolder, "I2 Language"), value);
                foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>()) localize.OnLocalize();
            }
        }

        // The game's term table (Resources/I2Languages.txt beside the program), tab-separated: a "Key" line naming the
        // languages, then a term and its translation in each language.
        private static Dictionary<string, string[]> terms;
        private static string[] languages;

        public static string GetTermTranslation(string Term)
        {
            if (terms == null)
            {
                terms = new Dictionary<string, string[]>();
                languages = new string[0];
                string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.txt");
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] columns = line.Split('\t');
                        if (columns[0] == "Key") languages = columns;
                        else if (columns.Length > 1 && !line.StartsWith("#")) terms[columns[0]] = columns;
                    }
                }
            }
            string[] translations;
            int column = Array.IndexOf(languages, CurrentLanguage);
            return Term != null && column > 0 && terms.TryGetValue(Term, out translations) && column < translations.Length ? translations[column] : null;
        }
    }

    // On a language button: the click makes its language the current one.
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        public void ApplyLanguage()
        {
            LocalizationManager.CurrentLanguage = _Language;
        }
    }

    // Writes the translation of its term into the Text on the same object; a term without translation leaves the text as it is.
    public class Localize : MonoBehaviour
    {
        private string mTerm;

        public string Term { get { return mTerm; } set { SetTerm(value); } }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        public void OnLocalize()
        {
            string translation = LocalizationManager.GetTermTranslation(mTerm);
            Text text = GetComponent<Text>();
            if (translation != null && text != null)
            {
                text.text = translation;
            }
        }

        void OnEnable()
        {
            OnLocalize();
        }
    }

    // Editor only: shows a term picker in the inspector.
    [AttributeUsage(AttributeTargets.Field)]
    public class TermsPopup : Attribute
    {
    }
}
