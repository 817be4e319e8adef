/*
 * Drives the Animator's "Ready" bool to put the FMC into its Use state, stores that state in a
 * static field and broadcasts it through a static event for other scripts.
 */
using System;
using UnityEngine;

public class FMCAnimationController : MonoBehaviour
{
    public static event Action<FMCAnimationState> OnProceedToFMCAnimation;
    public enum FMCAnimationState { Floating, Use }
    public static FMCAnimationState FMCAnimState;

    [SerializeField] Animator _animator = null;

    // <Unity>
    void Awake()
    {
        // Replaces any Animator assigned in the Inspector with the one on this GameObject.
        _animator = GetComponent<Animator>();
    }

    void Start()
    {
        
    }

    public static FMCAnimationState GetFMCAnimationState()
    {
        return FMCAnimationState.Use;
    }

    public void ProceedAnimationToFMCUse()
    {
        SetAnimParam("Ready", true);

        FMCAnimState = FMCAnimationState.Use;
        OnProceedToFMCAnimation?.Invoke(FMCAnimState);
    }

    protected virtual void SetAnimParam(string _param, bool val)
    {
        _animator.SetBool(_param, val);
    }
}
