/*
 * Forwards clicks on its back button as a BackClicked event carrying this window; with no
 * subscribers a click does nothing.
 */
using System;
using UnityEngine;

public class GameCenterMenuWindow : PanelWindow
{
    public event Action<GameCenterMenuWindow> BackClicked;

    public BackButton BackButton;

    private void Awake()
    {
        BackButton.Clicked += button => DoBackClicked();
    }

    private void DoBackClicked()
    {
        if (BackClicked != null)
        {
            BackClicked(this);
        }
    }
}
