/*
 * Switches the in-game HUD between the endless, mission and pause screens, and passes coin counts
 * and coin-progress updates on to them. Each show method hides the other screens, so only one is
 * visible at a time. It also places a tutorial finger over a world point for a set time. It does
 * this by converting the point through the main camera's viewport into canvas coordinates. The
 * coin fly-to target is chosen by the current game mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameUIManager : MonoBehaviour
{
    [SerializeField]
    private InGameEndlessScreen _inGameEndlessScreen;

    [SerializeField]
    private InGameMissionScreen _inGameMissionScreen;

    [SerializeField]
    private CountdownPause _countdownPause;

    [SerializeField]
    private PauseScreen _pauseScreen;
    [SerializeField]
    private KeysObtainedHud _keysObtainedHud;

    [SerializeField]
    private GameObject _singleFingerObject;

    public KeysObtainedHud KeysObtainedHud { get { return _keysObtainedHud; } }

    private void Awake()
    {
        // The finger hint starts hidden and is shown only through ShowFingerOnTopOfWorldPosition.
        _singleFingerObject.SetActive(false);
    }

    public void ShowPauseUI()
    {
        _pauseScreen.Show();
        _inGameEndlessScreen.Hide();
        _inGameMissionScreen.Hide();
    }

    public void EnablePause(bool pState)
    {
        _inGameMissionScreen.EnablePause(pState);
    }

    public bool IsMissionPauseEnable()
    {
        return _inGameMissionScreen.IsMissionPauseEnable();
    }

    public CountdownPause GetEndlessCountdownObject()
    {
        return _countdownPause;
    }

    public void ShowInGameMissionUI(bool pShowPurchaseShield = true)
    {
        _inGameEndlessScreen.Hide();
        _inGameMissionScreen.Show(pShowPurchaseShield);
        _pauseScreen.Hide();
    }

    public void UpdateCoins(int pNumber)
    {
        // Both screens get the count, so it is already current whichever screen is shown next.
        _inGameEndlessScreen.UpdateCoins(pNumber);
        _inGameMissionScreen.UpdateCoins(pNumber);
    }

    public void UpdateCoinsProgress(float pQuantity, float pTotal)
    {
        _inGameEndlessScreen.UpdateCoinsProgress(pQuantity, pTotal);
    }

    public void FillCoinsProgressCompletely()
    {
        _inGameEndlessScreen.FilledCompletely();
    }

    public void DisableCoinProgress()
    {
        _inGameEndlessScreen.DisableCoinProgress();
    }

    public void ShowInGameEndlessUI()
    {
        _inGameMissionScreen.Hide();
        _inGameEndlessScreen.Show();
        _pauseScreen.Hide();
    }

    /// <summary>
    /// A call with no argument resolves to the parameterless overload above, so this one runs only
    /// when the flag is passed explicitly.
    /// </summary>
    public void ShowInGameEndlessUI(bool pShowPurchaseShield = true)
    {
        _inGameMissionScreen.Hide();
        _inGameEndlessScreen.Show(pShowPurchaseShield);
        _pauseScreen.Hide();
    }

    public void ShowFingerOnTopOfWorldPosition(Vector3 pWorldPos, float pTimeToShow)
    {
        // Stopping coroutines cancels a pending hide from an earlier call, so the new duration
        // starts fresh.
        StopAllCoroutines();
        _singleFingerObject.SetActive(true);
        ShowFingerOnTopOfWorldPosition(pWorldPos);
        StartCoroutine(DelayToHideFinger(pTimeToShow));
    }

    private void ShowFingerOnTopOfWorldPosition(Vector3 pWorldPos)
    {
        RectTransform lObject = _singleFingerObject.GetComponent<RectTransform>();
        RectTransform lCanvasRectTransform = GetComponent<RectTransform>();
        Camera lCam = CameraController.Instance.MainCamera;

        Vector2 viewportPosition = lCam.WorldToViewportPoint(pWorldPos);
        // Viewport coordinates run from 0 to 1, starting at the bottom-left. Scaling by the canvas
        // size and subtracting half of it gives an offset from the canvas centre. For example,
        // viewport (0.75, 0.5) on an 800x600 canvas gives (200, 0). This matches the screen point
        // when the finger's anchors sit at the canvas centre.
        Vector2 proportionalPosition = new Vector2(viewportPosition.x * lCanvasRectTransform.sizeDelta.x - lCanvasRectTransform.sizeDelta.x * 0.5f,
                                                   viewportPosition.y * lCanvasRectTransform.sizeDelta.y - lCanvasRectTransform.sizeDelta.y * 0.5f);

        lObject.anchoredPosition = proportionalPosition;
    }

    System.Collections.IEnumerator DelayToHideFinger(float pTimeToShow)
    {
        yield return new WaitForSeconds(pTimeToShow);
        _singleFingerObject.SetActive(false);
    }

    public Vector3 GetCoinDestinationPosition()
    {
        // Every mode other than Endless uses the mission screen's target.
        switch (GameManager.currentGameMode)
        {
            case Rays.GameMode.Endless: return _inGameEndlessScreen.CoinDestination.position;
            default: return _inGameMissionScreen.CoinDestination.position;
        }
    }

    public void ToggleIngameUI()
    {
        // This toggles the GameObject of the canvas's render camera, not the canvas itself.
        var go = GetComponent<Canvas>().worldCamera.gameObject;
        go.SetActive(!go.activeSelf);
    }
}
