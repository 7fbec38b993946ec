/*
 * Plays a try-skin spin animation and then either starts a game with the chosen skin or shows a
 * rewarded ad first. The very first spin is always free, which is tracked by a flag kept in
 * PlayerPrefs. Each enable picks one of two ad animations at random. A finished Try ad, reported
 * through the ad event, starts the game with the skin. Starting the game deactivates the popup,
 * which removes the handler.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WheelPopup : MonoBehaviour
{
    public Rigidbody2D Wheel;

    public Transform WheelFreePoint;
    public Transform[] WheelWatchPoints;

    public GameObject Indicator;

    public Animator SpinAnim;

    public bool TryButtonClicked
    {
        // The flag is stored as 1 or 0 under its key; a missing key reads as false.
        get => PlayerPrefs.GetInt("TryButtonClicked", 0) == 1;
        set => PlayerPrefs.SetInt("TryButtonClicked", value ? 1 : 0);
    }

    private int skinIndex;

    private bool isFree;
    private bool isSpin;
    private float currentDist = 0;
    private float MaxD = 0;
    private float MinD = 0;

    private int randWatchPoint;

    private void OnEnable()
    {
        AdManager.OnRewardedAdResult += AdManager_OnTryAdWatched;

        // isSpin turns true 0.1 seconds after each enable, and OnDisable sets it false again.
        StartCoroutine(Delay(0.1f));

        // The int overload excludes the upper bound, so the value is 0 or 1.
        randWatchPoint = Random.Range(0, 2);
    }

    private void OnDisable()
    {
        AdManager.OnRewardedAdResult -= AdManager_OnTryAdWatched;

        isSpin = false;
    }

    public void ShowWheelPopup(Sprite SkinImage, int SkinIndex, bool free = false)
    {
        skinIndex = SkinIndex;

        Spin(free);

        // skinIndex must be a valid index into fidgetTypes, because its name goes into the event.
        AnalyticManager.SendEvent(AnalyticManager.TrySkinPopup + "_" + GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].name);
    }

    float Dist;

    void Spin(bool free = false)
    {
        isFree = free;

        // The flag is saved here, so only the first spin ever ignores the free argument.
        if (!TryButtonClicked)
        {
            isFree = true;
            TryButtonClicked = true;
        }

        // Two one-second loops and then a three-second outcome animation come to about five
        // seconds before the game starts or the ad opens.
        StartCoroutine(SpinnerAnimation(2,1));
    }

    void StartGameWithSkin()
    {
        // Deactivating runs OnDisable, which removes the ad handler before the game starts.
        gameObject.SetActive(false);
        GameManager.Instance.StartGameWithTrySkin(skinIndex);

        if (isFree)
            AnalyticManager.SendEvent(AnalyticManager.AdTrySkinFree);
        else
            AnalyticManager.SendEvent(AnalyticManager.AdTrySkinAds);
    }

    private float DistanceCalculate(Vector3 v1, Vector3 v2)
    {
        // Planar distance in x and y; z is ignored.
        var distX = Mathf.Pow(v2.x - v1.x, 2);
        var distY = Mathf.Pow(v2.y - v1.y, 2);
        var floatRange = Mathf.Abs(Mathf.Sqrt(distX + distY));

        // The first call only seeds currentDist. After that, a larger distance raises MaxD and a
        // smaller one lowers MinD, with zero meaning unset. For distances 5, 7, 6: seed 5, MaxD 7,
        // MinD 6, and 6 is returned.
        if (currentDist == 0)
            currentDist = floatRange;

        else if (floatRange >= currentDist)
        {
            if (floatRange >= MaxD || MaxD == 0)
                MaxD = floatRange;
        }
        else if (floatRange <= currentDist)
        {
            if (floatRange <= MinD || MinD == 0)
                MinD = floatRange;
        }

        currentDist = floatRange;

        return currentDist;
    }

    private void AdManager_OnTryAdWatched(AdManager.ShowRewardedFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result)
    {
        // Other sources or unfinished ads leave the popup open.
        if (from == AdManager.ShowRewardedFrom.Try && result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
        {
            StartGameWithSkin();
        }
    }

    private IEnumerator Delay(float time)
    {
        yield return new WaitForSeconds(time);

        isSpin = true;
    }

    IEnumerator SpinnerAnimation(int n, float time)
    {
        float multiplier = 3;
        // Clearing all three triggers keeps the previous spin's outcome from carrying over.
        SpinAnim.SetBool("FreeTrigger", false);
        SpinAnim.SetBool("AdTrigger1", false);
        SpinAnim.SetBool("AdTrigger2", false);

        while (n > 0)
        {
            // Restarts the state from time 0 on each loop.
            SpinAnim.Play("TrySkinAnim", 0 ,0);

            yield return new WaitForSeconds(time);
            n--;
        }
        if (isFree)
        {
            SpinAnim.SetBool("FreeTrigger",true);
            yield return new WaitForSeconds(time*multiplier);
            StartGameWithSkin();
        }
        else if(randWatchPoint==0)

        {
            SpinAnim.SetBool("AdTrigger1", true);
            yield return new WaitForSeconds(time*multiplier);
            AdManager.Instance.ShowRewardedAd(AdManager.ShowRewardedFrom.Try);
        }
        else if (randWatchPoint ==1)

        {
            SpinAnim.SetBool("AdTrigger2", true);
            yield return new WaitForSeconds(time*multiplier);
            AdManager.Instance.ShowRewardedAd(AdManager.ShowRewardedFrom.Try);
        }
    }
}
