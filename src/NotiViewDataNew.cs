using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One news popup from the tracking server ("news" event, type 20): background image, close
/// button and its buttons.
/// </summary>
public class NotiViewDataNew
{
    public int type;
    public string idPack;
    public bool allowClose;
    public string url;
    /// <summary>Relative to the centre (-0.5..0.5); -10 means the default corner.</summary>
    public Vector2 posButtonClose;
    public List<NotiViewButton> arrButton = new List<NotiViewButton>();
}
