/*
 * Lets the player view and change the game options held in OptionsStorage, and writes each control
 * change straight to storage. The controls are filled from storage at Start, on every Show, and
 * again after the reset dialog closes. Resetting goes through a confirmation dialog whose handler
 * is attached when it opens and detached on the answer.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class OptionsMenu : PanelWindow
{
    public ImageSelector CrosshairImageSelector;
    public UISlider MusicUISlider;
    public UISlider SoundUISlider;
    public RadioButton TurorialRadioButton;
    public BackButton BackButton;
    public UIImageButton ResetButton;
    public MessageBox ResetConfirmDialog;
    public Transform Controls;
    private UIPanel _panel;

    /// <summary>
    /// Происходит при нажатии на кнопку "Назад" в настройках.
    /// </summary>
    public event Action<OptionsMenu> BackPressed;

    /// <summary>
    /// Hooks every control event, then fills the controls so they start with the stored values.
    /// </summary>
    private void Start()
    {
        CrosshairImageSelector.ImageChanded += CrosshairImageSelectorOnImageChanded;
        TurorialRadioButton.Clicked += TurorialRadioButtonOnClicked;
        SoundUISlider.onValueChange += SoundUISliderOnValueChange;
        MusicUISlider.onValueChange += MusicUISliderOnValueChange;
        UIEventListener.Get(this.ResetButton.gameObject).onClick += this.ResetOnClick;
        this.BackButton.Clicked += this.BackButtonOnClicked;

        this.RefreshControls();
    }

    private void RefreshControls()
    {
        // Selector image names are CrosshairType member names, which
        // CrosshairImageSelectorOnImageChanded parses back.
        CrosshairImageSelector.Image = OptionsStorage.CrosshairType.ToString();
        TurorialRadioButton.Enabled  = OptionsStorage.Tutorial;
        SoundUISlider.sliderValue = OptionsStorage.SoundVolume;
        MusicUISlider.sliderValue = OptionsStorage.MusicVolume;
    }

    private void BackButtonOnClicked( BackButton backButton )
    {
        if ( BackPressed != null )
        {
            BackPressed( this );
        }
    }

    private void ResetOnClick( GameObject go )
    {
        Audio.PlayButtonClick();
        this.ResetConfirmDialog.Show2Button("Are you sure you want to reset all game options?", "Yes", "No");
        // Detached again in ConfirmOnButtonClicked, so this subscription handles one answer.
        this.ResetConfirmDialog.Clicked += this.ConfirmOnButtonClicked;
    }

    private void ConfirmOnButtonClicked(string button)
    {
        this.ResetConfirmDialog.Clicked -= this.ConfirmOnButtonClicked;

        // Any answer other than "Yes" only closes the dialog and leaves the options unchanged.
        if ( button == "Yes" )
        {
            OptionsStorage.Reset();
        }

        this.ResetConfirmDialog.Hide(0.5f);
        // Runs for both answers; after "Yes" the controls show the reset values.
        this.RefreshControls();
    }

    private void CrosshairImageSelectorOnImageChanded( string image )
    {
        // Enum.Parse throws if the image name is not a CrosshairType member, and the flag records
        // a player-chosen crosshair.
        OptionsStorage.CrosshairType    = (HUD.CrosshairType)Enum.Parse( typeof(HUD.CrosshairType), image );
        OptionsStorage.IsCustomCrosshair = true;
    }

    private void MusicUISliderOnValueChange( float val )
    {
        // Music volume is applied to Audio at once, while sound volume below is only stored.
        OptionsStorage.MusicVolume = Audio.MusicVolume = val;
    }

    private void SoundUISliderOnValueChange( float val )
    {
        OptionsStorage.SoundVolume = val;
    }

    private void TurorialRadioButtonOnClicked( bool state )
    {
        OptionsStorage.Tutorial = state;
    }

    public override void Show( float time = 0.5f )
    {
        base.Show( time );
        RefreshControls();
    }
}
