/*
 * Drives the track map screen. It loads the map sector for the current block, scrolls the sector,
 * animation and forest panels sideways by pointer drag, and fills leaderboard rows for the
 * selected track point. Pointer events only set flags, and Update consumes them to start or end a
 * drag and eases the offset with SmoothDamp, with the forest layer moving twice as far. Selecting
 * a point opens the track info panel and either shows scores the leaderboard already holds or
 * requests them, after which the leaderboard events call UpdateScoresPanelUI. Rows travel as
 * string triples through topScoresLB, are filtered to ranks 1 to PLAYERS_COUNT and placed into
 * player slots by rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
      

public class MapUIController : MonoBehaviour
{
   /// <summary>
   /// Number of entries requested per leaderboard and the highest rank that gets a slot; ranks 1 to
   /// 6 map to slots 0 to 5.
   /// </summary>
   private const int PLAYERS_COUNT = 6;

    public Camera mainCamera;

    public RectTransform mainCanvas;
    public RectTransform mapSectorPlaceholder;
    public RectTransform animsPanel;
    public RectTransform forestPanel;
    public MapTrackInfoUIController trackInfoPanel;
    public PlayerInfoUIController[] _playerInfoUIControllers;

    private UM_CollectionType leadersType;

    public GameObject BackButton;

    private RectTransform sectorPanel;

    /// <summary>
    /// _draging lasts from a consumed pointer down to a consumed pointer up. _fake marks a drag
    /// begun through OnRootPanelPointerDownFake, which keeps the selection and panel open.
    /// </summary>
    private bool _draging;
    private bool _fake;
    private bool _pointerDown;

    /// <summary>
    /// Starts true, so the first unblocked Update ends any drag and records the pointer position as
    /// the start point.
    /// </summary>
    private bool _pointerUp = true;
    private bool _enableScroll = true;
    private Vector3 _startPoint = Vector3.zero;

    private bool _isUIBlocked;
    /// <summary>
    /// _deltax is the smoothed horizontal movement applied each frame. _velocity is SmoothDamp's
    /// state, and while it is nonzero the panels keep gliding after release.
    /// </summary>
    private float _deltax;
    private float _velocity;

    private TrackPointUIController _selectedPoint;
    private FriendResultUIController _activeFriend;
    /// <summary>
    /// Ids of GLOBAL leaderboards already requested, so each of them is requested at most once
    /// while this controller lives.
    /// </summary>
    private List<string> _CachedLeaderboards = new List<string>();

    private Dictionary<string, TrackPointUIController> _trackPoints = new Dictionary<string, TrackPointUIController>();

    /// <summary>
    /// Each row is { name, formatted time, rank as text }.
    /// </summary>
    public List<string[]> topScoresLB = new List<string[]>();

    private void Awake()
    {
        GetComponent<AudioSource>().volume = Singletone<PlayerData>.Instance.MusicVolume;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();

        // The prefab name is built from the current block id, and the loaded sector is placed at
        // the placeholder's origin with unit scale.
        var sectorObject = ResourcesManager.LoadObjectPrefab("MapSectors/MapSector_" + Singletone<PlayerData>.Instance.CurrentTrackBlock);
        sectorObject.transform.SetParent(mapSectorPlaceholder);
        sectorPanel = sectorObject.GetComponent<RectTransform>();
        sectorPanel.localScale = Vector3.one;
        sectorPanel.anchoredPosition = Vector2.zero;

        var sector = sectorObject.GetComponent<MapSectorUIController>();
        sector.OnPointerDown += OnRootPanelPointerDown;
        sector.OnPointerUp += OnRootPanelPointerUp;

		// Scales the orthographic size by Screen.height / canvas height. For example, a canvas
		// 1280 high on a 1920 screen gives (640 / 1280) * size + size = 1.5 * size. The canvas is
		// then resized to the screen.
		var neededOrthSize = ((Screen.height - mainCanvas.sizeDelta.y)/ mainCanvas.sizeDelta.y) * mainCamera.orthographicSize + mainCamera.orthographicSize;
		mainCamera.orthographicSize = neededOrthSize;

		mainCanvas.sizeDelta = new Vector2(Screen.width, Screen.height);

        trackInfoPanel.globalButton.OnToggled += () => ReloadLeaderboards(UM_CollectionType.GLOBAL);
        trackInfoPanel.friendsButton.OnToggled += () => ReloadLeaderboards(UM_CollectionType.FRIENDS);

        StoreUIController.ActionStoreHide += ActionStoreHide;
        StoreUIController.ActionStoreShow += ActionStoreShow;

        UM_GameServiceManager.OnPlayerConnected += HandleOnPlayerConnected;
        UM_GameServiceManager.ActionLeaderboardsInfoLoaded += HandleActionLeaderboardsInfoLoaded;

        Singletone<ST_GameServiceManager>.Instance.OnLeaderboardsUpdated += HandleOnLeaderboardsUpdated;
    }

    private void OnDestroy()
    {
        StoreUIController.ActionStoreHide -= ActionStoreHide;
        StoreUIController.ActionStoreShow -= ActionStoreShow;

        // Unsubscribes only when the singleton still exists, so teardown does not reach for an
        // instance that is already gone.
        if (Singletone<ST_GameServiceManager>.HasInstance)
        {
            Singletone<ST_GameServiceManager>.Instance.OnLeaderboardsUpdated -= HandleOnLeaderboardsUpdated;
        }

        UM_GameServiceManager.OnPlayerConnected -= HandleOnPlayerConnected;
        UM_GameServiceManager.ActionLeaderboardsInfoLoaded -= HandleActionLeaderboardsInfoLoaded;
    }
    
    private void HandleOnPlayerConnected()
    {
        // The load result comes back through ActionLeaderboardsInfoLoaded and, on success,
        // rebuilds the rows.
        SA_Singleton<UM_GameServiceManager>.Instance.LoadLeaderboardsInfo();
    }
    
    private void HandleActionLeaderboardsInfoLoaded(UM_Result res)
    {
        if (res.IsSucceeded)
        {
            UpdateScoresPanelUI();
        }
    }
    
    private void HandleOnLeaderboardsUpdated(UM_LeaderboardResult res)
    {
        if (res.IsSucceeded)
        {
            UpdateScoresPanelUI();
        }
    }

    private void Start()
    {
        // Runs only when the last played track belongs to the current block. Its point must
        // already be registered, or the dictionary lookup throws.
        if (TracksConfig.Instance.Tracks[Singletone<PlayerData>.Instance.LastPlayedTrackId].Block.Id.Equals(Singletone<PlayerData>.Instance.CurrentTrackBlock))
        {
            var screenX = mainCamera.WorldToScreenPoint(_trackPoints[Singletone<PlayerData>.Instance.LastPlayedTrackId].
                                                        gameObject.transform.position).x;

            // Centers the point by shifting the panel by half the screen width minus its screen x,
            // clamped so the sector still covers the screen. For example, with width 1080, sector
            // 3000 and screenX 2000: 540 - 2000 = -1460, which lies within [-1920, 0].
            var offset = Mathf.Clamp(Screen.width / 2.0f - screenX,
                Screen.width - sectorPanel.rect.width,
                0);

            sectorPanel.anchoredPosition = new Vector2(offset, sectorPanel.anchoredPosition.y);
            animsPanel.anchoredPosition = new Vector2(offset, animsPanel.anchoredPosition.y);

            // The forest layer moves twice as far, with doubled bounds, so it scrolls faster than
            // the sector.
            offset = Mathf.Clamp(offset * 2.0f, (Screen.width - sectorPanel.rect.width) * 2.0f, 0);
            forestPanel.anchoredPosition = new Vector2(offset, forestPanel.anchoredPosition.y);

            // Selects the point as if tapped, which opens its info panel.
            _trackPoints[Singletone<PlayerData>.Instance.LastPlayedTrackId].OnTrackPointClick();
        }
    }

    private void Update()
    {
        // While the UI is blocked or the store is open, no pointer flag is consumed and no
        // coasting happens.
        if (_isUIBlocked || trackInfoPanel.StoreOnScreen)
        {
            return;
        }

        // A pointer down is consumed once here: the drag starts from the current mouse position.
        if (_pointerDown && _enableScroll)
        {
            _pointerDown = false;
            _draging = true;

            _startPoint = Input.mousePosition;

            // Only real pointer downs clear the selection, hide the info panel and hide an open
            // friend name. Fake ones leave them as they are.
            if (_selectedPoint != null && !_fake)
            {
                _selectedPoint.DeselectPoint();
                _selectedPoint = null;
            }

            if (!_fake)
            {
                trackInfoPanel.HidePanel();
                trackInfoPanel.ShowPlayersInfo(false);

                if (_activeFriend != null)
                {
                    _activeFriend.HideName();
                }
            }
        }

        // Runs while dragging and also after release while velocity is left over. After release
        // the target is _startPoint itself, so the delta target is 0 and _deltax eases back to
        // zero.
        if (_draging || Mathf.Abs(_velocity) > 0.0001f)
        {
            Vector3 vecpos;

            if (_draging)
            {
                vecpos = Input.mousePosition;
            }
            else
            {
                vecpos = _startPoint;
            }

            // Pointer movement to the left gives a positive delta, which moves the panels left.
            // For example, start x 500 and current x 480 give 20, and SmoothDamp approaches it
            // over about 0.15 s.
            var deltax = _startPoint.x - vecpos.x;

            _deltax = Mathf.SmoothDamp(_deltax, deltax, ref _velocity, 0.15f);

            // Offset stays between Screen.width - sector width (right edges aligned) and 0 (left
            // edges aligned).
            var offset = Mathf.Clamp(sectorPanel.anchoredPosition.x - _deltax,
                Screen.width - sectorPanel.rect.width,
                0);

            sectorPanel.anchoredPosition = new Vector2(offset, sectorPanel.anchoredPosition.y);
            animsPanel.anchoredPosition = new Vector2(offset, animsPanel.anchoredPosition.y);

            offset = Mathf.Clamp(forestPanel.anchoredPosition.x - _deltax*2.0f, (Screen.width - sectorPanel.rect.width)*2.0f, 0);
            forestPanel.anchoredPosition = new Vector2(offset, forestPanel.anchoredPosition.y);

            // Next frame's delta is measured from this position.
            _startPoint = vecpos;
        }

        // A pointer up is consumed once: the drag ends, and resetting the start point stops
        // further drag movement.
        if (_pointerUp && _enableScroll)
        {
            _pointerUp = false;
            _draging = false;
            _startPoint = Input.mousePosition;
        }
    }

    /// <summary>
    /// With nothing selected, falls back to the point keyed "Track" + the first track index of the
    /// current block. If no block matches, index 1 is used, and if several match, the last one
    /// wins. A missing key makes the indexer throw.
    /// </summary>
    public TrackPointUIController SelectedPoint
    {
        get
        {
            if (_selectedPoint == null)
            {
                int firstIndex = 1;
                foreach (var item in TrackBlocksConfig.Instance.BlocksList)
                {

                    if (item.Id == Singletone<PlayerData>.Instance.CurrentTrackBlock)
                    {
                        firstIndex = item.FirstTrackIndex;
                    }
                }
                
                string searchResult = "Track" + firstIndex.ToString();
                Debug.LogWarning(searchResult);
                return _trackPoints[searchResult];
            }
            return _selectedPoint;
        }
    }

    public UM_CollectionType LeadersType
    {
        get
        {
            return this.leadersType;
        }
        set
        {
            this.leadersType = value;
        }
    }

    /// <summary>
    /// Toggles the friend name. Tapping the shown friend hides it, and tapping another hides the
    /// old one and shows the new one.
    /// </summary>
    public void SetActiveFriendPanel(FriendResultUIController friend)
    {
        if (_activeFriend == null)
        {
            _activeFriend = friend;
            _activeFriend.ShowName();
        }
        else
        {
            if (_activeFriend == friend)
            {
                _activeFriend.HideName();
                _activeFriend = null;
            }
            else
            {
                _activeFriend.HideName();
                _activeFriend = friend;
                _activeFriend.ShowName();
            }
        }
    }

    /// <summary>
    /// Opens the panel on the first selection, or deselects the old point and swaps the panel's
    /// info. When connected, it looks up the track's leaderboard by the track template index. If no
    /// rank-1 score is held yet, it requests PLAYERS_COUNT entries: once per board for GLOBAL,
    /// every time for FRIENDS. Otherwise it fills the rows at once.
    /// </summary>
    public void ShowTrackInfoPanel(TrackPointUIController trackPoint)
    {
        if (_isUIBlocked)
        {
            return;
        }

        if (_selectedPoint == null)
        {
            trackInfoPanel.ShowPanel(trackPoint.TrackId);
        }
        else
        {
            _selectedPoint.DeselectPoint();
            trackInfoPanel.SetInfo(trackPoint.TrackId);
        }

        _selectedPoint = trackPoint;
        
        Debug.Log("[MapUIController] [ShowTrackInfoPanel]");
        
        if (SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            Debug.Log("UM_GameServiceManager.State == GPConnectionState.STATE_CONNECTED");

            var trackInfo = TracksConfig.Instance.GetTrackTemplate(trackPoint.TrackId);

            UM_Leaderboard lb = SA_Singleton<UM_GameServiceManager>.Instance.GetLeaderboard(
                    UltimateMobileSettings.Instance.Leaderboards[trackInfo.Index].id);
            if(lb != null)
            {
                Debug.Log("Leaderboard lb != null");

                UM_Score score = lb.GetScore(1, UM_TimeSpan.ALL_TIME, leadersType);
                if (score == null)
                {
                    if (leadersType == UM_CollectionType.GLOBAL)
                    {
                        if (!_CachedLeaderboards.Contains(lb.id))
                        {

                            Debug.Log("[MapUIController] [ShowTrackInfoPanel] [ST_GameServiceManager.Instance.UpdateLeaderboards]");

                            Singletone<ST_GameServiceManager>.Instance.UpdateLeaderboards(lb.id, PLAYERS_COUNT, leadersType);
                            _CachedLeaderboards.Add(lb.id);
                        }
                    }
                    else
                    {
                        Debug.Log("[MapUIController] [ShowTrackInfoPanel] [ST_GameServiceManager.Instance.UpdateLeaderboards]");
                        Singletone<ST_GameServiceManager>.Instance.UpdateLeaderboards(lb.id, PLAYERS_COUNT, leadersType);
                    }
                }
                else
                {
                    Debug.Log("[MapUIController] [UpdateScoresPanel]");
                    UpdateScoresPanelUI();
                }
            }
            else
            {
                Debug.Log("Leaderboard not found");
            }
        }
        else
        {
            Debug.Log("[UM_GameServiceManager.State] " + SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate);
        }
    }

    private void ActionStoreHide()
    {
        BackButton.SetActive(true);
    }

    private void ActionStoreShow()
    {
        BackButton.SetActive(false);
    }

    /// <summary>
    /// _fake stays true until OnRootPanelPointerUpFake, so the real pointer up does not clear it.
    /// </summary>
    public void OnRootPanelPointerDownFake()
    {
        _pointerDown = true;
        _fake = true;
    }

    public void OnRootPanelPointerUpFake()
    {
        _pointerUp = true;
        _fake = false;
    }

    public void OnRootPanelPointerDown()
    {
        _pointerDown = true;
    }

    public void OnRootPanelPointerUp()
    {
        _pointerUp = true;
    }

    /// <summary>
    /// While disabled, pointer flags are not consumed and stay set until scrolling is enabled
    /// again.
    /// </summary>
    public void SetScroll(bool enable)
    {
        _enableScroll = enable;
    }

    /// <summary>
    /// Blocks the map for good in this scene, and needs a selected point.
    /// </summary>
    public void RaceButtonClick()
    {
        if (_isUIBlocked)
        {
            return;
        }

        _isUIBlocked = true;
        LevelLoader.instance.LoadTrack(_selectedPoint.Track);
       
    }

    public void BackButtonClick()
    {
        if (_isUIBlocked)
        {
            return;
        }

        ESoundManager.PlaySound("Sound/UI/Button_push");
        BlackLevelLoader.instance.LoadLevel(Scene.TrackBlocks);
    }

    /// <summary>
    /// The first point registered for a track id is kept, and later ones are ignored.
    /// </summary>
    public void RegisterTrackPoint(TrackPointUIController point)
    {
        if (!_trackPoints.ContainsKey(point.TrackId))
        {
            _trackPoints.Add(point.TrackId, point);
        }
    }

    /// <summary>
    /// Acts only when the type changes. It hides the rows, then uses the same held-or-request logic
    /// as ShowTrackInfoPanel for the selected point.
    /// </summary>
    private void ReloadLeaderboards(UM_CollectionType type)
    {

        Debug.Log("[MapUIController] [ReloadLeaderboards]");

        if (leadersType != type)
        {
            leadersType = type;
            trackInfoPanel.ShowPlayersInfo(false);

            var trackInfo = TracksConfig.Instance.GetTrackTemplate(_selectedPoint.TrackId);

            UM_Leaderboard lb = SA_Singleton<UM_GameServiceManager>.Instance.GetLeaderboard(
            UltimateMobileSettings.Instance.Leaderboards[trackInfo.Index].id);
            if (lb != null)
            {
                UM_Score score = lb.GetScore(1, UM_TimeSpan.ALL_TIME, leadersType);
                if (score == null)
                {
                    if (leadersType == UM_CollectionType.GLOBAL)
                    {
                        if (!_CachedLeaderboards.Contains(lb.id))
                        {
                            Debug.Log("[MapUIController] [ReloadLeaderboards] [ST_GameServiceManager.Instance.UpdateLeaderboards]");
                            Singletone<ST_GameServiceManager>.Instance.UpdateLeaderboards(lb.id, PLAYERS_COUNT, leadersType);
                            _CachedLeaderboards.Add(lb.id);
                        }
                    }
                    else
                    {
                        Debug.Log("[MapUIController] [ReloadLeaderboards] [ST_GameServiceManager.Instance.UpdateLeaderboards]");
                        Singletone<ST_GameServiceManager>.Instance.UpdateLeaderboards(lb.id, PLAYERS_COUNT, leadersType);
                    }
                }
                else
                {
                    UpdateScoresPanelUI();
                }
            }
        }
    }
    
    private void UpdateScoresPanelUI() {
        Debug.Log("[MapUIController] [UpdateScoresPanelUI]");
        
        // Needs a selected point. Without one, the rows are left as they are.
        if(_selectedPoint != null)
        {
         
            topScoresLB.Clear();
            var trackInfo = TracksConfig.Instance.GetTrackTemplate(_selectedPoint.TrackId);
            Debug.Log(trackInfo);
            Debug.Log(trackInfo.Index);

            
            UM_Leaderboard lb = SA_Singleton<UM_GameServiceManager>.Instance.GetLeaderboard(
            UltimateMobileSettings.Instance.Leaderboards[trackInfo.Index].id);
            if(lb != null)
            {

                // No rank-1 score means the board's entries are not loaded. It requests them
                // instead of building rows, and the update event calls back here.
                UM_Score score = lb.GetScore(1, UM_TimeSpan.ALL_TIME, leadersType);
                if (score == null)
                {
                    if (leadersType == UM_CollectionType.GLOBAL)
                    {
                        if (!_CachedLeaderboards.Contains(lb.id))
                        {

                            Debug.Log("[MapUIController] [UpdateScoresPanelUI] [ST_GameServiceManager.Instance.UpdateLeaderboards]");

                            Singletone<ST_GameServiceManager>.Instance.UpdateLeaderboards(lb.id, PLAYERS_COUNT, leadersType);
                            _CachedLeaderboards.Add(lb.id);
                        }
                    }
                    else
                    {
                        Debug.Log("[MapUIController] [UpdateScoresPanelUI] [ST_GameServiceManager.Instance.UpdateLeaderboards]");
                        Singletone<ST_GameServiceManager>.Instance.UpdateLeaderboards(lb.id, PLAYERS_COUNT, leadersType);
                    }
                }
                else
                {
                    Debug.Log("Showing teh scores");

                    foreach( UM_Score item in lb.GetScoresList( UM_TimeSpan.ALL_TIME, leadersType ) )
                    {
                        string[] leaderboardInfo = new string[3];
                            
                        if (item.Player.Name != null && !item.Player.Name.Equals(String.Empty))
                        {
                          leaderboardInfo[0] = item.Player.Name;
                        }
                        else
                        {
                          leaderboardInfo[0] = "Noname";
                        }
                            
                        // Row layout: [0] name, [1] formatted time, [2] rank as a string.
                        // KeepTopRanks and LeaderboardsUpdate parse index 2 back to int.
                        leaderboardInfo[1] = convertGoogleScoreToTime(item.LongScore);
                        leaderboardInfo[2] = Convert.ToString(item.Rank);

                        
                        topScoresLB.Add(leaderboardInfo);
                    }
                    
                    // Rows are filtered to top ranks before they are shown.
                    KeepTopRanks();
                    LeaderboardsUpdate(topScoresLB);
                }
            }
            else
            {
                Debug.Log("LB is null");
            }
        }
        else
        {
            Debug.Log("WFTTTTTT");
        }
    }

    /// <summary>
    /// Keeps only rows ranked 1 to PLAYERS_COUNT, in their original order. For example, ranks 0, 3
    /// and 9 leave only the rank-3 row.
    /// </summary>
    private void KeepTopRanks()
    {
        List<string[]> topRanks = new List<string[]>();
        for (int i = 0; i < topScoresLB.Count; i++)
        {
            if (int.Parse(topScoresLB[i][2]) > 0 && int.Parse(topScoresLB[i][2]) <= PLAYERS_COUNT)
            {
                topRanks.Add(topScoresLB[i]);
            }
        }
        topScoresLB = topRanks;
    }
   
    /// <summary>
    /// The score is read as milliseconds and formatted as minutes:seconds:milliseconds. Hours are
    /// dropped, and the milliseconds field always has three digits. For example, 83456 gives
    /// "01:23:456".
    /// </summary>
    public string convertGoogleScoreToTime(long score)
    {
        var t = TimeSpan.FromMilliseconds(score);
	   return string.Format("{0:D2}:{1:D2}:{2:D3}",
                                    t.Minutes, t.Seconds, t.Milliseconds);
    }

    private void LeaderboardsUpdate(List<string[]> leaderboards) {

        try {
            Debug.Log("[MapUIController] Leaderboards " + leaderboards.ToString());
            Debug.Log("[MapUIController] PlayerInfoUIControllers " + _playerInfoUIControllers.ToString());
            // All slots are hidden first, so slots from a previous track do not stay visible.
            foreach (var item in _playerInfoUIControllers)
            {
                item.SetVisible(false);
            }
            // count is the smaller of PLAYERS_COUNT and the number of rows.
            int count = PLAYERS_COUNT > leaderboards.Count ? leaderboards.Count : PLAYERS_COUNT;
            
            Dictionary<int, string[]> dict = new Dictionary<int, string[]>(); 
            for(int i = 0;i< count;i++)
            {
                // Keys by rank. Of two rows with the same rank, the later one is kept.
                dict[int.Parse(leaderboards[i][2])] = new string[] { leaderboards[i][0], leaderboards[i][1], leaderboards[i][2] };
            }
           
            var trackInfo = TracksConfig.Instance.GetTrackTemplate(_selectedPoint.TrackId);
            UM_Leaderboard lb = SA_Singleton<UM_GameServiceManager>.Instance.GetLeaderboard(
                UltimateMobileSettings.Instance.Leaderboards[trackInfo.Index].id);

            Debug.Log("[MapUIController] lb " + lb.ToString());

            UM_Score currPlayerScore = null;

            // Slot i - 1 gets rank i, for ranks 1 to count only. For example, rows ranked 1, 2 and
            // 4 give count 3, so slots 0 and 1 are filled and slot 2 stays hidden.
            for (int i = 1; i < count+1; i++)
            {
                if (dict.ContainsKey(i))
                {

                    currPlayerScore = lb.GetScore(int.Parse(dict[i][2]), UM_TimeSpan.ALL_TIME, leadersType);
                    _playerInfoUIControllers[i - 1].SetVisible(true);
                    _playerInfoUIControllers[i - 1].SetValues(dict[i][0], dict[i][1], dict[i][2], currPlayerScore.Player);
                    Debug.Log(dict[i][0] + " " + dict[i][1] + " " + dict[i][2] + " " + currPlayerScore.Player);
                }
            }


            // A loaded player score ranked PLAYERS_COUNT or lower on the board goes into the slot
            // after the top rows. With six rows it goes into the last slot, replacing rank 6. For
            // example, count 4 and rank 10 use slot 4.
            if (lb.CurrentPlayerScoreLoaded)
            {
                currPlayerScore = lb.GetCurrentPlayerScore( UM_TimeSpan.ALL_TIME, leadersType);
                Debug.Log("[MapUIController] score! " + currPlayerScore);

                if (!(currPlayerScore == null))
                {
                    Debug.Log("[MapUIController] score " + currPlayerScore);

                    if (currPlayerScore.Rank >= PLAYERS_COUNT)
                    {
                        count = count >= PLAYERS_COUNT ? PLAYERS_COUNT-1 : count;
                        Debug.Log("count " + count);
                        _playerInfoUIControllers[count].SetVisible(true);
                        _playerInfoUIControllers[count].SetValues(
                            currPlayerScore.Player.Name,
                            convertGoogleScoreToTime(currPlayerScore.LongScore),
                            currPlayerScore.Rank.ToString(),
                            currPlayerScore.Player);
                    }
                }
            }
            else {

                // The player score is not loaded, so loading is started for this platform. Android
                // reloads all leaderboard info, and iOS loads this board by its iOS id.
                if (Application.platform == RuntimePlatform.Android)
                {
                    SA_Singleton<UM_GameServiceManager>.Instance.LoadLeaderboardsInfo();
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    GameCenterManager.LoadLeaderboardInfo(lb.IOSId);
                }
            }
            // The rows panel is shown only when the method reaches this point without an
            // exception.
            trackInfoPanel.ShowPlayersInfo(true);
            trackInfoPanel.SetPreloader(true);
        }
        catch (Exception e)
        {
            // Any exception while building the rows is logged and swallowed, so the rows panel
            // stays hidden.
            Debug.Log("Leaderboards error, message: "+e.ToString());
        }
    }
}
