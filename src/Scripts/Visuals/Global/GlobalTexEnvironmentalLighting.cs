/*
 * Holds the day and night colours for the texture lighting; Awake assigns this component to the
 * static Instance, so the last one to wake replaces earlier ones.
 */
using UnityEngine;

public class GlobalTexEnvironmentalLighting : MonoBehaviour
    {
        public static GlobalTexEnvironmentalLighting Instance;
        [SerializeField] Color dayColor = Color.white;
        [SerializeField] Color nightColor = Color.cyan;

        public Color GetDayColor() => dayColor;
        public Color GetNightColor() => nightColor;
        
        void Awake()
            {
                Instance = this;
            }
    }
