// Stand-in for the I2 Localization plug-in: Localize, LocalizationManager and TermsPopup.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "English (United States)";

        // The game's term table (Resources/I2Languages.txt beside the program): "term=translation" lines, English.
        private static Dictionary<string, string> terms;

        public static string GetTermTranslation(string Term)
        {
            if (terms == null)
            {
                terms = new Dictionary<string, string>();
                string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.txt");
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0 && !line.StartsWith("#"))
                        {
                            terms[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                    }
                }
            }
            string translation;
            return Term != null && terms.TryGetValue(Term, out translation) ? translation : null;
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
