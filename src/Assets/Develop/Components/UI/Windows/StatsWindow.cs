/*
 * Shows the player's saved lifetime statistics, read from OptionsStorage, and rereads them each
 * time the window is shown and after a confirmed reset. The back button returns to the main menu
 * window. The Game Center button hands control to GameCenterMenuPanel, and its back event brings
 * this window back. Reset asks for confirmation through the main menu's message box, whose click
 * handler removes itself after any answer.
 */
using UnityEngine;

public class StatsWindow : PanelWindow
{
    private const string MaxRunDistanceFormat = "Max distance run: {0}";
    private const string MaxKilledFormat = "Max monsters killed: {0}";
    private const string TotalRunDistanceFormat = "Total distance run: {0}";
    private const string TotalKilledFormat = "Total monsters killed: {0}";
    private const string TotalRunsCountFormat = "Total runs: {0}";
    private const string TotalRubiesCollectedFormat = "Total rubies collected: {0}";

    public UILabel MaxRunDistance;
    public UILabel MaxKilled;
    public UILabel TotalRunDistance;
    public UILabel TotalKilled;
    public UILabel RubiesCount;

    public UILabel TotalRunsCount;
    public UILabel TotalRubiesCollected;

    public UIImageButton BackButton;
    public UIButtonOffset GameCenterButton;

    public UIImageButton ResetButton;

    private void Awake()
    {
        UIEventListener.Get(BackButton.gameObject).onClick += delegate
        {
            Audio.PlayButtonClick();
            Hide();
            MainMenuUI.Instance.MainMenuWindow.Show();
        };

        UIEventListener.Get(GameCenterButton.gameObject).onClick += delegate
        {
            Audio.PlayButtonClick();
            // Subscribing before the panel opens lets its back click return here;
            // GameCenterOnBackClicked removes the subscription, so repeated visits do not stack
            // handlers.
            MainMenuUI.Instance.GameCenterMenuPanel.BackClicked += GameCenterOnBackClicked;
            MainMenuUI.Instance.GameCenterMenuPanel.Show();
            Hide();
        };

        UIEventListener.Get(ResetButton.gameObject).onClick += delegate
        {
            Audio.PlayButtonClick();
            ResetStatistic();
        };
    }

    void ResetStatistic()
    {
        MainMenuUI.Instance.MessageBox.Show2Button("Are you sure you would like to reset all statistics?", "Yes", "No");
        // The confirmation handler is attached per prompt and detaches itself in
        // ResetConfirmationButtonClicked, so each prompt runs it once.
        MainMenuUI.Instance.MessageBox.Clicked += ResetConfirmationButtonClicked;
    }

    private void ResetConfirmationButtonClicked(string button)
    {
        // Only the exact "Yes" label resets; "No" or any other string just closes the box.
        if(string.Equals(button, "Yes"))
        {
            OptionsStorage.ResetStatistic();
            RefreshValue();
        }

        // Detaching on every answer keeps a later message box click from running this reset
        // handler again.
        MainMenuUI.Instance.MessageBox.Clicked -= ResetConfirmationButtonClicked;
        MainMenuUI.Instance.MessageBox.Hide();
    }

    private void GameCenterOnBackClicked(GameCenterMenuWindow gameCenterMenuWindow)
    {
        MainMenuUI.Instance.GameCenterMenuPanel.BackClicked -= GameCenterOnBackClicked;
        gameCenterMenuWindow.Hide();
        Show();
    }

    public override void Show(float time = 0.5F)
    {
        base.Show(time);

        // Values are reread on every Show, so stats changed since the last visit appear without
        // extra calls.
        RefreshValue();
    }

    void RefreshValue()
    {
        // The int cast drops the fraction of the stored distance, so 123.9 is shown as "Max
        // distance run: 123".
        MaxRunDistance.text = string.Format(MaxRunDistanceFormat, (int)OptionsStorage.MaxDistance);
        MaxKilled.text = string.Format(MaxKilledFormat, OptionsStorage.MaxEnemiesKilled);
        TotalRunDistance.text = string.Format(TotalRunDistanceFormat, (int)OptionsStorage.TotalDistance);
        TotalKilled.text = string.Format(TotalKilledFormat, OptionsStorage.TotalKills);
        // The ruby balance is shown as a bare number, with no caption format.
        RubiesCount.text = OptionsStorage.Ruby.ToString();
        TotalRunsCount.text = string.Format(TotalRunsCountFormat, OptionsStorage.TotalRuns);
        TotalRubiesCollected.text = string.Format(TotalRubiesCollectedFormat, OptionsStorage.TotalRubiesCollected);
    }
}
