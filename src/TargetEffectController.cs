/*
 * Shows a lock-on or unlock marker at an enemy's touch area through one lazily created shared
 * instance, destroying any marker it still tracks before spawning the next; Init must set the
 * parent first.
 */
using UnityEngine;

public class TargetEffectController
{
    private static TargetEffectController instance = null;

    private GameObject parent = null;

    private GameObject targetEffect = null;
    
    public TargetEffectController()
    {
    }
    
    public static TargetEffectController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TargetEffectController();
            }
            return instance;
        }
    }
    
    public void Init(GameObject parent)
    {
        this.parent = parent;
    }
    
    public void LockOn(QuestEnemyUnit enemyUnit)
    {
        this.HideEffect();
        this.targetEffect = QuestEffectManager.Instance.UITargetEffect(this.parent, enemyUnit.TouchAreaPosition, this.OnEndEffect);
    }
    
    public void UnLock(QuestEnemyUnit enemyUnit)
    {
        this.HideEffect();
        this.targetEffect = QuestEffectManager.Instance.UITargetUnlockEffect(this.parent, enemyUnit.TouchAreaPosition, this.OnEndEffect);
    }
    
    /// <summary>
    /// Dropping the instance means the next Instance access builds a new one, which needs Init
    /// again.
    /// </summary>
    public static void Release()
    {
        instance = null;
    }
    
    /// <summary>
    /// Passed to the effect manager as the end callback, so a finished effect is not destroyed
    /// again.
    /// </summary>
    private void OnEndEffect()
    {
        this.targetEffect = null;
    }
    
    private void HideEffect()
    {
        if (this.targetEffect != null)
        {
            QuestEffectManager.Instance.Destroy(this.targetEffect);
        }
    }
}
