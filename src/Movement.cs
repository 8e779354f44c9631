/*
 * Reads horizontal input in Update to set the walk animation, and FixedUpdate turns that input
 * into force on the Rigidbody2D. Named trigger zones show prompts through Writer and enable
 * Confirm actions on StarMap. Entering a zone sets its flag, and leaving it clears the flag and
 * hides the prompt. CheckTriggers makes the zone the player is already standing in run its entry
 * logic once more.
 */
using UnityEngine;

public class Movement : MonoBehaviour {
    /// <summary>
    /// Awake sets this to the most recent instance, so other scripts can reach it without a
    /// reference.
    /// </summary>
    public static Movement entity;
    public Animator animator;
    private Rigidbody2D rb;
    private float moveInput;

    public bool input = true;
    public float forceMult = 1;
    public float maxSpeed = 10;

    private bool starMapAvail = false;
    private bool flyAvail = false;
    private bool getOutAvail = false;
    private bool checkTrigger = false;

    void Awake() {
        entity = this;

    }
    void Start(){
        rb = GetComponent<Rigidbody2D>();
    }
    
    private void ReceiveInput(){
        moveInput = Input.GetAxis("Horizontal");
    }


    void Update(){
        if(input) {
            ReceiveInput();
        } else {
            // Zeroing stops FixedUpdate from applying the last axis value while input is off.
            moveInput = 0;
        }

        if (starMapAvail && Input.GetButtonDown("Confirm")) {
            StarMap.entity.Show();
        }
        if (flyAvail && Input.GetButtonDown("Confirm")) {
            StarMap.entity.UseCockpit();

        }
        if (getOutAvail && Input.GetButtonDown("Confirm")) {
            StarMap.entity.AttemptToLeaveShip();
        }
      // Sets walk to 1 for right, -1 for any negative axis, and 0 when idle.
      if (moveInput > 0)
{
    animator.SetInteger("walk", 1);
}
else if (moveInput != 0)
{
    animator.SetInteger("walk", -1);
}
else
{
    animator.SetInteger("walk", 0);
}

    }
    void FixedUpdate() {
        // Force is added only below maxSpeed, and the check uses total velocity, so vertical speed
        // also counts.
        if (rb.velocity.magnitude < maxSpeed) {
            rb.AddForce(Vector3.right * forceMult * moveInput);
        }
    }
    public void CheckTriggers() {
        checkTrigger = true;
    }
    void OnTriggerStay2D(Collider2D col) {
        // This callback fires every physics step, so the flag allows one EnterTrigger per
        // CheckTriggers call, which refreshes the cockpit prompt for the current shipState.
        if (checkTrigger == false) return;
        EnterTrigger(col);

        checkTrigger = false;
    }
    void OnTriggerEnter2D(Collider2D col) {
        EnterTrigger(col);
    }

    void EnterTrigger(Collider2D col) {
        if (col.name == "trigger_StarMap") {
            Writer.entity.ShowMessage("Press space to starmap");
            starMapAvail = true;
        }
        if (col.name == "trigger_Cockpit") {
            if (StarMap.entity.shipState == StarMap.ShipState.InSpace) Writer.entity.ShowMessage("Press space to fly to planet");
            if (StarMap.entity.shipState == StarMap.ShipState.Landed) Writer.entity.ShowMessage("Press space to fly to orbit");
            flyAvail = true;
        }
        if (col.name == "trigger_Exit") {
            Writer.entity.ShowMessage("Press space to leave the ship");
            getOutAvail = true;
        }


    }
 

    void OnTriggerExit2D(Collider2D col) {
        if (col.name == "trigger_StarMap") {
            Writer.entity.Hide();
            starMapAvail = false;
        }
        if (col.name == "trigger_Cockpit") {
            Writer.entity.Hide();
            flyAvail = false;
        }
        if (col.name == "trigger_Exit") {
            Writer.entity.Hide();
            getOutAvail = false;
        }
    }
    
}
