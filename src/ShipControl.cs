using UnityEngine;

public class ShipControl : MonoBehaviour
{
    public float speedMult;
    public void Awake() {
        
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Moves the transform directly, not through physics: speedMult units per fixed step at full
    /// input.
    /// </summary>
    void FixedUpdate(){
        transform.position  += Vector3.right*speedMult*Input.GetAxis("Horizontal");
    }
}
