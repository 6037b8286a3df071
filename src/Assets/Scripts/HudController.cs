using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows fixed player labels and health bars for two Fighters assigned in the inspector.
/// </summary>
public class HudController : MonoBehaviour
{
    public Fighter player1;
    public Fighter player2;
    public Text player1Tag;
    public Text player2Tag;
    public Image player1Health;
    public Image player2Health;
    // Start is called before the first frame update
    void Start()
    {
        player1Tag.text = "Player1";
        player2Tag.text = "Player2";
        player1Health.fillAmount = 1;
        player2Health.fillAmount = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Health of 0 to 100 maps to a fill of 0 to 1, so health 60 gives 0.6.
        player1Health.fillAmount = player1.health * 0.01f;
        player2Health.fillAmount = player2.health * 0.01f;
    }
}
