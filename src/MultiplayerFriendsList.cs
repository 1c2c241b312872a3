/*
 * Builds a vertically stacked list of friend panels from the game service's friends list each time
 * the object is enabled, and keeps a custom slider and a ScrollRect in step with each other in
 * both directions. UpdateList clears the old panels, resets the content height, creates one panel
 * per friend the service can resolve, then sizes the content to fit them. With no panels it shows
 * the friends button instead. Scrolling is only turned on when there are five or more panels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class MultiplayerFriendsList : MonoBehaviour
{
    public MyVerticalSlider FriendsListSlider;
    public ScrollRect FriendsListScroll;

    public GameObject WaitLabel;
    public GameObject FriendsButton;

    /// <summary>
    /// Holds the panels created by CreateContent; DestroyContent destroys them and empties the
    /// list, so it is the only record of the live panels.
    /// </summary>
    private List<MultiplayerFriendPanel> FriendList = new List<MultiplayerFriendPanel>();

    void Start()
    {
        FriendsListSlider.OnValueChanged += SliderValueChanged;
        FriendsListScroll.onValueChanged.AddListener(ScrollValueChanged);
    }

    void OnEnable()
    {
        UpdateList();
    }

    void OnDestroy()
    {
        FriendsListSlider.OnValueChanged -= SliderValueChanged;
        FriendsListScroll.onValueChanged.RemoveListener(ScrollValueChanged);
    }

    void SliderValueChanged(float obj)
    {
        // Slider value 0 maps to the top of the scroll (normalized position 1) and 1 maps to the
        // bottom, e.g. 0.25 gives 0.75.
        FriendsListScroll.verticalNormalizedPosition = Mathf.Lerp(1, 0, obj);
    }

    public void ScrollValueChanged(Vector2 obj)
    {
        // This is the inverse of SliderValueChanged, e.g. a scroll y of 0.75 moves both the handle
        // and the background to 0.25.
        FriendsListSlider.MoveHandlerByValue(Mathf.Lerp(1, 0, obj.y));
        FriendsListSlider.MoveBGByValue(Mathf.Lerp(1, 0, obj.y));
    }

    private void UpdateList()
    {
        WaitLabel.SetActive(false);
        FriendsButton.SetActive(false);
        DestroyContent();
        DiscardPositions();
        int count = 0;
        foreach(string userID in SA_Singleton<UM_GameServiceManager>.Instance.FriendsList)
        {
            CreateContent(count, userID);
            // count follows FriendList.Count rather than a loop index, so skipped friends leave no
            // gap: if the second of three IDs cannot be resolved, the third panel gets index 1.
            count = FriendList.Count;
        }
        if (FriendList.Count > 0)
        {
            SetPositionAndResize(FriendList.Count);
        }
        else
        {
            FriendsButton.SetActive(true);
        }
        CheckScroll();
    }

    private void CheckScroll()
    {
        // Fewer than five panels hides the slider and disables scrolling; five or more turns both
        // on.
        if (FriendList.Count < 5)
        {
            FriendsListSlider.gameObject.SetActive(false);
            FriendsListScroll.enabled = false;
        }
        else
        {
            FriendsListSlider.gameObject.SetActive(true);
            FriendsListScroll.enabled = true;
        }
    }

    private void DiscardPositions()
    {
        RectTransform content = FriendsListScroll.content;
        // Width 0 and the viewport's own height, so an empty list gets content exactly as tall as
        // the view.
        content.sizeDelta = new Vector2(0, FriendsListScroll.GetComponent<RectTransform>().rect.height);
    }

    private void SetPositionAndResize(int quantity)
    {
        foreach (MultiplayerFriendPanel panel in FriendList)
        {
            // Panels are detached from the content while it is resized and reattached afterwards;
            // SetParent's default keeps their world positions across both moves.
            panel.transform.SetParent(transform);
        }
        RectTransform content = FriendsListScroll.content;
        float panelSize = FriendList[0].GetComponent<RectTransform>().rect.height;
        // The first panel's height is used for every panel, e.g. six panels of 100 units give a
        // content height of 600.
        float contentSize = panelSize * quantity;
        content.sizeDelta = new Vector2(content.sizeDelta.x, contentSize);
        foreach (MultiplayerFriendPanel panel in FriendList)
        {
            panel.transform.SetParent(content.transform);
        }
        CheckScroll();
    }

    private void DestroyContent()
    {
        foreach (MultiplayerFriendPanel panel in FriendList)
        {
            UnityEngine.Object.Destroy(panel.gameObject);
        }
        FriendList.Clear();
    }

    private void CreateContent(int index, string pl_id)
    {
        var friend = SA_Singleton<UM_GameServiceManager>.Instance.GetPlayer(pl_id);
        // A friend the service cannot resolve gets no panel and does not advance the stacking
        // index.
        if (friend == null)
        {
            return;
        }
        MultiplayerFriendPanel panel = ResourcesManager.LoadMultiplayerFriendPanel();
        panel.transform.SetParent(FriendsListScroll.content.transform);
        panel.transform.localScale = Vector3.one;
        panel.InitPlayer(friend);
        RectTransform rt = panel.GetComponent<RectTransform>();
        // Only z is set here, to -100; x and y are replaced by the anchoredPosition set below.
        rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, -100);
        rt.sizeDelta = new Vector2(rt.rect.width, rt.rect.height);
        // Panels stack downward from the top, e.g. index 2 with 100-unit panels sits at y = -200.
        rt.anchoredPosition = new Vector2(0, index * (-rt.rect.height));
        FriendList.Add(panel);
    }
}
