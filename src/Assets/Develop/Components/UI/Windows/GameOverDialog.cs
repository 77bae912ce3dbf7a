/*
 * End-of-run dialog: Show fills the distance, ruby and kill labels and then opens the panel, while
 * the Replay and MainMenu buttons both report through one ButtonClicked event as HUD commands.
 */
using System;
using UnityEngine;

public class GameOverDialog : PanelWindow
{
    private const string DistanceFormat = "Distance: {0}m";
    private const string RubiesFormat = "Rubies: {0}";
    private const string KillsFormat = "Monsters killed: {0}";

    public event Action<HUD.Command> ButtonClicked;

    public UILabel DistanceLabel;
    public UILabel RubiesLabel;
    public UILabel KillsLabel;
    public UIImageButton Replay;
    public UIImageButton MainMenu;

    private void Awake()
    {
        UIEventListener.Get(Replay.gameObject).onClick += (go) => DoButtonClicked(HUD.Command.Replay);
        UIEventListener.Get(MainMenu.gameObject).onClick += (go) => DoButtonClicked(HUD.Command.MainMenu);
    }

    public void Show(float distance, int rubies, int kills)
    {
        // Distance is truncated, not rounded: 123.9 shows as "Distance: 123m".
        DistanceLabel.text = string.Format(DistanceFormat, (int)distance);
        RubiesLabel.text = string.Format(RubiesFormat, rubies);
        KillsLabel.text = string.Format(KillsFormat, kills);
        Show(0.5f);
    }

    private void DoButtonClicked(HUD.Command command)
    {
        // The click sound plays even when nobody listens to ButtonClicked.
        Audio.PlayButtonClick();
        if (ButtonClicked != null)
        {
            ButtonClicked(command);
        }
    }
}
