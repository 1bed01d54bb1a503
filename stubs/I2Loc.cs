// Stand-in for the I2 Localization plug-in (not its maker's code): one language source read from
// Resources/languages.txt (a row a term, a column a language), the current language kept in PlayerPrefs,
// and the Localize component, which puts its term's translation into its Text after its callback has run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace I2.Loc
{
    public class LanguageSource
    {
        readonly List<string[]> rows = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "languages.txt")).Select(l => l.Split('\t')).ToList();

        public List<string> GetLanguages() => rows[0].Skip(1).ToList();

        internal string GetTranslation(string term) => rows.First(r => r[0] == term)[GetLanguages().IndexOf(LocalizationManager.CurrentLanguage) + 1];
    }

    public static class LocalizationManager
    {
        public static readonly List<LanguageSource> Sources = new List<LanguageSource> { new LanguageSource() };

        public static string CurrentLanguage
        {
            get => PlayerPrefs.GetString("Language", Sources[0].GetLanguages()[0]);
            set
            {
                PlayerPrefs.SetString("Language", value);
                foreach (var localize in Localize.all.Where(l => l.gameObject.activeInHierarchy)) localize.OnLocalize();
            }
        }
    }

    public class Localize : MonoBehaviour
    {
        internal static readonly List<Localize> all = new List<Localize>();
        public static string MainTranslation;
        public string Term;
        public UnityEvent Callback = new UnityEvent();

        void Awake() => all.Add(this);
        void OnEnable() => OnLocalize();

        internal void OnLocalize()
        {
            MainTranslation = LocalizationManager.Sources[0].GetTranslation(Term);
            Callback.Invoke();
            GetComponent<Text>().text = MainTranslation;
        }
    }
}
