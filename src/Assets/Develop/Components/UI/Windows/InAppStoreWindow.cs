/*
 * Runs the in-app purchase window. It waits for the store service's product list and either times
 * out with a message or fades in, shows purchase buttons according to availability, and keeps a
 * rubies counter in sync. Button clicks become product ids sent to InAppService.Purchase or
 * RestoreCompletedTransactions. The service's success, fail, cancel and restore events come back
 * through handlers subscribed in OnEnable. Success adds rubies or switches ads off in
 * OptionsStorage, and fail dialogs offer Retry using the id kept in _currentPurchaseId.
 */
using Holoville.HOTween;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InAppStoreWindow : PanelWindow
{
    private const string ProcessingPurchaseMessage = "Processing purchase...";
    private const string RestoringPurchasesMessage = "Restoring...";
    private const string PurchaseFailMessage = "There was a problem during purchase: {0}.";
    private const string PurchaseSuccesfullMessage = "Purchase successful...";
    private const string RestoreFailMessage = "There was a problem during restore: {0}.";
    private const string RestoreSuccessfulMessage = "Your purchases have been successfully restored.";

    /// <summary>
    /// Seconds of real time to wait for product data; at 0.5 s per poll that is 30 polls.
    /// </summary>
    private const int WaitTime = 15;

    public event Action<InAppStoreWindow> Closed;

    public UIImageButton BackBtn;
    public UIImageButton Buy10000Rubies;
    public UIImageButton Buy2000Rubies;
    public UIImageButton Buy50000Rubies;
    public UIImageButton BuyRemoveAds;
    public MessageBox MessageBox;
    public GameObject PurchasesPanel;
    public UITable PurchasesTable;
    public UIImageButton RestorePurchases;
    public UIImageButton ScrollLeft;
    public UIImageButton ScrollRight;
    public UILabel TotalRubiesCount;
    public UIDraggablePanel PurchasesDraggablePanel;

    ///<summary>
    /// Значение по умолчанию для изменения размера счетчика драгоценных камней
    ///</summary>
    private readonly Vector3 _counterDefaultScale = 36.15708f * Vector3.one;

    /// <summary>
    /// Признак того, что данные в инапп сервиса загружены
    /// и инконка является доступной для манипуляций
    /// </summary>
    private bool _purchasesIsLoaded;
    
    /// <summary>
    /// Set in Show and cleared in Hide at once, unlike the base IsVisible, which stays true until
    /// the hide fade ends.
    /// </summary>
    private bool _isVisible;
    public GameObject RemoveAdsPurchaseGO;
    public GameObject RestorePurchasesGO;
    public GameObject Buy10000RubiesGO;
    public GameObject Buy2000RubiesGO;
    public GameObject Buy50000RubiesGO;
    /// <summary>
    /// Product id of the last attempt, kept so Retry in the fail dialog can send it again;
    /// InAppServiceOnFail overwrites it with the id the service reports.
    /// </summary>
    private string _currentPurchaseId;

    private void Awake()
    {
        UIEventListener.Get(Buy2000Rubies.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(Buy10000Rubies.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(Buy50000Rubies.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(BuyRemoveAds.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(RestorePurchases.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(BackBtn.gameObject).onClick += (go) => DoClosed();
        UIEventListener.Get(ScrollLeft.gameObject).onClick +=
            (go) => PurchasesPanel.GetComponent<UIDraggablePanel>().Scroll(-0.3f);
        UIEventListener.Get(ScrollRight.gameObject).onClick +=
            (go) => PurchasesPanel.GetComponent<UIDraggablePanel>().Scroll(0.3f);
    }

    /// <summary>
    /// Service events are handled only while this component is enabled; OnDisable removes the same
    /// handlers.
    /// </summary>
    private void OnEnable()
    {
        InAppService.Instance.RestoreTransactionsFinishedEvent += InAppServiceOnRestoreTransactionsFinishedEvent;
        InAppService.Instance.RestoreTransactionsFailedEvent += InAppServiceOnRestoreTransactionsFailedEvent;
        InAppService.Instance.Cancel += InAppServiceOnCancel;
        InAppService.Instance.Fail += InAppServiceOnFail;
        InAppService.Instance.Success += InAppServiceOnSuccess;
    }

    private void OnDisable()
    {
        InAppService.Instance.RestoreTransactionsFinishedEvent -= InAppServiceOnRestoreTransactionsFinishedEvent;
        InAppService.Instance.RestoreTransactionsFailedEvent -= InAppServiceOnRestoreTransactionsFailedEvent;
        InAppService.Instance.Cancel -= InAppServiceOnCancel;
        InAppService.Instance.Fail -= InAppServiceOnFail;
        InAppService.Instance.Success -= InAppServiceOnSuccess;
    }

    /// <summary>
    /// On return to the foreground while the window should be visible but the last load timed out,
    /// Show runs again to retry the product list.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause || _purchasesIsLoaded || !_isVisible)
        {
            return;
        }

        Show(0.5f);
    }

    //Анимация для счетчика камней
    private void AnimateCounter(Transform counter)
    {
        // Resetting first makes a pulse that starts mid-animation begin from the normal size; the
        // tween then grows to 1.3 times in 0.1 s and the Yoyo loop shrinks it back, 0.2 s in all,
        // regardless of Time.timeScale.
        counter.transform.localScale = _counterDefaultScale;
        HOTween.To(counter.transform, 0.1f,
            new TweenParms().Prop("localScale", _counterDefaultScale * 1.3f).Loops(2, LoopType.Yoyo).
                UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    private void DoClosed()
    {
        Audio.PlayButtonClick();
        // Re-enables the collider that the load timeout disabled, so later messages block clicks
        // again.
        MessageBox.collider.enabled = true;
        MessageBox.Hide();
        if (Closed != null)
        {
            Closed(this);
        }
    }

    private void Init()
    {
        // The remove-ads button needs an available ads manager, ads still switched on and the
        // product on sale; once ShowAds is false, calling Init hides it.
        RemoveAdsPurchaseGO.SetActiveRecursively(AdsManager.Instance != null
                                                 && AdsManager.Instance.IsAvailable
                                                 && OptionsStorage.ShowAds
                                                 && InAppService.Instance.PurchaseAvailable("com.briritec.caveescape.removeads"));

        Buy10000RubiesGO.SetActiveRecursively(InAppService.Instance.PurchaseAvailable("com.briritec.caveescape.rubies5n"));
        Buy2000RubiesGO.SetActiveRecursively(InAppService.Instance.PurchaseAvailable("com.briritec.caveescape.rubiesn"));
        Buy50000RubiesGO.SetActiveRecursively(InAppService.Instance.PurchaseAvailable("com.briritec.caveescape.rubies25n"));
        // Hidden buttons change the table's layout, so it is repositioned and the draggable panel
        // kept within bounds.
        PurchasesTable.Reposition();
        PurchasesDraggablePanel.RestrictWithinBounds(true);
    }

    /// <summary>
    /// Метод преключения окна магазина.
    /// При отсутсвии заргуженных данных - выводит сообщение о загрузке данных.
    /// </summary>
    /// <param name="time">Время анимации.</param>
    public override void Show(float time = 0.5f)
    {
        _isVisible = true;
        if (InAppService.Instance.Purchases.Count == 0)
        {
            InAppService.Instance.RequestProductData();
        }
        // Stopping by name first keeps only one wait running when Show is called again, as
        // OnApplicationPause does.
        StopCoroutine("WaitForPurchaseListCoroutine");
        StartCoroutine("WaitForPurchaseListCoroutine", time);
    }

    private IEnumerator WaitForPurchaseListCoroutine(float time)
    {
        // waitTime counts real seconds in 0.5 steps: the second pass makes it 1.0, so "Loading
        // store..." appears only if loading outlasts half a second, and after 30 passes it reaches
        // 15 and the loop ends.
        var waitTime = 0f;
        while (InAppService.Instance.IsRequestingProductData && waitTime < WaitTime)
        {
            waitTime += 0.5f;
            if (Mathf.Approximately(waitTime, 1))
            {
                MessageShow(
                    "Loading store...");
            }
            // Real time rather than WaitForSeconds keeps this wait running when Time.timeScale is
            // 0.
            float pauseEndTime = Time.realtimeSinceStartup + 0.5f;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
        }
        if (waitTime >= WaitTime)
        {
            // Staying false lets OnApplicationPause retry the load when the app resumes.
            _purchasesIsLoaded = false;
            MessageShow(
                "Connect to Internet, please...");
            MessageBox.collider.enabled = false;
                //allow pressing of back button even when message box is visible
            BackBtn.gameObject.SetActiveRecursively(true);
            BackBtn.collider.enabled = true;
            HOTween.To(BackBtn.GetComponentInChildren<UILabel>(), 0.5f,
                       new TweenParms().Prop("alpha", 1).UpdateType(UpdateType.TimeScaleIndependentUpdate));
            HOTween.To(BackBtn.GetComponentInChildren<UISprite>(), 0.5f,
                       new TweenParms().Prop("alpha", 1).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
        else
        {
            _purchasesIsLoaded = true;
            base.Show(time);
            // Inactive children are included; speed 1/timeScale cancels game slow-down for the
            // icon, e.g. timeScale 0.5 gives speed 2, and Hide sets it back to 1.
            foreach (var anim in transform.GetComponentsInChildren<Animation>(true))
            {
                anim["StoreIconRotation"].speed = 1/Time.timeScale;
            }
            // Runs after base.Show sets IsVisible and stops once the window has finished hiding.
            StartCoroutine(InterfaceRefreshCoroutine());

            // Init is handed to DelayedStartPause with the fade time plus 0.2, and the loading
            // message fades out over the fade time plus 0.4, e.g. 0.9 s for the default 0.5.
            this.DelayedStartPause(Init, time + 0.2f);
            MessageBox.Hide(time + 0.4f);
        }
    }

    private IEnumerator InterfaceRefreshCoroutine()
    {
        while (IsVisible)
        {
            // A live Player's count takes precedence over the stored total.
            var rubies = OptionsStorage.Ruby.ToString();
            if(Player.Instance!=null)
            {
                rubies = Player.Instance.Ruby.ToString();
            }
            // The label and pulse change only when the text differs, so each change animates once.
            if (TotalRubiesCount.text != rubies)
            {
                TotalRubiesCount.text = rubies;
                AnimateCounter(TotalRubiesCount.transform.parent);
            }
            yield return new WaitForSeconds(0.5f*Time.deltaTime);
        }
    }

    public override void Hide(float time = 0.5f)
    {
        _isVisible = false;
        foreach (var anim in transform.GetComponentsInChildren<Animation>())
        {
            anim["StoreIconRotation"].speed = 1;
        }
        base.Hide(time);
    }

    /// <summary>
    /// Метод обработки покупки.
    /// </summary>
    private void BuyBtnClick(GameObject go)
    {
        // Cleared first so the restore button, which sets no id, skips the purchase block; an
        // unmatched button does nothing.
        _currentPurchaseId = null;
        if (go == Buy2000Rubies.gameObject)
        {
            _currentPurchaseId = "com.briritec.caveescape.rubiesn";
        }
        else if (go == Buy10000Rubies.gameObject)
        {
            _currentPurchaseId = "com.briritec.caveescape.rubies5n";
        }
        else if (go == Buy50000Rubies.gameObject)
        {
            _currentPurchaseId = "com.briritec.caveescape.rubies25n";
        }
        else if (go == BuyRemoveAds.gameObject)
        {
            _currentPurchaseId = "com.briritec.caveescape.removeads";
        }
        else if (go == RestorePurchases.gameObject)
        {
            InAppService.Instance.RestoreCompletedTransactions();
            MessageShow(RestoringPurchasesMessage);
        }
        if (!string.IsNullOrEmpty(_currentPurchaseId))
        {
            InAppService.Instance.Purchase(_currentPurchaseId);
            MessageShow(ProcessingPurchaseMessage);
        }
    }

    private void InAppServiceOnCancel(string id, string message)
    {
        MessageBox.Hide();
    }

    private void InAppServiceOnFail(string id, string message)
    {
        _currentPurchaseId = id;
        // Uses the default "Retry" and "Ok" labels, which are the strings the click handler
        // switches on.
        MessageShow2Button(string.Format(PurchaseFailMessage, message));
        MessageBox.Clicked += PurchaseFailedBoxClicked;
    }

    /// <summary>
    /// MessageShow2Button subscribed MessageBoxOnClicked earlier, so it runs first and starts
    /// hiding the box; on Retry, MessageShow then stops that fade and shows the processing text.
    /// Removing this handler first means each dialog is answered once.
    /// </summary>
    private void PurchaseFailedBoxClicked(string button)
    {
        MessageBox.Clicked -= PurchaseFailedBoxClicked;
        switch (button)
        {
            case "Ok":
                MessageBox.Hide();
                break;
            case "Retry":
                MessageShow(ProcessingPurchaseMessage);
                InAppService.Instance.Purchase(_currentPurchaseId);
                break;
        }
    }

    private void InAppServiceOnSuccess(string id, string title, int quantity, bool showMessage)
    {
        // Holds one analytics parameter naming the product; an unknown id adds no rubies and
        // leaves it empty, yet the sound and event still fire.
        var parameters = new Dictionary<string, string>(1);
        switch (id)
        {
            case "com.briritec.caveescape.removeads":
                OptionsStorage.ShowAds = false;
                Init();
                parameters.Add("Param", Constants.Flurry.StorePurchaseParam.RemoveAds.ToString());
                break;
            case "com.briritec.caveescape.rubiesn":
                OptionsStorage.Ruby += 2000;
                parameters.Add("Param", Constants.Flurry.StorePurchaseParam.RubiesN.ToString());
                break;
            case "com.briritec.caveescape.rubies5n":
                OptionsStorage.Ruby += 10000;
                parameters.Add("Param", Constants.Flurry.StorePurchaseParam.Rubies5N.ToString());
                break;
            case "com.briritec.caveescape.rubies25n":
                OptionsStorage.Ruby += 50000;
                parameters.Add("Param", Constants.Flurry.StorePurchaseParam.Rubies25N.ToString());
                break;
        }

        // The player's count is overwritten with the stored total so both agree; while the window
        // is visible the refresh coroutine then pulses the counter.
        if (Player.Instance != null)
        {
            Player.Instance.Ruby = OptionsStorage.Ruby;
        }

        // When the service passes false, only the sound marks the purchase.
        if (showMessage)
        {
            MessageShow1Button(PurchaseSuccesfullMessage);
        }
        Audio.PlaySoundAudioClip(AudioContainer.Instance.Cash);
        Flurry.LogEventWithParameters("Store Purchase", parameters);
    }

    /// <summary>
    /// Same Retry/Ok pattern as a failed purchase, but Retry restarts the restore.
    /// </summary>
    private void InAppServiceOnRestoreTransactionsFailedEvent(string message)
    {
        MessageShow2Button(string.Format(RestoreFailMessage, message));
        MessageBox.Clicked += RestoreTransactionsFailedBoxClicked;
    }

    private void RestoreTransactionsFailedBoxClicked(string button)
    {
        MessageBox.Clicked -= RestoreTransactionsFailedBoxClicked;
        switch (button)
        {
            case "Ok":
                MessageBox.Hide();
                break;
            case "Retry":
                MessageShow(RestoringPurchasesMessage);
                InAppService.Instance.RestoreCompletedTransactions();
                break;
        }
    }

    /// <summary>
    /// Init refreshes the buttons first, since restored purchases may include remove-ads.
    /// </summary>
    private void InAppServiceOnRestoreTransactionsFinishedEvent()
    {
        Init();
        MessageShow1Button(RestoreSuccessfulMessage);
    }

    /// <summary>
    /// Added by both button helpers; it removes itself and hides the box on any click.
    /// </summary>
    private void MessageBoxOnClicked(string s)
    {
        MessageBox.Clicked -= MessageBoxOnClicked;
        MessageBox.Hide();
        print("MessageBox clicked " + s);
    }

    /// <summary>
    /// Text only, with no buttons, so no click handler is attached.
    /// </summary>
    private void MessageShow(string message)
    {
        MessageBox.Show(message);
    }

    private void MessageShow1Button(string message)
    {
        MessageBox.Show1Button(message);
        MessageBox.Clicked += MessageBoxOnClicked;
    }

    private void MessageShow2Button(string message, string leftButton = "Retry", string rightButton = "Ok")
    {
        MessageBox.Show2Button(message, leftButton, rightButton);
        MessageBox.Clicked += MessageBoxOnClicked;
    }
}
