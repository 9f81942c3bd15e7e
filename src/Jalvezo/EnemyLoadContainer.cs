/*
 * Tracks the loading of one enemy model's assets: controller, material, prefab, texture, per-state
 * animation clips, effect files and an optional constant effect. It then assembles the loaded
 * prefab. Either constructor seeds the clip and effect flags as false, and the loader calls the
 * Set methods as assets arrive. Once loading is done, LoadPostProcess names the prefab, applies
 * material, texture and layers, attaches the constant effect and motion components, and parents
 * it. UnloadObjects drops the controller, material, prefab, texture and clip references along with
 * their flags.
 */
namespace Jalvezo {
using UnityEngine;
using Jalvezo.ModelManage;
using Jalvezo.Utils;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class EnemyLoadContainer {
    public bool LoadFailed {
        get;
        set;
    }

    public string Name {
        get;
        private set;
    }
    
    public bool ControllerLoaded {
        get;
        set;
    }

    public RuntimeAnimatorController Controller {
        get;
        set;
    }

    public string ControllerPath {
        get;
        private set;
    }

    public GameObject Prefab {
        get;
        set;
    }

    public bool PrefabLoaded {
        get;
        set;
    }

    public string PrefabPath {
        get;
        private set;
    }

    public Material Material {
        get;
        set;
    }

    public bool MaterialLoaded {
        get;
        set;
    }

    public string MaterialPath {
        get;
        private set;
    }

    public Texture2D Texture {
        get;
        set;
    }

    public bool TextureLoaded {
        get;
        set;
    }

    public string TexturePath {
        get;
        private set;
    }

    public Dictionary<string, AnimationClip> AnimationClips {
        get;
        set;
    }
    
    public Dictionary<string, bool> AnimationClipsLoaded {
        get;
        set;
    }

    /// <summary>
    /// Maps state name to clip path. AnimationClips and AnimationClipsLoaded are keyed by the state
    /// names, not by the paths.
    /// </summary>
    public Dictionary<string, string> AnimationClipPaths {
        get;
        private set;
    }

    public Dictionary<string, bool> EffectsLoaded {
        get;
        set;
    }

    public List<string> EffectPaths {
        get;
        private set;
    }

    public GameObject ConstantEffect {
        get;
        set;
    }

    public bool ConstantEffectLoaded {
        get;
        set;
    }
    
    public string ConstantEffectPath {
        get;
        private set;
    }

    public ModelInfo Info {
        get;
        set;
    }

    /// <summary>
    /// True when no constant effect path is set (null or empty), or when that effect has been
    /// loaded.
    /// </summary>
    private bool ConstantEffectNullOrEmptyOrLoaded {
        get {
            return
            (!string.IsNullOrEmpty(this.ConstantEffectPath) && this.ConstantEffectLoaded) ||
            string.IsNullOrEmpty(this.ConstantEffectPath);
        }
    }

    /// <summary>
    /// The four single assets always need their Set call. The clip and effect checks look only at
    /// flag values, so an empty map passes. Effects are tracked only as flags here, with no object
    /// stored.
    /// </summary>
    public bool LoadCompleted {
        get {
            return
            ControllerLoaded &&
            MaterialLoaded &&
            PrefabLoaded &&
            TextureLoaded &&
            AnimationClipsLoaded.Values.All(v => v) &&
            EffectsLoaded.Values.All(v => v) &&
            ConstantEffectNullOrEmptyOrLoaded;
        }
    }

    // コンストラクタ
    public EnemyLoadContainer(
        String name, string controllerPath, string materialPath, string prefabPath, string texturePath,
        Dictionary<string, string> animationClipPaths, List<string> effectPaths, string constantEffectPath, ModelInfo info) {
        // The clip map and effect list are kept by reference. A repeated effect path throws
        // ArgumentException from Dictionary.Add.
        Name = name;
        ControllerPath = controllerPath;
        MaterialPath = materialPath;
        PrefabPath = prefabPath;
        TexturePath = texturePath;
        AnimationClips = new Dictionary<string, AnimationClip>();
		AnimationClipsLoaded = new Dictionary<string, bool>();
        AnimationClipPaths = animationClipPaths;
        foreach(string path in AnimationClipPaths.Keys) {
            AnimationClips.Add(path, null);
            AnimationClipsLoaded.Add(path, false);
        }
        EffectPaths = effectPaths;
        EffectsLoaded = new Dictionary<string, bool>();
        foreach(string path in this.EffectPaths) {
            EffectsLoaded.Add(path, false);
        }
        ConstantEffectPath = constantEffectPath;
        Info = info;
    }

    public EnemyLoadContainer (String name, string controllerPath, string materialPath, ModelInfo info) {
        Name = name;
        ControllerPath = controllerPath;
        MaterialPath = materialPath;
        // Prefab and texture paths come from info.path, and clip paths come from info.stateInfos,
        // keyed by stateName.
        PrefabPath = info.path.bodyObject;
        TexturePath = info.path.bodyTexture;
        AnimationClips = new Dictionary<string, AnimationClip>();
		AnimationClipsLoaded = new Dictionary<string, bool>();
        // ToDictionary throws ArgumentException if two states share a stateName, while states may
        // share a clipPath.
        this.AnimationClipPaths = info.stateInfos.ToDictionary(s => s.stateName, s => s.clipPath);
        foreach(var path in this.AnimationClipPaths.Keys.ToList()) {
            AnimationClips.Add(path, null);
            AnimationClipsLoaded.Add(path, false);
        }
        EffectsLoaded = new Dictionary<string, bool>();
        // Collects the file path of every Effect-type motion event across all states; a path used
        // by several events is listed once.
        this.EffectPaths = info.stateInfos.SelectMany(s => s.eventInfos.Where(e => e.type == MotionEventType.Effect).Select(e => e.eventObject.filepath)).Distinct().ToList();
        foreach(string path in this.EffectPaths) {
            EffectsLoaded.Add(path, false);
        }
        ConstantEffectPath = info.constantEffectPath;
        Info = info;
    }

    public void SetController(RuntimeAnimatorController obj) {
        Controller = obj;
        ControllerLoaded = true;
    }

    public void SetMaterial(Material obj) {
        Material = obj;
        MaterialLoaded = true;
    }

    public void SetPrefab(GameObject obj) {
        Prefab = obj;
        PrefabLoaded = true;
    }

    public void SetTexture(Texture2D obj) {
        Texture = obj;
        TextureLoaded = true;
    }

    public void SetAnimationClip(string stateName, AnimationClip clip) {
        if(AnimationClips.ContainsKey(stateName)) {
            AnimationClips[stateName] = clip;
            AnimationClipsLoaded[stateName] = true;
        } else {
            Debug.LogError(string.Format("EnemyLoadContainer.SetAnimationClip: no such state: state = {0}", stateName));
        }
    }

    /// <summary>
    /// Sets every state whose clip path equals assetName, so one loaded clip can fill several
    /// states. For {Idle: a, Walk: a, Run: b}, passing a marks Idle and Walk. A name with no match
    /// changes nothing and, unlike SetAnimationClip, logs nothing.
    /// </summary>
    public void SetAnimationClipByAssetName(string assetName, AnimationClip clip) {
        foreach(KeyValuePair<string, string> pair in AnimationClipPaths) {
            if(pair.Value == assetName) {
                AnimationClips[pair.Key] = clip;
                AnimationClipsLoaded[pair.Key] = true;
            }
        }
    }

    public void SetEffectLoaded(string path) {
        if(EffectsLoaded.ContainsKey(path)) {
            EffectsLoaded[path] = true;
        } else {
            Debug.LogError(string.Format("EnemyContainer.SetEffect: no such effect path: path = {0}", path));
        }
    }

    /// <summary>
    /// アセット名から読み込み状況を更新
    /// (Fontに使用)
    /// </summary>
    /// <param name="assetName"></param>
    public void SetEffectLoadedByAssetName(string assetName) {
        // Compares assetName with each full stored effect path, so an entry is marked only on an
        // exact match. Any other name changes nothing and logs nothing.
        foreach(string path in this.EffectPaths) {
            if (path == assetName) {
                this.EffectsLoaded[path] = true;
            }
        }
    }

    public void SetConstantEffectLoaded(GameObject obj) {
        // obj must be non-null, since calling GetType on null throws NullReferenceException.
        if(obj.GetType() != typeof(GameObject)) {
            Debug.LogError(string.Format("EnemyLoadContainer.SetConstantEffectLoaded: type mismatch. type = {0}", obj.GetType().ToString()));
        } else {
            ConstantEffect = obj as GameObject;
            ConstantEffectLoaded = true;
        }
    }

    /// <summary>
    /// Effect flags, ConstantEffect and its flag are left untouched. Once AnimationClipsLoaded is
    /// empty, its term in LoadCompleted passes, while the four reset single-asset flags keep
    /// LoadCompleted false until they are set again.
    /// </summary>
    public void UnloadObjects() {
        if(ControllerLoaded) {
            Controller = null;
            ControllerLoaded = false;
        }
        if(MaterialLoaded) {
            Material = null;
            MaterialLoaded = false;
        }
        if(PrefabLoaded) {
            Prefab = null;
            PrefabLoaded = false;
        }
        if(TextureLoaded) {
            Texture = null;
            TextureLoaded = false;
        }
        if(AnimationClips.Count > 0) {
            foreach(string path in AnimationClipPaths.Keys) {
                AnimationClips[path] = null;
                AnimationClipsLoaded[path] = false;
            }
            AnimationClips.Clear();
            AnimationClipsLoaded.Clear();
        }
    }

    /// <summary>
    /// Expects the prefab and controller to be loaded and the prefab root to carry an Animator.
    /// Order matters here. The material is assigned before the texture so the texture lands on that
    /// material. The first SetLayer runs before ConstantEffect is attached, which is why the
    /// outline layer is applied again near the end.
    /// </summary>
    public void LoadPostProcess(Transform parent, int layer, int outlineLayer) {
        //prefabの後処理
        Prefab.name = Name;
        // Added before the constant effect step, which reads this component back to store the
        // effect so it can be released when the prefab is destroyed.
        Prefab.AddComponent<EnemyModelContainer>();
        this.SetMaterial();
        this.SetTexture();
        SetLayer(layer, outlineLayer);

        // 常時エフェクトがある場合は含める
        if (ConstantEffect != null) {
            Prefab.AddChild(ConstantEffect);
            Prefab.GetComponent<EnemyModelContainer>().ConstantEffect = ConstantEffect;
            ConstantEffect.SetActive(true);
        }
        AttachMotions();

        // エディタの時に置き換わってしまうシェーダ変数の補完を行う
        Prefab.ResetShaderForEditor();

        Prefab.transform.SetLayer(Prefab.layer);
        // Passing -1 skips the whole-prefab layer step, so only the outline-layer call is
        // repeated, now with the constant effect attached.
        SetLayer(-1, outlineLayer);

        // With a null parent the prefab stays unparented, and the zeroed local position and
        // rotation then act in world space.
        if(parent != null) {
            parent.gameObject.AddChild(Prefab);
        }
        Prefab.transform.localPosition = Vector3.zero;
        Prefab.transform.localRotation = Quaternion.identity;
    }

    public void SetMaterial () {
        // GetComponentsInChildren includes the prefab root and skips inactive children. Only the
        // first SkinnedMeshRenderer found gets the material, and with none found nothing changes.
        foreach (Transform comp in Prefab.transform.GetComponentsInChildren<Transform>()) {
            var mesh = comp.gameObject.GetComponent<SkinnedMeshRenderer>();
            if (mesh != null) {
                mesh.material = this.Material;
                return;
            }
        }
        return;
    }

    public void SetTexture () {
        foreach (Transform comp in Prefab.transform.GetComponentsInChildren<Transform>()) {
            var mesh = comp.gameObject.GetComponent<SkinnedMeshRenderer>();
            if (mesh != null) {
                // Picks the same first SkinnedMeshRenderer as SetMaterial, so in LoadPostProcess
                // the texture goes onto the material assigned just before.
                mesh.material.mainTexture = this.Texture;
                return;
            }
        }
        return;
    }

    /// <summary>
    /// A -1 in either argument skips that step.
    /// </summary>
    public void SetLayer(int layer, int outlineLayer) {
        if(layer != -1) {
            Prefab.transform.SetLayer(layer);
        }
        if(outlineLayer != -1) {
            Prefab.transform.SetLayer<SkinnedMeshRenderer>(outlineLayer);
        }
    }

    public void AttachMotions() {
        // The prefab root must carry an Animator. The same controller and the clips keyed by state
        // name are then handed to MotionPlayable.Initialize.
        Prefab.GetComponent<Animator>().runtimeAnimatorController = this.Controller;
        var motion = Prefab.AddComponent<MotionPlayable>();
        motion.Initialize(this.Info, this.Controller, this.AnimationClips);
    }
}
}
