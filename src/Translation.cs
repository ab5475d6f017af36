/*
 * Serves UI text by key from a translation table loaded out of a JSON TextAsset under Resources.
 * The chosen language is kept in PlayerPrefs as a display name such as "Deutsch", defaulted on
 * first read from the device's system language. Separate switch tables map that name to a
 * resource-file suffix, a back-end name and a culture code. The static table and the language list
 * fill lazily on the first GetText or GetAvailableLanguages call. UpdateLanguage posts the new
 * language to the server and saves it, and its callback reloads the table, destroys persistent
 * objects and reloads the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

public class Translation : MonoBehaviour
{
    /// <summary>
    /// Null until the first load, then replaced with a new dictionary on each load, so entries from
    /// an earlier language never linger.
    /// </summary>
    public static Dictionary<string, string> translationDictionary;
    /// <summary>
    /// Display names offered for selection, chosen by publishing flavour during the same load.
    /// </summary>
    public static List<string> availableLanguages;

    public static string GetText(string key)
    {
        // A missing key comes back wrapped in markers, e.g. GetText("play") with no entry yields
        // "###play###", so gaps show up on screen as well as in the log.
        string returnString = "###" + key + "###";

        // Lazy load, so the first lookup also decides which file and language list are used.
        if (translationDictionary == null)
        {
            LoadTranslationsFromFile();
        }
        // An ordinal, case-sensitive comparison, so only the exact stored value "ZULU" takes this
        // path; UpdateLanguage stores that value when passed it as the key.
        if (GetSavedLanguage() == "ZULU")
        {
            if (translationDictionary.ContainsKey(key))
            {
                returnString = translationDictionary[key];
                // In this mode a found value stays as is only when it equals "ZZZZ"; every other
                // found value becomes "Z..Z", while missing keys still get the ### form.
                if (!returnString.Equals("ZZZZ"))
                {
                    returnString = "Z..Z";
                }
            }
            else
            {
                Util.DebugLog("###Translation.GetText(), no translation for: " + key);
            }
        }
        else if (translationDictionary.ContainsKey(key))
        {
            returnString = translationDictionary[key];
        }
        else
        {
            Util.DebugLog("###Translation.GetText(), no translation for: " + key);
        }

        return returnString;
    }

    public static string GetSavedLanguage()
    {        
        // The first call writes a default, so the key exists on every later call and the language
        // stays fixed until UpdateLanguage overwrites it.
        if (!PlayerPrefs.HasKey("ASDFLKJASFD2321-O3000zk"))
        {
            // Application.systemLanguage gives an enum name, e.g. "German", which the mapping
            // turns into "Deutsch".
            string systemLanguage = GetJsonLanguageCodeFromSystemLanguage(Application.systemLanguage.ToString());
            PlayerPrefs.SetString("ASDFLKJASFD2321-O3000zk", systemLanguage);
        }
        
        string languageCode = PlayerPrefs.GetString("ASDFLKJASFD2321-O3000zk");
        return languageCode;
    }

    private static void LoadTranslationsFromFile()
    {
        string languagePref = GetSavedLanguage();
        TextAsset jsonTextLanguageFile;
        // E.g. "Français" gives "Translation_File_fr_FR"; "English" and any unlisted name give the
        // en_EN file.
        string translationFilename = "Translation_File_" + GetLanguageAbbreviation(languagePref);
        jsonTextLanguageFile = Resources.Load(translationFilename) as TextAsset; // this file is in Assets/Resources

        // A missing asset for the chosen language falls back to the Russian file under Russia
        // publishing and to the English file otherwise, e.g. "日本語" with no ja_JP asset.
        if (Util.IsRussiaPublished())
        {
            if (jsonTextLanguageFile == null)
                jsonTextLanguageFile = Resources.Load("Translation_File_ru_RU") as TextAsset;//default to russian language for Russian publishing
        }
        else
        {
            if (jsonTextLanguageFile == null)
                jsonTextLanguageFile = Resources.Load("Translation_File_en_EN") as TextAsset;//default to english if language file doesn't exist
        }

        // Needs the chosen or fallback asset to exist; if both are missing, the null asset makes
        // ToString throw and no table is built.
        string stringLanguageFile = jsonTextLanguageFile.ToString();
        // The top-level JSON object's keys are the translation keys, and each value becomes a
        // string when added.
        var jsonLanguageNode = JSON.Parse(stringLanguageFile);
        JSONClass translationsJSON = jsonLanguageNode.AsObject;

        translationDictionary = new Dictionary<string, string>();

        foreach (var key in translationsJSON.keys)
        {
            translationDictionary.Add(key, translationsJSON[key]);
        }

        // The list is rebuilt on every load and follows the publishing flavour, not which
        // translation files are present.
        if (Util.IsGameLevelOnePublished())
        {
            availableLanguages = new List<string>
            {
                "English",
                "Indonesian",
                "Filipino",
                "Malay",
                "ไทย",
                "Tiếng Việt",
                "Español"
            };
        }
        else if (Util.IsRussiaPublished())
        {
            // Runs after the dictionary is filled, since it edits entries in it.
            ClashFootballSubstitutions();
            availableLanguages = new List<string>
            {
                "English",
                "Русский",
                "Türkçe",
                "العربية",
                "中文 (简体)",
                "中文 (繁體)"
            };
        }
        else
        {
            availableLanguages = new List<string>
            {
                "English",
                "Español",
                "Français",
                "Deutsch",
                "Italiano",
                "Nederlands",
                "Português",
                "Türkçe",
                "Русский",
                "Polski",
                "中文 (简体)",
                "中文 (繁體)"

            };
        }
    }

    /// <summary>
    /// Rewrites branding text in three fixed keys. Keys that are absent are skipped, and Replace
    /// changes every occurrence of "Football Clash" in a value.
    /// </summary>
    static void ClashFootballSubstitutions()
    {
        List<string> keysToCheck = new List<string>();
        keysToCheck.Add("friend-invite-link");
        keysToCheck.Add("league-invite-link");
        keysToCheck.Add("rate-app-question");

        foreach (string key in keysToCheck)
        {
            if (translationDictionary.ContainsKey(key))
            {
                translationDictionary[key] = translationDictionary[key].Replace("Football Clash", "Clash Football");
            }
        }
    }

    /// <summary>
    /// Maps Unity system-language names to the display names stored as the language preference.
    /// "English" and any unlisted name hit the default, which gives Russian under Russia publishing
    /// and English otherwise.
    /// </summary>
    public static string GetJsonLanguageCodeFromSystemLanguage(string systemLanguage)
    {
        switch (systemLanguage)
        {
            case "Arabic":
                return "العربية";
            case "Spanish":
                return "Español";
            case "French":
                return "Français";
            case "German":
                return "Deutsch";
            case "Italian":
                return "Italiano";
            case "Dutch":
                return "Nederlands";
            case "Portuguese":
                return "Português";
            case "Turkish":
                return "Türkçe";
            case "Russian":
                return "Русский";
            case "Japanese":
                return "日本語";
            case "Korean":
                return "한국어";
            case "ChineseSimplified":
                return "中文 (简体)";
            case "ChineseTraditional":
                return "中文 (繁體)";
            case "Zulu":
                return "Zulu";
            case "Polish":
                return "Polski";
            case "Indonesian":
                return "Indonesian";
            case "Thai":
                return "ไทย";
            case "Vietnamese":
                return "Tiếng Việt";
            default:
                if (Util.IsRussiaPublished())
                {
                    return "Русский";
                }
                return "English";
        }
    }

    /// <summary>
    /// Turns a stored display name into the name sent to the back end, e.g. "Polski" gives
    /// "Polish". It also covers Filipino and Malay, which the system-language mapping never
    /// produces; anything unlisted gives "English".
    /// </summary>
    public static string GetLanguageCodeForBackEnd(string languageCode)
    {
        switch (languageCode)
        {
            case "العربية":
                return "Arabic";
            case "Español":
                return "Spanish";
            case "Français":
                return "French";
            case "Deutsch":
                return "German";
            case "Italiano":
                return "Italian";
            case "Nederlands":
                return "Dutch";
            case "Português":
                return "Portuguese";
            case "Türkçe":
                return "Turkish";
            case "Русский":
                return "Russian";
            case "日本語":
                return "Japanese";
            case "한국어":
                return "Korean";
            case "中文 (简体)":
                return "ChineseSimplified";
            case "中文 (繁體)":
                return "ChineseTraditional";
            case "Zulu":
                return "Zulu";
            case "Polski":
                return "Polish";
            case "Indonesian":
                return "Indonesian";
            case "Filipino":
                return "Filipino";
            case "Malay":
                return "Malay";
            case "ไทย":
                return "Thai";
            case "Tiếng Việt":
                return "Vietnamese";
            default:
                return "English";
        }
    }

    /// <summary>
    /// Returns each culture string exactly as listed, and any unlisted name, "English" included,
    /// gives "en-US".
    /// </summary>
    public static string GetLanguageISOCultureCode(string languageCode)
    {
        switch (languageCode)
        {
            case "English":
                return "en-US";
            case "العربية":
                return "ar_EG";
            case "Español":
                return "es-ES";
            case "Français":
                return "fr-FR";
            case "Deutsch":
                return "de-DE";
            case "Italiano":
                return "it-IT";
            case "Nederlands":
                return "nl-NL";
            case "Português":
                return "pt-PT";
            case "Türkçe":
                return "tr-TR";
            case "Русский":
                return "ru-RU";
            case "日本語":
                return "ja-JP";
            case "한국어":
                return "ko-KR";
            case "中文 (简体)":
                return "zh-CN";
            case "中文 (繁體)":
                return "zh-TW";
            case "Zulu":
                return "zu-ZA";
            case "Polski":
                return "pl-PL";
            case "Indonesian":
                return "id_ID";
            case "Filipino":
                return "en-PH";
            case "Malay":
                return "ms-MY";
            case "ไทย":
                return "th-TH";
            case "Tiếng Việt":
                return "vi-VN";
            default:
                return "en-US";
        }
    }

    public static Dictionary<string, int> nonWebGLLanguages = new Dictionary<string, int>()
    {
        {"Русский",0},
        {"日本語",0},
        {"한국어",0},
        {"中文 (简体)",0},
        {"中文 (繁體)",0}
    };

    /// <summary>
    /// Supplies the suffix of the Resources file name that LoadTranslationsFromFile loads. "Zulu",
    /// "English" and unlisted names all give "en_EN"; Filipino gives "fil_PH" here, unlike its
    /// culture code.
    /// </summary>
    public static string GetLanguageAbbreviation(string languageCode)
    {
        switch (languageCode)
        {
            case "العربية":
                return "ar_EG";
            case "Español":
                return "es_ES";
            case "Français":
                return "fr_FR";
            case "Deutsch":
                return "de_DE";
            case "Italiano":
                return "it_IT";
            case "Nederlands":
                return "nl_NL";
            case "Português":
                return "pt_PT";
            case "Türkçe":
                return "tr_TR";
            case "Русский":
                return "ru_RU";
            case "日本語":
                return "ja_JP";
            case "한국어":
                return "ko_KR";
            case "中文 (简体)":
                return "zh_CN";
            case "中文 (繁體)":
                return "zh_TW";
            case "Polski":
                return "pl_PL";
            case "Indonesian":
                return "id_ID";
            case "Filipino":
                return "fil_PH";
            case "Malay":
                return "ms_MY";
            case "ไทย":
                return "th_TH";
            case "Tiếng Việt":
                return "vi_VN";
            default:
                return "en_EN";
        }
    }

    /// <summary>
    /// An instance method because the request component is added to this object and calls back into
    /// it. Modals close and the loading screen appears before the request starts; this expects an
    /// object named GameManager to exist.
    /// </summary>
    public void UpdateLanguage(string newLanguage, string languageKey)
    {
        ModalController.Instance().closeAllModals();
        GameObject.Find("GameManager").GetComponent<GameManager>().DrawLoadingActionScreen();
        Util.DebugLog("###UpdateLanguage, language param = " + newLanguage);
        // The key "ZULU" forces the name sent to the server to "Zulu", whatever newLanguage was.
        if (languageKey == "ZULU")
        {
            newLanguage = "Zulu";
        }
        AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "updatelang");
        postData.Add("lang", newLanguage);
        request.Post(postData, new AjaxRequestWWWCallback(UpdateLanguageCallback));
        // The key is saved, not newLanguage, and it is written right after the request starts, so
        // the callback's reload reads the new value through GetSavedLanguage.
        PlayerPrefs.SetString("ASDFLKJASFD2321-O3000zk", languageKey);
    }

    private void UpdateLanguageCallback(UnityWebRequest response)
    {
        // The response body is only logged, and the reload below runs whatever the server
        // answered.
        Util.DebugLog("UpdateLanguageCallback, response.downloadHandler.text = " + response.downloadHandler.text);
        LoadTranslationsFromFile();
        // These objects are destroyed before the reload so the reloaded scene creates them fresh
        // with the new language's text.
        Destroy(GameObject.Find("GameManager"));
        Destroy(GameObject.Find("PlatformManager"));
        Destroy(GameObject.Find("SocketClient"));
        Destroy(GameObject.Find("PersistantCanvas"));
        // The coroutine runs on this component, so it depends on this object staying alive during
        // the reload.
        StartCoroutine(Util.ReloadScene());
    }

    public static List<string> GetAvailableLanguages()
    {
        // Shares the lazy load with GetText, so whichever is called first builds both the table
        // and the list.
        if (availableLanguages == null)
        {
            LoadTranslationsFromFile();
        }
        return availableLanguages;
    }
}
