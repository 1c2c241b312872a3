/*
 * Fills a scrolling list with duel panels, one per matchmaker invitation and match, rebuilt from
 * scratch on each MatchesListUpdated. During the multiplayer tutorial it shows one fake duel and
 * ignores real updates. Each rebuild destroys the old panels, shows the wait label, stacks new
 * panels by index, then sizes the scroll content to fit. A custom vertical slider and the
 * ScrollRect mirror each other through inverted normalized values; both are switched off when
 * fewer than five panels exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MultiplayerDuelList : MonoBehaviour
{
    public MyVerticalSlider DuelsListSlider;
    public ScrollRect DuelsListScroll;
    public GameObject WaitLabel;

    private List<MultiplayerDuelPanel> DuelList = new List<MultiplayerDuelPanel>();

    private void Awake()
    {
        // The handler is subscribed before loading, so the update this load triggers reaches the
        // list.
        TBM.Matchmaker.MatchesListUpdated += HandleMatchesListUpdated;
        TBM.Matchmaker.LoadMatchesInfo();
        // The wait label shows until the first update arrives.
        ResetToDefault();
    }

    private void Start()
    {
        DuelsListSlider.OnValueChanged += SliderValueChanged;
        DuelsListScroll.onValueChanged.AddListener(ScrollValueChanged);
    }

    private void OnEnable()
    {       
        if (MultiplayerTutorialController.IsTutorInProgress())
        {
            CreateFakeDuel();
        }
        else
        {
            TBM.Matchmaker.LoadMatchesInfo();
        }
    }

    private void OnDestroy()
    {
        DuelsListSlider.OnValueChanged -= SliderValueChanged;
        DuelsListScroll.onValueChanged.RemoveListener(ScrollValueChanged);
        TBM.Matchmaker.MatchesListUpdated -= HandleMatchesListUpdated;
    }

    void SliderValueChanged(float obj)
    {
        // Slider value 0 maps to the top of the list (normalized position 1) and 1 maps to the
        // bottom.
        DuelsListScroll.verticalNormalizedPosition = Mathf.Lerp(1.0f, 0.0f, obj);
    }

    public void ScrollValueChanged(Vector2 obj)
    {
        // The reverse mapping: the scroll's y position moves both the slider handle and its
        // background.
        DuelsListSlider.MoveHandlerByValue(Mathf.Lerp(1.0f, 0.0f, obj.y));
        DuelsListSlider.MoveBGByValue(Mathf.Lerp(1.0f, 0.0f, obj.y));
    }

    private void CreateFakeDuel()
    {
        ResetToDefault();
        HidePreloader();
        MultiplayerDuelPanel fakeDuel = CreateContent(0);
        fakeDuel.InitWithFake();
        SetPositionAndResize();
    }

    void HandleMatchesListUpdated()
    {
        if (MultiplayerTutorialController.IsTutorInProgress())
        {
            return;
        }
        ResetToDefault();
        HidePreloader();
        // Invitations come first, then matches, with one running index. For example, 2 invites and
        // 3 matches fill rows 0 to 4.
        int index = 0;
        foreach (UM_TBM_Invite invite in TBM.Matchmaker.Invitations)
        {
            var duelPanel = CreateContent(index);
            duelPanel.InitWithInvite(invite);
            index++;
        }
       
        foreach (UM_TBM_Match matchInfo in TBM.Matchmaker.Matches)
        {          
            var duelPanel = CreateContent(index);
            duelPanel.InitWithMatch(matchInfo);
            index++;
        }
        SetPositionAndResize();
    }

    void ResetToDefault()
    {        
        CheckScroll();
        DestroyContent();
        DiscardPositions();
        ShowPreloader();
    }

    void ShowPreloader()
    {
        WaitLabel.SetActive(true);
    }

    void HidePreloader()
    {
        WaitLabel.SetActive(false);
    }

    void DestroyContent()
    {
        foreach (MultiplayerDuelPanel duelPanel in DuelList)
        {
            Destroy(duelPanel.gameObject);
        }
        DuelList.Clear();
    }

    void DiscardPositions()
    {
        RectTransform contentRectTransform = DuelsListScroll.content;
        // The content is reset to the viewport's height, so an empty list does not keep the old
        // scroll length.
        contentRectTransform.sizeDelta = new Vector2(0.0f, DuelsListScroll.GetComponent<RectTransform>().rect.height);
    }

    void SetPositionAndResize()
    {
        int count = DuelList.Count;
        if (count > 0)
        {
            // SetParent keeps world positions by default, so the panels are lifted out while the
            // content is resized and then put back, which keeps them where they were on screen.
            foreach (MultiplayerDuelPanel duelPanel in DuelList)
            {
                duelPanel.transform.SetParent(transform);
            }
            RectTransform contentRectTransform = DuelsListScroll.content;

            // All rows are taken to be as tall as the first. For example, 6 rows of 120 give
            // content 720 high.
            float cellHeight = DuelList[0].GetComponent<RectTransform>().rect.height;
            float contentHeight = cellHeight * count;

            contentRectTransform.sizeDelta = new Vector2(contentRectTransform.sizeDelta.x, contentHeight);

            foreach (MultiplayerDuelPanel duelPanel in DuelList)
            {
                duelPanel.transform.SetParent(contentRectTransform.transform);
            }
        }

        CheckScroll();
    }

    void CheckScroll()
    {
        // Fewer than five rows fit without scrolling, so the slider is hidden and the ScrollRect
        // is disabled.
        if (DuelList.Count < 5)
        {
            DuelsListSlider.gameObject.SetActive(false);
            DuelsListScroll.enabled = false;
        }
        else
        {
            DuelsListSlider.gameObject.SetActive(true);
            DuelsListScroll.enabled = true;
        }
    }

    MultiplayerDuelPanel CreateContent(int index)
    {
        MultiplayerDuelPanel duelPanel = ResourcesManager.LoadMultiplayerDuelPanel();
        duelPanel.transform.SetParent(DuelsListScroll.content.transform);
        duelPanel.transform.localScale = Vector3.one;
        RectTransform rectTransform = duelPanel.GetComponent<RectTransform>();
        // Only z is changed here, to -100; x and y are overwritten by anchoredPosition below.
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, -100);
        rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
        // Rows stack downward from the top: index 3 with 120-high rows sits at y = -360.
        rectTransform.anchoredPosition = new Vector2(0.0f, index * -rectTransform.rect.height);

        DuelList.Add(duelPanel);
        return duelPanel;
    }
}
