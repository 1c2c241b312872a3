/*
 * On wake, tries to start the multiplayer tutorial; on start, shows the lock panel while the
 * tutorial has not started.
 */
using UnityEngine;

public class MultiplayerGarageChecker : MonoBehaviour
{
    public GameObject LockPanel;

    void Awake()
    {
        MultiplayerTutorialController.TryStartMultiplayerTutorial();
    }

    void Start()
    {
        if (MultiplayerTutorialController.IsLocked())
        {
            LockPanel.SetActive(true);
        }
    }
}
