using UnityEngine;

// this class controls spawning of new balls
public class BallSpawner : MonoBehaviour
{
    public Ball      m_BallPrefab;       // instance-able object to tell from
    public Ball[]    m_Balls;            // all active balls ( all time synchronized - blocking not used )

    private float[]  m_InitTimes;        // times between spawning and start of game - second value between 1 and 5.5, below 1 second is rising-up percent
    public  Game     m_Game;             // reference to game object

    private float    m_SpawnAfter = -1;  // at certain time should the ball come?

    private const float  MAX_INIT_TIME = 5.5f; // this was measured

    public Counter[] m_Counters;        // left and right counter which displays number of balls - thees counters are moving with their targets, so it is more comfortable to play on

    public float m_InitOffset;          // starting offset on circular trajectory

    // effects
    public GameObject    m_HitFX;

    // explode effect
    public GameObject    m_ExplodeFX;

    // power ball effect
    public GameObject    m_PowerBallFX;

    private const int     NO_EMITERS  = 10;    // max number of emitors to be used
    private GameObject[]  m_HitEmiters = new GameObject[NO_EMITERS];  // and references for them
    private float[]       m_EmitersLT = new float[NO_EMITERS];        // and their life times

    private const float     ROUND_RADIUS  = 2.8f;     // circular trajectory radius

    // on certain level one ball is added to the spawner
    public int      m_NoBalls = 3;

    // fake ball object to simulate halo aurea; during initiation is active, otherwise follows the first ball
    public GameObject   m_Dummy;

	void Start ()   // initialization
    {
        m_InitTimes = new float[m_Balls.Length]; // initialize spawn times

        for ( int i = 0; i < NO_EMITERS; ++i ) // initialize effect emitors
        {
            m_EmitersLT[i] = 0; 
        } 
	}

    public void CleanUp()
    {
        for ( int i = 0; i < m_Balls.Length; ++i ) // restart all balls
        {
            m_Balls[i].Restart();
            m_Balls[i].gameObject.SetActive( false );
            m_InitTimes[i] = MAX_INIT_TIME;
        }

        for ( int i = 0; i < NO_EMITERS; ++i )
        {
            if ( m_EmitersLT[i] > 0 ) 
            {
                Destroy( m_HitEmiters[i] );
            }
            m_EmitersLT[i] = 0;
        }
    }


    // position dummy over first non spawning ball
    void UpdateDummy() 
    {
        // find the least ball initiation time persentage
        float  sa = 1;
        for ( int i = 0; i < m_Balls.Length; ++i )
        {
            if ( m_InitTimes[i] >= MAX_INIT_TIME )
            {
                continue; // skip inactive balls
            }
            sa = Mathf.Min( sa, m_InitTimes[i] );
        }


        sa = 1 - Mathf.Clamp01( sa * 2 );
        m_Dummy.transform.position = transform.position - transform.forward * sa * 0.5f;
        m_Dummy.transform.Rotate( Vector3.forward, Time.fixedTime );
    }


    // do again all steps from Start method
	public void Restart () 
    {
        for ( int i = 0; i < m_Balls.Length; ++i ) 
        {
            m_Balls[i].Restart();
            m_Balls[i].gameObject.SetActive( false );
            m_InitTimes[i] = MAX_INIT_TIME;
        }

        for ( int i = 0; i < NO_EMITERS; ++i )
        {
            if ( m_EmitersLT[i] > 0 ) 
            {
                Destroy( m_HitEmiters[i] );
            }
            m_EmitersLT[i] = 0; 
        }
	}

    // delayed spawning
    public void SpawnAfter( float time )
    {
        m_SpawnAfter = time;
    }
	
    // takes one non spawning ball and makes its initiation
	public void Spawn( ) 
    {
        for ( int i = 0; i < m_Balls.Length; ++i ) // take one ball
        {
            if ( m_Balls[i].gameObject.activeSelf )
            {
                continue; // spawn over only disabled balls
            }
            
            Destroy( m_Balls[i].gameObject ); // important for particle explosions
            m_Balls[i] = Instantiate( m_BallPrefab, transform.position, Quaternion.identity );
            m_Balls[i].gameObject.SetActive(true);            
            m_Balls[i].m_Spawner = this;

            Rigidbody rigidbody = m_Balls[i].GetComponent<Rigidbody>();
            rigidbody.AddTorque( Random.onUnitSphere );         // random rotation

            m_Balls[i].m_Box.SetActive( true );                 // activate holder box

            m_Balls[i].m_Paused = true;                         // here the ball should not make any reasonable movement

            m_InitTimes[i] = 0;                                 // initialize initiation time - this will make the hard work
            PlayHitFX( transform.position );                    // and hit effect

            break;  // do only once
        }
	}

    // make the ball inactive
    public void Explode( Ball ball )
    {
        if ( !ball.gameObject.activeSelf )
        {
            return;
        }

        ball.gameObject.SetActive(false);
        ball.m_Paused = true;

        SpawnAfter( 0.3f );
    }

    // called if the ball is lost ( fall down )
    public bool OnBallLost( Ball ball ) 
    {
        if ( !ball.gameObject.activeSelf )
        {
            return false;
        }
        m_Game.GenerateParticles( ball.gameObject, 17, Vector3.forward * 0.2f, 0.075f );
        ball.gameObject.SetActive( false );  // make an effect and make the ball blowup

        ball.m_Paused = true;                // blowup ball makes balls paused

        for ( int i = 0; i < m_Balls.Length; ++i ) // if another ball is active we can do nothing
        {
            if ( m_Balls[i].gameObject.activeSelf ) 
            {
                return false;
            }
        }

        m_NoBalls -= 1;                         // decrement counter

        for ( int i = 0; i < m_Counters.Length; ++i ) // make visible effect
        {
            m_Counters[i].GenerateParticles( m_Game, 9 );
            m_Counters[i].m_Count = m_NoBalls;
        }

        if ( m_NoBalls > 0 ) // schedule a new ball if any left
        {
            SpawnAfter( 0.5f );
        }
        else
        {
            m_NoBalls = 0; // otherwise way the begining of the end of the game
        }

        return true;
    }
    
    // updates the spawner logic ( ball initiation )
	void FixedUpdate()  
    {
        if ( m_SpawnAfter > 0 ) // intermediate time before spawning - actually spawning is on empty spawn place
        {
            m_SpawnAfter -= Time.fixedDeltaTime;
            if ( m_SpawnAfter <= 0 )
            {
                Spawn( ); 
            }
        }


        for ( int i = 0; i < m_Balls.Length; ++i  ) // the most complex ball initiation is in this code
        {
            Ball ball = m_Balls[i];
            if ( m_InitTimes[i] >= MAX_INIT_TIME )  // cannot initiate
            {
                if ( ball.transform.position.magnitude > 7 ) // if normal distance exceeded...
                {
                    OnBallLost( ball );  // forcevery ball lost
                }
            }
            else
            {
                m_InitTimes[i] += Time.fixedDeltaTime; // accumulate time

                if ( !ball.gameObject.activeSelf )
                {
                    continue;
                }

                float time1    = Mathf.Clamp01( m_InitTimes[i] * 2 ); // normalized phases of the initiation
                float time2    = Mathf.Clamp01( m_InitTimes[i] * 1.5f );

                // compute an interpolation curve
                Vector3 pos_init1 = Vector3.up * ( Mathf.Sin( time2 * Mathf.PI ) * ( 1 - time2 ) * 0.5f + time2 * 1 );
                pos_init1 = transform.position * ( 1 - time2 ) + pos_init1 * time2;
                pos_init1 = pos_init1 + ( transform.forward + transform.up * 0.4f ) * Mathf.Sin( time1 * Mathf.PI );

                // compute circular trajectories
                Vector3 pos_init2 = Vector3.up * ( Mathf.Sin( m_InitTimes[i] * 3.0f ) * 0.25f + 1.0f );
                pos_init2.x = -Mathf.Sin( -( m_InitTimes[i] - 0.25f ) * 1.5f + m_InitOffset) * ROUND_RADIUS;
                pos_init2.z = -Mathf.Cos( -( m_InitTimes[i] - 0.25f ) * 1.5f + m_InitOffset) * ROUND_RADIUS;

                // interpolate
                Vector3 final_pos = Vector3.Lerp( pos_init1, pos_init2, time2 );

                if ( m_InitTimes[i] >= MAX_INIT_TIME ) // if time exceeded 
                {
                    m_Balls[i].m_Paused = false;        // make the ball active
                    m_Game.GenerateParticles( ball.gameObject, 9 );  // show special trace effect

                    ball.Hit( ( final_pos - ball.transform.position ).normalized * 600 ); // and apply force towards initiation position ( a little bit after initiation ball will continue by itself )

                    m_Balls[i].m_Box.SetActive( false ); // disable initiation box

                    PlayHitFX( ball.transform.position ); // sparkles in the air
                } 
                else
                {
                    ball.transform.position = final_pos; // move the ball towards the initiation position
                }
             }
        }
        UpdateHitFXes(); // update sparkles
        UpdateDummy();   // and update dummy position
	}

    // adds another ball next to an active one
    public void Multiply() 
    {
        // find an active ball with some position
        Ball active_ball = null;
        for ( int i = 0; i < m_Balls.Length; ++i ) 
        {
            if ( !m_Balls[i].gameObject.activeSelf ) 
            {
                continue;
            }
            active_ball = m_Balls[i];
            break;
        }

        if ( active_ball == null ) // no active ball wait for the spawn
        {
            SpawnAfter(0.1f);
            return;
        }

        // restart first non active ball
        for ( int i = 0; i < m_Balls.Length; ++i ) 
        {
            if ( m_Balls[i].gameObject.activeSelf )
            {
                continue; // search through unactive balls
            }

            m_Balls[i].gameObject.SetActive( true ); // activate the ball
            m_Balls[i].transform.position = active_ball.gameObject.transform.position + Vector3.up * 0.2f;  // take position of active ball and spawn it 0.2 units above
            m_Game.GenerateParticles( m_Balls[i].gameObject, 9 );      // make an effect
            m_Balls[i].m_Box.SetActive( false );                       // disable the spawning box
            m_Balls[i].m_Paused = false;                               // and finally set the ball active

            break; // do only once
        }
    }

    // all balls are made bombs
    public void OnBomb( float time ) 
    {
        for ( int i = 0; i < m_Balls.Length; ++i )
        {
            Ball ball = m_Balls[i];
            if ( ball.gameObject.activeSelf && !ball.m_Paused ) 
            {
                ball.m_TimeToExplode = time + Random.value * 0.1f;
                time += 0.35f;
            }
        }
    }

    // check if bomb power-up will have meaning
    public bool IsBombActive()
    {
        for ( int i = 0; i < m_Balls.Length; ++i )
        {
            Ball ball = m_Balls[i];
            if ( ball.gameObject.activeSelf && ball.m_TimeToExplode < 10 ) 
            {
                return true;
            }
        }
        return false;
    }

    // activate power ball effect
    public void PlayPowerHitFX( Vector3 hit_pos )
    {
        for ( int i = 0; i < NO_EMITERS; ++i ) 
        {
            if ( m_EmitersLT[i] <= 0 ) // find one non life effect and place it there
            {
                m_HitEmiters[i] = Instantiate( m_PowerBallFX, hit_pos, Quaternion.identity );
                m_EmitersLT[i] = 1;
                break;
            }
        }
    }

    // activate regular hit effect
    public void PlayHitFX( Vector3 hit_pos )
    {
        for ( int i = 0; i < NO_EMITERS; ++i ) 
        {
            if ( m_EmitersLT[i] <= 0 ) // find one non life effect and place it there
            {
                m_HitEmiters[i] = Instantiate( m_HitFX, hit_pos, Quaternion.identity );
                m_EmitersLT[i] = 1;
                break;
            }
        }
    }

    // explode effect is special so extra function
    public void PlayExplodeFX( Vector3 hit_pos )
    {
        for ( int i = 0; i < NO_EMITERS; ++i ) 
        {
            if ( m_EmitersLT[i] <= 0 ) // find one non life effect and place it there
            {
                m_HitEmiters[i] = Instantiate( m_ExplodeFX, hit_pos, Quaternion.identity );
                m_EmitersLT[i] = 2; // longer 
                break;
            }
        }
    }

    // update effects' life times
    void UpdateHitFXes()
    {
        for ( int i = 0; i < NO_EMITERS; ++i ) 
        {
            if ( m_EmitersLT[i] > 0 ) // only life effects
            {
                m_EmitersLT[i] -= Time.fixedDeltaTime;
                if ( m_EmitersLT[i] <= 0 ) // destroy expired effects
                {
                    Destroy( m_HitEmiters[i] );
                    m_EmitersLT[i] = 0;
                }
            }
        }
    }
}
