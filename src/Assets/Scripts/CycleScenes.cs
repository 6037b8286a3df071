/*
 * Steps a wrap-around stage index through preview sprites and shows the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CycleScenes : MonoBehaviour
{
    public Image Preview;
    public Sprite[] images;
    public int SceneIndex;


    public void cycleRight() {
        SceneIndex++;
        // With three images, 2 moves to 0 going right and 0 moves to 2 going left.
        if (SceneIndex >= images.Length) {
            SceneIndex = 0;
        }
        Cycle();
    }

    public void cycleLeft() {
        SceneIndex--;
        if (SceneIndex < 0) {
            SceneIndex = images.Length-1;
        }
        Cycle();
    }

    private void Cycle() {
        Preview.GetComponent<Image>().sprite = images[SceneIndex];
    }
}
