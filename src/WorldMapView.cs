/*
 * Lays out the world map. Every area slot is first disabled, then slots are enabled in order for
 * each normal-difficulty area with progress, up to the last playable area. A just-unlocked area is
 * shown disabled. Achievements are filled per area and minimap textures loaded. The leader model
 * is loaded and placed on the current area before the finish callback. Positions on the 2D map are
 * converted to 3D camera space to place the model and effects.
 */
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldMapView : MonoBehaviour
{
    [SerializeField]
    private List<AreaMapController> areaMaps;

    [SerializeField]
    private GameObject charaContainer;

    [SerializeField]
    private GameObject charaModel;

    [SerializeField]
    private GameObject charaEffect;

    [SerializeField]
    private AreaAchievement[] areaAchievement;

    [SerializeField]
    private UnityEngine.Camera threeDCamera;

    [SerializeField]
    private UnityEngine.Camera twoDCamera;

    public List<AreaMapController> AreaMaps
    {
        get
        {
            return this.areaMaps;
        }
    }

    public UnityEngine.GameObject CharaModel
    {
        get
        {
            return this.charaModel;
        }
    }

    public UnityEngine.GameObject CharaEffect
    {
        get
        {
            return this.charaEffect;
        }
    }

    public void Init(Peldaria.QuestStatusResponse questStatus, Action onLoadFinished)
    {
        DisableAllAreas();

        var curDifficultyAreas = questStatus.difficulty_progresses
           .Where(area => area.difficulty == Peldaria.DifficultyCode.normal).
           Where(area => area.area_id <= QuestClearLimitController.MaxPlayableAreaId).
           OrderBy((area) => area.area_id).ToList();

        // エリアマップの初期化
        for (int i = 0; i < curDifficultyAreas.Count; ++i)
        {
            // The last progress entry for the area gives its difficulty, and the smaller of that
            // and the current quest difficulty is shown.
            var curDiff = questStatus.difficulty_progresses
                .Last(area => area.area_id == curDifficultyAreas[i].area_id).difficulty;

            var diff = curDiff < CurrentQuest.Instance.Difficulty ? curDiff : CurrentQuest.Instance.Difficulty;

            // Slot i gets the i-th area by ascending id, so the serialized slot order must follow
            // area id order.
            this.areaMaps[i].Init(curDifficultyAreas[i].area_id, diff);
        }

        // 特殊エリアを解放した直後の場合は、未解放状態で表示する
        if (QuestMapEffectManager.Instance.IsAreaUnlocked)
        {
            this.areaMaps.FirstOrDefault((map) => map.Id == QuestMapEffectManager.Instance.UnlockedAreaId).SetEnable(false);
        }

        // エリアマップ固有の実績の初期化
        for (int i = 0; i < this.areaAchievement.Length; ++i)
        {
            // Achievement slot i holds area id i + 1; for example, slot 0 gets every difficulty's
            // progress for area 1.
            var areaProgresses = questStatus.difficulty_progresses
                .Where(progress => progress.area_id == i + 1).ToList();

            this.areaAchievement[i].Init(areaProgresses);
        }

        //エリアのロゴテクスチャの読み込み
        LoadSyncTexture();

        LoadLeaderModel(() =>
        {
            StandModelOnCurrentArea();

            // クエストの初期化完了コールバック
            onLoadFinished();
        });
    }

    public void StandModelOnCurrentArea()
    {
        // Uses the slot matching the current quest's area id, and moves the container rather than
        // the model itself.
        UnityEngine.Vector3 twoDPosition = this.areaMaps.FirstOrDefault((map) => map.Id == CurrentQuest.Instance.AreaId).AreaMapPosition;

        var threeDPosition = TwoDToThreeDPosition(twoDPosition);

        this.charaContainer.transform.position = threeDPosition;
    }

    public UnityEngine.Vector3 TwoDToThreeDPosition(UnityEngine.Vector3 twoDObject)
    {
        UnityEngine.Vector3 pos = this.twoDCamera.WorldToScreenPoint(twoDObject);
        // The distance is set to the negated camera z; for example, a camera at z -10 that looks
        // along +z reaches the world plane at z 0.
        pos.z = -this.threeDCamera.transform.position.z;
        return this.threeDCamera.ScreenToWorldPoint(pos);
    }

    private void DisableAllAreas()
    {
        foreach (AreaMapController controller in this.areaMaps)
        {
            controller.SetEnable(false);
        }
    }

    /// <summary>
    /// ワールドマップ画像の読み込み。すべて同期で読みます。
    /// </summary>
    private void LoadSyncTexture()
    {
        using (var questAreaMasterConnection = new QuestAreaMasterConnection())
        {
            // Minimaps are sorted by master id and matched to slots by index, so the master needs
            // at least as many normal areas as there are slots.
            List<string> imagePath = questAreaMasterConnection.GetByKind(Peldaria.SpecialAreaKind.normal)
                .OrderBy(master => master.id)
                .Select(master => master.minimap)
                .ToList();

            for (int i = 0; i < this.areaMaps.Count; ++i)
            {
                this.areaMaps[i].SetTexture(TextureLoader.Load(TextureFileSystem.GetWorldMapTexturePath(ResourceFormat.Bundle, imagePath[i]),
                                                               Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Texture, null, null));
            }
        }
    }

    private void LoadLeaderModel(Action onLoadFinished)
    {
        var loadSequence = LoadSequence.Create(Daughters.LifeTimeEnum.Short, Daughters.CategoryEnum.Profile, true);
        loadSequence.AddLoadItem(LoadItemHelper.GetPartyCharacterLoadItem(ResourceFormat.Bundle,
            User.Instance.Parties[0].leader,
            this.charaModel.transform, true, UnityEngine.LayerMask.NameToLayer("Unit"), UnityEngine.LayerMask.NameToLayer("Unit")));
        // Loads the model under charaModel on the Unit layer, and the callback fires once loading
        // finishes.
        loadSequence.OnLoadFinished = onLoadFinished;
        loadSequence.ExecLoad();
    }
}
