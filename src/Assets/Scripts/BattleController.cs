/*
 * Builds a battle from stored or inspector-set indices, then each frame copies both fighters'
 * health and ultra counters onto the HUD and declares a winner once a health reaches zero. Start
 * spawns the stage and two fighter prefabs, marks each as player 1 or 2, and links them as each
 * other's opponent. Update reads fighter values that hit colliders change. winner and the pause
 * methods pass results back into the fighters through win, defeat and paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleController : MonoBehaviour
{
    public Sprite[] images;
    public GameObject WinBanner;
    public Image WinBannerImage;
    public GameObject[] characters;
    public GameObject[] scenes;
    public int p1Index;
    public int p2Index; 
    public int sceneIndex;
    private Vector3 p1pos = new Vector3(-1.25f,0,0);
    private Vector3 p2pos = new Vector3(1.25f, 0, 0);
    private Vector3 scenePos = new Vector3(0, 0, 2.5f);

    private GameObject player1;
    private GameObject player2;
    private GameObject scene;
    private Fighter fighter1;
    private Fighter fighter2;
    public Text player1Tag;
    public Text player2Tag;

    public Image player1Health;
    public Image player2Health;
    private float p1HealthVal;
    private float p2HealthVal;

    public Slider p1Ultra;
    public Slider p2Ultra;

    private bool battleEnded;
    private bool battleStarted;
    private bool pause;
    public GameObject pauseMenu;

    public bool debug = true;
    // Start is called before the first frame update
    void Start()
    {
        // With debug off, the indices come from the PlayerPrefs keys that CharacterSelection
        // writes before loading; a missing key reads as 0.
        if (!debug) {
            p1Index = PlayerPrefs.GetInt("P1Character");
            p2Index = PlayerPrefs.GetInt("P2Character");
            sceneIndex = PlayerPrefs.GetInt("SceneSelection");
        }


        // instanciate the scene
        scene = Instantiate(scenes[sceneIndex], scenePos, Quaternion.Euler(0, -90, 0));
        scene.SetActive(true);

        //instanciate the characters
        player1 = Instantiate(characters[p1Index], p1pos, Quaternion.Euler(0, 90, 0));
        fighter1 = player1.GetComponent<Fighter>();
        // This is set before the instance's Start runs, because Fighter.Start reads isPlayer1 to
        // decide whether to flip the model.
        fighter1.setPlayer1();
        player1.SetActive(true);

        player2 = Instantiate(characters[p2Index], p2pos, Quaternion.Euler(0, 90, 0));
        fighter2 = player2.GetComponent<Fighter>();
        fighter2.setPlayer2();
        player2.SetActive(true);

        // The fighters are linked only after both exist, so each can reach the other through
        // opponent.
        fighter1.opponent = fighter2;
        fighter2.opponent = fighter1;

        player1Tag.text = fighter1.fighterName;
        player2Tag.text = fighter2.fighterName;

        player1Health.fillAmount = 1;
        player2Health.fillAmount = 1;

        p1Ultra.value = 0;
        p2Ultra.value = 0;

        battleStarted = true;
        battleEnded = false;
        pause = false;
        pauseMenu.SetActive(false);
        WinBanner.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Health runs from 0 to 100, so 100 fills the bar and 35 gives 0.35.
        p1HealthVal = fighter1.health * 0.01f;
        p2HealthVal = fighter2.health * 0.01f;


        player1Health.fillAmount = p1HealthVal;
        player2Health.fillAmount = p2HealthVal;

        p1Ultra.value = fighter1.counter * 0.01f;
        p2Ultra.value = fighter2.counter * 0.01f;


        // battleEnded latches after the first knockout so the banner and the win and defeat
        // triggers fire once; both branches can still run if both healths reach zero in the same
        // frame.
        if (battleStarted && !battleEnded){
            if (p1HealthVal <= 0) {
                winner(1);
                Debug.Log("p1Helath: " + p1HealthVal);
                battleEnded = true;
            }

            if (p2HealthVal <= 0) {
                winner(0);
                Debug.Log("p2Helath: " + p2HealthVal);
                battleEnded = true;
            }

        }

        // Escape only pauses; within this class, resume_game is the only way back.
        if (Input.GetKeyDown(KeyCode.Escape)) { 
            pause_game();
        }
    }

    /// <summary>
    /// index is the winner, 0 for player 1 and 1 for player 2, and it also picks the banner sprite,
    /// so images needs at least two entries.
    /// </summary>
    void winner(int index) {
        Debug.Log("index:" + index + ";images.Length: " +images.Length);
        WinBannerImage.GetComponent<Image>().sprite = images[index];
        WinBanner.SetActive(true);
        Debug.Log("player " + (index + 1) + " wins");
        if (index == 0) {
            fighter1.win();
            fighter2.defeat();
        } else {
            fighter2.win();
            fighter1.defeat();
        }
    }

    public void pause_game() {
        pause = true;
        fighter1.paused = true;
        fighter2.paused = true;
        pauseMenu.SetActive(true);
    }

    public void resume_game() {
        pause = false;
        fighter1.paused = false;
        fighter2.paused = false;
        pauseMenu.SetActive(false);
    }
}
