/*
 * Pause menu for gameplay: Resume, Replay and Main Menu raise PauseClosed with the matching HUD
 * command. Store and Options hide this dialog, show the other window, and show this dialog again
 * when that window closes or reports Back. The developer options button is destroyed in Awake, so
 * it never appears.
 */
using System;
using UnityEngine;

public class PauseDialog : PanelWindow
{
    public event Action<HUD.Command> PauseClosed;

    public UIImageButton Resume;
    public UIImageButton Replay;
    public UIImageButton MainMenu;
    public UIImageButton Store;
    public UIImageButton Options;
    public UIImageButton DevOptionsBtn;

    private void OnModeSwitchClicked()
    {
        Hide(0.5f);
        GameUI.DevOptions.Show(0.5f);
    }

    private void OnPauseClosed(HUD.Command command)
    {
        Audio.PlayButtonClick();
        if (PauseClosed != null)
        {
            PauseClosed(command);
        }
    }

    private void OnPauseMainMenuButtonClicked()
    {
        OnPauseClosed(HUD.Command.MainMenu);
    }

    private void OnPauseReplayButtonClicked()
    {
        OnPauseClosed(HUD.Command.Replay);
    }

    private void OnPauseResumeButtonClicked()
    {
        OnPauseClosed(HUD.Command.Resume);
    }

    private void OnStoreButtonClicked()
    {
        Audio.PlayButtonClick();
        Hide(0.5f);
        var storeWindow = GameUI.StoreWindow;
        storeWindow.Show(0.5f);
        // Subscribed on every open and removed in StoreOnClosed, so one handler is attached per
        // visit.
        storeWindow.Closed += StoreOnClosed;
    }

    private void StoreOnClosed(StoreWindow sender)
    {
        Audio.PlayButtonClick();
        // Unsubscribing first means a later close of the store from elsewhere does not reopen this
        // dialog.
        sender.Closed -= StoreOnClosed;
        sender.Hide(0.5f);
        Show(0.5f);
    }


    void Awake()
    {
        UIEventListener.Get(Resume.gameObject).onClick += (go) => OnPauseResumeButtonClicked();
        UIEventListener.Get(Replay.gameObject).onClick += (go) => OnPauseReplayButtonClicked();
        UIEventListener.Get(MainMenu.gameObject).onClick += (go) => OnPauseMainMenuButtonClicked();
        UIEventListener.Get(Store.gameObject).onClick += (go) => OnStoreButtonClicked();
        UIEventListener.Get(Options.gameObject).onClick += (go) => OnOptionsButtonClicked();
        Destroy(DevOptionsBtn.gameObject);
        // Registered once in Awake, so whenever the options window reports Back it is hidden and
        // this dialog reappears.
        GameUI.Options.BackPressed += (menu) =>
            {
                GameUI.Options.Hide(0.5f);
                Show(0.5f);
            };
    }

    private void OnOptionsButtonClicked()
    {
        Audio.PlayButtonClick();
        Hide(0.5f);
        GameUI.Options.Show(0.5f);
    }

    public override void Show(float time = 0.5f)
    {
        base.Show(time);
    }


    public override void Hide(float time = 0.5f)
    {
        base.Hide(time);
    }

}
