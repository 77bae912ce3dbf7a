/*
 * Fills a weapon info panel's labels for the player's current weapon and reports the OK click
 * through Closed. The no-argument Init picks fixed texts by weapon type, with title wording that
 * depends on whether the tutorial is showing. Any other weapon type leaves the labels as they
 * were.
 */
using UnityEngine;

public class WeaponInfoTable : MonoBehaviour
{
    public UILabel Title;
    public UILabel DamageValue;
    public UILabel MagazineValue;
    public UILabel NotesValue;

    public UIImageButton OkBtn;

    public event System.Action<WeaponInfoTable> Closed;

    private void Awake()
    {
        UIEventListener.Get(OkBtn.gameObject).onClick += delegate
        {
            DoClosed();
        };
    }

    /// <summary>
    /// Player.Instance must exist when this is called, because its current weapon is read directly.
    /// </summary>
    public void Init()
    {
        if (Player.Instance.Weapon is Handgun)
        {
            Init(GameUI.Tutorial.IsShow ? "This is Handgun Weapon" : "You found Handgun Weapon" , "Average", "8", "2 handgun bullets are required to kill a zombie");
        }
        else if (Player.Instance.Weapon is Shotgun)
        {
            Init(GameUI.Tutorial.IsShow ? "This is Shotgun Weapon" : "You found Shotgun Weapon", "Strong", "2", "One Shotgun bullet can kill two monsters");
        }
        else if (Player.Instance.Weapon is GrenadeLauncherRGP40)
        {
            Init(GameUI.Tutorial.IsShow ? "This is Grenade Launcher" : "You found Grenade Launcher", "Mayhem", "6", "One grenade destroys everything in the 10m radius!");
        }
    }

    public void Init(string title, string damage, string magazine, string notes)
    {
        Title.text = title;
        DamageValue.text = damage;
        MagazineValue.text = magazine;
        NotesValue.text = notes;
    }

    /// <summary>
    /// Nothing is hidden here; the Closed listener owns closing the panel.
    /// </summary>
    private void DoClosed()
    {
        if (Closed != null)
        {
            Closed(this);
        }
    }
}
