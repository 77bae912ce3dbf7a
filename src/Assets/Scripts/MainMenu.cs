/*
 * Drives the main menu panel. Awake caps the frame rate and wires the options, play, store and
 * stats buttons. It also hides the loading label and starts the menu music. Start then subscribes
 * to the store and options windows' return events and begins the Flurry session, which ends on
 * application quit. Each navigation button logs an analytics event, fades this panel out over half
 * a second and fades the target window in, and the return handlers reverse that. Play instead
 * fades the buttons out, fades the loading label in, and loads the level scene after 0.5 s.
 */
using Holoville.HOTween;
using UnityEngine;

public class MainMenu : PanelWindow
{
	public UIImageButton OptionsButton;
	public UIImageButton PlayButton;
	public UIImageButton StoreButton;
	public UILabel    LoadingLabel;
	public UIImageButton StatsButton;
	public UIButtonOffset GameCenterButton;

	private void Awake()
	{
		Application.targetFrameRate = OptionsStorage.FPS;

		UIEventListener.Get( OptionsButton.gameObject ).onClick += OptionsButtonOnClick;
		UIEventListener.Get( PlayButton.gameObject ).onClick    += PlayButtonOnClick;
		UIEventListener.Get( StoreButton.gameObject ).onClick   += StoreButtonOnClick;
		UIEventListener.Get(StatsButton.gameObject).onClick += StatsButtonOnClick;

		LoadingLabel.GetComponent<UILabel>().enabled = false;

		Audio.PlayMusicAudioClip( AudioContainer.Instance.MainMenuMusic );
	}
	
	void Start()
	{
		MainMenuUI.Instance.Store.Closed += StoreOnClosed;
		MainMenuUI.Instance.Options.BackPressed += OptionsOnBackPressed;

		// An AdsManager may not exist in this scene, so Hide is only called when the instance is
		// present.
		if ( AdsManager.Instance )
		{
			AdsManager.Instance.Hide();
		}

		Flurry.StartSession();
	}

	void OnApplicationQuit()
	{
		Flurry.EndSession();
	}

	private void GameCenterButtonOnClick( GameObject go )
	{
		Flurry.LogEvent( Constants.Flurry.GameCenterClick );
		// Subscribes each time the panel opens and unsubscribes in GameCenterOnBackClicked, so
		// repeated opens do not stack handlers.
		MainMenuUI.Instance.GameCenterMenuPanel.BackClicked += GameCenterOnBackClicked;
		MainMenuUI.Instance.GameCenterMenuPanel.Show( 0.5f );
		Hide( 0.5f );
	}

	private void GameCenterOnBackClicked( GameCenterMenuWindow gameCenterMenuWindow )
	{
		MainMenuUI.Instance.GameCenterMenuPanel.BackClicked -= GameCenterOnBackClicked;
		gameCenterMenuWindow.Hide( 0.5f );
		Show( 0.5f );
	}

	private void OptionsOnBackPressed( OptionsMenu optionsMenu )
	{
		optionsMenu.Hide( 0.5f );
		Show( 0.5f );
	}

	private void StoreOnClosed( StoreWindow storeWindow )
	{
		storeWindow.Hide( 0.5f );
		Show( 0.5f );
	}

	void StatsButtonOnClick(GameObject go) {
		Audio.PlayButtonClick();
		Flurry.LogEvent(Constants.Flurry.StatsClick);
		Hide(0.5f);
		MainMenuUI.Instance.StatsWindow.Show(0.5f);
	}

	public override void Hide( float time = 0.5f )
	{
		// Snaps to fully visible before tweening to 0 over time seconds, so the fade starts from a
		// known alpha; Show mirrors this from 0 to 1.
		GetComponent<UIPanelAlpha>().alpha = 1;
		HOTween.To( GetComponent<UIPanelAlpha>(), time, "alpha", 0 );
	}

	public override void Show( float time = 0.5f )
	{
		GetComponent<UIPanelAlpha>().alpha = 0;
		HOTween.To( GetComponent<UIPanelAlpha>(), time, "alpha", 1 );
	}

	void ShowLoading()
	{
		// Fades only each button's first child sprite and label; the button components themselves
		// are not disabled here.
		HOTween.To( OptionsButton.GetComponentInChildren<UISprite>(),  0.5f, "alpha", 0 );
		HOTween.To( OptionsButton.GetComponentInChildren<UILabel>(),   0.5f, "alpha", 0 );
		HOTween.To( PlayButton.GetComponentInChildren<UISprite>(),     0.5f, "alpha", 0 );
		HOTween.To( PlayButton.GetComponentInChildren<UILabel>(),      0.5f, "alpha", 0 );
		HOTween.To( StoreButton.GetComponentInChildren<UISprite>(),    0.5f, "alpha", 0 );
		HOTween.To( StoreButton.GetComponentInChildren<UILabel>(),     0.5f, "alpha", 0 );
		HOTween.To( StatsButton.GetComponentInChildren<UISprite>(), 0.5f, "alpha", 0);
		HOTween.To( StatsButton.GetComponentInChildren<UILabel>(), 0.5f, "alpha", 0);

		// Starts from alpha 0 before enabling the label so it cannot flash fully visible; it then
		// fades in over 1 s, twice as long as the buttons fade out.
		LoadingLabel.alpha = 0;
		LoadingLabel.GetComponent<UILabel>().enabled = true;
		HOTween.To( LoadingLabel, 1f, "alpha", 1 );
	}

	private void OptionsButtonOnClick( GameObject go )
	{
		Flurry.LogEvent( Constants.Flurry.OptionsClick );
		Audio.PlayButtonClick();
		Hide( 0.5f );
		MainMenuUI.Instance.Options.Show( 0.5f );
	}

	private void PlayButtonOnClick( GameObject go )
	{
		Flurry.LogEvent( Constants.Flurry.PlayClick );
		Audio.PlayButtonClick();
		ShowLoading();

		// Waits 0.5 s, the length of the button fade, before loading the level scene; the 1 s
		// label fade may still be running at that point.
		this.DelayedStart(()=>{ Application.LoadLevel(Constants.Scenes.Level); }, 0.5f);
	}

	private void StoreButtonOnClick( GameObject go )
	{
		Flurry.LogEvent( Constants.Flurry.StoreClick );
		Audio.PlayButtonClick();
		Hide( 0.5f );
		MainMenuUI.Instance.Store.Show( 0.5f );
	}
}
