/*
 * Spins the attached RectTransform at a steady rate on each physics step, adding _vec degrees per
 * second to its Euler angles.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIRotateImage : MonoBehaviour
{
    [SerializeField] Vector3 _vec;
    RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
    private void FixedUpdate()
    {
        Vector3 eulers = rectTransform.eulerAngles;
        eulers += _vec * Time.deltaTime;
        rectTransform.eulerAngles = eulers;
    }
}
