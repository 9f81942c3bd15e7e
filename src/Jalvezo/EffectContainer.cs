/*
 * Tracks the loading of one effect's assets: animation clips, animator controllers, materials,
 * meshes and textures keyed by path, plus a single prefab. The constructor seeds each keyed kind
 * with a null asset and a false flag per path. The loader then calls the matching Set method as
 * each asset arrives, which stores the asset and sets its flag. LoadCompleted combines the
 * per-kind checks. UnloadObjects drops every reference and flag, after which the checks for
 * non-empty kinds report false again.
 */
namespace Jalvezo {
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class EffectContainer {
    /// <summary>
    /// The constructor sets this to false, and nothing else in this class reads or changes it, so
    /// callers own its meaning.
    /// </summary>
    public bool LoadFailed {
        get;
        set;
    }

    /// <summary>
    /// 読み込み要求を行うだけかどうか
    /// </summary>
    public bool AddLoadRequestOnly {
        get;
        private set;
    }

    public Dictionary<String, AnimationClip> AnimationClips {
        get;
        set;
    }

    public Dictionary<String, bool> AnimationClipsLoaded {
        get;
        set;
    }

    public List<string> AnimationClipPaths {
        get;
        private set;
    }

    public Dictionary<String, RuntimeAnimatorController> Controllers {
        get;
        set;
    }

    public Dictionary<String, bool> ControllersLoaded {
        get;
        set;
    }

    public List<string> ControllerPaths {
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

    public Dictionary<String, Material> Materials {
        get;
        set;
    }

    public Dictionary<String, bool> MaterialsLoaded {
        get;
        set;
    }

    public List<string> MaterialPaths {
        get;
        private set;
    }

    public Dictionary<String, GameObject> Meshes {
        get;
        set;
    }

    public Dictionary<String, bool> MeshesLoaded {
        get;
        set;
    }

    public List<string> MeshPaths {
        get;
        private set;
    }

    public Dictionary<String, Texture2D> Textures {
        get;
        set;
    }

    public Dictionary<String, bool> TexturesLoaded {
        get;
        set;
    }

    public List<string> TexturePaths {
        get;
        private set;
    }

    /// <summary>
    /// True only when every kind below reports complete. The prefab is always required, so even an
    /// empty PrefabPath leaves this false until SetPrefab is called.
    /// </summary>
    public bool LoadCompleted {
        get { return AnimationClipsLoadCompleted && ControllersLoadCompleted && PrefabLoadCompleted && MaterialsLoadCompleted && MeshesLoadCompleted && TexturesLoadCompleted; }
    }

    /// <summary>
    /// An empty path list counts as done. Otherwise each listed path needs a true flag, and every
    /// flag in the map must be true, including flags added by SetAnimationClip for unlisted paths.
    /// For paths [a, b] after only SetAnimationClip(a), the flags are {a: true, b: false}, so this
    /// stays false until b arrives. The other keyed kinds below follow the same rule.
    /// </summary>
    public bool AnimationClipsLoadCompleted {
        get { return AnimationClipPaths.Count == 0 || (AnimationClipPaths.All(p => AnimationClipsLoaded.ContainsKey(p) && AnimationClipsLoaded[p]) && AnimationClipsLoaded.Values.All(v => v)); }
    }

    public bool ControllersLoadCompleted {
        get { return ControllerPaths.Count == 0 || (ControllerPaths.All(p => ControllersLoaded.ContainsKey(p) && ControllersLoaded[p]) && ControllersLoaded.Values.All(v => v)); }
    }

    public bool PrefabLoadCompleted {
        get { return PrefabLoaded; }
    }

    public bool MaterialsLoadCompleted {
        get { return MaterialPaths.Count == 0 || (MaterialPaths.All(p => MaterialsLoaded.ContainsKey(p) && MaterialsLoaded[p]) && MaterialsLoaded.Values.All(v => v)); }
    }

    public bool MeshesLoadCompleted {
        get { return MeshPaths.Count == 0 || (MeshPaths.All(p => MeshesLoaded.ContainsKey(p) && MeshesLoaded[p]) && MeshesLoaded.Values.All(v => v)); }
    }

    public bool TexturesLoadCompleted {
        get { return TexturePaths.Count == 0 || (TexturePaths.All(p => TexturesLoaded.ContainsKey(p) && TexturesLoaded[p]) && TexturesLoaded.Values.All(v => v)); }
    }

    /// <summary>
    /// Each path list is kept by reference, not copied, so later changes to a caller's list change
    /// which paths the completion checks demand. A null list throws on its foreach, and a repeated
    /// path throws ArgumentException from Dictionary.Add.
    /// </summary>
    public EffectContainer(bool addLoadRequestOnly, List<string> animationClipPaths, List<string> controllerPaths, string prefabPath, List<string> materialPaths, List<string> meshPaths, List<string> texturePaths) {
        LoadFailed = false;
        AddLoadRequestOnly = addLoadRequestOnly;
        AnimationClips = new Dictionary<string, AnimationClip>();
        AnimationClipsLoaded = new Dictionary<string, bool>();
        AnimationClipPaths = animationClipPaths;
        foreach(string path in AnimationClipPaths) {
            AnimationClips.Add(path, null);
            AnimationClipsLoaded.Add(path, false);
        }
        Controllers = new Dictionary<string, RuntimeAnimatorController>();
        ControllersLoaded = new Dictionary<string, bool>();
        ControllerPaths = controllerPaths;
        foreach(string path in ControllerPaths) {
            Controllers.Add(path, null);
            ControllersLoaded.Add(path, false);
        }
        // Only the path is stored here. PrefabLoaded keeps its default false until SetPrefab runs.
        PrefabPath = prefabPath;
        Materials = new Dictionary<string, Material>();
        MaterialsLoaded = new Dictionary<string, bool>();
        MaterialPaths = materialPaths;
        foreach(string path in MaterialPaths) {
            Materials.Add(path, null);
            MaterialsLoaded.Add(path, false);
        }
        Meshes = new Dictionary<string, GameObject>();
        MeshesLoaded = new Dictionary<string, bool>();
        MeshPaths = meshPaths;
        foreach(string path in MeshPaths) {
            Meshes.Add(path, null);
            MeshesLoaded.Add(path, false);
        }
        Textures = new Dictionary<string, Texture2D>();
        TexturesLoaded = new Dictionary<string, bool>();
        TexturePaths = texturePaths;
        foreach(string path in TexturePaths) {
            Textures.Add(path, null);
            TexturesLoaded.Add(path, false);
        }
    }

    /// <summary>
    /// Writes through the indexer, so an unlisted path is added rather than rejected. A null obj
    /// still counts as loaded, because the completion checks look only at the flag.
    /// </summary>
    public void SetAnimationClip(string path, AnimationClip obj) {
        AnimationClips[path] = obj;
        AnimationClipsLoaded[path] = true;
    }

    public void SetController(string path, RuntimeAnimatorController obj) {
        Controllers[path] = obj;
        ControllersLoaded[path] = true;
    }

    public void SetMaterial(string path, Material obj) {
        Materials[path] = obj;
        MaterialsLoaded[path] = true;
    }

    public void SetMesh(string path, GameObject obj) {
        Meshes[path] = obj;
        MeshesLoaded[path] = true;
    }

    public void SetPrefab(GameObject obj) {
        Prefab = obj;
        PrefabLoaded = true;
    }

    public void SetTexture(string path, Texture2D obj) {
        Textures[path] = obj;
        TexturesLoaded[path] = true;
    }

    /// <summary>
    /// The path lists stay intact while both maps of each kind are emptied. The Set methods can
    /// refill the maps later through the indexer, but the ContainsKey-based completion checks stay
    /// false until every listed path is set again.
    /// </summary>
    public void UnloadObjects() {
        if(AnimationClipPaths.Count > 0) {
            foreach(string path in AnimationClipPaths) {
                AnimationClips[path] = null;
                AnimationClipsLoaded[path] = false;
            }
            AnimationClips.Clear();
            AnimationClipsLoaded.Clear();
        }
        if(ControllerPaths.Count > 0) {
            foreach(string path in ControllerPaths) {
                Controllers[path] = null;
                ControllersLoaded[path] = false;
            }
            Controllers.Clear();
            ControllersLoaded.Clear();
        }
        // The prefab is released only if SetPrefab ran. It is passed to ResourceManager.Unspawn
        // before the reference and flag are reset.
        if(PrefabLoaded) {
            ResourceManager.Unspawn(Prefab);
            Prefab = null;
            PrefabLoaded = false;
        }
        if(MaterialPaths.Count > 0) {
            foreach(string path in MaterialPaths) {
                Materials[path] = null;
                MaterialsLoaded[path] = false;
            }
            Materials.Clear();
            MaterialsLoaded.Clear();
        }
        if(MeshPaths.Count > 0) {
            foreach(string path in MeshPaths) {
                Meshes[path] = null;
                MeshesLoaded[path] = false;
            }
            Meshes.Clear();
            MeshesLoaded.Clear();
        }
        if(TexturePaths.Count > 0) {
            foreach(string path in TexturePaths) {
                Textures[path] = null;
                TexturesLoaded[path] = false;
            }
            Textures.Clear();
            TexturesLoaded.Clear();
        }
    }
}
}
