using UnityEngine;

public class SlimeRoad_RandomRotation : MonoBehaviour
{
    Rigidbody rb;
    SlimeRoad_Controller slimeRoad_Controller;

    [Header("Custom Rotation")]
    public bool isCustomRotation;
    public Vector3 customAxis;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        slimeRoad_Controller = SlimeRoad_Controller.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        // In the end state the spin stops each frame instead of getting new random torque.
        if (slimeRoad_Controller.state != SlimeRoad_Controller_State.S6_End)
        {
            if (!isCustomRotation)
                rb.AddRelativeTorque(Random.insideUnitSphere * 5);
            else
                rb.AddRelativeTorque(customAxis * Random.Range(-1f,1f));
        }
        else
        {
            rb.angularVelocity = Vector3.zero;
        }
    }
}
