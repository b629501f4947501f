// Stand-in for the maker's SDK (not in this project): the languages the editor offers and the
// current one.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;

namespace Zalvazo.Localization
{
    /// <summary>A language the editor offers, with its flag.</summary>
    public class LanguageInfo : CultureInfo
    {
        public LanguageInfo(string cultureName) : base(cultureName) { }

        /// <summary>The flag picture (a blank placeholder for every language).</summary>
        public Uri FlagUri
        {
            get { return new Uri("pack://application:,,,/Zalvazo.SDK;component/Flags/flag.png"); }
        }

        public bool IsCurrentCulure
        {
            get { return Thread.CurrentThread.CurrentUICulture.Name == Name; }
        }
    }

    /// <summary>Its assembly holds the intro texts.</summary>
    public class Language
    {
        static readonly string[] s_cultures = { "en-GB", "de-DE", "fr-FR", "es-ES", "it-IT" };

        public static ReadOnlyCollection<LanguageInfo> SupportedLanguages()
        {
            List<LanguageInfo> languages = new List<LanguageInfo>();
            foreach (string culture in s_cultures)
                languages.Add(new LanguageInfo(culture));
            return languages.AsReadOnly();
        }

        public static void SetCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
