/*
 * Collects each player's fighter pick and ready flag. Once both are ready, it stores the picks and
 * the stage shown by CycleScenes in PlayerPrefs and loads build index 2 through LevelLoader.
 */
using UnityEngine;

public class CharacterSelection : MonoBehaviour
{
    public LevelLoader loader;
    public CycleScenes scenes;

    public int sceneChoice;
    private int p1choice;
    private int p2choice;
    private bool p1ready;
    private bool p2ready;
    // Start is called before the first frame update
    void Start()
    {
        sceneChoice = 0;
        p1choice = 0;
        p2choice = 0;
        p1ready = false;
        p2ready = false;
    }

    public void Select_Scene(int index) {
        this.sceneChoice = index;
    }

    /// <summary>
    /// Changing a pick cancels that player's ready state, so the player must confirm again after
    /// switching.
    /// </summary>
    public void Select_Fighter_Player1(int index) {
        this.p1choice = index;
        this.p1ready = false;
    }
    public void Select_Fighter_Player2(int index) {
        this.p2choice = index;
        this.p2ready = false;
    }

    /// <summary>
    /// Each press toggles ready; loading happens only on the press that makes the second player
    /// ready.
    /// </summary>
    public void P1_isReady() {
        if (this.p1ready) {
            this.p1ready = false;
        } else {
            this.p1ready = true; 
            if (p2ready) {
                // The stage is read from the carousel at this moment and replaces any value set
                // through Select_Scene.
                sceneChoice = scenes.SceneIndex;
                load();
            }
        }
    }

    public void P2_isReady() {
        if (this.p2ready) {
            this.p2ready = false;
        }
        else {
            this.p2ready = true;
            if (p1ready) {
                sceneChoice = scenes.SceneIndex;
                load();
            }
        }
    }

    private void load() {
        PlayerPrefs.SetInt("P1Character", p1choice);
        PlayerPrefs.SetInt("P2Character", p2choice);
        PlayerPrefs.SetInt("SceneSelection", sceneChoice);

        loader.LoadLevel(2);
    }
}
