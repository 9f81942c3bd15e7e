/*
 * Holds atlases keyed by name on a single manager object, created on the first access to Instance,
 * so thumbnails can share loaded atlases.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ThumbnailのAtlasを保持して使いまわしするためのクラス
/// </summary>
public class ThumbnailAtlasManager : MonoBehaviour {

  private static ThumbnailAtlasManager instance;

	public static ThumbnailAtlasManager Instance{
    get{
      // Unlike TimeManager, this object is not marked DontDestroyOnLoad.
      if (instance == null)
      {
        GameObject gameObject = new GameObject( "ThumbnailAtlasManager" );
        instance = gameObject.AddComponent<ThumbnailAtlasManager>();
      }

      return instance;
    }
  }

  private Dictionary<string, UIAtlas>atlasPool = new Dictionary<string,UIAtlas>();


  public void Set(string atlasName , UIAtlas atlas)
  {
    // Dictionary.Add throws on a duplicate name, so callers check Get first, as LoadAtlas does.
    atlasPool.Add( atlasName , atlas);
    // The atlas object becomes a child of the manager object.
    Jalvezo.Utils.Unity.AddChild(gameObject, atlas.gameObject);
  }

  public UIAtlas Get(string atlasName)
  {
    if ( atlasPool.ContainsKey( atlasName ) )
    {
      return atlasPool[atlasName];
    }

    return null;
  }

  void OnDisable()
  {
    // Clearing the reference makes the next Instance access build a new manager with an empty
    // pool.
    instance = null;
  }
}
