/*
 * Holds the currently focused quest area, wrapped in a BindableObject created from the
 * constructor's argument.
 */
using Peldaria;
using Jackpot;

public class QuestMapSceneViewModel
{
    // 現在フォーカスしているエリア
    public BindableObject<QuestAreaResponse> CurrentArea { get; private set; }

    public QuestMapSceneViewModel(QuestAreaResponse currentArea)
    {
        CurrentArea = new BindableObject<QuestAreaResponse>(currentArea);
    }
}
