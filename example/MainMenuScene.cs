// The MainMenu scene, built in code from the game's classes: the stand-in for its scene file.
using UnityEngine;

public static class MainMenuScene
{
    /// <summary>
    /// Services runs first, so the Audio object and, when OptionsStorage.ShowAds is set, the ad
    /// banner exist before any window is built.
    /// </summary>
    public static void Create()
    {
        Windows.Services();
        var root = Ui.Root();
        var ui = root.gameObject.AddComponent<MainMenuUI>();
        // This single MessageBox is shared: Store and Options below receive the same instance for
        // their dialogs.
        ui.MessageBox = Windows.MessageBox(root);

        // The main menu is the only window created with alpha 1; Stats, Game Center, Store and
        // Options all start at alpha 0.
        var menu = Ui.Window<MainMenu>(root, "MainMenu", 1);
        menu.PlayButton = Ui.ImageButton(menu.transform, "Play", "Play");
        menu.OptionsButton = Ui.ImageButton(menu.transform, "Options", "Options");
        menu.StoreButton = Ui.ImageButton(menu.transform, "Store", "Store");
        menu.StatsButton = Ui.ImageButton(menu.transform, "Stats", "Stats");
        menu.LoadingLabel = Ui.Label(menu.transform, "Loading", "Loading");
        ui.MainMenuWindow = menu;

        var stats = Ui.Window<StatsWindow>(root, "Stats", 0);
        var t = stats.transform;
        Ui.Label(t, "Title", "Statistics");
        // The statistics labels are created with empty text, and nothing in this method fills
        // them.
        stats.MaxRunDistance = Ui.Label(t, "MaxRunDistance", string.Empty);
        stats.MaxKilled = Ui.Label(t, "MaxKilled", string.Empty);
        stats.TotalRunDistance = Ui.Label(t, "TotalRunDistance", string.Empty);
        stats.TotalKilled = Ui.Label(t, "TotalKilled", string.Empty);
        stats.TotalRunsCount = Ui.Label(t, "TotalRunsCount", string.Empty);
        stats.TotalRubiesCollected = Ui.Label(t, "TotalRubiesCollected", string.Empty);
        // Counter wraps its label in a "Rubies" child object, so RubiesCount is the label inside
        // that object, not the object itself.
        stats.RubiesCount = Ui.Counter(t, "Rubies");
        stats.GameCenterButton = Ui.OffsetButton(t, "GameCenter", "Game Center");
        stats.ResetButton = Ui.ImageButton(t, "Reset", "Reset statistics");
        stats.BackButton = Ui.ImageButton(t, "Back", "Back");
        ui.StatsWindow = stats;

        var gameCenter = Ui.Window<GameCenterMenuWindow>(root, "GameCenterMenu", 0);
        Ui.Label(gameCenter.transform, "Title", "Game Center");
        // The Back button here carries a BackButton component rather than the UIImageButton used
        // for the other Back buttons.
        gameCenter.BackButton = Ui.Button<BackButton>(gameCenter.transform, "Back", "Back");
        ui.GameCenterMenuPanel = gameCenter;

        ui.Store = Windows.Store(root, ui.MessageBox);
        ui.Options = Windows.Options(root, ui.MessageBox);
    }
}
