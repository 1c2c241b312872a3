using UnityEngine;

public class MultiplayerTutorialUI : Singletone<MultiplayerTutorialUI> {
    public GameObject MultikPointer;
    public GameObject DuelPointer;
    public GameObject PotPointer;

    void Start()
    {
        ST_GameServiceManager.OnConnectionAtempttDone += ShowFirstPointer;
        MultiplayerTutorialController.TutorialStateChanged += ShowFirstPointer;
        ShowFirstPointer();
    }

    void OnDestroy()
    {
        ST_GameServiceManager.OnConnectionAtempttDone -= ShowFirstPointer;
        MultiplayerTutorialController.TutorialStateChanged -= ShowFirstPointer;
    }

    /// <summary>
    /// While the tutorial is in progress the garage points at the multiplayer button: when the
    /// garage opens, when the game service has connected and when the tutorial starts.
    /// </summary>
    private void ShowFirstPointer()
    {
        if (MultiplayerTutorialController.IsTutorInProgress())
            ShowMultikPointer();
    }

    public void HideAll()
    {
        MultikPointer.SetActive(false);
        DuelPointer.SetActive(false);
        PotPointer.SetActive(false);
    }

    public void ShowPotPlayPointer()
    {
        ActivateShadow(PotPointer);
    }

    public void ShowDuelPointer()
    {
        ActivateShadow(DuelPointer);
    }

    public void ShowMultikPointer()
    {
        ActivateShadow(MultikPointer);
    }

    /// <summary>
    /// At most one pointer shows at a time, and none shows while the game service is disconnected.
    /// </summary>
    private void ActivateShadow(GameObject obj)
    {
        HideAll();
        if(SA_Singleton<UM_GameServiceManager>.Instance.IsConnected)
            obj.SetActive(true);
    }
}
