/*
 * Wires the header together in Awake: it publishes the frame object through a static property,
 * creates one view model and one command, and hands them to the view, stone and stamina
 * sub-controllers, which bind to the view model. UpdateHeader then pushes the current person into
 * the view model and sets name, rank, experience and coins directly on the other sub-controllers.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class HeaderController : MonoBehaviour
{
    [SerializeField]
    [ObjectLabel("ヘッダーの領域定義オブジェクト", typeof(GameObject))]
    private GameObject frameObject;

    [SerializeField]
    [ObjectLabel("View", typeof(HeaderView))]
    private HeaderView view;

    [SerializeField]
    [ObjectLabel("経験値関連の制御コンポーネント", typeof(HeaderExpController))]
    private HeaderExpController expController;

    [SerializeField]
    [ObjectLabel("プレイヤー名の制御コンポーネント", typeof(HeaderPersonNameController))]
    private HeaderPersonNameController nameController;

    [SerializeField]
    [ObjectLabel("コインの制御コンポーネント", typeof(HeaderCoinController))]
    private HeaderCoinController coinController;

    [SerializeField]
    [ObjectLabel("課金原資の制御コンポーネント", typeof(HeaderStoneController))]
    private HeaderStoneController stoneController;

    [SerializeField]
    [ObjectLabel("スタミナの制御コンポーネント", typeof(HeaderStaminaController))]
    private HeaderStaminaController staminaController;

    /// <summary>
    /// Static, so the header that ran Awake last owns it, and HeaderFrameObject is null before any
    /// header has run Awake.
    /// </summary>
    private static GameObject headerFrameObject;

    private HeaderViewModel viewModel;
    private HeaderCommand command;

    public static GameObject HeaderFrameObject
    {
        get { return headerFrameObject; }
    }

    public void UpdateHeader()
    {
        var person = User.Instance.PersonInfo;
        if (person != null)
        {
            command.UpdateHeader(person);

            nameController.SetPlayerName(person.name);
            // Rank must be set before experience, because SetExp looks up the level masters for
            // the stored level.
            expController.SetPlayerRank(person.level);
            expController.SetExp(person.exp);
            coinController.SetCoin(person.coin);
        }
    }

    public void CloseExpBalloon()
    {
        expController.CloseBalloon();
    }

    private void Awake()
    {
        headerFrameObject = frameObject;

        viewModel = new HeaderViewModel();
        command = new HeaderCommand(viewModel);

        view.Init(command);
        stoneController.Init(viewModel);
        staminaController.Init(viewModel, command);

        // Only the bound values are filled here; name, rank, experience and coins wait for
        // UpdateHeader.
        var personInfo = User.Instance.PersonInfo;
        if (personInfo != null)
        {
            command.UpdateHeader(personInfo);
        }
    }
}
