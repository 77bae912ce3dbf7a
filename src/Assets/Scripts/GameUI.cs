/*
 * Static gateway to the scene's UI panels: each property reads a field of one GameUI found lazily
 * with FindObjectOfType, so callers need no reference to it. The background overlay is shown or
 * hidden through its alpha, either instantly or with a HOTween tween.
 */
using Holoville.HOTween;
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public HUD HUDPanel;
    public PauseDialog PauseDialogPanel;
    public GameOverDialog GameOverDialogPanel;
    public Movie IntroMoviePanel;
    public MessageBox MessageBoxPanel;
    public StoreWindow StoreWindowPanel;
    public OptionsMenu OptionsPanel;
    public Tutorial TutorialPanel;
    public WeaponInfoTable WeaponInfoTablePanel;
    public PanelWindow DevOptionsPanel;
    public CameraEffectsUI CameraEffectsUIPanel;
    public UIPanelAlpha Background;

    private static GameUI _instance;

    private static GameUI Instance
    {
        get
        {
            // Checked on every access; a destroyed instance also compares equal to null, so the
            // next scene's GameUI is found again.
            if (_instance == null)
            {
                _instance = (GameUI)FindObjectOfType(typeof(GameUI));
            }
            return _instance;
        }
    }

    public static HUD HUD { get { return Instance.HUDPanel; } }

    public static PauseDialog PauseDialog { get { return Instance.PauseDialogPanel; } }

    public static GameOverDialog GameOverDialog { get { return Instance.GameOverDialogPanel; } }

    public static Movie IntroMovie { get { return Instance.IntroMoviePanel; } }

    public static MessageBox MessageBox { get { return Instance.MessageBoxPanel; } }

    public static StoreWindow StoreWindow { get { return Instance.StoreWindowPanel; } }

    public static OptionsMenu Options { get { return Instance.OptionsPanel; } }

    public static Tutorial Tutorial { get { return Instance.TutorialPanel; } }

    public static WeaponInfoTable WeaponInfoTable { get { return Instance.WeaponInfoTablePanel; } }

    public static PanelWindow DevOptions { get { return Instance.DevOptionsPanel; } }

    public static CameraEffectsUI CameraEffectsUI { get { return Instance.CameraEffectsUIPanel; } }

    /// <summary>
    /// The camera comes from NGUI's UICamera, not from a field of this object.
    /// </summary>
    public static Camera Camera { get { return UICamera.mainCamera; } }

    public static void ShowBackground(float time = 0)
    {
        FadeBackground(1, time);
    }

    public static void HideBackground(float time = 0)
    {
        FadeBackground(0, time);
    }

    private static void FadeBackground(float alpha, float time)
    {
        // Killing first stops an earlier fade from fighting this one over the alpha.
        HOTween.Kill(Instance.Background);
        if (Mathf.Approximately(time, 0))
        {
            Instance.Background.alpha = alpha;
        }
        else
        {
            // The tween runs independent of Time.timeScale, so it also plays while the time scale
            // is 0.
            HOTween.To(Instance.Background, time, new TweenParms().Prop("alpha", alpha).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
    }
}
