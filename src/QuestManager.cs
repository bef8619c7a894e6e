using UnityEngine;
using SimpleJSON;

/// <summary>
/// Keeps the current quest: the victim type to hunt, how many and the XP reward. Quests are read from
/// Resources/quests.json and taken in the order of the stored "questNumber".
/// </summary>
public class QuestManager : MonoBehaviour
{
    // Every quest in quests.json is a hunt.
    public enum QuestType
    {
        None,
        Hunt
    }

    public delegate void IncPlayerXp(int ammount);
    public static event IncPlayerXp incXp;

    public delegate void ShowQuestDonewindow(string reward);
    public static event ShowQuestDonewindow showQuestDoneWindow;

    const string QUEST_NUMBER_KEY = "questNumber";
    const string QUEST_FILE_NAME = "quests";
    const string QUEST_COUNT_KEY = "questCount";
    const string QUEST_PREFIX_KEY = "quest";
    const string QUEST_VICTIM_KEY = "victim";
    const string QUEST_KILLS_KEY = "kills";
    const string QUEST_XP_KEY = "xp";

    private JSONNode quests;
    private VictimAI.VictimType target;
    private int killsNeeded;
    private int kills;
    private int rewardXp;

    // Runs before any victim's Update asks for the quest target.
    void Awake()
    {
        TextAsset questJson = Resources.Load(QUEST_FILE_NAME, typeof(TextAsset)) as TextAsset;
        quests = JSON.Parse(questJson.ToString());
        loadQuest();

        // These are static events, so each handler added here is removed in OnDestroy.
        VictimAI.currenVictimType += new VictimAI.CurrentVictimType(currentVictimType);
        VictimAI.checkQuestKill += new VictimAI.CheckQuestKill(checkQuestKill);
    }

    /// <summary>
    /// Quests are stored as "quest1" to "questN", counting from 1, while "questNumber" counts the quests
    /// done. Past the last quest there is no target.
    /// </summary>
    private void loadQuest()
    {
        int questNumber = PlayerPrefs.GetInt(QUEST_NUMBER_KEY);
        kills = 0;
        target = VictimAI.VictimType.None;
        if (questNumber < quests[QUEST_COUNT_KEY].AsInt)
        {
            JSONNode quest = quests[QUEST_PREFIX_KEY + (questNumber + 1)];
            target = (VictimAI.VictimType)System.Enum.Parse(typeof(VictimAI.VictimType), quest[QUEST_VICTIM_KEY].Value);
            killsNeeded = quest[QUEST_KILLS_KEY].AsInt;
            rewardXp = quest[QUEST_XP_KEY].AsInt;
        }
    }

    private VictimAI.VictimType currentVictimType()
    {
        return target;
    }

    private void checkQuestKill(VictimAI.VictimType type)
    {
        if (target == VictimAI.VictimType.None || type != target)
        {
            return;
        }

        kills++;
        if (kills >= killsNeeded)
        {
            PlayerPrefs.SetInt(QUEST_NUMBER_KEY, PlayerPrefs.GetInt(QUEST_NUMBER_KEY) + 1);
            incXp(rewardXp);
            showQuestDoneWindow(rewardXp.ToString());
            loadQuest();
        }
    }

    void OnDestroy()
    {
        VictimAI.currenVictimType -= new VictimAI.CurrentVictimType(currentVictimType);
        VictimAI.checkQuestKill -= new VictimAI.CheckQuestKill(checkQuestKill);
    }
}
