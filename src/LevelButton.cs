/*
 * Shows one level on the episode map: its number, up to three earned stars, and a detail popup
 * that opens only for unlocked levels.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
    public TextMesh number;
    public int _level;
    public GameObject[] stars;
    public GameObject starParent;
    public tk2dSprite render;

    public int Level { get { return _level; } set { _level = value; number.text = _level.ToString(); } }

    public void SetStar(int _star) {
        // Stars below the count are shown and the rest hidden, e.g. 2 shows stars 0 and 1. The
        // stars array needs at least three entries.
        for (int i = 0; i < 3; i++) {
            if (i < _star)
                stars[i].SetActive(true);
            else
                stars[i].SetActive(false);
        }
    }

    public void SetStar() {
        // Level numbers start at 1, so level N reads leveldata index N-1.
        SetStar(DataManager.GetInstance().leveldata[_level - 1].CurrentStars);
    }

    public void SetLocalPosition(Vector3 pos) {
        transform.localPosition = pos;
    }

    public void ShowDetailPopup() {
        // Locked levels ignore the click. For unlocked ones, map state and pointer position are
        // saved before the popup opens.
        if (DataManager.GetInstance().GetLevel(_level).isUnlock) {
            AudioController.PlaySFX("sound_button_clicked");
            (GameManager.instance.SelectLevel as EpisodeScene).SaveCurrentValue();
            (GameManager.instance.SelectLevel as EpisodeScene).episodecontroller.MapPointerPosition(transform.position);
            EpisodeScene.SetLastLevel(_level);
            UIManager.GetInstance().ShowMapDetailPopup(_level);
        }
    }
}
