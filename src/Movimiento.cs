/*
 * Each frame reads the raw Vertical axis and horizontal mouse movement and adds them, scaled, to
 * stored roll and yaw angles. It clamps those angles to their ranges and writes them negated into
 * the turret body and, for yaw, into its base.
 */
using UnityEngine;

public class Movimiento : MonoBehaviour
{
    [Header("Objetos")]
    public Transform torreta;
    public Transform soporte;

    [Header("Sensibilidad")]
    public float sensibilidadZ = 2f;
    public float sensibilidadY = 5f;

    [Header("Offset Eje Z ")]
    public float zMax = 25f;
    public float zMin = -25f;

    [Header("Offset Eje Y ")]
    public float yMax = 45f;
    public float yMin = -45f;

    float _mouseX;
    float _verticalInput;
    float rotationZ ;
    float rotationY ;


    void Update()
    {
        
        _verticalInput = Input.GetAxisRaw("Vertical");
        _mouseX = Input.GetAxisRaw("Mouse X");
        lockRotationZ();
        lockRotationY();
    }

    
    void lockRotationZ()
    {
        // Holding Vertical at 1 adds 2 degrees a frame, so roll reaches zMax 25 after 13 frames
        // and stays there.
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

}
