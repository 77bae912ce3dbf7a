/*
 * Picker that cycles through a list of sprite names with left and right arrow buttons. It shows
 * the chosen name on a child UISprite and raises ImageChanded with it on each click. Setting Image
 * shows it without raising the event. Both paths go through Init, which finds the index again and
 * checks the atlas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ImageSelector : MonoBehaviour
{
    public List<string> Images;

    private string _image;
    private int _imageIndex;
    private UISprite _imageSelectorSprite;

    public string Image
    {
        get { return _image; }
        set
        {
            _image = value;
            Init();
        }
    }

    public event Action<string> ImageChanded;

    private void Awake()
    {
        // With an empty list the arrow wrap below would index out of range, so the check fails
        // early.
        if (Images.Count == 0)
        {
            throw new UnassignedReferenceException("There is no elements in image collection");
        }
            
        _imageSelectorSprite = transform.FindChildRecursively("Sprite").GetComponent<UISprite>();

        UIEventListener.Get(transform.FindChildRecursively("LeftArrow").gameObject).onClick += LeftArrowOnClick;
        UIEventListener.Get(transform.FindChildRecursively("RightArrow").gameObject).onClick += RightArrowOnClick;
    }

    private void Init()
    {
        // IndexOf returns the first match, so with duplicate names the index lands on the first
        // copy.
        _imageIndex = Images.IndexOf(_image);

        if (_imageIndex == -1)
        {
            throw new InvalidOperationException("There is no such image in collection");
        }

        if (_imageSelectorSprite.atlas.spriteList.Any(s => s.name == _image))
        {
            _imageSelectorSprite.spriteName = _image;
        }
        else
        {
            throw new InvalidOperationException("There is no such sprite in atlas");
        }
    }

    private void LeftArrowOnClick(GameObject go)
    {
        Audio.PlayButtonClick();

        if (_imageIndex == 0)
        {
            // With three images, index 0 becomes 3 and the pre-decrement below gives 2, wrapping
            // to the last.
            _imageIndex = Images.Count;
        }

        _image = Images[--_imageIndex];

        Init();
        OnImageChanded();
    }

    private void RightArrowOnClick(GameObject go)
    {
        Audio.PlayButtonClick();

        if (_imageIndex == Images.Count - 1)
        {
            // Likewise, the last index becomes -1 and the pre-increment gives 0.
            _imageIndex = -1;
        }

        _image = Images[++_imageIndex];

        Init();
        OnImageChanded();
    }

    private void OnImageChanded()
    {
        if (ImageChanded != null)
        {
            ImageChanded(_image);
        }
    }
}
