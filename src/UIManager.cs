/*
 * Drives the game's interface through one static instance set in Awake. It handles screen fades,
 * episode and coin labels, the target popup that starts the game, step and score counters, a
 * three-band score bar, goal markers, star icons, the loading overlay and the bonus and no-move
 * banners. Popups are passed on to PopupController. The score counts up in a coroutine toward each
 * new value, and the coin text follows StoreManager's updategraphic event between Start and
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public enum Notify {
    POINT,
    STEP,
    SCORE,
    TARGET,
    BOMBTILES
}
public class UIManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it is null before then, and the last instance to wake replaces any earlier
    /// one. GetInstance returns this same field.
    /// </summary>
    public static UIManager instance = null;

    public GameObject black;
    /// <summary>
    /// Seconds for each fade of the black overlay.
    /// </summary>
    public const float fadeinDuration = 0.5f;
    public const float fadeOutDuration = 0.5f;

    public SettingButton Setting;

    public TextMesh TextEpisode;
    public TextMesh TextEpisodeStars;

    public tk2dSprite[] EpisodeAudioButtons;

    public GameObject TargetPopup;

    public tk2dTextMesh StepLimit;

    [SerializeField]
    private tk2dTextMesh score;


    [SerializeField]
    private TargetObj[] targets;

    [SerializeField]
    private GameObject Targetparent;

    public PopupController popupcontroller;
    public tk2dSprite[] stars;

    public SpriteRenderer gameplayLoading;

    public GameObject bonustime;
    public GameObject Nomoremove;

    public Booster[] PlayerItems;

    public TextMesh TextCoins;

    public tk2dSprite[] WatchVideosButton;

    public Image scorebar;
    public float[] FillValue;

    private int star;
    string separator = "/";
    void Awake()
    {
        instance = this;
    }


	void Start () {
        // Subscribes for coin updates. OnDestroy unsubscribes, so the store keeps no reference to
        // this object after it is destroyed.
        StoreManager.Instance.updategraphic += this.UpdateTextCoin;

    }
    void OnDestroy()
    {
        StoreManager.Instance.updategraphic -= this.UpdateTextCoin;
    }
    public static UIManager GetInstance()
    {
        return instance;
    }
    /// <summary>
    /// Setting the overlay fully transparent before tweening to opaque means a fade-in always runs
    /// its full range.
    /// </summary>
    public void FadeIn()
    {
        black.SetActive(true);
        black.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        LeanTween.alpha(black, 1, fadeinDuration).setSprite();
    }

    /// <summary>
    /// Starts from opaque and leaves the overlay active once transparent; only FadeIn activates it.
    /// </summary>
    public void FadeOut()
    {
        black.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        LeanTween.alpha(black, 0, fadeOutDuration).setSprite();
    }
    /// <summary>
    /// Shows the episode over a fixed total, so 12 reads 12/197. The stars label below works the
    /// same way against 60.
    /// </summary>
    public void UpdateTextEpisode(int CurrentEp)
    {
        TextEpisode.text = CurrentEp + separator + 197;
    }
    public void UpdateTextEpisodeStars(int stars)
    {
        TextEpisodeStars.text = stars + separator + 60;
    }
    public void ShowTargetPopup()
    {
        // Slides the popup in over 0.8 s and starts sliding it out at 2 s. GameStart is called
        // when that ends, about 2.8 s after this call. The ready sound plays at 1 s.
        LeanTween.moveLocalY(TargetPopup, 0, 0.8f).setEase(LeanTweenType.easeOutBack);
        LeanTween.delayedCall(2f, () =>
        {
            LeanTween.moveLocalY(TargetPopup, 5.73f, 0.8f).setEase(LeanTweenType.easeInBack).setOnComplete(GameplayController.Instance.GameStart);
        });

        LeanTween.delayedCall(1f, () =>
        {
            AudioController.PlaySFX("sound_readygo");
        });
    }

    /// <summary>
    /// Only STEP and SCORE are handled; POINT, TARGET and BOMBTILES fall through with no effect.
    /// For SCORE, value is the new score and value2 the score shown before.
    /// </summary>
    public void UpdateNotify(Notify noti,int value = 0,int value2 = 0)
    {
        switch (noti)
        {
            case Notify.STEP:
                UpdateStep(value);
                break;
            case Notify.SCORE:
                UpdateScore(value, value2);
                break;

        }
    }
    void UpdateStep(int value)
    {
        StepLimit.text = value.ToString();
    }
    public void SetDefaultScoreBar()
    {
        // 0.07 is also the lowest fill of the first score band, so the bar restarts at the empty
        // end of that band.
        scorebar.fillAmount = 0.07f;
    }
    void UpdateScore(int value,int prevalue)
    {
        // Stops the earlier count-up before starting a new one, so two coroutines never write the
        // score text and bar together. The count-up is the only coroutine of this object.
        StopAllCoroutines();
        StartCoroutine(scoreinc(value,prevalue));
        
    }
    /// <summary>
    /// Steps 4 points per frame, so the last step may pass value, and the final line writes the
    /// exact value: from 0 to 10 the text shows 4, 8, 12, then 10. When value is not above
    /// prevalue, the loop never runs and the bar is left untouched.
    /// </summary>
    IEnumerator scoreinc(int value, int prevalue)
    {
        while (prevalue < value)
        {
            prevalue += 4;
            score.text = prevalue.ToString();


            // stars holds three rising thresholds and FillValue the bar fill at each one. Below
            // stars[0] the score maps from 0.07 to FillValue[0]: with stars[0] at 1000 and
            // FillValue[0] at 0.4, a score of 500 fills 0.5 × 0.33 + 0.07 = 0.235.
            if (prevalue < GameplayController.Instance.levelinfo.objective.stars[0])
            {
                scorebar.fillAmount = (float)prevalue / GameplayController.Instance.levelinfo.objective.stars[0] * (FillValue[0] - 0.07f) + 0.07f;
            }    
            else if (prevalue < GameplayController.Instance.levelinfo.objective.stars[1])
            {
                // The fraction is taken from the band start, so a new band begins at its lower mark.
                scorebar.fillAmount = (float)(prevalue - GameplayController.Instance.levelinfo.objective.stars[0]) / (GameplayController.Instance.levelinfo.objective.stars[1] - GameplayController.Instance.levelinfo.objective.stars[0]) * (FillValue[1] - FillValue[0]) + FillValue[0];
            }
            else
            {
                // Past stars[2] the fraction exceeds 1 and the fill keeps rising above
                // FillValue[2], up to the 1 at which fillAmount clamps.
                scorebar.fillAmount = (float)(prevalue - GameplayController.Instance.levelinfo.objective.stars[1]) / (GameplayController.Instance.levelinfo.objective.stars[2] - GameplayController.Instance.levelinfo.objective.stars[1]) * (FillValue[2] - FillValue[1]) + FillValue[1];

            }
            yield return null;
        }
        score.text = value.ToString();
    }
    /// <summary>
    /// All targets are turned off first, then goal a takes targets[a], so goals.Count must not
    /// exceed targets.Length.
    /// </summary>
    public void SetStartTargets(List<Goal> goals)
    {
        SetOffTarget();
        for (var a = 0; a < goals.Count; a++)
        {
            goals[a].obj = targets[a];
            goals[a].SetInfo();
            goals[a].isDone = false;
        }
        // Fixed local layouts exist for one to five goals, each keeping the target's z. Any other
        // count leaves the targets where they are.
        switch (goals.Count)
        {
            case 1:
                goals[0].obj.transform.localPosition = new Vector3(0.285109302f,-0.0246869605f, goals[0].obj.transform.localPosition.z);
                break;
            case 2:
                goals[0].obj.transform.localPosition = new Vector3(0.00401445804f,-0.017994567f, goals[0].obj.transform.localPosition.z);
                goals[1].obj.transform.localPosition = new Vector3(0.586682498f,-0.02540222f, goals[1].obj.transform.localPosition.z);
                break;
            case 3:
                goals[0].obj.transform.localPosition = new Vector3(-0.0629130396f,-0.138463691f, goals[0].obj.transform.localPosition.z);
                goals[1].obj.transform.localPosition = new Vector3(0.31897342f,0.32261965f, goals[1].obj.transform.localPosition.z);
                goals[2].obj.transform.localPosition = new Vector3(0.701878488f,-0.12299999f, goals[2].obj.transform.localPosition.z);
                break;
            case 4:
                goals[0].obj.transform.localPosition = new Vector3(-0.0762985423f,0.0157031845f, goals[0].obj.transform.localPosition.z);
                goals[1].obj.transform.localPosition = new Vector3(0.325666112f,0.369207382f, goals[1].obj.transform.localPosition.z);
                goals[2].obj.transform.localPosition = new Vector3(0.701878488f,-0.0026560682f ,goals[2].obj.transform.localPosition.z);
                goals[3].obj.transform.localPosition = new Vector3(0.30932188f,-0.337402195f, goals[3].obj.transform.localPosition.z);
                break;
            case 5:
                goals[0].obj.transform.localPosition = new Vector3(0.293998539f,0.268657833f, goals[0].obj.transform.localPosition.z);
                goals[1].obj.transform.localPosition = new Vector3(-0.133f, 0.072f, goals[1].obj.transform.localPosition.z);
                goals[2].obj.transform.localPosition = new Vector3(0.781881678f, 0.0636740178f, goals[2].obj.transform.localPosition.z);
                goals[3].obj.transform.localPosition = new Vector3(0.104869401f,-0.355180621f, goals[3].obj.transform.localPosition.z);
                goals[4].obj.transform.localPosition = new Vector3(0.593364418f, -0.363005608f, goals[4].obj.transform.localPosition.z);
                break;


        }
        
    }

    public void SetOffTarget()
    {
        for (var a = 0; a < targets.Length; a++)
        {
            targets[a].gameObject.SetActive(false);
        }
    }
    public void ShowWinPopup()
    {
        popupcontroller.ShowWinPopup();
    }
    public void ShowLosePopup()
    {
        popupcontroller.ShowLosePopup();
    }

    /// <summary>
    /// The click sound plays even when the call is refused. At WIN or LOSE it returns false without
    /// asking the popups; otherwise it returns the popup controller's answer.
    /// </summary>
    public bool Back()
    {
        AudioController.PlaySFX("sound_button_clicked");
        if (GameManager.GetState() == GameState.WIN || GameManager.GetState() == GameState.LOSE)
            return false;
        return popupcontroller.Back();
    }
    /// <summary>
    /// The count only rises. The star at the old count's index is switched to sprite 65, so going
    /// from 0 to 1 changes stars[0], and a jump from 0 to 2 also changes only stars[0].
    /// </summary>
    public void SetStar(int _star)
    {
        if (_star > this.star)
        {
            stars[this.star].SetSprite(65);
            this.star = _star;
        }
    }
    /// <summary>
    /// Puts the count back to 0 and all three stars to sprite 64, which is where SetStar moves
    /// forward from.
    /// </summary>
    public void ResetStars()
    {
        star = 0;
        stars[0].SetSprite(64);
        stars[1].SetSprite(64);
        stars[2].SetSprite(64);
    }
    public void ShowRatePopup()
    {
        popupcontroller.ShowRatePopup();
    }

    public void ShowMapDetailPopup (int level)
    {
        popupcontroller.ShowMapDetailPopup(level);
    }
    public void ShowStore()
    {
        popupcontroller.ShowStore();
    }
    public void ShowBuyItemPopup(BoosterType _type,Booster b)
    {
        popupcontroller.ShowBuyItemPopup(_type,b);
    }
    /// <summary>
    /// Acts only while PLAYING; in any other state nothing happens, not even the click sound.
    /// </summary>
    public void ShowPausePopup()
    {
        if (GameManager.GetState() == GameState.PLAYING)
        {
            AudioController.PlaySFX("sound_button_clicked");
            popupcontroller.ShowPausePopup();
        }
    }

    /// <summary>
    /// Forces the overlay opaque and active, fades it out over 0.5 s, then deactivates it.
    /// ShowGameplayLoading does the reverse and leaves it active.
    /// </summary>
    public void HideGameplayLoading()
    {
        gameplayLoading.color = new Color(1, 1, 1, 1);
        gameplayLoading.gameObject.SetActive(true);
        LeanTween.alpha(gameplayLoading.gameObject, 0, 0.5f).setOnComplete(() =>
        {
            gameplayLoading.gameObject.SetActive(false);
        });
    }
    public void ShowGameplayLoading()
    {
        gameplayLoading.gameObject.SetActive(true);
        gameplayLoading.color = new Color(1, 1, 1, 0);
        LeanTween.alpha(gameplayLoading.gameObject, 1, 0.5f);
    }
    /// <summary>
    /// The banner slides to local y 0; Hidebonustime slides it back to 4.86 and then runs the given
    /// action.
    /// </summary>
    public void Showbonustime()
    {
        AudioController.PlaySFX("sound_bonus_time");
        LeanTween.moveLocalY(bonustime, 0, 0.5f).setEase(LeanTweenType.easeOutBack);
    }
    public void Hidebonustime(Action action)
    {
        LeanTween.moveLocalY(bonustime, 4.86f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(action);
    }
    /// <summary>
    /// Uses the same in and out positions as the bonus banner, with no callback on hide.
    /// </summary>
    public void ShowNomoremove()
    {
        LeanTween.moveLocalY(Nomoremove, 0, 0.5f).setEase(LeanTweenType.easeOutBack);
    }
    public void HideNomoremove()
    {
        LeanTween.moveLocalY(Nomoremove, 4.86f, 0.5f).setEase(LeanTweenType.easeInBack);
    }
    public void UpdatePlayerItems()
    {
        for (var a=0;a<PlayerItems.Length;a++)
        {
            PlayerItems[a].UpdateInfo();
        }
    }
    /// <summary>
    /// The cast truncates toward zero, so 12.9 coins shows as 12.
    /// </summary>
    private void UpdateTextCoin(float t)
    {
        TextCoins.text = ((int)t).ToString();
    }
    public void UpdateWatchVideoButton(int spriteid)
    {
        for (var a=0;a< WatchVideosButton.Length;a++)
        {
            WatchVideosButton[a].SetSprite(spriteid);
        }
    }
    static Action oy;
}
