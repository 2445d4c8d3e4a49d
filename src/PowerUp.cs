/*
 * A floating pickup that drifts toward the player, turns to face the camera and shows a countdown.
 * Prepare picks its materials and icon cell from m_Type and resets the clock; FixedUpdate then
 * moves it each step and hides it once the clock runs out. When the rocket touches it, OnHit
 * applies the effect for its type through Game, either by extending a shared PUTimer or by calling
 * Game or the ball spawners, then hides it and plays a sound. IsPositivePU sorts types into good
 * and bad, which sets drift speed and shield flash color.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    public Material m_GrayMat;
    public Material m_GrayIconMat;
    public Material m_Mat;
    public Material m_IconMat;
    public GameObject m_Timer;
    public GameObject m_Icon;
    public Game m_Game;
    /// <summary>
    /// Runs at twice physics time, so 10.25 is reached after about 5.1 seconds.
    /// </summary>
    private float m_Time;
    /// <summary>
    /// Phase offset from 0 to 5 so each pickup wobbles differently.
    /// </summary>
    private float m_Random;
    public PowerUpType m_Type;

    /// <summary>
    /// Types not listed here, such as Turbo or Blackout, count as negative.
    /// </summary>
    public static bool IsPositivePU(PowerUpType pu)
    {
        if(pu == PowerUpType.DuoBall
            || pu == PowerUpType.IncTime
            || pu == PowerUpType.ExtraPoints
            || pu == PowerUpType.PowerBall
            || pu == PowerUpType.IncLife
            || pu == PowerUpType.Bomb
            || pu == PowerUpType.SteelBall
            || pu == PowerUpType.LargeShield) return true;
        return false;
    }
    // Start is called before the first frame update
    void Start()
    {    
    }

    // Update is called once per frame
    void FixedUpdate()
    {        
        m_Time += Time.fixedDeltaTime * 2.0f;
        // Hiding does not stop this step; the updates below still run once.
        if(m_Time > 10.25f)
        {
            gameObject.SetActive(false);            
        }        
        UpdateRotation();
        UpdatePosition();
        UpdateTimer();
    }

    void UpdatePosition()
    {
        Vector3 end_point = new Vector3(0.0f, 1.0f, -8.0f);
        Vector3 pos = transform.position;

        // Each coordinate wobbles by the cosine of the other two plus m_Random, giving a small
        // sway that is not a straight line.
        pos.x += Mathf.Cos((pos.z + pos.y + m_Random) * 1.5f) * 0.015f;
        pos.y += Mathf.Cos((pos.z + pos.x + m_Random) * 2.0f) * 0.015f;
        pos.z += Mathf.Cos((pos.y + pos.x + m_Random) * 1.0f) * 0.005f;
        Vector3 delta = end_point - pos;
        // The step shrinks with distance: at distance 5 it is 0.4 / 8 = 0.05, with z halved; times
        // 0.02 s and 100 that is 0.1 units per step.
        delta = 0.4f * delta.normalized / (delta.magnitude + 3);
        delta.z *= 0.5f;
        // Negative pickups close in 1.5 times as fast as positive ones.
        transform.position = pos + delta * Time.deltaTime * (IsPositivePU(m_Type) ? 100.0f : 150.0f);
    }

    void UpdateRotation()
    {
        Vector3 dir = (m_Game.m_VR.m_Camera.transform.position - transform.position).normalized;
        // With the camera straight ahead along +z the direction is (0, 0, 1), giving yaw -90
        // degrees and z rotation 180 degrees.
        float right_angle = Mathf.Atan2(dir.x, dir.z) - Mathf.PI * 0.5f;
        float up_angle = -Mathf.Atan2(dir.y, dir.z) + Mathf.PI;
        Quaternion rotation = Quaternion.Euler(0.0f, right_angle * 180.0f / Mathf.PI, up_angle * 180.0f / Mathf.PI);
        transform.rotation = rotation;
    }
    void UpdateTimer()
    {
        // m_Time stays below 10.25 while the pickup is shown, so frames run 0 to 10; 6.7 gives
        // frame 6, offset (0.5, 0.25).
        int frame = (int)Mathf.Min(32.0f * 0.5f, m_Time);
        int u = frame % 4;
        int v = frame / 4;
        Vector2 offset = new Vector2(0.25f * u, 0.25f * v);
        MeshRenderer mr = m_Timer.GetComponent<MeshRenderer>();
        mr.material.SetTextureOffset("_MainTex", offset);
    }

    public void Prepare()
    {
        m_Time = 0.0f;
        // The enum value is the cell index on the same 4x4 sheet; the small negative shifts nudge
        // the cell slightly.
        int frame = (int)m_Type;
        int u = frame % 4;
        int v = frame / 4;
        Vector2 offset = new Vector2(0.25f * u - 0.01f, 0.25f * v - 0.015f);
        MeshRenderer iconMR = m_Icon.GetComponent<MeshRenderer>();
        MeshRenderer mr = GetComponent<MeshRenderer>();
        // On level pages 2 and 4 the pickup uses the gray materials.
        if (m_Game.m_LSMenu.m_CurrPage == 2 || m_Game.m_LSMenu.m_CurrPage == 4)
        {
            mr.material = m_GrayMat;
            iconMR.material = m_GrayIconMat;
        }
        else
        {
            mr.material = m_Mat;
            iconMR.material = m_IconMat;
        }
        iconMR.material.SetTextureOffset("_MainTex", offset);
        mr.material.SetTextureOffset("_MainTex", offset);
        m_Random = Random.value * 5.0f;

    }

    /// <summary>
    /// The rocket's force feedback and shield flash happen even when OnHit ignores the hit.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {                
        if (other.gameObject.tag == "rocket")
        {
            OnHit();
            Rocket rk = other.gameObject.GetComponentInParent<Rocket>();
            rk.m_ForceFeedback = 0.1f;
            Shield shield = rk.gameObject.GetComponentInParent<Shield>();
            shield.OnBallHit(IsPositivePU(m_Type) ? EBallColor.Positive : EBallColor.Negative);
        }
    }

    public void OnHit()
    {
        // Hits in the first 0.25 seconds after Prepare do nothing and the pickup stays.
        if(m_Time < 0.5f)
        {
            return;
        }
        m_Game.GenerateParticles(gameObject, 8, Vector3.zero, 0.25f);
        // A type without a case applies no effect but is still hidden and still plays its sound.
        switch(m_Type)
        {
            case PowerUpType.DuoBall: OnDuoBall(); break;
            case PowerUpType.SteelBall: OnSteelBall(); break;
            case PowerUpType.PowerBall: OnPowerBall(); break;
            case PowerUpType.Blackout: OnBlackout(); break;
            case PowerUpType.SmallShield: OnSmallShield(); break;
            case PowerUpType.Turbo: OnTurbo(); break;
            case PowerUpType.ExtraPoints: OnExtraPoints(); break;
            case PowerUpType.PingPongBall: OnPingPongBall(); break;
            case PowerUpType.IncTime: OnIncTime(); break;
            case PowerUpType.DecTime: OnDecTime(); break;
            case PowerUpType.IncLife: OnIncLife(); break;
            case PowerUpType.DecLife: OnDecLife(); break;
            case PowerUpType.Bomb: OnBomb(); break;
            case PowerUpType.LargeShield: OnLargeShield(); break;
        }
        gameObject.SetActive(false);
        // The sound index is the enum value of the type.
        m_Game.m_GameSFX.PlayPowerUp((int)m_Type);
    }

    void OnDuoBall()
    {
        m_Game.m_GameSFX.OnGoodPowerUp();
        for (int i = 0; i < m_Game.m_BallSpawners.Length; i++)
        {
            // Spawner i fires after 0.5, 1.0, 1.5 seconds and so on.
            m_Game.m_BallSpawners[i].SpawnAfter((i + 1) * 0.5f);
        }
    }
    void OnSteelBall()
    {
        m_Game.m_GameSFX.OnGoodPowerUp();
        // Adds 20 seconds but caps at 31: a timer at 15 becomes 31, not 35.
        m_Game.m_SteelBall.m_Time = Mathf.Min(32.0f - 1.0f, m_Game.m_SteelBall.m_Time + 20.0f);
    }
    void OnPowerBall()
    {
        m_Game.m_GameSFX.OnGoodPowerUp();
        m_Game.m_PowerBall.m_Time = Mathf.Min(32.0f - 1.0f, m_Game.m_PowerBall.m_Time + 20.0f);
    }
    void OnTurbo()
    {
        m_Game.m_GameSFX.OnBadPowerUp();
        m_Game.m_Turbo.m_Time = Mathf.Min(32.0f - 1.0f, m_Game.m_Turbo.m_Time + 15.0f);
    }
    void OnLargeShield()
    {
        m_Game.m_GameSFX.OnGoodPowerUp();
        m_Game.m_LargeShield.m_Time = Mathf.Min(32.0f - 1.0f, m_Game.m_LargeShield.m_Time + 20.0f);
    }
    void OnSmallShield()
    {
        m_Game.m_GameSFX.OnBadPowerUp();
        m_Game.m_SmallShield.m_Time = Mathf.Min(32.0f - 1.0f, m_Game.m_SmallShield.m_Time + 20.0f);
    }
    void OnBlackout()
    {
        m_Game.m_GameSFX.OnBadPowerUp();
        m_Game.m_PUBlackout.m_Time = Mathf.Min(32.0f - 1.0f, m_Game.m_PUBlackout.m_Time + 7.0f);
    }
    void OnExtraPoints()
    {
        m_Game.m_GameSFX.OnGoodPowerUp();
        m_Game.m_ExtraPoints.m_Time = Mathf.Min(32.0f - 1.0f, m_Game.m_ExtraPoints.m_Time + 25.0f);
    }
    void OnPingPongBall()
    {
        m_Game.m_GameSFX.OnBadPowerUp();
        m_Game.m_PingPongBall.m_Time = Mathf.Min(32.0f - 1.0f, m_Game.m_PingPongBall.m_Time + 20.0f);
    }
    void OnIncTime()
    {
        m_Game.m_GameSFX.OnGoodPowerUp();
        m_Game.IncTime();
    }
    void OnDecTime()
    {
        m_Game.m_GameSFX.OnBadPowerUp();
        m_Game.DecTime();
    }
    void OnIncLife()
    {
        m_Game.m_GameSFX.OnGoodPowerUp();
        m_Game.IncLife();
    }
    void OnDecLife()
    {
        m_Game.m_GameSFX.OnBadPowerUp();
        m_Game.DecLife();
    }
    void OnBomb()
    {
        m_Game.m_GameSFX.OnGoodPowerUp();
        for (int i = 0; i < m_Game.m_BallSpawners.Length; i++)
        {
            // Spawner i gets delay 4.5, 5.25, 6.0 and so on.
            m_Game.m_BallSpawners[i].OnBomb(4.5f + i * 0.75f);
        }
    }
}
