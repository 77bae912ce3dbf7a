// Stand-in for NGUI's UIAtlas (NGUI UI framework): the named sprites a UISprite can show.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name = string.Empty;
    }

    public List<Sprite> spriteList = new List<Sprite>();
}
