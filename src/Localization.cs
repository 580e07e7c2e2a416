using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using TMPro;
/// <summary>
/// Static hub for translations and fonts. Text fields subscribe here and are sent a new font and
/// new text whenever the language changes. Failed lookups fall back to English inside
/// LocalizedText.
/// </summary>
public static class Localization
{
    public static bool TranslationsParsed { get; private set; }
    public static bool FontsLoaded { get; private set; }
    /// <summary>
    /// Rows 0 and 1 of the sheet are never entered into the dictionary. Translation keys start at
    /// row index 2.
    /// </summary>
    private const int FIRST_RELEVANT_ROW = 2;
    private const int CODES = 0; //for eaiser loading, these two columns define 
    private const int CONTEXT = 1; //code, and context
    private const string CSV_PATH = "localization_csv"; //sheet stored here
    private const char separator = '\t'; //standard
    private static List<List<string>> Columns=null;
    private static List<string> CodeList = null;
    private static List<LocalizedText> localizedTextObjects= null;
    private static Dictionary<(Languages, string), string> translationDictionary=null;
    private static Dictionary<Languages, TMP_FontAsset> fontLibrary = null;

    //All enums and string labels should sync up for ease of use
    public enum Languages { English = 2, Japanese, Polish, Brazilian, Latam, Russian, Chinese_Simplified, German, Spanish, French, Portugese, Ukranian, Turkish, Korean, Chinese_Traditional, Italian }
    /// <summary>
    /// Assigned from GameSettings only after all fonts have loaded. Until then it holds the enum
    /// default 0, which names no language.
    /// </summary>
    public static Languages Language { get; private set; }


    #region font fetching

    /// <summary>
    /// Languages without their own font share the English key, so the same asset is loaded again
    /// for each of them. Any value outside the switch also gets English.
    /// </summary>
    static string GetFontPath(Languages language)
    {
        switch(language)
        {
            case Languages.English: return FONT_ADRESS_ENGLISH;
            case Languages.Japanese: return FONT_ADRESS_JAPANESE;
            case Languages.Polish: return FONT_ADRESS_ENGLISH; //no font currently exists for polish
            case Languages.Brazilian: return FONT_ADRESS_ENGLISH;
            case Languages.Latam: return FONT_ADRESS_ENGLISH;
            case Languages.Russian: return FONT_ADRESS_RUSSIAN;
            case Languages.Chinese_Simplified: return FONT_ADRESS_CHINESE_SIMPLIFIED;
            case Languages.German: return FONT_ADRESS_ENGLISH;
            case Languages.Spanish: return FONT_ADRESS_SPANISH;
            case Languages.French: return FONT_ADRESS_ENGLISH;
            case Languages.Portugese: return FONT_ADRESS_ENGLISH;
            case Languages.Ukranian: return FONT_ADRESS_UKRANIAN;
            case Languages.Turkish: return FONT_ADRESS_ENGLISH;
            case Languages.Korean: return FONT_ADRESS_KOREAN;
            case Languages.Chinese_Traditional: return FONT_ADRESS_CHINESE_TRADITIONAL;
            case Languages.Italian: return FONT_ADRESS_ITALIAN;

        }

        return FONT_ADRESS_ENGLISH;
    }


    const string FONT_ADRESS_ENGLISH = "font_english";
    const string FONT_ADRESS_JAPANESE = "font_japanese";
    const string FONT_ADRESS_UKRANIAN = "font_ukranian";
    const string FONT_ADRESS_SPANISH = "font_spanish";
    const string FONT_ADRESS_ITALIAN = "font_italian";
    const string FONT_ADRESS_KOREAN = "font_korean";
    const string FONT_ADRESS_RUSSIAN = "font_russian";
    const string FONT_ADRESS_CHINESE_SIMPLIFIED = "font_chinese_simplified";
    const string FONT_ADRESS_CHINESE_TRADITIONAL = "font_chinese_traditional";

    #endregion



    /// <summary>
    /// Runs before any scene Awake. Everything before the first await runs at once and the rest
    /// finishes later, which is why consumers poll FontsLoaded and TranslationsParsed instead of
    /// awaiting.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] //steam needs to be initialized before awake in some instances, so this is the next lowest load method
    private static async void Initialize()
    { 
        TranslationsParsed = false;
        FontsLoaded = false;
        // Every static is recreated here so nothing carries over from a previous play session when
        // statics are not reloaded.
        CodeList = new List<string>();
        localizedTextObjects = new List<LocalizedText>(); //LocalizedTextFields will auto-subscribe. Author assigns the code via inspector
        translationDictionary = new Dictionary<(Languages, string), string>();
        Columns = new List<List<string>>(); //in this case columns refers to sections in a master csv file, where each section is the translation for one given language;
        Debug.Log($"language loaded as {Language} {(int)Language}");
        fontLibrary = new Dictionary<Languages, TMP_FontAsset>();


        // Fonts are awaited before the sheet load starts, so FontsLoaded is always true before
        // TranslationsParsed can become true.
        await FetchFonts();
        FontsLoaded = true;
        Language = GetLastUsedLanguage();
        Addressables.LoadAssetAsync<TextAsset>(CSV_PATH).Completed += Parse; //addressables are required for web build
                                                                                        //(web build won't have a persistent data path to load from)
    }

    /// <summary>
    /// Looking up locations first turns a missing key into a false result instead of a failed load.
    /// The handle is released because only the count is needed.
    /// </summary>
    private static async System.Threading.Tasks.Task<bool> AddressableKeyExists(string key)
    {
        var locationHandle = Addressables.LoadResourceLocationsAsync(key);
        await locationHandle.Task;

        bool exists = locationHandle.Result!=null && locationHandle.Result.Count > 0;
        Addressables.Release(locationHandle);
        return exists;
    }

    private static async System.Threading.Tasks.Task FetchFonts()
    {
        //prep a new library
        if (fontLibrary == null)
        {
            fontLibrary = new Dictionary<Languages, TMP_FontAsset>();
        }

        //async request all fonts asked for, store them in font library
        foreach (Languages langReference in Enum.GetValues(typeof(Languages)))
        {
            string path = GetFontPath(langReference);

            if (await AddressableKeyExists(path))
            {
                Debug.Log(path + " found for font");
                var handle = Addressables.LoadAssetAsync<TMP_FontAsset>(path);
                
                var result = await handle.Task;

                if (handle.Status == AsyncOperationStatus.Succeeded)
                {
                    // Keyed by language, not by path, so each language gets its own entry even
                    // when paths repeat.
                    fontLibrary.Add(langReference, result);
                    Debug.Log($"found and added font for {langReference}");
                }
                else
                {
                    Debug.LogWarning($"Failed to load font for {langReference}");
                }


            }
            else
            {
                Debug.LogWarning($"Warning no font found for {langReference}");
            }
        }

    }

    /// <summary>
    /// Any int casts without a range check. An index outside the enum finds no translations or font
    /// and falls back.
    /// </summary>
    private static Languages GetLastUsedLanguage()
    {
        return (Languages)GameSettings.LanguageIndex;
    }

    private static void Parse(AsyncOperationHandle<TextAsset> handle)
    {
        // On failure or empty text, TranslationsParsed stays false. Waiting LocalizedText
        // coroutines keep waiting and lookups keep returning placeholders.
        if(handle.Status == AsyncOperationStatus.Failed)
        {
            Debug.LogWarning("(Localization) could not load addressable. Aborting...");
            return;
        }
        TextAsset loadedText = handle.Result;
        string fileText = loadedText.text;
        if (string.IsNullOrEmpty(fileText)) {
            Debug.LogWarning("Localization Text Asset was empty. Aborting...");
            return;
        }

        Columns = ParseToColumns(fileText);

        // Lowercased first column, including the two rows the dictionary skips.
        CodeList = Columns[CODES]; //each language as its own column ofks, and contexts is stored in a spreadsheet, stored once per
                                   //translation. it is then converted to columns. column 1 is keys, column 2 is contexts, and then every column after
                                   //is a translation for that language, in the order defined by the Language enum.

        GenerateTranslationDictionary(); //from columns generate a 2 tiered dictionary. See function for conversion. It gets the job done.

        TranslationsParsed = true;
    }

    /// <summary>
    /// One entry per language and code, for rows from FIRST_RELEVANT_ROW on. A code that appears
    /// twice in the sheet makes Add throw, which leaves TranslationsParsed false.
    /// </summary>
    private static void GenerateTranslationDictionary()
    {
        foreach(Languages language in Enum.GetValues(typeof(Languages)))
        {
            for (int i = FIRST_RELEVANT_ROW; i < CodeList.Count; i++)
            {
                if (string.IsNullOrEmpty(CodeList[i])) { continue; } //blank rows carry no code
                translationDictionary.Add((language, CodeList[i]), GetWordFromRowAndLangauge(i, language));
            }
        }

    }

    private static string GetWordFromRowAndLangauge(int row, Languages language)
    {
        // Languages starts at English = 2, so the enum value is the column index directly, after
        // the code and context columns. New languages must be added to the enum in sheet column
        // order.
        return Columns[(int)language][row]; //order of rows mirrors language assignments
    }

    /// <summary>
    /// Keys are matched as given, while sheet codes are lowercased, so callers must pass lowercase
    /// codes. Every failure returns the code plus a suffix with succeeded false, for example "title
    /// TRANSLATION MISSING". LocalizedText spots these because the code is still in the text.
    /// </summary>
    public static string GetLocalizedTranslation(string code, out bool succeeded)
    {
        if (!TranslationsParsed)
        {
            Debug.LogWarning("tried to access localized translation before translation has parsed");
            succeeded = false;
            return code + " TRANSLATION STILL GENERATING";
        }

        if (translationDictionary == null)
        {
            Debug.LogWarning("translation Dictionary not set up");
            succeeded = false;
            return code + " LOCALIZATION NOT SET UP";
        }

        if (!translationDictionary.ContainsKey((Language, code)))
        {
            Debug.LogWarning($"translation Dictionary did not contain {code} for {Language}");
            succeeded = false;
            return code + " TRANSLATION MISSING";
        }

        string result= translationDictionary[(Language, code)];

        // An empty cell counts as missing, so the English fallback is used.
        if (string.IsNullOrEmpty(result))
        {
            succeeded = false;

            return code + "NO TEXT";
        }


        succeeded = true;
        return result;

    }


    /// <summary>
    /// Turns tab-separated lines into one list per column. Every column gets exactly one entry per
    /// line.
    /// </summary>
    private static List<List<string>> ParseToColumns(string csv)
    {
        // initialize empty 
        List<List<string>> parsedColumns = new List<List<string>>();

        //divide the csv into a list of every line;
        List<string> everyLine = new List<string>();
        everyLine.AddRange(csv.Split('\n'));

        //create a string of the first line, and split it into a counted array to use as a count of columns
        string firstLine= csv.Split('\n')[0];
        // Tabs plus one: a first line with 17 tabs gives 18 columns, which are code, context and
        // the 16 languages.
        int numberOfColumns = csv.Split('\n')[0].Count(c => c == separator) + 1; //length-1  counts tabs, not number of columns

        int lineCount = csv.Split('\n').Length;

        for (int c = 0; c < numberOfColumns; c++)
        {
            //at current column, create a list of strings to represent all lines from this column. 
            List<string> thisColumn = new List<string>();

            // A line with fewer fields than numberOfColumns, such as an empty one after a final
            // newline, gives an empty entry for each missing column.
            for (int l = 0; l < everyLine.Count; l++)
            {
                //look at current line, split it into individual tab searated words (this is why the separator must be a tab)
                string[] fields = everyLine[l].Split(separator);
                string line = c < fields.Length ? fields[c] : "";
                // Trimming also strips a trailing '\r' left by Windows line endings, which would
                // otherwise end up in the last column.
                line = line.TrimStart();
                line = line.TrimEnd();
                if (c == CODES) { line = line.ToLower(); }  //in this case the column is the codes column, we want these lower-caps to make our
                                                            //key look-ups easier

                thisColumn.Add(line); //assign the word in line l to the thisColumn at index l (which at this parlet matches up to the current line)

            }
            parsedColumns.Add(thisColumn); //move thisColumn of strings into our parsedColumn list

        }

        return parsedColumns; //this now represents a Ragged array of words, which we can use to look up translations.
    }

    /// <summary>
    /// Compares against the lowercased sheet codes, rows 0 and 1 included. Before parsing the list
    /// is empty, so every code fails.
    /// </summary>
    public static bool IsCodeValid(string code)
    {
        if(!CodeList.Contains(code))
        {
            Debug.LogWarning("(localization) code "+code+" not found. aborting...");
            return false;
        }

        return true;
    }

    /// <summary>
    /// A call with the current language returns without refreshing any field. Language is set
    /// before the font check, so CurrentFont below already reflects the new language.
    /// </summary>
    public static void SetLanguage(Languages newLanguage)
    {
        if (Language == newLanguage)
        {
            Debug.LogWarning("(Localization) Attempting to set same language. Aborting...");
            return;
        }

        Language = newLanguage;

        if(!CurrentFontExists)
        {
            Debug.LogWarning("tried to change to a non-existant font. falling back to english...");
        }

        if(localizedTextObjects!=null && localizedTextObjects.Count>0)
        {
            Debug.Log("update all text fields");
            var newFont = CurrentFont; //save once, because it may fall back to english and log a warning for each iteration of the loop

            foreach (LocalizedText lc in localizedTextObjects) //tell all localized text fields to update
            {
                // Destroyed Unity objects compare equal to null, so fields destroyed without
                // unsubscribing are skipped.
                if (lc == null)
                {
                    Debug.LogWarning("localized text field not unsubscribed prior to deletion");
                }
                else
                {
                    try
                    {
                        lc.UpdateFont(newFont);
                        lc.UpdateLocalizedText();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }
    }

    /// <summary>
    /// CurrentFont needs an English entry. If the English font failed to load, both CurrentFont and
    /// GetFallbackFont throw.
    /// </summary>
    public static bool CurrentFontExists => fontLibrary.ContainsKey(Language) && fontLibrary[Language] != null;

    public static TMP_FontAsset CurrentFont => !CurrentFontExists ? fontLibrary[Languages.English] : fontLibrary[Language]; //return english font if no font is found


    internal static bool IsSubscribed(LocalizedText toCheck)
    {
        if(localizedTextObjects==null) {Debug.LogWarning("localized text objects have not been set up. aborting...");return false; }
        return localizedTextObjects.Contains(toCheck);
    }
    /// <summary>
    /// Duplicates are rejected, so each field is refreshed only once per language change.
    /// </summary>
    internal static void Subscribe(LocalizedText toAdd)
    {
        if (localizedTextObjects == null)
        {
            localizedTextObjects = new List<LocalizedText>();
        }
        if(localizedTextObjects.Contains(toAdd)==true) { Debug.LogWarning("attempting to add already subscribed LocalizedText. Aborting..."); return;}

        localizedTextObjects.Add(toAdd);
    }

    internal static void Unsubscribe(LocalizedText toRemove)
    {
        if(localizedTextObjects==null) { Debug.LogWarning("attemping to unsubscribe from a non-initialized Localiser. aborting..."); return; }
        if(localizedTextObjects.Count==0) { Debug.LogWarning("attempting to unsubscribe from empty localization list. aborting..."); return; }
        if(!localizedTextObjects.Contains(toRemove)) { Debug.LogWarning("attempting to unsubscribe object that was never subscribed. aborting..."); return; }
        localizedTextObjects.Remove(toRemove);
    }

    internal static TMP_FontAsset GetFallbackFont()
    {
        return fontLibrary[Languages.English];
    }

    /// <summary>
    /// Throws if the code is not in the sheet or the sheet has not been parsed yet.
    /// </summary>
    internal static string GetFallbackTranslation(string my_code)
    {
        return translationDictionary[(Languages.English, my_code)];
    }
}
