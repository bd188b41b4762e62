/*
 * Aims and fires a turret made of a body (torreta) and a base (soporte). A left click spawns a
 * projectile at _firePoint and pushes it along that point's right axis. LockOnTarget turns a
 * target vector into yaw and roll through the Move coroutine. The lockRotation methods add scaled
 * input to rotationY and rotationZ and clamp them. ModoCentinela starts a sentry sweep:
 * UpdateCentinela picks the end yaw in endRotation, then CentinelaToTarget interpolates toward it
 * until finRotacion is set. It then snaps, picks the other end, waits waitingTime and starts
 * itself again by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlTorreta : MonoBehaviour
{
    [Header("Objetos Torreta")]
    public Transform torreta;
    public Transform soporte;

    [Header("Sensibilidad")]
    public float sensibilidadZ = 0.5f;
    public float sensibilidadY = 0.5f;

    [Header("Offset Eje Z ")]
    public float zMax = 45f;
    public float zMin = -45f;

    [Header("Offset Eje Y ")]
    public float yMax = 90f;
    public float yMin = -90f;

    [Header("Objetos Disparo")]
    public GameObject projectilePrefab;
    public Transform _firePoint;
    public float shootForce = 2250;

    [Header("Vector Viento")]
    public Vector3 windVector = new Vector3(0f,0f,0f);

    Vector3 targetLock;
    bool disparando;

    float _mouseX;
    float _verticalInput;
    float rotationZ;
    float rotationY;
    float speed = 2f;
    float waitingTime = 2f;
    /// <summary>
    /// Seconds the interpolation in CentinelaToTarget takes to span from the start angle to
    /// endRotation; going from 0 toward 90 with the default 10, the 88 cutoff is hit after about
    /// 88/90*10 = 9.8 s.
    /// </summary>
    float duration = 10f;
    /// <summary>
    /// End yaw of the current sentry pass, in degrees; UpdateCentinela sets it to yMax or yMin
    /// before each pass, and CentinelaToTarget copies it when a pass starts.
    /// </summary>
    float endRotation = 45f;

    GameObject _target;
    bool finRotacion;
    bool modoCentinela;

    // Start is called before the first frame update
    void Start()
    {
        lockRotationZ();
        lockRotationY();
        targetLock = new Vector3(0f,0f,0f);
        _target = new GameObject();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0)){
            Fire();
        }
    }

    void LockOnTarget(Vector3 objetivo){
        targetLock = objetivo;
        StartCoroutine("Move");
    }

    IEnumerator Move()
    {
        // Index 1 is y and index 2 is z. Both map linearly so 70 gives 0 degrees and 550 gives
        // 253, e.g. (550 - 70) * 253 / 480 = 253.
        rotationY = (targetLock[1] - 70)* 253 / 480f;
        rotationZ = (targetLock[2] - 70)* 253 / 480f;

        // Both angles are written positive here, while the lockRotation methods write them
        // negated; the base takes only the yaw.
        torreta.transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, rotationY, rotationZ);
        soporte.transform.localEulerAngles = new Vector3(soporte.transform.localEulerAngles.x, rotationY, soporte.transform.localEulerAngles.z);

        yield return new WaitForSeconds(0.5f);
    }

    void Shoot(float disparo){
        if (!disparando && Mathf.Approximately(1f,disparo)){
            GameObject projectile = Instantiate(projectilePrefab, _firePoint.position, _firePoint.transform.rotation);
            projectile.GetComponent<Rigidbody>().AddForce(_firePoint.right * shootForce);
        }
    }

    void Fire(){
        GameObject projectile = Instantiate(projectilePrefab, _firePoint.position, _firePoint.transform.rotation);
        projectile.GetComponent<Rigidbody>().AddForce(_firePoint.right * shootForce);
    }

    //Restriccion de la rotacion de la torreta en el eje Z y Y
    void lockRotationZ()
    {
        // Input accumulates across calls and is then clamped; with rotationZ at 44.8 and input 1,
        // the sum 45.3 is clamped to zMax 45, and the angle is applied negated as roll.
        rotationZ += _verticalInput * sensibilidadZ;
        rotationZ = Mathf.Clamp(rotationZ, zMin, zMax);

        torreta.transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -rotationZ);

    }

    void lockRotationY()
    {
        rotationY += _mouseX * sensibilidadY;
        rotationY = Mathf.Clamp(rotationY, yMin, yMax);

        torreta.transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, -rotationY, transform.localEulerAngles.z);
        soporte.transform.localEulerAngles = new Vector3(soporte.transform.localEulerAngles.x, -rotationY, soporte.transform.localEulerAngles.z);
    }

    //Activa el modo Centinela de forma permamente
    void ModoCentinelaV2(float activar){
        // Any value not close to 1 counts as off; either way the pose is zeroed, and no sweep is
        // started or stopped.
        if(Mathf.Approximately(activar, 1f)){
            Debug.Log("Activar Modo Centinela");
            ResetCentinela();
            modoCentinela= true;
        }else{
            Debug.Log("Desactivar Modo Centinela");
            ResetCentinela();
            modoCentinela= false;
        }

    }

    //Activa el modo Centinela de forma permamente
    void ModoCentinela(float activar){
        if(Mathf.Approximately(activar, 1f)){
            Debug.Log("Activar Modo Centinela");
            modoCentinela= true;
            // Must run before the coroutine starts, because CentinelaToTarget reads endRotation
            // only once, at its start.
            UpdateCentinela();
            StartCoroutine("CentinelaToTarget");

        }else{
            Debug.Log("Desactivar Modo Centinela");
            // Stopping by name matches how the sweep is started; afterwards the pose is zeroed and
            // the pass flag cleared so the next activation starts fresh.
            StopCoroutine("CentinelaToTarget");
            ResetCentinela();
            modoCentinela= false;
            finRotacion = false;
        }

    }

    void ResetCentinela(){
        torreta.transform.localEulerAngles = new Vector3(0f,0f,0f);
        soporte.transform.localEulerAngles = new Vector3(0f,0f,0f);
    }

    void UpdateCentinela(){
        Debug.Log("Update Centinela");
        float posY = torreta.transform.eulerAngles.y;

        // eulerAngles.y is reported in 0..360. Readings above 180 are shifted into the negative
        // range, e.g. 270 becomes -90.
        if (posY > 180){
            posY = posY -360;
        }

        // At yMax the sweep turns to yMin; anywhere else, at rest included, it heads for yMax.
        if (Mathf.Approximately(posY, yMax)){
            endRotation = yMin;
            finRotacion = false;
        }else{
            endRotation = yMax;
            finRotacion = false;
        }

    }

    IEnumerator CentinelaToTarget(){
        // World yaw comes back in 0..360 and is shifted as in UpdateCentinela, e.g. 350 becomes
        // -10, so the interpolation starts from a signed angle.
        var startRotation = torreta.transform.eulerAngles.y;

        if (startRotation > 180){
            startRotation = startRotation -360;
        }

        float endRot = endRotation;
        float t = 0.0f;

        float currentRotation = 0f;

        while (finRotacion == false)
        {
            t += Time.deltaTime;
            // Lerp clamps t/duration at 1, so the angle moves steadily toward endRot; from 0 to 90
            // over 10 s it reads 45 after 5 s. The % 360 leaves values within -90..90 unchanged.
            currentRotation = Mathf.Lerp(startRotation, endRot, t / duration) % 360.0f;

            if (Mathf.Approximately(endRot, yMax)){
                if(currentRotation<88f){
                    torreta.transform.eulerAngles = new Vector3(torreta.transform.eulerAngles.x, currentRotation, torreta.transform.eulerAngles.z);
                    soporte.transform.localEulerAngles = new Vector3(soporte.transform.localEulerAngles.x, currentRotation, soporte.transform.localEulerAngles.z);

                    _target.transform.eulerAngles = new Vector3(torreta.transform.eulerAngles.x, currentRotation, torreta.transform.eulerAngles.z);   
                }else{
                    finRotacion = true;
                }
            }else if (Mathf.Approximately(endRot, yMin)){
                if(currentRotation>-88f){
                    torreta.transform.eulerAngles = new Vector3(torreta.transform.eulerAngles.x, currentRotation, torreta.transform.eulerAngles.z);
                    soporte.transform.localEulerAngles = new Vector3(soporte.transform.localEulerAngles.x, currentRotation, soporte.transform.localEulerAngles.z);

                    _target.transform.eulerAngles = new Vector3(torreta.transform.eulerAngles.x, currentRotation, torreta.transform.eulerAngles.z);

                }else{
                    finRotacion = true;
                }
            }

            yield return null;
        }

        // Target reached
        Debug.Log("Target reached");

        // Reset the object's position
        torreta.transform.eulerAngles = new Vector3(0, endRotation, 0);
        // Snapping to the end makes the next UpdateCentinela flip direction: at 90 it reads 90 and
        // picks yMin; at -90 it reads 270, shifts that to -90 and picks yMax.
        soporte.transform.eulerAngles = new Vector3(0, endRotation, 0);

        // Update the target
        UpdateCentinela();
        Debug.Log("Waiting for " + waitingTime + " seconds");
        yield return new WaitForSeconds(waitingTime);
        
        // Each pass runs as a new coroutine after the wait, and the current one ends here.
        StartCoroutine("CentinelaToTarget");

    }
}
