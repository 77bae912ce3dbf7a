/*
 * Sets up the main menu scene: the first instance becomes the static Instance, and on Start each
 * window is activated and put into its starting state with a zero-time Show or Hide, leaving only
 * the main menu visible.
 */
using UnityEngine;

public class MainMenuUI : MonoBehaviour
{
    public MainMenu MainMenuWindow;
    public StatsWindow StatsWindow;
    public GameCenterMenuWindow GameCenterMenuPanel;
    public StoreWindow Store;
    public OptionsMenu Options;
    public MessageBox MessageBox;

    public static MainMenuUI Instance;

    void Awake()
    {
        // A later instance leaves the existing reference in place.
        if (Instance == null)
        {
            Instance = this;
        }
        else
            return;
    }

    void Start()
    {
        NGUITools.SetActive(MainMenuWindow.gameObject, true);
        MainMenuWindow.Show(0);

        NGUITools.SetActive(StatsWindow.gameObject, true);
        StatsWindow.Hide(0);

        NGUITools.SetActive(GameCenterMenuPanel.gameObject, true);
        GameCenterMenuPanel.Hide(0);

        NGUITools.SetActive(Store.gameObject, true);
        Store.Hide(0);

        NGUITools.SetActive(Options.gameObject, true);
        Options.Hide(0);

        NGUITools.SetActive(MessageBox.gameObject, true);
        MessageBox.Hide(0);
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
