/*
 * Scene-wide settings singleton: fixed tag names and spawn points, inspector-tuned gameplay,
 * camera, AI, wall and bubble values behind read-only properties, rate-popup settings and a
 * persisted player name. Awake registers the first instance as Values.Instance and fills the names
 * list from the nickNames text resource, one entry per non-blank line. It also works out how many
 * reference-resolution units one screen pixel spans vertically. Other code reads these values
 * through Values.Instance, so they are available only after this Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Values : MonoBehaviour {
    /// <summary>
    /// Each tag string is compared with GameObject tags, so it must match a tag defined in the
    /// project's tag settings.
    /// </summary>
    public readonly string CharacterTag = "Character";
    public readonly string CollectibleTag = "Collectible";
    public readonly string WallTag = "Wall";
    public readonly string BubbleTag = "Bubble";
    public readonly string PerceptionTag = "Perception";

    /// <summary>
    /// Fifteen fixed spawn points in world units, all on the z = 0 plane.
    /// </summary>
    public readonly Vector3[] PlayerSpawnPositions = new Vector3[] {
        new Vector3 (13.42f, 68.09f, 0f), 
        new Vector3 (20.48f, 68.16f, 0f),       
        new Vector3 (25.9f, 55.7f, 0f),  
        new Vector3 (25.9f, 48.2f, 0f),  
        new Vector3 (37f, 48f, 0f),  
        new Vector3 (37f, 57.7f, 0f),  
        new Vector3 (51.6f, 57.7f, 0f),  
        new Vector3 (63.2f, 57.7f, 0f),       
        new Vector3 (63.2f, 67.4f, 0f),  
        new Vector3 (63.2f, 44.8f, 0f),  
        new Vector3 (63.2f, 32.5f, 0f),  
        new Vector3 (63.2f, 17.7f, 0f),  
        new Vector3 (45.3f, 17.7f, 0f),  
        new Vector3 (17.4f, 8.6f, 0f),  
        new Vector3 (13.3f, 13.6f, 0f),  
    };

    /// <summary>
    /// First Values to wake; a later copy destroys its own GameObject.
    /// </summary>
    static Values instance;

    [Header ("Game Settings")]
    [SerializeField]
    int areaSize;
    [SerializeField]
    float bigDamageRatio;
    [SerializeField]
    float lightDamageRatio;

    [Header ("Camera Settings")]
    [SerializeField]
    float initialCameraSize;
    [SerializeField]
    float maxCameraSize;
    float lodDistance;

    [Header ("Character Settings")]
    [SerializeField]
    float characterMinSpeed;
    [SerializeField]
    float characterMaxSpeed;
    [SerializeField]
    float characterInitialSpeed;
    [SerializeField]
    int boostConsumption;
    [SerializeField]
    float magnetRange;
    [SerializeField]
    float magnetGrowAmount;
    [SerializeField]
    float hitForce;
    [SerializeField]
    float dieAnimDuration;

    [Header ("AI Settings")]
    [SerializeField]
    float aiAvoidCollisionForce;

    [Header ("Explosion Settings")]
    [SerializeField]
    float explosionDuration;

    [Header ("Wall Settings")]
    [SerializeField]
    int wallDamage;

    [Header ("Bubble Settings")]
    [SerializeField]
    int bubbleAverageMass;
    [SerializeField]
    int bubbleDeviationAmount;

    [Header ("UI Settings")]
    [SerializeField]
    CanvasScaler canvasScaler;    
    /// <summary>
    /// Reference-resolution height divided by screen height, set once in Awake.
    /// </summary>
    float canvasScale;

    [Header("Wanna Rate Popup Settings")]
    public RatePopupValues rate;

    [Header("Later Rate Settings")]
    public RatePopupValues laterRate;

    /// <summary>
    /// Replaced in Awake by the lines of the nickNames resource, so entries set in the inspector
    /// are not kept.
    /// </summary>
    public List<string> names;

    public static Values Instance { get { return instance; } }

    public string PlayerName {
        // Persisted in PlayerPrefs; returns the built-in default until a name is saved.
        get { return PlayerPrefs.GetString ("PlayerName", "fisp.io"); }
        set { PlayerPrefs.SetString ("PlayerName", value); }
    }

    public int AreaSize {
        get { return areaSize; }
    }

    public float BigDamageRatio {
        get { return bigDamageRatio; }
    }

    public float LightDamageRatio {
        get { return lightDamageRatio; }
    }

    public float InitialCameraSize {
        get { return initialCameraSize; }
    }

    public float MaxCameraSize {
        get { return maxCameraSize; }
    }

    public float LODDistance {
        get { return lodDistance; }
    }

    public float CharacterMinSpeed {
        get { return characterMinSpeed; }
    }

    public float CharacterMaxSpeed {
        get { return characterMaxSpeed; }
    }

    public float CharacterInitialSpeed {
        get { return characterInitialSpeed; }
    }

    public int BoostConsumption {
        get { return boostConsumption; }
    }

    public float MagnetRange {
        get { return magnetRange; }
    }

    public float MagnetGrowAmount {
        get { return magnetGrowAmount; }
    }

    public float HitForce {
        get { return hitForce; }
    }

    public float DieAnimDuration {
        get { return dieAnimDuration; }
    }

    public float AIAvoidCollisionForce {
        get { return aiAvoidCollisionForce; }
    }

    public float ExplosionDuration {
        get { return explosionDuration; }
    }

    public int WallDamage {
        get { return wallDamage; }
    }

    public int BubbleAverageMass {
        get { return bubbleAverageMass; }
    }

    public int BubbleDeviationAmount {
        get { return bubbleDeviationAmount; }
    }

    public CanvasScaler CanvasScaler {
        get { return canvasScaler; }
    }

    public float CanvasScale {
        get { return canvasScale; }
    }

    void Awake () {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(gameObject);
        }
        names = new List<string>();
        TextAsset textFile = Resources.Load<TextAsset>("nickNames");
        // Splitting on both CR and LF and dropping empty entries handles LF and CRLF files alike:
        // "a\r\nb\r\n" gives "a" and "b" with no blank names.
        string[] textLines = textFile.text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int counter = 0; counter < textLines.Length; counter++) {
            names.Add(textLines[counter]);
        }

        // Example: a reference height of 1920 on a 960-pixel-tall screen gives 2, so one screen
        // pixel spans two reference units.
        canvasScale = canvasScaler.referenceResolution.y / Screen.height;
    }
}
