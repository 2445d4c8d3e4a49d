/*
 * Moves a shield after the VR pointer, sizes it by level page, difficulty and shield power-ups,
 * and records the velocity of a point 0.35 ahead of it into the linked Rocket. Update handles
 * position and size each frame; FixedUpdate handles velocity each physics step.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    public Rocket m_Rocket;
    private float m_HitColorProgress = 0.0f;
    private Color m_HitColor = Color.black;
    private Color m_SumColor = Color.black;
    private Game m_Game;

    void Awake()
    {
        m_Game = FindObjectOfType<Game>();
    }

    // Update is called once per frame
    void Update()
    {
        // Target sits 0.25 above the pointer and 0.65 back along its direction; during blackout x
        // is mirrored.
        Vector3 targetpos = m_Game.m_VR.GetPointerPos() + Vector3.up * 0.25f - m_Game.m_VR.GetPointerDir() * 0.65f;
        if(m_Game.m_PUBlackout.m_Time > 0.0f)
        {
            targetpos.x = -targetpos.x;
        }
        // Moves 25% of the remaining distance each frame.
        transform.position = Vector3.Lerp(transform.position, targetpos, 0.25f);
        transform.rotation = Quaternion.identity;
        // Normal mode: page 0 gives 1.0, page 1 gives 0.9, page 2 and up 0.8. Hard and expert have
        // no floor and keep shrinking with the page.
        float targetsize = 1.0f - Mathf.Min(0.2f, m_Game.m_LSMenu.m_CurrPage * 0.1f);
        if (m_Game.m_HardMode)
        {
            targetsize = 0.7f - m_Game.m_LSMenu.m_CurrPage * 0.03f;
        }
        else if(m_Game.m_ExpertMode)
        {
            targetsize = 0.5f - m_Game.m_LSMenu.m_CurrPage * 0.02f;
        }
        float shield_scalor = 1.0f;
        if (m_Game.m_SmallShield.m_Time > 0.0f)
        {
            shield_scalor *= 0.45f;            
        }
        if (m_Game.m_LargeShield.m_Time > 0.0f)
        {
            shield_scalor *= 1.40f;
        }
        // Averages the power-up factor with the page size: page 1, small shield gives (0.45 + 0.9)
        // / 2 = 0.675.
        targetsize = (shield_scalor + targetsize) * 0.5f;
        // Adding 10% of the target to 90% of the current scale settles at 0.1 times targetsize,
        // 1.25 times wider in x.
        transform.localScale = (Vector3.one + Vector3.right * 0.25f) * 0.1f * targetsize + transform.localScale * 0.9f;
        if(m_HitColorProgress < 1.0f)
        {
            float cScale = Mathf.Sin(Mathf.Pow(Mathf.Clamp01(m_HitColorProgress), 0.3f) * Mathf.PI);
            m_SumColor = m_HitColor * cScale + m_SumColor * (1.0f - cScale);
            m_HitColorProgress = m_HitColorProgress + Time.deltaTime;
        }
        m_SumColor = m_SumColor * 0.95f;
    }

    private void FixedUpdate()
    {        
        UpdateCurSpeed();
    }

    void UpdateCurSpeed()
    {
        // A zero previous position means it was never set, so both points are seeded to avoid a
        // huge first speed.
        if(m_Rocket.m_PrevPos == Vector3.zero)
        {
            m_Rocket.m_PrevPos = transform.position + transform.forward * 0.35f;
            m_Rocket.m_CurrPos = m_Rocket.m_PrevPos;
        }
        m_Rocket.m_CurrPos = transform.position + transform.forward * 0.35f;
        // The 0.005 floor keeps the division away from zero.
        float dt = Mathf.Max(0.005f, Time.fixedDeltaTime);
        Vector3 cur_speed = (m_Rocket.m_CurrPos - m_Rocket.m_PrevPos) / dt;
        // At a 0.02 step the weight 0.8 is capped to 0.5, so each step blends half new speed with
        // half old.
        float lerpspeed = Mathf.Min(dt * 40.0f, 0.5f);
        m_Rocket.m_CurrSpeed = m_Rocket.m_CurrSpeed * (1.0f - lerpspeed) + cur_speed * lerpspeed;
        m_Rocket.m_PrevPos = m_Rocket.m_CurrPos;
    }

    public void OnBallHit(EBallColor ball_color)
    {
        m_HitColorProgress = 0.0f;
        switch (ball_color)
        {
            case EBallColor.Blue:        
                m_HitColor = (Color.blue + Color.cyan) * 0.5f;
                break;
            case EBallColor.Orange:
                m_HitColor = (Color.yellow + Color.red) * 0.5f;
                break;
            case EBallColor.Red:
                m_HitColor = Color.magenta;
                break;
            case EBallColor.Positive:
                m_HitColor = Color.yellow * 0.25f + Color.green * 0.75f;
                break;
            case EBallColor.Negative:
                m_HitColor = Color.yellow * 0.25f + Color.red * 0.75f;
                break;
        }
    }    
}
