/*
 * Maps a picker choice of display language to a culture, and applies it both to the generated
 * AppResources and to the platform through the ILocalize dependency service. The constructor
 * records the starting culture in static state and selects the matching picker entry. It then
 * rewrites the first list entry to append that culture's native name. The list and the starting
 * culture are static, so every instance shares them. The SelectedLang setter compares against the
 * rewritten first entry to map it back to the starting culture.
 */
using miraVan.Services;
using System.Collections.ObjectModel;
using System.Resources;
using Xamarin.Forms;

namespace miraVan.Model
{
    public partial class LanguagePickerModel
    {
        /// <summary>
        /// The language model shared by every page; created once by the first page that needs it.
        /// </summary>
        public static LanguagePickerModel Language { get; set; }

        /// <summary>
        /// Picker entries in display order: the first stands for the culture passed to the
        /// constructor, and the others match the case labels in SelectedLang.
        /// </summary>
        static ObservableCollection<string> list = new ObservableCollection<string>()
        {
            "系統語言",
            "繁體中文",
            "简体中文",
            "English",
            "日本語"
        };

        public ObservableCollection<string> LanguageList
        {
            get
            {
                return list;
            }
        }

        string selectedlang;
        public string SelectedLang
        {
            set
            {
                // Any string is stored, but one that matches no case below leaves both cultures
                // unchanged.
                selectedlang = value;
                // list[0] reads "系統語言 - <culture>" once a constructor has run.
                switch (selectedlang == list[0] ? "系統語言" : selectedlang)
                {
                    case "English":
                        miraVan.Resx.AppResources.Culture = new System.Globalization.CultureInfo("en");
                        DependencyService.Get<ILocalize>().SetLanguage(new System.Globalization.CultureInfo("en"));
                        break;
                    case "繁體中文":
                        miraVan.Resx.AppResources.Culture = new System.Globalization.CultureInfo("zh-Hant");
                        DependencyService.Get<ILocalize>().SetLanguage(new System.Globalization.CultureInfo("zh-Hant"));
                        break;
                    case "简体中文":
                        miraVan.Resx.AppResources.Culture = new System.Globalization.CultureInfo("zh-Hans");
                        DependencyService.Get<ILocalize>().SetLanguage(new System.Globalization.CultureInfo("zh-Hans"));
                        break;
                    case "日本語":
                        miraVan.Resx.AppResources.Culture = new System.Globalization.CultureInfo("ja");
                        DependencyService.Get<ILocalize>().SetLanguage(new System.Globalization.CultureInfo("ja"));
                        break;
                    case "系統語言":
                        miraVan.Resx.AppResources.Culture = system_Language;
                        DependencyService.Get<ILocalize>().SetLanguage(system_Language);
                        break;
                }
            }
        }
        /// <summary>
        /// Null until a constructor runs; the first-entry case hands this culture to both
        /// AppResources and ILocalize.
        /// </summary>
        static System.Globalization.CultureInfo system_Language = null;

        /// <summary>
        /// 設定語言環境
        /// </summary>
        /// <param name="currentlang">目前語言環境</param>
        public LanguagePickerModel(System.Globalization.CultureInfo currentlang)
        {
            system_Language = currentlang;

            // Only exact culture names map to a named entry. A starting culture of zh-Hant selects
            // 繁體中文, while zh-TW or en-US fall to default and keep the starting culture as it is.
            switch (system_Language.Name)
            {
                case "en":
                    SelectedLang = "English";
                    break;
                case "zh-Hant":
                    SelectedLang = "繁體中文";
                    break;
                case "zh-Hans":
                    SelectedLang = "简体中文";
                    break;
                case "ja":
                    SelectedLang = "日本語";
                    break;
                default:
                    miraVan.Resx.AppResources.Culture = system_Language;
                    SelectedLang = "系統語言";
                    break;
            }
            list[0] = "系統語言 - " + currentlang.NativeName;
        }
    }
}
