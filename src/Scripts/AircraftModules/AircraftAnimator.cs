/*
 * Exposes the Animator assigned in the Inspector to other components.
 */
using UnityEngine;

public class AircraftAnimator : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        public Animator GetAnimator() => animator;
    }
