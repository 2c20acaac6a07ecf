/*
 * Drives a target's Animator through named parameters for direction, aiming, shooting, death and
 * crouching, and skips each call when no Animator is assigned. Crouch also schedules the target to
 * hide itself one second later.
 */
using System.Collections;
using UnityEngine;
public class TargetAniController : MonoBehaviour {
    [SerializeField] private Animator animator;
    CapsuleCollider capsuleCollider;
    TargetParent targetParent;

    private bool iscrouch;

    private void OnEnable() {
        if(animator != null)
            animator.applyRootMotion = false;
        try {
            targetParent = GetComponent<TargetParent>();
        } catch {
            Debug.LogError("target load fail!");
        }
        // Reset on each enable so that a reused target starts standing, which makes Dead apply
        // root motion again.
        this.iscrouch = false;
    }
    public void SetDir(int dir) {
        if(animator != null)
            animator.SetInteger("dir", dir);
    }
    public void Shoot() {
        if(animator != null)
            animator.SetBool("Shoot", true);
    }

    public void Aim() {
        if(animator != null) {
            animator.SetBool("Aim", true);
            animator.SetBool("Shoot", false);
        }
    }
    public void Dead() {
        if(animator != null) {
            animator.SetBool("isDead", true);
            animator.applyRootMotion = iscrouch ? false : true;
        }
    }
    public void Crouch() {
        if(animator != null) {
            animator.SetBool("crouch", true);
            animator.applyRootMotion = true;
        }
        this.iscrouch = true;
        StartCoroutine(SetFalse());
    }

    /// <summary>
    /// Zeroes the animator's local x and z while keeping its height, then waits one real second,
    /// unaffected by Time.timeScale, before deactivating the whole target.
    /// </summary>
    IEnumerator SetFalse () {
        this.animator.transform.localPosition = new Vector3(0, this.animator.transform.localPosition.y, 0);
        yield return new WaitForSecondsRealtime(1f);
        this.gameObject.SetActive(false);
    }
}
