/*
 * Raises Clicked, with this button as the argument, after playing the button click sound, whether
 * the UI element is clicked or Escape is pressed.
 */
using System;
using UnityEngine;

public class BackButton : MonoBehaviour
{
    public event Action<BackButton> Clicked;

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick += (go) => OnClicked();
    }

    private void OnClicked()
    {
        Audio.PlayButtonClick();

        if (Clicked != null)
        {
            Clicked(this);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClicked();
        }
    }
}
