using GooglePlayGames;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LeaderboardPanel : MonoBehaviour
{
    public Graphic Trophy;
    public TextMeshProUGUI leaderboardText;
    public LeaderboardHandler.Leaderboard Leaderboard;
    public static LeaderboardHandler.Leaderboard? ForceBoard;

    public TimeScope timeScope;
    public UserScope userScope = UserScope.Global;

    public Transform RowPrefab;
    public LeaderboardRow UserRow;
    public Toggle FriendsToggle;
    public Slider TimeSelector;
    public TextMeshProUGUI TimeText;

    public GameObject leaderboardParent;
    public GameObject loading;
    public GameObject noRecords;
    public GameObject loadingFailed;
    public TextMeshProUGUI PhaseText;
    private Transform[] rows;

    private bool isLoading = false, updatingUI;
    private int loadCounter;

    public void OnFriendsOnlyToggle(bool value)
    {
        if (updatingUI)
            return;

        userScope = value ? UserScope.FriendsOnly : UserScope.Global;
        PopulateLeaderboard();
    }
    public void OnEnable()
    {
        if (ForceBoard != null)
        {
            Leaderboard = ForceBoard.Value;
            ForceBoard = null;
        }
        PopulateLeaderboard();
        rows = new Transform[0];

        UpdateUI();
    }

    void UpdateUI()
    {
        updatingUI = true;

        FriendsToggle.isOn = userScope == UserScope.FriendsOnly;

        TimeSelector.value = (float)timeScope;
        UpdateTimeText();

        var trophy = LeaderboardHandler.GetTrophy(Leaderboard);
        Debug.Log($"Trophy for {Leaderboard} is {trophy}");
        Trophy.color = trophy.Color();

        string phase = LeaderboardHandler.GetPhase(Leaderboard);
        PhaseText.text = "PHASE " + phase;
        leaderboardText.text = $"{trophy.ToString()} LEADERBOARD";
        leaderboardText.color = trophy.Color();

        updatingUI = false;
    }

    void UpdateTimeText()
    {
        string timeText = "???";
        switch (timeScope)
        {
            case TimeScope.AllTime:
                timeText = "All Time";
                break;
            case TimeScope.Today:
                timeText = "Daily";
                break;
            case TimeScope.Week:
                timeText = "Weekly";
                break;
        }
        TimeText.text = timeText;
    }

    public void WipeRows()
    {
        int childs = leaderboardParent.transform.childCount;
        for (var i = childs - 1; i >= 0; i--)
        {
            Destroy(leaderboardParent.transform.GetChild(i).gameObject);
        }
    }

    public void SpawnRows(int n)
    {
        rows = new Transform[n];
        for (int i = 0; i < n; ++i)
        {
            rows[i] = Instantiate(RowPrefab, Vector3.zero, Quaternion.identity, leaderboardParent.transform);
        }
    }
    void StartLoading()
    {
        isLoading = true;
        loadCounter++;

        HideWidgets();
    }
    void EndLoading()
    {
        FriendsToggle.interactable = true;
        TimeSelector.interactable = true;
        isLoading = false;
    }

    public void HideWidgets()
    {
        loading.SetActive(false);
        noRecords.SetActive(false);
        loadingFailed.SetActive(false);
    }

    public void PopulateLeaderboard()
    {
        leaderboardParent.SetActive(false);
        UserRow.UpdateScore(null);

        StartLoading();
        loading.SetActive(true);
        int curLoad = loadCounter;

        LeaderboardHandler.Instance.GetLeaderboard(Leaderboard, (result, scores, userScore) =>
        {
            Debug.Log("Got leaderboard callback to panel");
            if (loadCounter != curLoad)
                return;
            loading.SetActive(false);
            if (!result)
            {
                loadingFailed.SetActive(true);
                return;
            }

            if (scores.Length == 0)
            {
                noRecords.SetActive(true);
            }
            UserRow.UpdateScore(userScore);

            int n = scores.Length;
            WipeRows();
            SpawnRows(n);
            Debug.Log($"Panel displaying {n} scores");
            for (int i = 0; i < n; ++i)
            {
                var row = rows[i].GetComponent<LeaderboardRow>();
                row.UpdateScore(scores[i]);
            }
            leaderboardParent.SetActive(true);
            EndLoading();
        }, timeScope, userScope);
    }

    public void OnTimeSliderChanged(float value)
    {
        if (updatingUI)
            return;

        timeScope = (TimeScope)value;
        UpdateTimeText();

        PopulateLeaderboard();
    }
    public void OpenExternal()
    {
        OpenExternal(Leaderboard, timeScope);
    }
    public static void OpenExternal(LeaderboardHandler.Leaderboard Leaderboard, TimeScope scope)
    {
        string name = LeaderboardHandler.GetName(Leaderboard, true);
        GooglePlayGames.BasicApi.LeaderboardTimeSpan span;
        switch (scope)
        {
            case TimeScope.AllTime:
                span = GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime;
                break;
            case TimeScope.Week:
                span = GooglePlayGames.BasicApi.LeaderboardTimeSpan.Weekly;
                break;
            case TimeScope.Today:
                span = GooglePlayGames.BasicApi.LeaderboardTimeSpan.Daily;
                break;
            default:
                span = GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime;
                break;
        }
#if UNITY_IOS
            GameCenterHandler.Instance.ShowLeaderboardUI(name, span);

#else
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(name, span, (status) =>
        {
            Debug.Log(status);
        });
#endif
    }

    public void DisplayPanel(LeaderboardHandler.Leaderboard board)
    {
        Leaderboard = board;
        var menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
        menuController.SwitchMenuCanvas(gameObject);
    }
}
