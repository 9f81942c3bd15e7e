/*
 * Tracks every asset that makes up one character model, and each one is held as an object plus a
 * loaded flag. The assets are the mesh and texture for body, face, hair and weapon, an animator
 * controller, a prefab, one animation clip per state, a set of effect paths and two optional
 * constant effects. A loader fills these slots either by part enum or by matching an asset path,
 * and LoadCompleted turns true once every required flag is set. LoadPostProcess then builds the
 * prefab: it combines the meshes, sets layers, hangs the constant effects on their nodes, attaches
 * animation and parents the result. UnloadObjects drops the part and clip references and clears
 * their flags, so the same container can be filled again.
 */
using Daughters;
using Jalvezo.Common;
using Jalvezo.ModelManage;
using Jalvezo.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Name and the path properties are set only by the constructors; the object and flag properties
/// are written while loading.
/// </summary>
[Serializable]
public class CharacterLoadContainer
{
    /// <summary>
    /// Takes every path directly. The clip map and the effect list are stored by reference, not
    /// copied, and their entries are read only once here to seed AnimationClips,
    /// AnimationClipsLoaded and EffectsLoaded, so entries the caller adds later get no slots.
    /// animationClipPaths and effectPaths must not be null, and a path repeated in effectPaths
    /// makes the Add below throw.
    /// </summary>
    public CharacterLoadContainer(string name, string bodyMeshPath, string bodyTexturePath, string controllerPath,
        string faceMeshPath, string faceTexturePath, string hairMeshPath, string hairTexturePath, string prefabPath,
        string weaponMeshPath, string weaponTexturePath, Dictionary<string, string> animationClipPaths,
        List<string> effectPaths, string constantEffectPath, string constantEffectNode, string subConstantEffectPath,
        string subConstantEffectNode, ModelInfo info, bool isPartialLoad = false
    )
    {
        this.Name = name;

        this.BodyMeshPath = bodyMeshPath;
        this.BodyTexturePath = bodyTexturePath;
        this.ControllerPath = controllerPath;
        this.FaceMeshPath = faceMeshPath;
        this.FaceTexturePath = faceTexturePath;
        this.HairMeshPath = hairMeshPath;
        this.HairTexturePath = hairTexturePath;
        this.PrefabPath = prefabPath;
        this.WeaponMeshPath = weaponMeshPath;
        this.WeaponTexturePath = weaponTexturePath;
        // AnimationClips and AnimationClipsLoaded start with exactly the keys of
        // AnimationClipPaths, which the clip setters and UnloadObjects index by.
        this.AnimationClips = new Dictionary<string, AnimationClip>();
        this.AnimationClipsLoaded = new Dictionary<string, bool>();
        this.AnimationClipPaths = animationClipPaths;
        // Every state starts with a null clip and a false flag, so LoadCompleted waits for all of
        // them; with an empty map the clip check passes at once.
        foreach (var key in this.AnimationClipPaths.Keys)
        {
            this.AnimationClips.Add(key, null);
            this.AnimationClipsLoaded.Add(key, false);
        }
        this.EffectsLoaded = new Dictionary<string, bool>();
        this.EffectPaths = effectPaths;
        // The keys of EffectsLoaded are the effect paths themselves, which is what SetEffectLoaded
        // and SetEffectLoadedByAssetName look up.
        foreach (var path in this.EffectPaths)
        {
            this.EffectsLoaded.Add(path, false);
        }
        ConstantEffectPath = constantEffectPath;
        ConstantEffectNode = constantEffectNode;
        SubConstantEffectPath = subConstantEffectPath;
        SubConstantEffectNode = subConstantEffectNode;
        this.Info = info;
        this.IsPartialLoad = isPartialLoad;
    }

    /// <summary>
    /// Takes the body, weapon, clip, effect and constant effect paths from one path-info object and
    /// the rest directly, with the same reference sharing as the other constructor. IsPartialLoad
    /// is not set here, so it keeps its default false and LoadCompleted also waits for every
    /// effect.
    /// </summary>
    public CharacterLoadContainer(string name, JobModelManagePathInfo jobModelManagePathInfo, string controllerPath,
        string faceMeshPath, string faceTexturePath, string hairMeshPath, string hairTexturePath, string prefabPath, ModelInfo modelInfo)
    {
        this.Name = name;
        this.BodyMeshPath = jobModelManagePathInfo.BodyMeshPath;
        this.BodyTexturePath = jobModelManagePathInfo.BodyTexturePath;
        this.ControllerPath = controllerPath;
        this.FaceMeshPath = faceMeshPath;
        this.FaceTexturePath = faceTexturePath;
        this.HairMeshPath = hairMeshPath;
        this.HairTexturePath = hairTexturePath;
        this.PrefabPath = prefabPath;
        this.WeaponMeshPath = jobModelManagePathInfo.WeaponMeshPath;
        this.WeaponTexturePath = jobModelManagePathInfo.WeaponTexturePath;
        this.AnimationClips = new Dictionary<string, AnimationClip>();
        this.AnimationClipsLoaded = new Dictionary<string, bool>();
        this.AnimationClipPaths = jobModelManagePathInfo.AnimationClipPaths;
        foreach (var key in this.AnimationClipPaths.Keys)
        {
            this.AnimationClips.Add(key, null);
            this.AnimationClipsLoaded.Add(key, false);
        }
        this.EffectsLoaded = new Dictionary<string, bool>();
        this.EffectPaths = jobModelManagePathInfo.EffectPaths;
        foreach (var path in this.EffectPaths)
        {
            this.EffectsLoaded.Add(path, false);
        }
        ConstantEffectPath = jobModelManagePathInfo.ConstantEffectPath;
        ConstantEffectNode = jobModelManagePathInfo.ConstantEffectNode;
        SubConstantEffectPath = jobModelManagePathInfo.SubConstantEffectPath;
        SubConstantEffectNode = jobModelManagePathInfo.SubConstantEffectNode;
        this.Info = modelInfo;
    }

    public bool LoadFailed { get; set; }
    public string Name { get; private set; }
    public GameObject Prefab { get; set; }
    public bool PrefabLoaded { get; set; }
    public string PrefabPath { get; set; }
    public GameObject BodyMesh { get; set; }
    public bool BodyMeshLoaded { get; set; }
    public string BodyMeshPath { get; private set; }
    public Texture2D BodyTexture { get; set; }
    public bool BodyTextureLoaded { get; set; }
    public string BodyTexturePath { get; private set; }
    public bool ControllerLoaded { get; set; }
    public RuntimeAnimatorController Controller { get; set; }
    public string ControllerPath { get; private set; }
    public GameObject FaceMesh { get; set; }
    public bool FaceMeshLoaded { get; set; }
    public string FaceMeshPath { get; private set; }
    public Texture2D FaceTexture { get; set; }
    public bool FaceTextureLoaded { get; set; }
    public string FaceTexturePath { get; private set; }
    public GameObject HairMesh { get; set; }
    public bool HairMeshLoaded { get; set; }
    public string HairMeshPath { get; private set; }
    public Texture2D HairTexture { get; set; }
    public bool HairTextureLoaded { get; set; }
    public string HairTexturePath { get; private set; }
    public GameObject WeaponMesh { get; set; }
    public bool WeaponMeshLoaded { get; set; }
    public string WeaponMeshPath { get; private set; }
    public Texture2D WeaponTexture { get; set; }
    public bool WeaponTextureLoaded { get; set; }
    public string WeaponTexturePath { get; private set; }
    public Dictionary<string, AnimationClip> AnimationClips { get; set; }
    public Dictionary<string, bool> AnimationClipsLoaded { get; set; }
    public Dictionary<string, string> AnimationClipPaths { get; private set; }
    public Dictionary<string, bool> EffectsLoaded { get; set; }
    public List<string> EffectPaths { get; private set; }
    public GameObject ConstantEffect { get; set; }
    public bool ConstantEffectLoaded { get; set; }
    public string ConstantEffectPath { get; private set; }
    public string ConstantEffectNode { get; private set; }
    public GameObject SubConstantEffect { get; set; }
    public bool SubConstantEffectLoaded { get; set; }
    public string SubConstantEffectPath { get; private set; }
    public string SubConstantEffectNode { get; private set; }
    /// <summary>
    /// When true, LoadCompleted ignores EffectsLoaded; apart from this setter only the first
    /// constructor sets it.
    /// </summary>
    public bool IsPartialLoad { get; set; }
    public ModelInfo Info { get; set; }

    /// <summary>
    /// Null until a part setter has stored the prefab; UnloadObjects makes it null again.
    /// </summary>
    public GameObject Root
    {
        get
        {
            return this.PrefabLoaded ? this.Prefab.gameObject : null;
        }
    }

    /// <summary>
    /// True when no constant effect is configured (null or empty path) or when it has been loaded.
    /// Example: a null path with ConstantEffectLoaded false gives true, while a set path with the
    /// flag still false gives false and holds LoadCompleted back.
    /// </summary>
    private bool ConstantEffectNullOrEmptyOrLoaded
    {
        get
        {
            return (!string.IsNullOrEmpty(ConstantEffectPath) && ConstantEffectLoaded) || string.IsNullOrEmpty(ConstantEffectPath);
        }
    }

    /// <summary>
    /// Same rule for the sub constant effect and its own flag.
    /// </summary>
    private bool SubConstantEffectNullOrEmptyOrLoaded
    {
        get
        {
            return (!string.IsNullOrEmpty(SubConstantEffectPath) && SubConstantEffectLoaded) || string.IsNullOrEmpty(SubConstantEffectPath);
        }
    }

    /// <summary>
    /// True only when all ten part flags are set, every clip flag is true, every effect is loaded
    /// (skipped when IsPartialLoad is true) and each configured constant effect is loaded. All on
    /// an empty collection is true, so a character with no clips or effects needs only its parts.
    /// Example: with all parts and clips loaded and one effect still false, the result is true if
    /// IsPartialLoad is true and false otherwise.
    /// </summary>
    public bool LoadCompleted
    {
        get
        {
            return
                this.BodyMeshLoaded && this.BodyTextureLoaded && this.ControllerLoaded && this.FaceMeshLoaded &&
                this.FaceTextureLoaded && this.HairMeshLoaded && this.HairTextureLoaded && this.PrefabLoaded &&
                this.WeaponMeshLoaded && this.WeaponTextureLoaded && this.AnimationClipsLoaded.Values.All(v => v) &&
                (IsPartialLoad || this.EffectsLoaded.Values.All(v => v)) && ConstantEffectNullOrEmptyOrLoaded && SubConstantEffectNullOrEmptyOrLoaded;
        }
    }

    /// <summary>
    /// Maps each part in order through GetPathFromPartEnum, keeping duplicates, and throws at the
    /// first part it cannot map. The ToList call returns a fresh copy of the list just built.
    /// </summary>
    public List<string> GetPathsFromPartEnums(List<CharacterPartEnum> parts)
    {
        var paths = new List<string>();
        foreach (var part in parts)
        {
            paths.Add(this.GetPathFromPartEnum(part));
        }
        return paths.ToList();
    }

    /// <summary>
    /// Covers only the ten single-asset parts; any other enum value throws UnityException instead
    /// of returning null.
    /// </summary>
    public string GetPathFromPartEnum(CharacterPartEnum part)
    {
        switch (part)
        {
            case CharacterPartEnum.BodyMesh:
                return this.BodyMeshPath;
            case CharacterPartEnum.BodyTexture:
                return this.BodyTexturePath;
            case CharacterPartEnum.Controller:
                return this.ControllerPath;
            case CharacterPartEnum.FaceMesh:
                return this.FaceMeshPath;
            case CharacterPartEnum.FaceTexture:
                return this.FaceTexturePath;
            case CharacterPartEnum.HairMesh:
                return this.HairMeshPath;
            case CharacterPartEnum.HairTexture:
                return this.HairTexturePath;
            case CharacterPartEnum.Prefab:
                return this.PrefabPath;
            case CharacterPartEnum.WeaponMesh:
                return this.WeaponMeshPath;
            case CharacterPartEnum.WeaponTexture:
                return this.WeaponTexturePath;
            default:
                throw new UnityException(string.Format("CharacterLoadContainer.GetPathFromPartEnum: no such CharacterPartEnum. part = {0}", part.ToString()));
        }
    }

    /// <summary>
    /// Looks up by state name, a key of AnimationClipPaths. An unknown state is logged and ignored,
    /// so no flag changes and LoadCompleted is unaffected.
    /// </summary>
    public void SetAnimationClip(string stateName, AnimationClip clip)
    {
        if (this.AnimationClips.ContainsKey(stateName))
        {
            this.AnimationClips[stateName] = clip;
            this.AnimationClipsLoaded[stateName] = true;
        }
        else
        {
            Debug.LogError(string.Format("CharacterLoadContainer.SetAnimationClip: no such state: state = {0}", stateName));
        }
    }

    /// <summary>
    /// Looks up by asset path instead: every state whose path equals assetName gets the clip, so
    /// two states sharing one clip file are both filled by one call. A name that matches no state
    /// is ignored without a log.
    /// </summary>
    public void SetAnimationClipByAssetName(string assetName, AnimationClip clip)
    {
        foreach (var pair in AnimationClipPaths)
        {
            if (pair.Value == assetName)
            {
                this.AnimationClips[pair.Key] = clip;
                this.AnimationClipsLoaded[pair.Key] = true;
            }
        }
    }

    /// <summary>
    /// Stores obj in the slot for part and sets that slot's flag. Each case compares the exact
    /// runtime type, so a derived type is logged as a mismatch and the part stays not loaded, which
    /// keeps LoadCompleted false. obj must not be null, since GetType is called on it. An unknown
    /// part throws.
    /// </summary>
    public void SetCharacterPart<T>(CharacterPartEnum part, T obj) where T : UnityEngine.Object
    {
        switch (part)
        {
            case CharacterPartEnum.BodyMesh:
                if(obj.GetType() != typeof(GameObject))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: body mesh type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.BodyMesh = obj as GameObject;
                    this.BodyMeshLoaded = true;
                }
                break;
            case CharacterPartEnum.BodyTexture:
                if(obj.GetType() != typeof(Texture2D))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: body texture type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.BodyTexture = obj as Texture2D;
                    this.BodyTextureLoaded = true;
                }
                break;
            case CharacterPartEnum.Controller:
                if(obj.GetType() != typeof(RuntimeAnimatorController))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: controller type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.Controller = obj as RuntimeAnimatorController;
                    this.ControllerLoaded = true;
                }
                break;
            case CharacterPartEnum.FaceMesh:
                if(obj.GetType() != typeof(GameObject))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: face mesh type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.FaceMesh = obj as GameObject;
                    this.FaceMeshLoaded = true;
                }
                break;
            case CharacterPartEnum.FaceTexture:
                if(obj.GetType() != typeof(Texture2D))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: face texture type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.FaceTexture = obj as Texture2D;
                    this.FaceTextureLoaded = true;
                }
                break;
            case CharacterPartEnum.HairMesh:
                if(obj.GetType() != typeof(GameObject))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: hair mesh type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.HairMesh = obj as GameObject;
                    this.HairMeshLoaded = true;
                }
                break;
            case CharacterPartEnum.HairTexture:
                if(obj.GetType() != typeof(Texture2D))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: hair texture type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.HairTexture = obj as Texture2D;
                    this.HairTextureLoaded = true;
                }
                break;
            case CharacterPartEnum.Prefab:
                if(obj.GetType() != typeof(GameObject))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: prefab type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.Prefab = obj as GameObject;
                    this.PrefabLoaded = true;
                }
                break;
            case CharacterPartEnum.WeaponMesh:
                if(obj.GetType() != typeof(GameObject))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: weapon mesh type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.WeaponMesh = obj as GameObject;
                    this.WeaponMeshLoaded = true;
                }
                break;
            case CharacterPartEnum.WeaponTexture:
                if(obj.GetType() != typeof(Texture2D))
                {
                    Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: weapon texture type mismatch. type = {0}", obj.GetType().ToString()));
                }
                else
                {
                    this.WeaponTexture = obj as Texture2D;
                    this.WeaponTextureLoaded = true;
                }
                break;
            default:
                throw new UnityException(string.Format("CharacterLoadContainer.SetCharacterPart: no such CharacterPartEnum. part = {0}", part.ToString()));
        }
    }

    /// <summary>
    /// Compares assetName with all ten part paths without stopping at the first hit, so an asset
    /// whose path is used by two parts fills both. If those two parts need different types, the one
    /// whose type differs logs a mismatch. Clips and effects are not compared here; they have their
    /// own ByAssetName methods.
    /// </summary>
    public void SetCharacterPartByAssetName<T>(string assetName, T obj) where T : UnityEngine.Object
    {
        // Set by any path match, whatever the type check decides, so a wrong-typed match logs but
        // does not throw.
        var exists = false;
        if(assetName == BodyMeshPath)
        {
            if(obj.GetType() != typeof(GameObject))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: body mesh type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.BodyMesh = obj as GameObject;
                this.BodyMeshLoaded = true;
            }
            exists = true;
        }
        if(assetName == BodyTexturePath)
        {
            if(obj.GetType() != typeof(Texture2D))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: body texture type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.BodyTexture = obj as Texture2D;
                this.BodyTextureLoaded = true;
            }
            exists = true;
        }
        if(assetName == ControllerPath)
        {
            if(obj.GetType() != typeof(RuntimeAnimatorController))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: controller type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.Controller = obj as RuntimeAnimatorController;
                this.ControllerLoaded = true;
            }
            exists = true;
        }
        if(assetName == FaceMeshPath)
        {
            if(obj.GetType() != typeof(GameObject))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: face mesh type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.FaceMesh = obj as GameObject;
                this.FaceMeshLoaded = true;
            }
            exists = true;
        }
        if(assetName == FaceTexturePath)
        {
            if(obj.GetType() != typeof(Texture2D))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: face texture type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.FaceTexture = obj as Texture2D;
                this.FaceTextureLoaded = true;
            }
            exists = true;
        }
        if(assetName == HairMeshPath)
        {
            if(obj.GetType() != typeof(GameObject))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: hair mesh type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.HairMesh = obj as GameObject;
                this.HairMeshLoaded = true;
            }
            exists = true;
        }
        if(assetName == HairTexturePath)
        {
            if(obj.GetType() != typeof(Texture2D))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: hair texture type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.HairTexture = obj as Texture2D;
                this.HairTextureLoaded = true;
            }
            exists = true;
        }
        if(assetName == PrefabPath)
        {
            if(obj.GetType() != typeof(GameObject))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: prefab type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.Prefab = obj as GameObject;
                this.PrefabLoaded = true;
            }
            exists = true;
        }
        if(assetName == WeaponMeshPath)
        {
            if(obj.GetType() != typeof(GameObject))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: weapon mesh type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.WeaponMesh = obj as GameObject;
                this.WeaponMeshLoaded = true;
            }
            exists = true;
        }
        if(assetName == WeaponTexturePath)
        {
            if(obj.GetType() != typeof(Texture2D))
            {
                Debug.LogError(string.Format("CharacterLoadContainer.SetCharacterParts: weapon texture type mismatch. type = {0}", obj.GetType().ToString()));
            }
            else
            {
                this.WeaponTexture = obj as Texture2D;
                this.WeaponTextureLoaded = true;
            }
            exists = true;
        }
        // Reached only when no part path matched, for example when assetName is a clip or effect
        // path, since those are not compared above.
        if(!exists)
        {
            throw new UnityException(string.Format("CharacterLoadContainer.SetCharacterPartByAssetName: assetName mismatch. assetName = {0}", assetName));
        }
    }

    /// <summary>
    /// Marks one effect by its path key; an unknown path is logged, not thrown. Only the flag is
    /// kept, not the effect object.
    /// </summary>
    public void SetEffectLoaded(string path)
    {
        if(this.EffectsLoaded.ContainsKey(path))
        {
            this.EffectsLoaded[path] = true;
        }
        else
        {
            Debug.LogError(string.Format("CharacterLoadContainer.SetEffect: no such path: path = {0}", path));
        }
    }

    /// <summary>
    /// Loops over EffectPaths and marks the matching entry; a name that matches nothing is ignored
    /// without a log.
    /// </summary>
    public void SetEffectLoadedByAssetName(string assetName)
    {
        foreach (var path in EffectPaths)
        {
            if (path == assetName)
            {
                this.EffectsLoaded[path] = true;
            }
        }
    }

    /// <summary>
    /// Stores the constant effect and sets the flag that ConstantEffectNullOrEmptyOrLoaded reads.
    /// obj must not be null, since GetType is called on it.
    /// </summary>
    public void SetConstantEffectLoaded(GameObject obj)
    {
        if(obj.GetType() != typeof(GameObject))
        {
            Debug.LogError(string.Format("CharacterLoadContainer.SetConstantEffectLoaded: type mismatch. type = {0}", obj.GetType().ToString()));
        }
        else
        {
            this.ConstantEffect = obj as GameObject;
            this.ConstantEffectLoaded = true;
        }
    }

    /// <summary>
    /// Same as SetConstantEffectLoaded, for the sub constant effect and its flag.
    /// </summary>
    public void SetSubConstantEffectLoaded(GameObject obj)
    {
        if (obj.GetType() != typeof(GameObject))
        {
            Debug.LogError(string.Format("CharacterLoadContainer.SetSubConstantEffectLoaded: type mismatch. type = {0}", obj.GetType().ToString()));
        }
        else
        {
            this.SubConstantEffect = obj as GameObject;
            this.SubConstantEffectLoaded = true;
        }
    }

    /// <summary>
    /// Drops the references to the ten parts and clears their flags, so LoadCompleted reads false
    /// and the container can be filled again. It only nulls fields and does not destroy the
    /// objects. The effect flags and the two constant effects are left as they are.
    /// </summary>
    public void UnloadObjects()
    {
        if (this.BodyMeshLoaded)
        {
            this.BodyMesh = null;
            this.BodyMeshLoaded = false;
        }
        if (this.BodyTextureLoaded)
        {
            this.BodyTexture = null;
            this.BodyTextureLoaded = false;
        }
        if (this.ControllerLoaded)
        {
            this.Controller = null;
            this.ControllerLoaded = false;
        }
        if (this.FaceMeshLoaded)
        {
            this.FaceMesh = null;
            this.FaceMeshLoaded = false;
        }
        if (this.FaceTextureLoaded)
        {
            this.FaceTexture = null;
            this.FaceTextureLoaded = false;
        }
        if (this.HairMeshLoaded)
        {
            this.HairMesh = null;
            this.HairMeshLoaded = false;
        }
        if (this.HairTextureLoaded)
        {
            this.HairTexture = null;
            this.HairTextureLoaded = false;
        }
        if (this.PrefabLoaded)
        {
            this.Prefab = null;
            this.PrefabLoaded = false;
        }
        if (this.WeaponMeshLoaded)
        {
            this.WeaponMesh = null;
            this.WeaponMeshLoaded = false;
        }
        if (this.WeaponTextureLoaded)
        {
            this.WeaponTexture = null;
            this.WeaponTextureLoaded = false;
        }
        // The clip keys are kept and only reset, so a later load still fills every state and
        // LoadCompleted waits for the clips again.
        if (this.AnimationClips.Count > 0)
        {
            foreach (var key in this.AnimationClipPaths.Keys)
            {
                this.AnimationClips[key] = null;
                this.AnimationClipsLoaded[key] = false;
            }
        }
    }

    /// <summary>
    /// Hands this container and the given settings and callbacks to CharacterLoader.Load, which
    /// does the loading.
    /// </summary>
    public void Load(LifeTimeEnum lifetime, CategoryEnum category, Transform parent, bool activate, int layer, int outlineLayer, Action<GameObject> onSuccess = null, Action onFailure = null)
    {
        CharacterLoader.Load(this, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure);
    }

    /// <summary>
    /// Same hand-off, to CharacterLoader.LoadAsync.
    /// </summary>
    public void LoadAsync(LifeTimeEnum lifetime, CategoryEnum category, Transform parent, bool activate, int layer, int outlineLayer, Action<GameObject> onSuccess = null, Action onFailure = null)
    {
        CharacterLoader.LoadAsync(this, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure);
    }

    /// <summary>
    /// Builds the loaded prefab, so Prefab and the Animator on it must already exist. The order
    /// matters: CharacterModelContainer is added first because both effect blocks fetch it to store
    /// their effect; layers are set before the effects are attached, so that pass does not walk the
    /// effect objects; the local position and rotation are reset last, after reparenting, so zero
    /// is relative to the new parent.
    /// </summary>
    public void LoadPostProcess(Transform parent, int layer, int outlineLayer)
    {
        // Names the instance after the container's Name.
        this.Prefab.name = this.Name;
        Prefab.AddComponent<CharacterModelContainer>();
        CombineMesh();
        SetLayer(layer, outlineLayer);

        // Runs only when a constant effect object was stored; a configured path that never loaded
        // skips the attach.
        if (this.ConstantEffect != null)
        {
            var targetObject = Prefab.gameObject;

            // Transform.Find takes a node name or a slash-separated path below the prefab. When
            // the node is empty or not found, the effect goes under the prefab root.
            if (!string.IsNullOrEmpty(this.ConstantEffectNode))
            {
                Transform effectNodeTransform = Prefab.transform.Find(this.ConstantEffectNode);
                if (effectNodeTransform != null)
                {
                    targetObject = effectNodeTransform.gameObject;
                }
            }
            Jalvezo.Utils.Unity.AddChild(targetObject, this.ConstantEffect);
            // Kept on the component so that its OnDestroy can return the effect to the pool.
            Prefab.GetComponent<CharacterModelContainer>().ConstantEffect = this.ConstantEffect;
            ConstantEffect.SetActive(true);
        }

        // Same placement rules as the constant effect, using its own node.
        if (this.SubConstantEffect != null)
        {
            var targetObject = Prefab.gameObject;

            if (!string.IsNullOrEmpty(this.SubConstantEffectNode))
            {
                Transform effectNodeTransform = Prefab.transform.Find(this.SubConstantEffectNode);
                if (effectNodeTransform != null)
                {
                    targetObject = effectNodeTransform.gameObject;
                }
            }
            Jalvezo.Utils.Unity.AddChild(targetObject, this.SubConstantEffect);
            Prefab.GetComponent<CharacterModelContainer>().SubConstantEffect = this.SubConstantEffect;
            SubConstantEffect.SetActive(true);
        }

        AttachMotions();
        Jalvezo.Utils.Unity.ResetShaderForEditor(Prefab);
        // Without a parent the prefab stays where it is, and the reset below is relative to its
        // current parent.
        if (parent != null)
        {
            Jalvezo.Utils.Unity.AddChild(parent.gameObject, Prefab);
        }
        Prefab.transform.localPosition = Vector3.zero;
        Prefab.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// A value of -1 leaves that layer unchanged; both passes start at the prefab root.
    /// </summary>
    public void SetLayer(int layer, int outlineLayer)
    {
        if (layer != -1)
        {
            Jalvezo.Utils.Unity.SetLayer(this.Prefab.transform, layer);
        }
        if (outlineLayer != -1)
        {
            Jalvezo.Utils.Unity.SetLayer<SkinnedMeshRenderer>(this.Prefab.transform, outlineLayer);
        }
    }

    /// <summary>
    /// Walks only the direct children of the prefab. It hands the first one with a
    /// SkinnedMeshRenderer to CharacterCombineUtility.CombineParts together with the four meshes
    /// and textures; if no child has one, nothing is combined.
    /// </summary>
    public void CombineMesh()
    {
        foreach (Transform child in Prefab.gameObject.transform)
        {
            if (child.GetComponent<SkinnedMeshRenderer>() != null)
            {
                GameObject characterObject = child.gameObject;

                CharacterCombineUtility.CombineParts(
                    characterObject,
                    this.HairMesh,
                    this.FaceMesh,
                    this.BodyMesh,
                    this.WeaponMesh,
                    this.HairTexture,
                    this.FaceTexture,
                    this.BodyTexture,
                    this.WeaponTexture
                );

                // Only the first skinned child is combined.
                return;
            }
        }
    }

    /// <summary>
    /// Puts the loaded controller on the prefab's Animator, which must exist, then adds a
    /// MotionPlayable and gives it the model info, the controller and the state-to-clip map. Each
    /// call adds another MotionPlayable component.
    /// </summary>
    public void AttachMotions()
    {
        this.Prefab.GetComponent<Animator>().runtimeAnimatorController = this.Controller;

        MotionPlayable motionPlayable = this.Prefab.AddComponent<MotionPlayable>();
        
        motionPlayable.Initialize(this.Info, Controller, AnimationClips);
    }
}
