/*
 * Shows one health bar that follows the player. Static calls set its fill and colour, and after
 * each frame's movement it eases toward the player's anchor as projected on screen. Awake must run
 * before any static member is used, because they all go through the stored instance.
 */
using System;
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public static bool Enabled
    {
        set { _instance.gameObject.SetActiveRecursively(value); }
    }
    public UIFilledSprite Healthbar;
    private static HealthBar _instance;
    private Transform HealthBarAnchorX;
    private Transform HealthBarAnchorY;

    void Awake()
    {
        // A second HealthBar throws, so the static members always refer to the first one.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            throw new InvalidOperationException("Duplicate HealthBar instance");
        }
        // The anchors are looked up only once, so Player.Instance must already exist when Awake
        // runs.
        HealthBarAnchorX = Player.Instance.transform.FindChildRecursively("HealthbarAnchorX");
        HealthBarAnchorY = Player.Instance.transform.FindChildRecursively("LifeBar");
    }

    public static void SetHealthAmount(float fillAmount)
    {
        _instance.Healthbar.fillAmount = fillAmount;
        // Bounds are strict: 0.6 shows green, 0.5 and 0.3 show yellow, and 0.2 shows red.
        if (fillAmount > 0.5f)
        {
            _instance.Healthbar.color = new Color(0f, 1f, 0f);
        }
        else if (fillAmount > 0.2f)
        {
            _instance.Healthbar.color = new Color(1f, 1f, 0f);
        }
        else
        {
            _instance.Healthbar.color = new Color(1f, 0f, 0f);
        }
    }

    void LateUpdate()
    {
        var playerProj = Camera.mainCamera.WorldToViewportPoint(HealthBarAnchorX.position);
        // While the player crouches, the height comes from the LifeBar child instead of the X
        // anchor.
        var playerProjY = Player.Instance.State == Player.PlayerState.Crouch
                              ? Camera.mainCamera.WorldToViewportPoint(HealthBarAnchorY.position).y
                              : playerProj.y;
        // Each frame the bar moves 30% of the remaining distance, which smooths its motion.
        transform.position = Vector3.Lerp(transform.position,
                                          GameUI.Camera.ViewportToWorldPoint(new Vector3(playerProj.x, playerProjY, 0)),
                                          0.3f);
    }
}
