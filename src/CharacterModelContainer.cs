/*
 * Holds the constant and sub constant effect objects that LoadPostProcess attached to a character.
 * When the character is destroyed, each of them that the pool manages is returned through
 * ResourceManager.Unspawn.
 */
using UnityEngine;

public class CharacterModelContainer : MonoBehaviour
{
    [SerializeField]
    private GameObject constantEffect;
    [SerializeField]
    private GameObject subConstantEffect;

    public GameObject ConstantEffect
    {
        get
        {
            return this.constantEffect;
        }
        set
        {
            this.constantEffect = value;
        }
    }

    public GameObject SubConstantEffect
    {
        get
        {
            return this.subConstantEffect;
        }
        set
        {
            this.subConstantEffect = value;
        }
    }

    /// <summary>
    /// Effects the pool does not manage are left alone here.
    /// </summary>
    void OnDestroy()
    {
        if (this.constantEffect != null && ResourceManager.IsPoolManaged(this.constantEffect))
        {
            ResourceManager.Unspawn(this.constantEffect);
        }

        if (this.subConstantEffect != null && ResourceManager.IsPoolManaged(this.subConstantEffect))
        {
            ResourceManager.Unspawn(this.subConstantEffect);
        }
    }
}
