using UnityEngine;

// this class describes the behaviour of single ball
public class Ball : MonoBehaviour 
{
    private Game m_Game;

    // reference to light so it moves with the camera
    public Light m_Light;

    // reference to holder box
    public GameObject m_Box;

    // reference to SFX player
    public HitBallSFX m_SFX;

    // reference to steel ball object
    public GameObject m_Steel;

    // reference to power ball object
    public GameObject m_PowerBall;

    public Ball()
    {
    }

	void Awake () 
    {
        m_Game = FindObjectOfType<Game>();
	}

    void Start( ) 
    {
        Restart( );
	}

    // amplifies ball size
    private float GetBallSize( bool reset = false )
    {
        float size = 0.15f;  // normal size

        if ( m_Game.m_HardMode )
        {
            size = 0.11f;   // hard-mode size
        }

        if ( m_Game.m_ExpertMode ) 
        {
            size = 0.085f;  // mexpert-mode size
        }

        if ( m_Game.m_PingPongBall.m_Time > 0 && !reset ) // if ping pong power up is applied
        {
            size = m_Game.m_ExpertMode ? 0.05f : 0.075f;  // smaller ball
        }

        if ( m_TimeToExplode < 10 ) 
        {
            size *= 1.25f + Mathf.Sin( m_TimeToExplode * 8 ) * 0.25f;  // also pulse right before explosion
        }

        return size;
    }
	
    // restarts the ball
	public void Restart( ) 
    {
        m_TimeToExplode = 10000;                             // infinite counter
        transform.localScale = Vector3.one * GetBallSize( reset: true );  // set ball size

        // clean all kinetic parameters
        m_CurrSpeed = Vector3.zero;
        m_PrevPos = Vector3.zero;
        m_CurrPos = Vector3.zero;
        m_SpeedMul = 1;

        // clean also physical parameters
        Rigidbody rigidbody = GetComponent<Rigidbody>( );
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.velocity = Vector3.zero;
	}

    // position of the fan which attracts the ball ( look at UpdateGravity( ) )
    private Vector3 m_FanPos = new Vector3( 0, 1, -8 );

    // ball paused?
    public bool m_Paused = true;

    // all kinetic data 
    public Vector3 m_CurrSpeed = Vector3.zero; 
    public Vector3 m_PrevPos = Vector3.zero;
    public Vector3 m_CurrPos = Vector3.zero;

    // turbo power-up multiplies all physics 
    private float m_SpeedMul = 1;

	void Update () // called every frame
    {
        m_SpeedMul = m_Game.m_Turbo.m_Time > 0 ? 1.5f : 1; // is turbo applied?

        if ( m_TimeToExplode < 0 ) // about to explode - ball light just before explosion is bright
        {
            m_Light.intensity = 1.5f; 
            m_Light.range = 2 - m_TimeToExplode * 0.75f;
        }
        else  // normal brightness ( multiplied by blackout power up)
        {
            m_Light.intensity = m_Game.m_PUBlackout.m_Time > 0 ? 0.5f : 1.5f;
            m_Light.range     = m_Game.m_PUBlackout.m_Time > 0 ? 1f : 2f;
        }

        // if steel ball power up is applied steel object becames active
        m_Steel.SetActive( m_Game.m_SteelBall.m_Time > 0 );

        // if power ball power up is applied power ball object becames active
        m_PowerBall.SetActive( m_Game.m_PowerBall.m_Time > 0 );

        if ( m_Paused ) 
        {
            m_Light.transform.localPosition = Vector3.zero;  // if ball is paused it cannot have anything to do
            return;
        }

        // compute direction between camera and ball position...
        Vector3 dir = ( m_Game.m_VR.m_Camera.transform.position - transform.position ).normalized;
        
        // and move the light toward camera
        dir = transform.worldToLocalMatrix * dir; 
        m_Light.transform.localPosition = dir * 0.15f;
        
        UpdateBricksColl( ); // test collisions with bricks
        UpdateCurSpeed( );   // update current speed in use for friction and other calculations

        UpdateGravity( );    // apply gravity and friction forces to the ball
        UpdateFriction( );   

        UpdateScale( );      // update ball size - depends on game difficulties and power-ups
        UpdateExplode( );    // update bomb-explode counter
	}

    // time to next explosion or progress computation
    public float m_TimeToExplode = 10000;

    // updates time to explode counter
    void UpdateExplode( ) 
    {
        if ( m_TimeToExplode > 0 ) 
        {
            m_TimeToExplode -= Time.deltaTime;                       // count the time
            if ( m_TimeToExplode < 6.5f && Random.value < 0.4f )     // few seconds before explosion particle will appear very often
            {
                m_Game.GenerateParticles( gameObject, 1, Vector3.forward * 0.02f, 0 );
            }
            return;
        }

        // ball is about to explode

        m_TimeToExplode -= Time.deltaTime;  // count "blownup" time' 

        if ( m_TimeToExplode < -3.1f ) // time to make ball inactive and blowup the level around it ( and by the way, respawn it )
        {
            m_Game.GenerateParticles( gameObject, 17, Vector3.zero, 0.1f );    // emit big explosion particle
            m_TimeToExplode = 10000;                                           // reset the counter

            m_Game.m_Bricks.OnHit( -1, transform.position, 1.25f );            // blow up the bricks...
            m_Spawner.Explode( this );                                         // ...and respawn the ball

            m_Paused = true;                                                   // nothing can happen any more
            return;
        }

        if ( m_TimeToExplode < -2.1f && m_TimeToExplode > -3 ) // a bit before explosion turn off ball blow up it
        {
            m_Game.GenerateParticles( gameObject, 17, Vector3.forward * 0.05f, 0.075f );
            m_Game.m_Bricks.OnHit( -1, transform.position, 0.7f );
            m_TimeToExplode = -3;
            return;
        }

        if ( m_TimeToExplode < -1.1f && m_TimeToExplode > -2 ) // just after explosion - emit particle
        {
            m_Game.GenerateParticles( gameObject, 17, Vector3.forward * 0.05f, 0.075f );
            m_TimeToExplode = -2;
            return;
        }

        if ( m_TimeToExplode < 0 && m_TimeToExplode > -1 ) // very eraly phase of explosion ( first counter ) 
        {
            m_Game.GenerateParticles( gameObject, 17, Vector3.forward * 0.05f, 0.05f );
            m_TimeToExplode = -1;
            m_SFX.OnExplode( ); // just make an explode sound
            m_Spawner.PlayExplodeFX( transform.position ); // and start explode particle
            return;
        }
    }

    // a current used ball size
    private float m_PrevSize;

    // updates ball scale
    void UpdateScale() 
    {
        if ( Mathf.Abs( m_PrevSize - GetBallSize() ) > 0.001f ) // update if needed...
        {
            transform.localScale = Vector3.one * GetBallSize( );  // set balls scale
            GetComponent<TrailRenderer>( ).widthMultiplier = GetBallSize( ) * 0.65f;  // and also size of "trace" object
            m_PrevSize = GetBallSize( );  // save current ball size
        }
    }

    // updates the gravity applied to the ball
	void UpdateGravity()// applies force to current ball speed - attracts the ball to the fan
    {
        // compute direction to the fan
        Vector3 dir = m_FanPos - transform.position;

        if ( m_TimeToExplode < 10 )  // ball is about to explode... ( "strange situation, when bomb ball is attached to the blowup machine, and fight against gravity" )
        {
            dir = Vector3.up * 1.5f + Vector3.forward - transform.position; // the gravity is different
        }

        // get its rigidbody
        Rigidbody rigidbody = GetComponent<Rigidbody>();

        // normalize direction and add some attenuation on z-axis
        Vector3 fan_dir = dir.normalized; 
        fan_dir.z *= 0.6f; 

        // depends on ball z position the tunnel sides are wider, or narrow; this computation will simulate this environment
        fan_dir.x *= Mathf.Clamp( 2 + transform.position.z * 0.35f, 0.5f, 2 );
        fan_dir.y *= Mathf.Clamp( 2 + transform.position.z * 0.35f, 0.5f, 2 );

        // and add attraction force to the ball
        rigidbody.AddForce( 50 * fan_dir * m_SpeedMul / ( dir.magnitude + 2.5f ) ); // speed mul is used for turbo
    }

    // updates current friction applied to the ball
    void UpdateFriction() 
    {
        Vector3 frict = Vector3.zero;

        // friction is made of 3 components...                              

        // A) ball that moves against direction to camera has strong friction
        Vector3   fc0 = -m_CurrSpeed;
        fc0 *= fc0.magnitude;
        fc0 *= Mathf.Max( 0, 2 - m_PrevPos.z );
        frict   += fc0 * 0.00025f;


        // B) "standard" physical friction simulation
        float    fc1 = Mathf.Max( 0, -m_CurrSpeed.z );
        fc1 *= fc1;
        fc1 *= Mathf.Max(0, 2- m_PrevPos.z); // depends on ball z position the tunnel sides are wider, or narrow; this computation will simulate this environment
        frict   += Vector3.forward * fc1 * 0.00025f;


        // C) when we're using fan type 3, friction will be stronger below 0 
        Vector3    fc2 = -m_CurrSpeed;
        fc2 *= Mathf.Max( 0, -m_CurrSpeed.z );
        fc2 *= Mathf.Max( 0, -1 - m_PrevPos.z );
        frict   += fc2 * m_Order * 0.00035f;

        if ( m_Game.m_Turbo.m_Time > 0 ) // apply turbo defuse
        {
            frict *= 0.5f; 
        }

        // get rigidbody and apply all frictions to the ball
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        rigidbody.AddForce( frict, ForceMode.VelocityChange ); 
    }

    // normal order is 0, but ordered fan uses 1 or 3
    public int    m_Order;

    // references to main components
    public BallSpawner    m_Spawner;

    // updates acceleration and speed vector
    // this is the only place where prev/cur pos is modified, so speed vector is updated here       
    void UpdateCurSpeed() 
    {
        if ( m_PrevPos == Vector3.zero ) // this should be made on init, but this is simple way how to set it
        {
            m_PrevPos = transform.position; 
            m_CurrPos = m_PrevPos;
        }

        // compute a second time - a bit slower than physical, but much more natural
        float to_sec = Mathf.Max( 0.005f, Time.fixedDeltaTime ); 

        // get current speed vector - current position minus previous position divided by time
        Vector3  cur_speed = ( transform.position - m_PrevPos ) / to_sec;

        // clamp time on maximum 0.5 of a secont or minimum 0
        float  lm_time = Mathf.Min( to_sec * 15, 0.5f ); 

        // speed is finally computed as weighted sum of previous speed and instant speed
        m_CurrSpeed = m_CurrSpeed * ( 1 - lm_time ) + cur_speed * lm_time;

        // and save curr position as prev position, and set new curr ball position
        m_PrevPos = m_CurrPos; 
        m_CurrPos = transform.position;
       
    }

    // constant referencing colors
    public EBallColor m_Color = EBallColor.Orange;

    // bricks were hit
    public void Hit( Vector3 speed )
    {
        speed *= m_SpeedMul;  // boost - turbo mode
        Rigidbody rigidbody = GetComponent<Rigidbody>( ); // and move the ball
        rigidbody.AddForce( speed );
    }

    //...updates ball reflection process        
    void UpdateBricksColl()
    {
        float b_size = GetBallSize( ) * 0.5f;
        int   touch_index = m_Game.m_Bricks.TestCollision( transform.position, b_size, transform.position - m_PrevPos ); // tests if ball touches any brick
        if ( touch_index == -1 )
        {
            return; // nothing was touched
        }

        // if power ball is applied we make bigger particle and harder sound
        float push = m_Game.m_PingPongBall.m_Time > 0 ? 0.1f : 0.2f; // ping pong power up is making the ball smaller

        if (m_Game.m_PowerBall.m_Time > 0 ) // power ball is making everything bigger
        {
            m_SFX.OnPowerBlockHit();
            push *= 4;
            m_Spawner.PlayPowerHitFX( transform.position );
        }
        else  // normal hit
        {
            m_SFX.OnBlockHit( );
            m_Spawner.PlayHitFX( transform.position );
        }
        
        if ( m_Game.m_Bricks.OnHit( touch_index, transform.position, push ) ) // is powerup release after this hit?
        {
            m_SFX.OnPowerUpHit( );
        }

        // if time to explode was approaching it is cancelled by any brick hit ( who will show this :-(  :-) )
        if ( m_TimeToExplode < 10 && m_TimeToExplode > 0 ) 
        {
            m_TimeToExplode = 0; // by doing so, ball explodes immediately
        }


        float push_mult = 4; // apply the basic push - the ball will react at once

        push_mult += m_CurrSpeed.magnitude * 0.3f; // also react with faster speed

        // is steel power-up applied?
        if ( m_Game.m_SteelBall.m_Time > 0 ) 
        {
            push_mult = -1; // no push back - ball won't change direction
        }
        // make the hit
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        Vector3   rnorm = -m_CurrSpeed.normalized;
        if (rnorm.z<0)
        {
            rnorm.z *= 0.5f;
        }
        rnorm *= push_mult;
        rnorm += Random.onUnitSphere;
        rigidbody.AddForce( rnorm * m_SpeedMul, ForceMode.VelocityChange );
    }

    // with rockets or bricks, ball enters power-up
    void OnCollisionEnter( Collision col )  
    {
        Vector3  add_force = Vector3.zero;

        if ( m_Paused ) 
        {
            return; // if the ball is paused it cannot collide with anything
        }

        if ( col.gameObject.tag == "power_up" ) // make the hit with power-up
        {
            PowerUp  pow_up = col.gameObject.GetComponent<PowerUp>();
            pow_up.OnHit();
        }

        float magn = 80; // basic collision power
        Rigidbody rigidbody = GetComponent<Rigidbody>();


        ContactPoint   cp = col.contacts[0];

        if ( col.gameObject.tag == "rocket" ) // rocket is a particular case; ball is pushed further away from shield in more direction forces that it was used when it entered shield
        {
            // get triggering rocket
            Rocket rocket = col.gameObject.GetComponentInParent<Rocket>( );

            // compute direction
            Vector3 up_point = ( Vector3.forward * 5 + Vector3.up * 1.5f );
            up_point += new Vector3( rocket.m_CurrSpeed.x * 2, rocket.m_CurrSpeed.y * 2, 0 );   // more radial push to ball

            Vector3  dd = ( up_point - transform.position ).normalized;

            // and apply force
            add_force += dd * ( 600 + Mathf.Pow( rocket.m_CurrSpeed.magnitude, 0.75f ) * 250 );

            transform.position += Vector3.forward * 0.1f;   // kinetics, you know...
            m_SFX.OnShieldHit( );
            m_Spawner.PlayHitFX( transform.position);

            // update shield
            Shield shield = rocket.gameObject.GetComponentInParent<Shield>();
            shield.OnBallHit( m_Color );
        }
        else if ( col.gameObject.tag != "normal_wall" ) // wall force is computer differently
        {
            // "standard" physics
            add_force += cp.normal * magn;
            add_force += Random.onUnitSphere * 5;
        }
        
        if ( transform.position.z > -2 )
        {
            m_Game.GenerateParticles( gameObject, 3 );
        }

        if ( col.gameObject.name == "fan" ) // is the ball lost?
        {
            m_SFX.OnBallLost( m_Spawner.OnBallLost( this )); // make an SFX note and pass ball to the spawner
        }

        rigidbody.AddForce( add_force * m_SpeedMul ); // and move the ball
    }
}
