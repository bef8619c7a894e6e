using UnityEngine;

/// <summary>
/// The player, on the object tagged "Player": health, attack, speed and score, joystick movement, and
/// the victim in reach that the attack button hits.
/// </summary>
public class MainCharController : MonoBehaviour
{
    public delegate void UpdPlayerBarActtion();
    public static event UpdPlayerBarActtion updPlayerBar;

    public delegate void HideBarAction();
    public static event HideBarAction hideBar;

    public delegate void ShowBarAction(GameObject victim);
    public static event ShowBarAction showBar;

    public delegate void UpdatePlayerScore(int score);
    public static event UpdatePlayerScore updateScore;

    public delegate void ShowEndGameScreen(int score);
    public static event ShowEndGameScreen showEndGame;

    public static Vector3 playerPos;

    public GameObject levelUpEffect;

    // Each stat point stored on the stat screen adds one step to the base value.
    public float baseHealth = 100f;
    public float healthStep = 20f;
    public float baseAttack = 20f;
    public float attackStep = 5f;
    public float baseSpeed = 10f;
    public float speedStep = 1f;

    const string healthPtsKey = "healthPts";
    const string attackPtsKey = "attackPts";
    const string speedPtsKey = "speedPts";
    const string playerScoreKey = "playerScore";

    private float maxHealth;
    private float health;
    private float attackDamage;
    private float speed;
    private int score;
    private VictimAI target;
    private CharacterController controller;

    // Runs before MainCameraScript.Start, which draws the player bar.
    void Awake()
    {
        maxHealth = baseHealth + healthStep * PlayerPrefs.GetInt(healthPtsKey);
        attackDamage = baseAttack + attackStep * PlayerPrefs.GetInt(attackPtsKey);
        speed = baseSpeed + speedStep * PlayerPrefs.GetInt(speedPtsKey);
        health = maxHealth;
        controller = GetComponent<CharacterController>();
        playerPos = transform.position;

        // These are static events, so each handler added here is removed in OnDestroy.
        VictimAI.incScore += new VictimAI.IncPlayerScore(incScore);
        MainCameraScript.savePlayerScore += new MainCameraScript.SaveScore(saveScore);
        MainCameraScript.showLevelUpEffect += new MainCameraScript.ShowLevelUpEffect(showLevelUpEffect);
        MainCameraScript.hideLevelUpEffect += new MainCameraScript.HideLevelUpEffect(hideLevelUpEffect);
    }

    public bool IsAlive()
    {
        return health > 0f;
    }

    public float getHealth()
    {
        return health;
    }

    public float getMaxHealth()
    {
        return maxHealth;
    }

    public void increaseHealth(float amount)
    {
        health += amount;
        if (health > maxHealth)
        {
            health = maxHealth;
        }
        updPlayerBar();
    }

    /// <summary>
    /// Health stops at 0; the end-game screen is raised once, by the hit that kills.
    /// </summary>
    public void takeDamage(float damage)
    {
        if (!IsAlive())
        {
            return;
        }
        health -= damage;
        if (health < 0f)
        {
            health = 0f;
        }
        updPlayerBar();
        if (!IsAlive())
        {
            showEndGame(score);
        }
    }

    public void incMaxHealth()
    {
        maxHealth += healthStep;
    }

    public void incAttack()
    {
        attackDamage += attackStep;
    }

    public void incSpeed()
    {
        speed += speedStep;
    }

    /// <summary>
    /// The HUD's attack button: deals the player's attack to the victim in reach.
    /// </summary>
    public void attack()
    {
        if (target)
        {
            target.takeDamage(attackDamage);
        }
    }

    private void incScore(int ammount)
    {
        score += ammount;
        updateScore(score);
    }

    private void saveScore()
    {
        PlayerPrefs.SetInt(playerScoreKey, score);
    }

    private void showLevelUpEffect()
    {
        levelUpEffect.SetActive(true);
    }

    private void hideLevelUpEffect()
    {
        levelUpEffect.SetActive(false);
    }

    void Update()
    {
        if (!IsAlive())
        {
            return;
        }

        Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
        if (move.magnitude > 0f)
        {
            transform.forward = move;
        }
        controller.SimpleMove(move * speed);
        playerPos = transform.position;

        checkTarget();
    }

    /// <summary>
    /// The target is the nearest living victim within that victim's own hit distance. Only a change of
    /// target moves the highlight circle and shows or hides the victim bar.
    /// </summary>
    private void checkTarget()
    {
        VictimAI nearest = null;
        foreach (VictimAI victim in FindObjectsOfType<VictimAI>())
        {
            float distance = victim.getDiatanceToPlayer();
            if (victim.IsAlive() && distance <= victim.getHitDistance()
                && (nearest == null || distance < nearest.getDiatanceToPlayer()))
            {
                nearest = victim;
            }
        }

        if (nearest != target)
        {
            if (target)
            {
                target.hideCircle();
            }
            target = nearest;
            if (target)
            {
                target.showCircle();
                showBar(target.gameObject);
            }
            else
            {
                hideBar();
            }
        }
    }

    void OnDestroy()
    {
        VictimAI.incScore -= new VictimAI.IncPlayerScore(incScore);
        MainCameraScript.savePlayerScore -= new MainCameraScript.SaveScore(saveScore);
        MainCameraScript.showLevelUpEffect -= new MainCameraScript.ShowLevelUpEffect(showLevelUpEffect);
        MainCameraScript.hideLevelUpEffect -= new MainCameraScript.HideLevelUpEffect(hideLevelUpEffect);
    }
}
