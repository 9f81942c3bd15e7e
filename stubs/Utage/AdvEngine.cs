// Stand-in for the Utage scenario engine (AdvEngine, AdvPage, AdvUiManager, AdvScenarioDataExported,
// AdvSettingDataManager, TextData): the engine holds the booted scenario sheets and plays one label's
// rows in order over frames: a text row waits for an advance (a tap on the UI) or a short time, other
// commands run at once, "Jump" goes to another label; at the end it sets IsEndScenario and tells the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
    /// <summary>Scenario sheets exported from the scenario files, by sheet name. A blank one (missing data)
    /// holds one blank sheet of one blank page, which any label plays.</summary>
    public class AdvScenarioDataExported : UnityEngine.Object
    {
        internal const string BlankSheetName = "(blank)";

        [SerializeField] List<StringGridDictionaryKeyValue> dictionary = new List<StringGridDictionaryKeyValue> {
            new StringGridDictionaryKeyValue(BlankSheetName, new StringGrid(BlankSheetName, new[] { new[] { "Command", "Text" }, new[] { "", " " } })) };

        public List<StringGridDictionaryKeyValue> List { get { return dictionary; } }
    }

    /// <summary>The texture setting: texture labels and the resource files they name.</summary>
    [Serializable]
    public class AdvTextureSetting
    {
        public List<string> Labels = new List<string>();
        public List<string> FileNames = new List<string>();

        public void Add(string label, string fileName)
        {
            Labels.Add(label);
            FileNames.Add(fileName);
        }

        /// <summary>Texture label to resource file name.</summary>
        public Dictionary<string, string> GetResourcesDictionary()
        {
            var dic = new Dictionary<string, string>();
            for (int i = 0; i < Labels.Count && i < FileNames.Count; ++i) dic[Labels[i]] = FileNames[i];
            return dic;
        }
    }

    /// <summary>The engine's setting data (here: the texture setting).</summary>
    public class AdvSettingDataManager : UnityEngine.Object
    {
        [SerializeField] AdvTextureSetting textureSetting = new AdvTextureSetting();

        public AdvTextureSetting TextureSetting { get { return textureSetting; } }
    }

    /// <summary>A message's text.</summary>
    public class TextData
    {
        public TextData(string text)
        {
            OriginalText = text ?? "";
        }

        public string OriginalText { get; private set; }

        public override string ToString() { return OriginalText; }
    }

    /// <summary>The page being shown: its text and whether it waits for input.</summary>
    public class AdvPage
    {
        public TextData TextData { get; internal set; }
        public string CharacterName { get; internal set; }
        /// <summary>True while a text waits for the player to go on.</summary>
        public bool IsBrWaitPage { get; internal set; }
        public bool IsWaitInput { get { return IsBrWaitPage; } }
    }

    public class AdvEngine : MonoBehaviour
    {
        /// <summary>Seconds a text waits when nobody advances it.</summary>
        public static float TextWaitTime = 2f;

        [SerializeField] AdvUiManager uiManager;

        readonly AdvPage page = new AdvPage();
        readonly List<StringGrid> grids = new List<StringGrid>();
        AdvSettingDataManager settingData;
        string rootResourceDir;
        Coroutine playing;
        bool advance;

        public AdvPage Page { get { return page; } }
        public AdvSettingDataManager DataManager { get { return settingData; } }
        public string RootResourceDir { get { return rootResourceDir; } }

        public AdvUiManager UiManager { get { return uiManager; } }

        // The scene's UI, which a tap on the screen reaches: the engine's own where its scene file gives none.
        void Awake()
        {
            if (uiManager == null) uiManager = GetComponentInChildren<AdvUiManager>();
            if (uiManager == null) uiManager = gameObject.AddComponent<AdvUiManager>();
        }

        /// <summary>True when no scenario is playing (before the start and after the end).</summary>
        public bool IsEndScenario { get; private set; }
        public bool IsStarted { get; private set; }
        /// <summary>The label being played and the row index within its sheet.</summary>
        public string CurrentLabel { get; private set; }
        public int CurrentRowIndex { get; private set; }

        /// <summary>Keeps the setting data and the sheets of the exported scenarios.</summary>
        public void BootFromExportData(AdvSettingDataManager settingData, AdvScenarioDataExported[] exportedScenarioDataTbl, string rootResourceDir)
        {
            this.settingData = settingData;
            this.rootResourceDir = rootResourceDir;
            grids.Clear();
            sheetNames.Clear();
            foreach (var exported in exportedScenarioDataTbl)
            {
                if (exported == null) continue;
                foreach (var pair in exported.List)
                {
                    if (pair.Grid == null) continue;
                    pair.Grid.InitLink();
                    if (!grids.Contains(pair.Grid)) grids.Add(pair.Grid);
                    sheetNames.Add(new KeyValuePair<string, StringGrid>(pair.Name, pair.Grid));
                }
            }
            IsEndScenario = true;
        }

        readonly List<KeyValuePair<string, StringGrid>> sheetNames = new List<KeyValuePair<string, StringGrid>>();

        /// <summary>Plays from the first sheet's first row.</summary>
        public void StartGame()
        {
            if (sheetNames.Count == 0) { IsEndScenario = true; return; }
            StartGame(sheetNames[0].Key);
        }

        public void StartGame(string scenarioLabel)
        {
            IsStarted = true;
            JumpScenario(scenarioLabel);
        }

        /// <summary>Plays the rows of the label from its start, stopping what was playing.</summary>
        public void JumpScenario(string label)
        {
            if (playing != null) StopCoroutine(playing);
            IsEndScenario = false;
            playing = StartCoroutine(Play(label));
        }

        /// <summary>Stops playback; the scenario counts as ended.</summary>
        public void EndScenario()
        {
            if (playing != null) StopCoroutine(playing);
            playing = null;
            page.IsBrWaitPage = false;
            IsEndScenario = true;
        }

        /// <summary>Goes on from a waiting text (what a tap on the message window does).</summary>
        public void Advance()
        {
            advance = true;
        }

        /// <summary>The sheet and first row of a label: a sheet of that name from its data top, or a
        /// "*label" row in any sheet from the row after it.</summary>
        bool FindLabel(string label, out StringGrid grid, out int row)
        {
            foreach (var pair in sheetNames)
            {
                if (pair.Key == label || pair.Value.Name == AdvScenarioDataExported.BlankSheetName) { grid = pair.Value; row = grid.DataTopRow; return true; }
            }
            foreach (var g in grids)
            {
                for (int i = g.DataTopRow; i < g.Rows.Count; ++i)
                {
                    if (g.Rows[i].ParseCellOptional<string>(AdvColumnName.Command, "") == "*" + label)
                    {
                        grid = g; row = i + 1; return true;
                    }
                }
            }
            grid = null; row = 0;
            return false;
        }

        // The scene's wiring of the engine (its scene file's events on the scene's controller): the engine's start
        // boots the scenario (LoadScenario), a scenario's end closes it (EndScenario).
        void Start()
        {
            if (!IsStarted) gameObject.SendMessageUpwards("LoadScenario", SendMessageOptions.DontRequireReceiver);
        }

        void Ended()
        {
            playing = null;
            page.IsBrWaitPage = false;
            IsEndScenario = true;
            gameObject.SendMessageUpwards("EndScenario", SendMessageOptions.DontRequireReceiver);
        }

        IEnumerator Play(string label)
        {
            StringGrid grid;
            int index;
            if (!FindLabel(label, out grid, out index))
            {
                Debug.LogError("Scenario label not found: " + label);
                Ended();
                yield break;
            }
            CurrentLabel = label;
            while (index < grid.Rows.Count)
            {
                StringGridRow row = grid.Rows[index];
                CurrentRowIndex = index;
                ++index;
                if (row.IsEmpty || AdvCommandParser.IsComment(row)) continue;
                string command = row.ParseCellOptional<string>(AdvColumnName.Command, "");
                // The next label's row ends this label's scenario.
                if (command.StartsWith("*")) break;
                if (command == "EndScenario") break;
                if (command == "Jump")
                {
                    string next = row.ParseCellOptional<string>(AdvColumnName.Arg1, "").TrimStart('*');
                    if (!FindLabel(next, out grid, out index))
                    {
                        Debug.LogError("Scenario label not found: " + next);
                        break;
                    }
                    CurrentLabel = next;
                    continue;
                }
                string text = row.ParseCellOptional<string>(AdvColumnName.Text, "");
                if (command == "" || command == "Text")
                {
                    if (text == "") continue;
                    page.CharacterName = row.ParseCellOptional<string>(AdvColumnName.Arg1, "");
                    page.TextData = new TextData(text);
                    page.IsBrWaitPage = true;
                    Debug.Log(string.IsNullOrEmpty(page.CharacterName) ? text : page.CharacterName + ": " + text);
                    advance = false;
                    float waited = 0f;
                    while (!advance && waited < TextWaitTime)
                    {
                        yield return null;
                        waited += Time.deltaTime;
                    }
                    advance = false;
                    page.IsBrWaitPage = false;
                }
                // Other commands (backgrounds, sprites, sounds, effects) have nothing to draw here
                // and run at once.
            }
            Ended();
        }
    }

    /// <summary>The engine's UI: the backlog window, and the message window that a tap advances.</summary>
    public class AdvUiManager : MonoBehaviour
    {
        [SerializeField] AdvEngine engine;

        public bool IsOpenBackLog { get; private set; }

        public AdvEngine Engine
        {
            get
            {
                var parent = GetComponentInParent<AdvEngine>();
                return parent != null ? parent : engine;
            }
        }

        public void OpenBackLog() { IsOpenBackLog = true; }
        public void CloseBackLog() { IsOpenBackLog = false; }

        /// <summary>A tap on the UI closes the backlog if open, else advances the text.</summary>
        void OnClick()
        {
            if (IsOpenBackLog) { CloseBackLog(); return; }
            if (Engine != null) Engine.Advance();
        }
    }
}
