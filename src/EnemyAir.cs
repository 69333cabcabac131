using UnityEngine;
using System;
using System.Timers;


/// <summary>
/// Base flight logic for an enemy aircraft; SetupFlighter must run before any movement call, since
/// flighter and the speed limits are only assigned there.
/// </summary>
public class EnemyAir : MonoBehaviour
{
    //Constant Parameter
    public   FlighterType flighterType;
    public   FlightState flightState;
    public   LauncherType laucherType;
    protected float speed;        //current flight speed
    protected float speedMin;     //minimun flight speed
    protected float speedMax;     //maximun flight speed
    protected float flightHeight; //current flight height
    protected float heightMin;    //minimun flight height ,if flighter's height under this value it will take action.
    protected float heightMax;    //maximun flight height
    protected float attackingDistance;   //distance to shoot player
    protected float distance;     //current flight distance
    protected float distanceMin;  //minimun distance ,if flighter's distance under this field it will take action.
    protected float distanceMax;  //maximun flight distance
    public   Transform target;       //target to tracking
    public   Transform CenterOfMap;  //center of gameobject
    public PatrolRoute route;        //route to flight
    public GameObject bullet;        //object to instantiate for attacking
    public   Transform[] launchers;  //where bullet fire
    public   ParticleEmitter[] explosionParticels;   //explosion particle emiter
    public   ParticleEmitter[] falldownIntoWaterPaticle;   
    public ParticleEmitter launchParticle;   //fire particle emiter
    public float HPOfEnemy;  //HP
    
    protected float rotatingDamp = 0.1f;   //flighter's rotating speed damp
    protected float acceleration = 30f;    //flighter's acceleration
    protected Transform flighter;          //transform of flighter 
    protected Rigidbody body;                //unity engine rigidbody
    
    //bool statement
    public bool hasTarget;   //flighter have target 
    public bool mustCalcRotation;  //flighter must calculate rotation
    protected float angle;
    public FlightState prevFlightState;
    
    //Moving direction class
    //because Vector3.up/down/left/right isn't give the direction in it's over the head yet
    //Changing it to name of movein class give almost human can read
    public class moveDirection
    {
        /// <summary>
        /// Axes are meant for Transform.Translate in local space, so "up" here is a shift along -X
        /// and "left" along -Y, matching how the model is oriented.
        /// </summary>
        public static Vector3 moveUp = -Vector3.right;
        public static Vector3 moveDown = Vector3.right;
        public static Vector3 moveLeft = -Vector3.up;
        public static Vector3 moveRight = Vector3.up;
    }
    //Flight State, using for setup flighter's motion
    public enum FlightState
    {
        FlightForward, //flighter spawn then fly forward
        Descent,       //descent into player's height
        Attack,        //attack player and make dogfighting
        RunAway,       //when getting damage some flighter will run away
        Move,          //follow way point local coordiante from manager
        Avoid,         //avoid obstruction as static object like mountain
        TurnNose,          //turn nose to target
    }
    //List of flighter which will be manage, setup flighter type for each flighter
    public enum FlighterType
    {
        SimpleMachineGunnerPlane,   //yak52
        ToughMachineGunnerPlane,    //mig-23
        SimpleMachineGunnerChopper, //mi-24
        ToughMachimeGunnerChopper,  //ka-50
        BombDropper,                //TU-20
        MiniBoss,
    }
    //List of Luancher, setup lauch item for each flighter
    public enum LauncherType
    {
        Bullet,
        Projectile,
        Bomb,
    }

    //propeller type
    public enum PropellerType
    {
        None,     //no propeller
        Forward,  //use for flighter
        upward,   //use for chopper vertical
        sideward, //use for chopper sideward
    };
    //flight speed up
    public virtual void Accelerate()
    {
        // Clamping after each step keeps speed inside [speedMin, speedMax]; with acceleration 2
        // and speedMin 30, going from 30 to 100 takes 35 seconds.
        speed += acceleration * Time.deltaTime ;
        speed = Mathf.Clamp(speed, speedMin, speedMax);
    }
    //flight speed down
    public virtual void SlowDown()
    {

        speed -= acceleration * Time.deltaTime;
        speed = Mathf.Clamp(speed, speedMin, speedMax);
    }
    //flighter dring decent
    public virtual void Descent()
    {
        // Left as the current rotation unless mustCalcRotation is set, so only the frame that
        // sets the flag slerps toward the target.
        Quaternion quant = flighter.rotation;
        Accelerate();
        if (mustCalcRotation)
        {
            // Cleared at once so the look rotation is computed once per request; RunAway sets it
            // again every frame.
            mustCalcRotation = false;
            quant = Quaternion.LookRotation(target.position - flighter.position);
        }
        // Turn rate grows with speed: at speed 30 and damp 0.1 the slerp factor is 0.3 per second
        // of deltaTime.
        flighter.rotation = Quaternion.Slerp(flighter.rotation, quant,
                                            Time.deltaTime * speed * 0.1f * rotatingDamp);
    }
    //flighter must tun nose to the target
    public virtual void TunNose(Transform toward)
    {
        SlowDown();
        mustCalcRotation = false;
        // Recomputed every call, unlike Descent, so the nose keeps following a moving target while
        // slowing down.
        Quaternion quant = Quaternion.LookRotation(toward.position - flighter.position);
        flighter.rotation = Quaternion.Slerp(flighter.rotation, quant,
                                            Time.deltaTime * speed * rotatingDamp * 0.1f);
    }
    //shooting to target
    public virtual void Fire()
    {
        // One bullet per launcher per call; a null entry or a missing bullet prefab logs an error
        // and skips only that launcher.
        foreach (Transform launchingPad in launchers)
        {
            if (bullet != null && launchingPad != null)
            {
                Instantiate(bullet, launchingPad.position, launchingPad.rotation);
                if (launchParticle != null)
                { 
                    // The launch particle emits once per bullet fired, so several launchers give
                    // several emits in one call.
                    launchParticle.Emit();
                }
            }
            else
            {
                Debug.LogError("No bullet or no launcher");
            }
        }
    }
    //flight forward
    public virtual void FlightForward()
    {
        // A new bank rate each frame in [-10, 10] degrees per second gives a small random wobble
        // around the forward axis.
        float randomBank = UnityEngine.Random.Range(-10f, 10f);
        //Only fly forward
        flighter.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
        //flight a little bit
        flighter.Rotate(Vector3.forward * Time.deltaTime * randomBank);
    }
    //flight when get runaway flag
    public virtual void RunAway()
    {

        // Body pitch from the horizontal, 0 to 90 degrees; pitching stops once it reaches 30
        // unless the distance or height limit is still broken.
        float angle = GetFlighterBodyAngle();//to check in case tilt the flighter too much
        print("a " + angle);
        Accelerate();
        //conditon to tilt
        if (angle < 30f ||
           distance < distanceMin ||
           flightHeight < heightMin)
        { 
            // Pitches nose up around local X, faster at higher speed: at speed 60 that is 30
            // degrees per second.
            flighter.Rotate(-Vector3.right * Time.deltaTime* speed *0.5f);
        }
        // Asks the next Descent call to aim at the target again after fleeing.
        mustCalcRotation = true;
    }
    //what the angle of flighter body ?
    public virtual float GetFlighterBodyAngle()
    {
        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        // Forward projected onto the ground plane, so the angle between it and forward is the
        // pitch whatever the heading.
        Vector3 flatForward = Vector3.ProjectOnPlane(fwd, Vector3.up);
        return Vector3.Angle(flatForward, fwd);
    }


    public virtual void FindTarget()
    {
        // Throws if no object is tagged "Player", because transform is read from a null result.
        target = GameObject.FindWithTag("Player").transform;
    }

    //setup flighter for flighting
    public virtual void SetupFlighter()
    {
        flighterType = FlighterType.SimpleMachineGunnerPlane;
        flightState = FlightState.FlightForward;
        laucherType = LauncherType.Bullet;

        speed = 30.0f;
        speedMax = 100f;
        speedMin = 30f;
        acceleration = 2f;
        flightHeight = 70.0f;
        heightMax = 300.0f;
        heightMin = 70.0f;

        attackingDistance = 500f;

        distanceMax = 1000.0f;
        distanceMin = 100.0f;

        flighter = transform;
        // A rigidbody is added only when missing; a heavy mass with gravity off keeps collisions
        // from knocking the aircraft about and keeps it from falling.
        if (rigidbody == null)
        {
            gameObject.AddComponent<Rigidbody>();
            rigidbody.mass = 1000; 
            gameObject.rigidbody.useGravity = false;
        }
        body = rigidbody;
    }
    //Getting distance between flighter and target
    public virtual float GetDistance(Transform target)
    {
        if (target == null)
        {
            Debug.Log("Target not found");
            // Returns -1 with no target, so callers must tell -1 apart from a real distance.
            return -1;
        }
        return Vector3.Distance(flighter.position, target.position);
    }
    //calculating y axis 
    public virtual float GetHeightFormTarget(Transform target)
    {
        if (target == null)
        {
            Debug.Log("Target not found");
            return -1;
        }
        // Positive when the flighter is above the target, negative when below.
        return flighter.position.y - target.position.y;
    }
    //get angle between target and flighter , use for predicting collision
    public virtual float GetAngleBetweenTarget(Transform target)
    {
        if (target == null)
        {
            Debug.Log("no target!");
            return -1;
        }
        Vector3 toward = target.position - flighter.position;
        // Height difference is dropped so only the horizontal bearing counts.
        toward.y = 0;
        Vector3 forward = flighter.TransformDirection(Vector3.forward);
        float angle = Vector3.Angle(forward, toward.normalized);
        Debug.Log("the angles of flighter and target is "+angle);
        return angle;
    }

    //give damage to flighter
    public void ApplyDamage(float damage)
    {
        // Once HP reaches zero further hits change nothing.
        if (HPOfEnemy <= 0) {
            return;
        }

        HPOfEnemy -= damage;


        // HP never goes below zero: 5 HP hit for 10 ends at 0, not -5.
        if (HPOfEnemy < 0)
        {
            HPOfEnemy = 0;
        }
        // Shot down: the aircraft's FallDown takes it from here
        if (HPOfEnemy == 0)
        {
            GetComponent<FallDown>().enabled = true;
        }
    }
    //enemy get damage from player's weapon
    public void OnHit()
    {
        // Every hit costs a fixed 10 HP whatever weapon caused it.
        ApplyDamage(10f);
    }

    //Calculate force to avoid object 
    public void AvoidObstacles(Transform other)
    {
        // Shifts sideways away from the obstacle on X at 2 units per second; equal X gives no
        // sideways shift.
        if (flighter.position.x > other.position.x)
        {
            flighter.Translate(moveDirection.moveRight * Time.deltaTime*2f);
        }
        else if (flighter.position.x < other.position.x)
        {
            flighter.Translate(moveDirection.moveLeft * Time.deltaTime*2f);
        }

        if (flighter.position.y > other.position.y)
        {
            // Vertical dodging is held back once pitch reaches 30 degrees, so the dodge cannot tip
            // the body further.
            if (GetFlighterBodyAngle() < 30f)
            {
                flighter.Translate(moveDirection.moveUp * Time.deltaTime*2f);
            }
            
        }
        else if (flighter.position.y < other.position.y )
        {
            if (GetFlighterBodyAngle() < 30f)
            {
                flighter.Translate(moveDirection.moveDown * Time.deltaTime * 2f);
            }
        }
    }
}
