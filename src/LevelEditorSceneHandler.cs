/*
 * Level-editor scene handler whose scene callbacks are empty; its one working routine rewrites
 * saved levels in bulk. DataMigration reads level files 1.txt through 1000.txt from one folder,
 * switches off and zeroes every glazer setting, and writes the JSON back in place. Setting
 * LevelIdx also passes the index to the conditions editor.
 */
using System.Collections.Generic;
using PriveLio.Diagnostics;
using PriveLio;
using UnityEngine;
using System.IO;
using JsonFx.Json;

using UI = UnityEngine.UI;

public class LevelEditorSceneHandler : SingletonMonoBehaviour<LevelEditorSceneHandler>, IHandlerBase, IGameScene
{
    const float CELL_GAP_DISTANCE = 66.6f; // 기본 보드 셀 간 간격
    const float KEYBOARD_INPUT_DELAY = 0.4f;
    [SerializeField] Camera cam;
    [SerializeField] GameObject curtain;

    public Transform cellContainer;
    public LECell cellMold; // 보드위치에 놓여진 단일 셀
    public UI.Toggle[] defaultSpawnToggles;
    public UI.Toggle[] treasureSpawnToggles;
    public UI.Toggle[] chameleonSpawnToggles;
    public UI.Toggle[] yetiballSpawnToggles;
    public UI.Toggle[] blockerSpawnToggles;
    public UI.Toggle[] glazerSpawnToggles;

    public LEItem[] pieces;
    public LEItem[] panels;
    public LEItem shade;
    public LEItem etc;
    public LEItem[] portal;

    public EditLevelConditions conditions;
    public EditWinningConditions winningConditions;

    public UI.Text levelInfoLabel;
    public UI.Text modifedLabel;

    Data.Level level;
    bool needContinuousKey;
    float inputHoldSec;
    readonly Point boardSize = new Point(9, 9); // 고정된 사이즈

    List<LECell> cells = new List<LECell>();
    List<LEItem> tools = new List<LEItem>();

    private int levelIdx;
    private int LevelIdx
    {
        set
        {
            levelIdx = value;
            conditions.levelIndex = levelIdx;

            Debug.Log("LevelIdx : " + value);
        }
        get { return levelIdx; }
    }

    #region IHandlerBase implementations

    public void DoDataExchange()
    {}

    public void OnEnterScene(object param)
    {
    }

    private void DataMigration()
    {
        string folderPath = "Assets/Data/text/B/split";

        // Every file from 1 to 1000 must exist: File.ReadAllText throws on the first missing one,
        // leaving earlier files rewritten and later ones untouched.
        for(int i = 0; i < 1000; i++)
        {
            string filePath = string.Format("{0}/{1}.txt", folderPath, i + 1);

            Debug.Log("LevelEditorSceneHandler.LoadLevel : " + filePath);
            Data.Level loadedLevel = null;
            // The path is relative, so it resolves against the process working directory, which in
            // the Unity editor is the project folder.
            string json = File.ReadAllText(filePath);
            loadedLevel = JsonReader.Deserialize<Data.Level>(json);

            loadedLevel.enableGlazer = false;
            loadedLevel.movePerGlazer = 0;
            loadedLevel.minGlazerPieceCount = 0;
            loadedLevel.maxGlazerPieceCount = 0;
            loadedLevel.glazerSpawnCountPerMove = 0;
            // Every file ends up with an empty glazerSpawnColumn array, whatever columns it listed
            // before.
            loadedLevel.glazerSpawnColumn = new List<int>().ToArray();

            json = JsonWriter.Serialize(loadedLevel);

            File.WriteAllText(filePath, json);
            Debug.Log("LevelEditorSceneHandler.SaveLevelToFile : " + filePath);
        }
    }

    public void OnLeaveScene()
    {
    }

    #endregion


}
