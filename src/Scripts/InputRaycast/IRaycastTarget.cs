/*
 * Component with empty Start and Update, holding no state or behavior.
 */
using UnityEngine;

public class IRaycastTarget : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
        }
    }
