using UnityEngine;

/// <summary>
/// Projectile reaction on trigger contact: masks a face, sticks to a target, or disappears.
/// </summary>
public class Mascarilla : MonoBehaviour
{
    public Material mascarilla;
    public Material mascarillaColor;

    //Parent hijo de la cara
    void OnTriggerEnter(Collider other)
    {
        // Afecta a Personas
        if (other.name == "Cara"){

            //Make disapear mesh
            Destroy(gameObject);
            // Destroy takes effect at the end of the frame, so this loop still runs. Only direct
            // children named "Mascarilla" are activated.
            for (int i=0; i < other.transform.childCount; i++){
                if (other.transform.GetChild(i).gameObject.name == "Mascarilla"){

                    //Make appear mesh
                    other.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }

        //Afecta a los contadores
        else if (other.name == "Diana(Clone)"){
            //Set the base object as a child of the logo object
            transform.parent = other.transform;

            //After making a child move the object to be above the logo
            transform.Translate(1f * -Vector3.right);

            //Destroy existing colliders
            Destroy(gameObject.GetComponent<SphereCollider>());
            // Without its Rigidbody the projectile stops moving and stays attached to the target
            // it is parented to.
            Destroy(gameObject.GetComponent<Rigidbody>());
            
            for (int i=0; i < this.transform.childCount; i++){
                if (this.transform.GetChild(i).gameObject.name == "mask2"){
                    GameObject objetoHijo = this.transform.GetChild(i).gameObject;
                    // The scale is relative to the new parent. The rotation is a world rotation.
                    objetoHijo.transform.localScale = new Vector3(0.002442888f, 0.003617636f, 0.00220445f);
                    objetoHijo.transform.rotation = Quaternion.Euler(0f,240f,0f);

                    for (int j=0; j < objetoHijo.transform.childCount; j++){
                        if (objetoHijo.transform.GetChild(j).gameObject.name == "default"){
                            objetoHijo.transform.GetChild(j).gameObject.GetComponent<MeshRenderer>().material = mascarillaColor;

                        }
                    }
                    
                }
            }
        }

        else{
            // Anything that is neither a face nor a target removes the projectile.
            Destroy(gameObject);
        }
    }
}
