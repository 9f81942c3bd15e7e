/*
 * Entry point of the present box modal scene. OnAwake wires the view model, command, view and
 * controller. OnStart begins the fetch, whose callback calls LoadEventEnd to allow the fade-in.
 * Closing goes through the command so the quest map count gets cached.
 */
using UnityEngine;

public class PresentBoxSceneController : ModalSceneController
{
    [SerializeField]
    private PresentBoxView view;

    [SerializeField]
    private PresentBoxController controller;

    [SerializeField]
    private ListPageController listPageController;

    private PresentBoxCommand command;
    private PresentBoxViewModel viewModel;

    public static void SceneLoadEvent()
    {
        SceneManager.IsReadyLoad = true;
    }

    public static void LoadEventEnd()
    {
        SceneManager.IsReadyFadeIn = true;
    }

    protected override void CloseModal()
    {
        command.CloseScene();
    }

    protected override void OnAwake()
    {
        viewModel = new PresentBoxViewModel();
        command = new PresentBoxCommand(viewModel);

        view.Init(command);
        controller.Init(view, viewModel);
        // The pager starts with one page until the first count arrives.
        listPageController.Init(1);
    }

    protected override void OnStart()
    {
        command.FetchPresentList(listPageController);
    }

    protected override void OnUpdate()
    {
    }
}
