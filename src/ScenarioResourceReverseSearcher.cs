/*
 * Collects the texture resource names used by exported Utage scenario data. GetTextureLabel scans
 * each grid's data rows for Bg commands, taking the first argument, and Sprite or SpriteAdd
 * commands, taking the second. Each label is then mapped through the TextureSetting resource
 * dictionary, and labels with no entry are dropped. The result keeps first-seen order with no
 * duplicates.
 */
using System.Collections.Generic;
using UnityEngine;
using Utage;

/// <summary>
/// シナリオデータの中からリソースを逆検索するクラス
/// </summary>
public class ScenarioResourceReverseSearcher
{
    /// <summary>
    /// シナリオファイルに記述されたリソースのファイル名をリストですべて取得する
    /// </summary>
    public static List<string> GetResoucesNameFromExportData(AdvSettingDataManager settingDataManager, AdvScenarioDataExported[] exportedScenarioDataTbl)
    {
        // A List with Contains keeps insertion order and removes duplicates, at a linear cost for
        // each check.
        var retSet = new List<string>();

        // シナリオファイルの情報を使ってみる
        var resourcesToSimpleTextureDic = settingDataManager.TextureSetting.GetResourcesDictionary();

        foreach (var export in exportedScenarioDataTbl)
        {
            foreach (var pair in export.List)
            {
                pair.Grid.InitLink();
                var grid = pair.Grid;
                var textureLabelList = GetTextureLabel(grid);
                foreach (var n in textureLabelList)
                {
                    // Labels absent from the texture setting are skipped rather than returned raw,
                    // so only names the dictionary knows reach the result.
                    if (!resourcesToSimpleTextureDic.ContainsKey(n))
                    {
                        continue;
                    }
                    // The dictionary value is what is collected, so two labels that map to the
                    // same value add it only once.
                    var textureLabel = resourcesToSimpleTextureDic[n];
                    if (!retSet.Contains(textureLabel))
                    {
                        retSet.Add(textureLabel);
                    }
                }
            }
        }

        return retSet;
    }

    /// <summary>
    /// 各シナリオファイルからテクスチャリソースに該当するラベルを取る
    /// </summary>
    private static List<string> GetTextureLabel(StringGrid grid)
    {
        var result = new List<string>();
        foreach (var row in grid.Rows)
        {
            // Rows above DataTopRow are header rows and hold no commands.
            if (grid.DataTopRow > row.RowIndex)
                continue;

            if (row.IsEmpty)
                continue;

            if (AdvCommandParser.IsComment(row))
                continue;

            // A missing command cell yields the empty default and the row is skipped.
            var commandName = row.ParseCellOptional<string>(AdvColumnName.Command, string.Empty);
            if (string.IsNullOrEmpty(commandName))
                continue;

            // Matching is exact and case-sensitive; any other command, including other image
            // commands, adds nothing.
            switch (commandName)
            {
                case "Bg": // 背景
                    {
                        var label = row.ParseCellOptional<string>(AdvColumnName.Arg1, string.Empty);
                        // Inside the switch, continue moves on to the next row of the foreach.
                        if (string.IsNullOrEmpty(label))
                            continue;
                        if (!result.Contains(label))
                        {
                            result.Add(label);
                        }
                    }
                    break;
                case "Sprite":
                case "SpriteAdd": // 前景
                    {
                        var label = row.ParseCellOptional<string>(AdvColumnName.Arg2, string.Empty);
                        if (string.IsNullOrEmpty(label))
                            continue;
                        if (!result.Contains(label))
                        {
                            result.Add(label);
                        }
                    }
                    break;
            }
        }

        return result;
    }
}
