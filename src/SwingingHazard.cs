/*
 * Drives a HingeJoint2D motor back and forth to make a pendulum hazard. Awake sets the motor from
 * the inspector's speed and force. Update watches the joint angle and calls SwitchDirection near
 * each limit, which swaps the motor's sign. Player contact is only logged.
 */
using UnityEngine;

public class SwingingHazard : MonoBehaviour {

    public float speed;
    public float force;

    HingeJoint2D hngJnt2d;

    enum Direction { left, right};
    /// <summary>
    /// Defaults to left, the first enum value, so the first reversal happens near the upper limit.
    /// </summary>
    Direction currentDirection;

    JointMotor2D jntMotor2D;

    void Awake() {
        hngJnt2d = GetComponent<HingeJoint2D>();

        jntMotor2D = new JointMotor2D();
        jntMotor2D.motorSpeed = speed;
        jntMotor2D.maxMotorTorque = force;

        hngJnt2d.motor = jntMotor2D;
    }

    void Update() {
        // Reverses 35 degrees before each limit. For example, with limits of -90 to 90, a left
        // swing flips at 55 and a right swing flips at -55.
        if(currentDirection == Direction.left && hngJnt2d.jointAngle >= hngJnt2d.limits.max - 35 ||
            currentDirection == Direction.right && hngJnt2d.jointAngle <= hngJnt2d.limits.min + 35) {

            SwitchDirection();
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(other.tag == "Player") {
            Debug.Log("SWING HIT");
        }
    }

    void SwitchDirection() {
        if(currentDirection == Direction.left) {
            currentDirection = Direction.right;

            AddRightForce();
        }
        else {
            currentDirection = Direction.left;

            AddLeftForce();
        }

        // JointMotor2D is a struct, so the edited copy only takes effect when it is assigned back
        // to the joint.
        hngJnt2d.motor = jntMotor2D;
    }

    void AddLeftForce() {
        // These fixed values replace the inspector's speed and force after the first reversal.
        jntMotor2D.motorSpeed = 100;
        jntMotor2D.maxMotorTorque = 110;
    }

    void AddRightForce() {
        jntMotor2D.motorSpeed = -100;
        jntMotor2D.maxMotorTorque = 110;
    }

}
