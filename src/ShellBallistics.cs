/*
 * Steps a projectile's flight by hand on each physics tick, on top of its Rigidbody. OnEnable
 * converts the imperial inspector inputs, records the start time and position, and computes a
 * gyroscopic stability factor. Each FixedUpdate reads speed, flight time, heading and distance. It
 * then derives drag from a speed-banded power law divided by the ballistic coefficient, plus
 * per-step spin-drift and Coriolis offsets. Only after that does updateVelocity apply gravity,
 * drag and wind to velocity and the offsets to position. Touching any trigger destroys the shell;
 * one named "Cara" also gets the mascarilla material.
 */
using UnityEngine;
using System;
using System.Security.Policy;

[RequireComponent(typeof(Rigidbody))]
public class ShellBallistics : MonoBehaviour
{
    private Rigidbody rb;

    [Tooltip("Ballisitc speed")]
    public double velFps; //in-> feet per second en cpp, vel en m/s en unity
    public double ballisticCoefficient; //in-> lb/in2 en cpp, g1 en unity
    public gModel bulletGModel; //in-> G1 or G7
    private float GRAVITY_AMOUNT;
    private float DT;
    private double START_TIME;
    private Vector3 START_POSITION;
    double velocityMagnitude; //m/s
    public enum gModel { Bullet, };

    /// <summary>
    /// -1 marks that no speed band has been chosen; until one is, the guard in calculateRetardation
    /// skips the update and retardation keeps its previous value, 0 at first.
    /// </summary>
    double acceleration = -1d;
    double mass = -1d;
    double retardation;
    double drag;

    private Vector3 GRAVITY;

    [Tooltip("m/s")]
    public Vector3 windVect;
    [Tooltip("Kg")]
    public double bulletWeigth; //kg
    [Tooltip("Inches")]
    public double bulletDiameter; //in
    [Tooltip("Inches")]
    public double bulletLength; //in

    [Tooltip("Feet per second")]
    public double muzzleVelocity; //fts
    [Tooltip("Inches per twist")]
    public double barrelTwist; //inches per twist

    //DATOS CONDICIONES ATMOSFERICAS
    [Tooltip("Fahrenheit")]
    public double temperature; //*F
    [Tooltip("In Hg")]
    public double airPressure; //in Hg
    [Tooltip("Degrees from equator")]
    public double currentLatitude; //degrees from equator

    [Tooltip("Ballisitc flight time")]
    public double timeOfFlight;

    //DATOS DE SPINDRIFT
    [Tooltip("m/s")]
    public float spinV;

    private double stabilityFactor;
    private double bulletDirection;
    private double grains;

    //CAPA MASCARILLA
    [Tooltip("Img mascarilla")]
    public Material mascarilla;

    //TORRETA
    [Tooltip("Torreta")]
    public GameObject torreta;

    [Tooltip("FirePoint")]
    public GameObject firePoint;
    private double distance;
    private double muzzelVelmps;
    private double airPressureHpa;
    private double temperatureCelsius;


    void Awake()
    {
        torreta = GameObject.Find("Pivote");
        firePoint = GameObject.Find("ShootPoint");
    }


    /// <summary>
    /// Runs on every enable, so start time and position, and with them flight time and distance,
    /// count from that moment.
    /// </summary>
    void OnEnable()
    {
        rb = GetComponent<Rigidbody>();

        // Order matters: the stability factor reads grains, muzzelVelmps, temperatureCelsius and
        // airPressureHpa, which setInitialParameters fills.
        convertUnits();
        setInitialParameters();
        calculateStabilityFactor();
    }

    private double centripetalAcceleration ;

    Vector3 previousDrift;
    Vector3 vectorSpin;
    Vector3 transonicAccel;
    Vector3 vectorDrag;
    Vector3 trueVelocity; 

    Vector3 vectorCentripetal;
    Vector3 vectorCoriolis;
    Vector3 previousCoriolisDeflection;


    void FixedUpdate()
    {
        // Readings first, then every calculate step, then updateVelocity, which consumes
        // vectorDrag, vectorSpin and vectorCoriolis.
        getSpeed();
        getTOF();
        getPosition();

        calculateRetardation();
        calculateDrag();
        calculateSpinDrift();
        calculateCoriolis();

        updateVelocity();
    }

    void convertUnits()
    {
        // Degrees to radians, e.g. 45 becomes π/4 ≈ 0.785, as Math.Sin and Math.Cos expect.
        currentLatitude = System.Math.PI *2 * currentLatitude / 360f;
    }


    void setInitialParameters()
    {
        START_TIME = Time.time;
        // DT is the physics step that FixedUpdate runs at, and fixes gravity, drag and wind per
        // step. For example, a DT of 0.02 makes gravity -0.196 m/s per step.
        DT = Time.fixedDeltaTime;
        START_POSITION = this.transform.position;
        GRAVITY_AMOUNT = -9.80665f;
        GRAVITY = new Vector3(0, GRAVITY_AMOUNT * DT, 0);

        // Worked values: 59 °F gives 15 °C, 29.92 inHg about 1013.2 hPa, 2800 ft/s 853.44 m/s, and
        // 0.01 kg about 154 grains.
        temperatureCelsius = ((temperature - 32) * 5d / 9d);
        airPressureHpa = (airPressure * 33.86388666671831510d);
        muzzelVelmps = (muzzleVelocity * 0.3048f);
        grains = bulletWeigth * 15432.358f;
    }

    void calculateStabilityFactor()
    {
        // SD is length in calibers and twistrate the twist in calibers. The later factors scale by
        // the cube root of speed over 2800 ft/s and by air density relative to 15 °C and 1013.25
        // hPa; each factor is 1 at its reference value.
        double SD = bulletLength / bulletDiameter;
        double twistrate = barrelTwist / bulletDiameter;
        stabilityFactor = 30 * grains / (Math.Pow(twistrate, 2) * Math.Pow(bulletDiameter, 3) * SD * (1 + Math.Pow(SD, 2)));
        stabilityFactor *= Math.Pow(muzzelVelmps / 0.3048 / 2800, 1f / 3f);
        stabilityFactor *= (temperatureCelsius + 273.15) / 288.15 * 1013.25 / airPressureHpa;
    }

    void getSpeed()
    {
        velocityMagnitude = rb.velocity.magnitude; // m/s
        trueVelocity = rb.velocity + windVect * DT;
    }

    void getTOF()
    {
        timeOfFlight = Time.time - START_TIME;
    }

    void getPosition()
    {
        bulletDirection = Mathf.Atan2(rb.velocity.z, rb.velocity.x);
        distance = Vector3.Distance(transform.position, START_POSITION);
    }

    void calculateRetardation()
    {
        // Bands are tested top-down and the first threshold exceeded wins; 300 m/s is about 984
        // ft/s and falls in the band above 960.
        velFps = velocityMagnitude * 3.2808399; // pies/s
        //choose drag model
        if (bulletGModel == gModel.Bullet)
        {
            if (velFps > 4200)
            {
                acceleration = 1.290816562E-009;
                mass = 3.241;
            }
            else if (velFps > 3000)
            {
                acceleration = 0.01714222314348472600;
                mass = 1.279;
            }
            else if (velFps > 1470)
            {
                acceleration = 2.3335594830250528800E-003;
                mass = 1.526;
            }
            else if (velFps > 1260)
            {
                acceleration = 7.97592111627664800E-004;
                mass = 1.676;
            }
            else if (velFps > 1110)
            {
                acceleration = 5.710862E-012;
                mass = 4.321;
            }
            else if (velFps > 960)
            {
                acceleration = 3.40E-017;
                mass = 5.990;
            }
            else if (velFps > 670)
            {
                acceleration = 7.522851557826E-006;
                mass = 2.173;
            }
            else if (velFps > 540)
            {
                acceleration = 1.3176628122517E-005;
                mass = 2.087;
            }
            else if (velFps > 0)
            {
                acceleration = 1.3450484377651E-005;
                mass = 2.087;
            }
        }
        if (acceleration != -1 && mass != -1 && velFps > 0 && velFps < 100000)
        {
            retardation = acceleration * Math.Pow(velFps, mass) / ballisticCoefficient;
            retardation = retardation / 3.2808399; //get meters retardation
        }
    }

    void calculateDrag()
    {
        drag = DT * retardation;
        // The step's drag points along trueVelocity and is subtracted in updateVelocity, so it
        // opposes motion relative to the air.
        vectorDrag = Vector3.Normalize(trueVelocity) * (float)drag;
    }

    void calculateSpinDrift()
    {
        // previousDrift grows by spinV * DT each step, so after the subtraction vectorSpin is always
        // (spinV * DT, 0, 0) in world x.
        float dx = previousDrift.x + spinV * DT;
        vectorSpin = new Vector3(dx, 0, 0);
        vectorSpin -= previousDrift;
        previousDrift = new Vector3(dx, 0, 0);
    }

    void calculateCoriolis()
    {
        double earthOmega = 7.2921159e-05;
        // On the first step distance and flight time can both be 0, giving NaN, which is replaced
        // by 0.01.
        double TOFC = distance / timeOfFlight;
        if ( double.IsNaN(TOFC)){
            TOFC = 0.01f;
        }
        double coriolis1 = (earthOmega * Math.Pow(distance, 2) * Math.Sin(currentLatitude)) / TOFC;
        double coriolis2 = (1 - 2 * ((earthOmega * muzzelVelmps) / 9.80665) * Math.Cos(currentLatitude) * Math.Sin(bulletDirection));
        double coriolis3 = (START_POSITION.y - this.transform.position.y);
        // Equals (coriolis2 - 1) times the drop below the start height.
        double coriolis4 = coriolis2*coriolis3 - coriolis3;

        float coriolis1f = (float)coriolis1;

        float coriolis4f = (float)coriolis4;

        if ( float.IsNaN(coriolis1f)){
            coriolis1f = 0f;
        }

        vectorCoriolis = new Vector3(coriolis1f, coriolis4f, 0);

        // As with spin drift, the running total is differenced against last step's total so only
        // the increment moves the shell.
        vectorCoriolis -= previousCoriolisDeflection;
        previousCoriolisDeflection = new Vector3(coriolis1f, coriolis4f, 0);

    }

    void calculateCentripetal()
    {
        centripetalAcceleration = 0.0001458 * (muzzelVelmps / -32.2) * Math.Cos(currentLatitude) * Math.Sin(bulletDirection);
        centripetalAcceleration = centripetalAcceleration * DT;
        vectorCentripetal = new Vector3(0, (float)centripetalAcceleration, 0);
    }

    void updateVelocity()
    {
        rb.rotation = Quaternion.LookRotation(rb.velocity);

        rb.velocity += GRAVITY;

        rb.velocity -= vectorDrag;

        // Spin drift and Coriolis deflection shift position directly and do not change velocity.
        rb.position += vectorSpin;
        rb.position += vectorCoriolis;

        // Wind adds windVect*DT each step, e.g. 5 m/s with DT 0.02 adds 0.1 m/s to velocity.
        rb.velocity += windVect * DT;
    }

    void OnTriggerEnter(Collider other)
    {
        //Cara detectada
        if (other.name == "Cara")
        {
            // Destroy takes effect at the end of the frame, so the material change below still
            // runs.
            Destroy(gameObject);

            other.GetComponent<MeshRenderer>().material = mascarilla;
        }else{
            Destroy(gameObject);
        }
                

    }

}
