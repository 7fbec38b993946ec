using System.Collections;
using UnityEngine;

/// <summary>
/// The player's piece: steered by the stick, boosted while the boost button is held, named and
/// skinned by the player. Its death goes to GameManager, which offers a revive or ends the game.
/// </summary>
public class PlayerCharacter : Character
{
    public BoostButton boostButton;

    float survivalTime;
    /// <summary>
    /// Seconds alive this game; a revive keeps counting on.
    /// </summary>
    public float SurvivalTime
    {
        get { return survivalTime; }
    }
    int maxMass;
    /// <summary>
    /// Highest mass reached this game.
    /// </summary>
    public int MaxMass
    {
        get { return maxMass; }
    }

    void OnEnable()
    {
        AnalogController.OnAnalogstickValueChange += AnalogController_OnAnalogstickValueChange;
    }

    void OnDisable()
    {
        AnalogController.OnAnalogstickValueChange -= AnalogController_OnAnalogstickValueChange;
    }

    void AnalogController_OnAnalogstickValueChange(AnalogType type, AnalogData data)
    {
        // A released or centred stick keeps the last direction.
        if (data.isActive && data.axes != Vector2.zero)
        {
            moveDirection = data.axes.normalized;
        }
    }

    public override void Initialize(int index, Vector3 position, int mass)
    {
        // The skin is set before the mass, since SetMass picks the sprite of this type.
        type = GameManager.Instance.PlayerSkinIndex;
        maxMass = 0;
        base.Initialize(index, position, mass);
        Mass = mass;
        survivalTime = 0;

        name = Values.Instance.PlayerName;
        nameText.text = name;
    }

    /// <summary>
    /// Brings the player back in the same game: kills and survival time carry on.
    /// </summary>
    public void Revive(Vector3 position, int mass)
    {
        int kills = KillCount;
        float time = survivalTime;
        Initialize(index, position, mass);
        KillCount = kills;
        survivalTime = time;
    }

    protected override void SetMass(int value)
    {
        base.SetMass(value);
        if (mass > maxMass)
        {
            maxMass = mass;
        }
    }

    void Update()
    {
        if (IsAlive)
        {
            survivalTime += Time.deltaTime;
        }
    }

    protected override void FixedUpdate()
    {
        // Boosting needs the button held and, as for the opponents, more than 13 mass.
        BoostEnabled = IsAlive && boostButton.isActiveAndEnabled && boostButton.IsTouching && Mass > 13;
        base.FixedUpdate();
    }

    protected override IEnumerator KillRoutine()
    {
        DisablePhysics();

        anim.Play("DieAnim");
        yield return new WaitForSeconds(Values.Instance.DieAnimDuration);

        GameManager.Instance.PlayerDied();
    }
}
