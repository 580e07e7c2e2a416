/*
 * Builds an in-game command console entirely in code: an overlay canvas with a log, a single-line
 * input and up to five prefix suggestions. A command is a handler keyed by lowercase name; it
 * receives the words after the name and returns text to log. Handlers come from public static
 * methods tagged with ConsoleCommandAttribute (found by reflection over all loaded assemblies),
 * from three built-ins, and from RegisterCommand. Awake must run before anything else touches the
 * console, because it sets the static instance, builds the UI and registers commands. Update then
 * reads the toggle key, Enter, the history arrows and Tab completion each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;


public class DeveloperConsole : MonoBehaviour
{
    /// <summary>
    /// Set by the latest Awake. RegisterCommand reads it, so registering before any console exists
    /// fails.
    /// </summary>
    public static DeveloperConsole instance;
    /// <summary>
    /// Keys are lowercase command names, and registering an existing name replaces its handler.
    /// </summary>
    private Dictionary<string, Func<string[], string>> commandMap = new Dictionary<string, Func<string[], string>>();
    private List<string> commandHistory = new List<string>();
    /// <summary>
    /// Counts steps back from the newest history entry, where -1 means no entry is shown.
    /// </summary>
    private int historyIndex = -1;

    private GameObject consoleUI;
    private TMP_InputField inputField;
    private TextMeshProUGUI logText;
    private bool isOpen = false;
    public bool GetIsOpen => isOpen;

    private GameObject suggestionPanel;
    private List<string> currentSuggestions = new List<string>();
    /// <summary>
    /// -1 means Tab has not cycled since the last edit, so the first Tab picks entry 0.
    /// </summary>
    private int suggestionIndex = -1;
    /// <summary>
    /// Fixed slots built once in CreateConsoleUI; slot 0 is drawn lowest, right above the input.
    /// </summary>
    private List<TextMeshProUGUI> suggestionTexts = new List<TextMeshProUGUI>();
    private const int maxSuggestions = 5;

    /// <summary>
    /// The new object is active, so Awake runs inside AddComponent and the console is usable once
    /// this returns.
    /// </summary>
    public static void Initialize()
    {
        GameObject obj = new GameObject("DeveloperConsole");
        obj.AddComponent<DeveloperConsole>();
    }

    void Awake()
    {
        instance = this;

        CreateConsoleUI();
        RegisterAllCommands();

        // Hides the panel at once without animation, leaving isOpen false.
        CloseConsole();
    }

    void Start()
    {
        // Because Awake left the console closed, this toggle makes every new console slide open on
        // its first frame.
        ToggleConsole();
    }

    void Update()
    {
        // The back quote key closes and reopens the console; the other keys are only read while
        // it is open.
        if (Input.GetKeyDown(KeyCode.BackQuote)) ToggleConsole();
        if (!isOpen) return;

        if (Input.GetKeyDown(KeyCode.Return))
        {
            // The field is cleared and focused again so the next command can be typed at once.
            ExecuteCommand(inputField.text);
            inputField.text = "";
            inputField.ActivateInputField();
            ClearSuggestions();
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) && commandHistory.Count > 0)
        {
            // With history [a, b, c], Up gives index 0 (c), then 1 (b), then 2 (a), and further
            // presses stay clamped at a.
            historyIndex = Mathf.Clamp(historyIndex + 1, 0, commandHistory.Count - 1);
            inputField.text = commandHistory[commandHistory.Count - 1 - historyIndex];
            inputField.caretPosition = inputField.text.Length;
            UpdateSuggestions();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) && commandHistory.Count > 0)
        {
            // Down walks back toward newer entries; at -1 the field is emptied instead of showing
            // an entry.
            historyIndex = Mathf.Clamp(historyIndex - 1, -1, commandHistory.Count - 1);
            inputField.text = historyIndex >= 0 ? commandHistory[commandHistory.Count - 1 - historyIndex] : "";
            inputField.caretPosition = inputField.text.Length;
            UpdateSuggestions();
        }

        if (Input.GetKeyDown(KeyCode.Tab) && currentSuggestions.Count > 0)
        {
            // With three suggestions, repeated Tab presses pick entries 0, 1, 2, 0, and so on.
            suggestionIndex = (suggestionIndex + 1) % currentSuggestions.Count;
            inputField.text = currentSuggestions[suggestionIndex];
            inputField.caretPosition = inputField.text.Length;
        }
        else if (Input.anyKeyDown && !Input.GetKeyDown(KeyCode.Tab) && !Input.GetKeyDown(KeyCode.UpArrow) && !Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Any other key restarts cycling and rebuilds the list from the current text.
            suggestionIndex = -1;
            UpdateSuggestions();
        }

        if (currentSuggestions.Count > 0 && inputField.text.Length <= 0)
        {
            // Hides leftover suggestions once the field is empty, for example after backspacing
            // everything away.
            ClearSuggestions();
        }
    }

    public void ToggleConsole()
    {
        isOpen = !isOpen;

        // Stops a slide that is still running so only one animation moves the panel. The new slide
        // starts from wherever the panel currently is.
        StopAllCoroutines();
        StartCoroutine(SlideConsole(isOpen));

        if (isOpen)
        {
            inputField.ActivateInputField();
            inputField.text = "";
            // Opening resets the history position, so the next Up shows the newest command.
            historyIndex = -1;
            ClearSuggestions();
        }
        else
        {
            inputField.DeactivateInputField();

            inputField.text = " ";
        }
    }

    /// <summary>
    /// The panel stays active during both directions, so closing is visible. Unscaled time keeps
    /// the slide running even with time scale 0. At 60 frames per second the 0.25 s slide takes
    /// about 15 frames, and Lerp clamps a last step that passes 1.
    /// </summary>
    private IEnumerator SlideConsole(bool opening)
    {
        consoleUI.SetActive(true);

        RectTransform rt = consoleUI.GetComponent<RectTransform>();
        Vector2 startPos = rt.anchoredPosition;
        // Open means zero offset, and hidden means shifted up by one panel height.
        Vector2 endPos = opening ? Vector2.zero : new Vector2(0, rt.rect.height);

        float duration = 0.25f;
        float time = 0f;

        while (time < duration)
        {
            time += Time.unscaledDeltaTime;
            rt.anchoredPosition = Vector2.Lerp(startPos, endPos, time / duration);
            yield return null;
        }

        rt.anchoredPosition = endPos;

        if (!opening)
        {
            // The panel is deactivated only after the closing slide has finished.
            consoleUI.SetActive(false);
        }
    }

    void CloseConsole()
    {
        isOpen = false;

        consoleUI.SetActive(false);
        RectTransform rt = consoleUI.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0, rt.rect.height);
    }

    void Log(string message)
    {
        // The log only grows; the clear command is the one way shown here to empty it.
        logText.text += message + "\n";
    }

    void ExecuteCommand(string input)
    {
        // Blank input is neither run nor stored in history.
        if (string.IsNullOrWhiteSpace(input)) return;

        Log("> " + input);
        commandHistory.Add(input);
        historyIndex = -1;

        // For example, "Echo  Hi There" gives ["Echo", "Hi", "There"]: the command becomes "echo"
        // and the arguments keep their case. Non-blank input always yields at least one token, so
        // args[0] exists.
        string[] args = input.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = args[0].ToLower();
        string[] commandArgs = args.Length > 1 ? args[1..] : Array.Empty<string>();

        if (commandMap.TryGetValue(command, out var handler))
        {
            try
            {
                // Exceptions from a handler are logged rather than escaping Update.
                string result = handler(commandArgs);
                if (!string.IsNullOrWhiteSpace(result))
                    Log(result);
            }
            catch (Exception ex)
            {
                Log($"Error executing command '{command}': {ex.Message}");
            }
        }
        else
        {
            Log($"Unknown command: {command} (Type 'help' to see a list of available commands)");
        }
    }

    /// <summary>
    /// Lowercasing the name matches the lowercased lookup in ExecuteCommand.
    /// </summary>
    public static void RegisterCommand(string name, Func<string[], string> callback)
    {
        instance.commandMap[name.ToLower()] = callback;
    }

    void RegisterAllCommands()
    {
        // Register all functions with the ConsoleCommand attribute
        IEnumerable<MethodInfo> methods = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(asm => asm.GetTypes())
            .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            .Where(m => m.GetCustomAttribute<ConsoleCommandAttribute>() != null);

        foreach (var method in methods)
        {
            var attr = method.GetCustomAttribute<ConsoleCommandAttribute>();
            Func<string[], string> handler = args =>
            {
                // The argument array is passed as the single parameter, so a tagged method must
                // take exactly one string[]. Otherwise Invoke throws and ExecuteCommand logs the
                // error. A null return becomes "", which logs nothing.
                var result = method.Invoke(null, new object[] { args });
                return result?.ToString() ?? "";
            };

            // help, echo and clear are registered after this loop, so they replace any tagged
            // method with the same name.
            RegisterCommand(attr.Command.ToLower(), handler);
        }

        // Help command
        RegisterCommand("help", args =>
        {
            // specific command help
            if (args.Length == 1 && args[0] != "help" && commandMap.TryGetValue(args[0], out var handler))
            {
                // "help X" runs X's handler with the single argument "help" and returns its
                // answer; if that throws, the full list is returned instead. The name is not
                // lowercased, so it only matches when typed in lowercase.
                try
                {
                    return handler(new[] { "help" });
                }
                catch { }
            }
            // list all commands, with help for them
            string commandList = string.Join("\n- ", commandMap.Keys.OrderBy(k => k));
            // With keys echo, help and clear, this ends "Available commands:\n- clear\n- echo\n-
            // help".
            return "Type help 'command' to get specific help\nAvailable commands:\n- " + commandList;
        });

        // Rejoins the arguments with single spaces, so runs of spaces collapse to one.
        RegisterCommand("echo", args => string.Join(" ", args));
        // ExecuteCommand has already logged "> clear", which this wipes, so afterwards only
        // "Console cleared." remains.
        RegisterCommand("clear", args => { logText.text = ""; return "Console cleared."; });
    }

    void UpdateSuggestions()
    {
        if (inputField.text == string.Empty || inputField.text == "")
        {
            ClearSuggestions();
            return;
        }

        string input = inputField.text.Trim().ToLower();
        // Only the first word is matched, so suggestions still work while arguments are typed: "ec
        // hello" gives the prefix "ec", which matches "echo".
        input = input.Split(' ', StringSplitOptions.None)[0];

        currentSuggestions = commandMap.Keys
            .Where(cmd => cmd.StartsWith(input))
            .OrderBy(cmd => cmd)
            .Take(maxSuggestions).ToList();

        // Two matches, for example, show slots 0 and 1 and hide the other three.
        for (int i = 0; i < suggestionTexts.Count; i++)
        {
            suggestionTexts[i].gameObject.SetActive(i < currentSuggestions.Count);
            if (i < currentSuggestions.Count)
                suggestionTexts[i].text = currentSuggestions[i];
        }
    }

    void ClearSuggestions()
    {
        currentSuggestions.Clear();
        foreach (var text in suggestionTexts)
        {
            text.gameObject.SetActive(false);
        }
    }

    void CreateConsoleUI()
    {
        GameObject canvasGO = new GameObject("ConsoleCanvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        canvasGO.transform.SetParent(transform);

        Canvas canvas = canvasGO.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // A high sorting order draws this canvas above overlay canvases with a lower order.
        canvas.sortingOrder = 999;

        GameObject panel = new GameObject("ConsolePanel", typeof(Image));
        panel.transform.SetParent(canvasGO.transform);

        RectTransform panelRT = panel.GetComponent<RectTransform>();
        panelRT.anchorMin = Vector2.zero;
        panelRT.anchorMax = Vector2.one;
        panelRT.offsetMin = Vector2.zero;
        panelRT.offsetMax = Vector2.zero;

        panel.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.75f);
        // This full-screen panel, 75% opaque black, is the object that is slid and toggled.
        consoleUI = panel;

        GameObject scroll = new GameObject("ScrollArea", typeof(ScrollRect));
        scroll.transform.SetParent(panelRT);
        RectTransform scrollRT = scroll.GetComponent<RectTransform>();
        // The log uses the top 80% of the panel, leaving the bottom for input and suggestions.
        scrollRT.anchorMin = new Vector2(0, 0.2f);
        scrollRT.anchorMax = new Vector2(1, 1);
        scrollRT.offsetMin = scrollRT.offsetMax = Vector2.zero;

        GameObject logGO = new GameObject("LogText", typeof(TextMeshProUGUI));
        logGO.transform.SetParent(scroll.transform);
        logText = logGO.GetComponent<TextMeshProUGUI>();
        logText.text = "";
        logText.enableWordWrapping = true;
        logText.fontSize = 18;
        RectTransform logRT = logGO.GetComponent<RectTransform>();
        logRT.anchorMin = new Vector2(0, 0);
        logRT.anchorMax = new Vector2(1, 1);
        logRT.offsetMin = new Vector2(10, 10);
        logRT.offsetMax = new Vector2(-10, -10);

        GameObject inputGO = new GameObject("InputField", typeof(TMP_InputField), typeof(Image));
        inputGO.transform.SetParent(panelRT);
        RectTransform inputRT = inputGO.GetComponent<RectTransform>();
        inputRT.anchorMin = new Vector2(0, 0);
        // The input spans the bottom 7% of the panel, inset 10 units at the sides and raised 10.
        inputRT.anchorMax = new Vector2(1, 0.07f);
        inputRT.offsetMin = new Vector2(10, 10);
        inputRT.offsetMax = new Vector2(-10, 10);
        inputGO.GetComponent<Image>().color = Color.black;

        inputField = inputGO.GetComponent<TMP_InputField>();
        inputField.lineType = TMP_InputField.LineType.SingleLine;

        GameObject textGO = new GameObject("Text", typeof(TextMeshProUGUI));
        textGO.transform.SetParent(inputGO.transform);
        TextMeshProUGUI inputText = textGO.GetComponent<TextMeshProUGUI>();
        inputText.fontSize = 20;
        inputText.enableWordWrapping = false;
        inputText.alignment = TextAlignmentOptions.MidlineLeft;
        RectTransform textRT = inputText.GetComponent<RectTransform>();
        textRT.anchorMin = new Vector2(0, 0);
        textRT.anchorMax = new Vector2(1, 1);
        textRT.offsetMin = new Vector2(10, 0);
        textRT.offsetMax = new Vector2(-10, 0);
        // The input field shows typed text only through this assigned text component.
        inputField.textComponent = inputText;

        GameObject placeholderGO = new GameObject("Placeholder", typeof(TextMeshProUGUI));
        placeholderGO.transform.SetParent(inputGO.transform);
        TextMeshProUGUI placeholder = placeholderGO.GetComponent<TextMeshProUGUI>();
        placeholder.text = "Enter command...";
        placeholder.fontSize = 20;
        placeholder.fontStyle = FontStyles.Italic;
        placeholder.color = new Color(1, 1, 1, 0.5f);
        placeholder.alignment = TextAlignmentOptions.MidlineLeft;
        RectTransform placeholderRT = placeholderGO.GetComponent<RectTransform>();
        placeholderRT.anchorMin = new Vector2(0, 0);
        placeholderRT.anchorMax = new Vector2(1, 1);
        placeholderRT.offsetMin = new Vector2(10, 0);
        placeholderRT.offsetMax = new Vector2(-10, 0);
        inputField.placeholder = placeholder;

        suggestionPanel = new GameObject("SuggestionPanel", typeof(RectTransform));
        suggestionPanel.transform.SetParent(inputGO.transform);
        RectTransform suggestionRT = suggestionPanel.GetComponent<RectTransform>();
        suggestionRT.anchorMin = new Vector2(0, 1);
        suggestionRT.anchorMax = new Vector2(0, 1);
        // Anchored at the input's top-left with a bottom pivot, the panel grows upward; its height
        // of 100 fits five rows of 20.
        suggestionRT.pivot = new Vector2(0, 0);
        suggestionRT.anchoredPosition = new Vector2(10, 5); 
        suggestionRT.sizeDelta = new Vector2(300, 100);

        // The loop counts down, so list slot 0 is the object built with i = 4, placed 80 below the
        // panel top, which is its bottom row. The first suggestion therefore sits closest to the
        // input and later ones stack upward.
        for (int i = maxSuggestions - 1; i >= 0; i--)
        {
            GameObject textObj = new GameObject($"Suggestion{i}", typeof(TextMeshProUGUI));
            textObj.transform.SetParent(suggestionPanel.transform);
            TextMeshProUGUI tmp = textObj.GetComponent<TextMeshProUGUI>();
            tmp.fontSize = 18;
            tmp.alignment = TextAlignmentOptions.BottomLeft;
            tmp.enableWordWrapping = false;
            RectTransform tmpRT = textObj.GetComponent<RectTransform>();
            tmpRT.anchorMin = new Vector2(0, 1);
            tmpRT.anchorMax = new Vector2(1, 1);
            tmpRT.pivot = new Vector2(0, 1);
            tmpRT.anchoredPosition = new Vector2(0, -i * 20); // 20 is suggestion height
            tmpRT.sizeDelta = new Vector2(0, 20);
            tmp.gameObject.SetActive(false);
            suggestionTexts.Add(tmp);
        }
    }
}
