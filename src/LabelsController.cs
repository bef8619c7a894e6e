using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the damage dealt to a victim as a label at the victim's position for a short while.
/// </summary>
public class LabelsController : MonoBehaviour
{
    public Text damageLabel;
    public float showTime = 1.0f;

    private float hideTime;

    public void showDamageDealt(int damage, Vector3 position)
    {
        damageLabel.text = damage.ToString();
        damageLabel.transform.position = position;
        damageLabel.gameObject.SetActive(true);
        // A new hit keeps the label up for the full time again.
        hideTime = Time.time + showTime;
    }

    void Update()
    {
        if (damageLabel.gameObject.activeSelf && Time.time >= hideTime)
        {
            damageLabel.gameObject.SetActive(false);
        }
    }
}
