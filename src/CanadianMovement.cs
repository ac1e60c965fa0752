/*
 * Moves its transform from a start to an end local position along an AnimationCurve over movTime
 * seconds of unscaled time; Enter starts a move and IsCompleted reports when the timer has reached
 * movTime.
 */
using UnityEngine;

public class CanadianMovement : MonoBehaviour {

    Vector3 iniPos = Vector3.zero;
    Vector3 endPos = Vector3.zero;
    AnimationCurve movCurve;
    float movTime;
    float minMovedistance = 10f;

    float timer = 0;

    void Update() {
        if (timer < movTime) {
            timer += Time.unscaledDeltaTime;
            // Clamping makes the last step land exactly on the curve's value at time 1.
            if (timer > movTime) {
                timer = movTime;
            }
            UpdatePosition();
        }
    }

    public void Enter(Vector3 iniPos, Vector3 endPos, AnimationCurve movCurve, float movTime) {
        this.iniPos = iniPos;
        this.endPos = endPos;
        this.movCurve = movCurve;
        this.movTime = movTime;
        // The move sound plays only for moves longer than minMovedistance, which is 10 units.
        if (Vector3.Distance(iniPos, endPos) > minMovedistance) {
            WwiseEventManager.SendSFXEvent(AK_EVENT_CANADIAN_MOVE, gameObject, true);
        }

        transform.localPosition = iniPos;
        timer = 0;
        UpdatePosition();
    }

    void UpdatePosition() {
        if (movCurve.keys.Length == 0 || movTime <= 0) {
            transform.localPosition = endPos;
        }  else {
            transform.localPosition = iniPos + (endPos - iniPos) * movCurve.Evaluate(timer / movTime);
        }
    }

    public void ForceFinaPos() {
        
    }

    public bool IsCompleted() {
        // Before any Enter, movTime is 0, so this is already true.
        return timer >= movTime;
    }

    private const string AK_EVENT_CANADIAN_MOVE = "ui_canadian_anim_move";    private const bool CAN_SKIP_MOVEMENT = false;
}
