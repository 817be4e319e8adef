/*
 * Tints the attached Image on each sun rotation event, blending a day colour toward a night colour
 * as the dot product of the sun vector with the camera's down axis, scaled by inverter01, falls.
 * The colours come from this component or, with useGlobalTexAmbientColors set, from the global
 * lighting instance, which Start adds to this object if none exists.
 */
using UnityEngine;
using UnityEngine.UI;

// send to global day&night script, retrives color based on bool settings and applies them as plane's color.
[RequireComponent(typeof(Image))]
public class EnvironmentalTexAmbientLighting : MonoBehaviour
    {
        [SerializeField] Image cloudImage;
        [SerializeField, Range(-1f, 1f)] float inverter01 = 1f;
        [SerializeField] Color defaultCol = Color.white;
        [SerializeField] Color dimColor = Color.grey;
        public bool useGlobalTexAmbientColors = false;
        [SerializeField, Range(0f, 100f)] float lerpRate = 1f;
        [SerializeField, Range(0f, 1f)] float maxCloudAlpha = 0.75f;

        /// <summary>
        /// Only "day", in any letter case, picks the day colour; every other string picks the night
        /// one.
        /// </summary>
        public Color GetColor(string dayOrNight) => 
            (useGlobalTexAmbientColors == false) ? (( dayOrNight.ToLower() == "day" ? defaultCol : dimColor)) 
                : (( dayOrNight.ToLower() == "day" ? GlobalTexEnvironmentalLighting.Instance.GetDayColor() : GlobalTexEnvironmentalLighting.Instance.GetNightColor()));
        
        void Awake()
            {
                cloudImage = GetComponent<Image>();
            }

        void Start()
        {
            if (GlobalTexEnvironmentalLighting.Instance == null)
                {
                    GlobalTexEnvironmentalLighting.Instance = gameObject.AddComponent<GlobalTexEnvironmentalLighting>();
                }    

            Sun.OnSunRotation += OnSunRotation;
        }

        void OnDestroy()
        {
            Sun.OnSunRotation -= OnSunRotation;
        }

        void Update()
        {
        }

        void SetAmbientColor(Color col) => cloudImage.color = col;

        void OnSunRotation(Vector3 vec)
        {
            float dot = Vector3.Dot(vec, -Camera.main.transform.up * inverter01);

            Color dayCLoudColor = defaultCol * dot;
            dayCLoudColor.a = 1f;
            
            float nightCloudColImpact = 1 - (dot > 0 ? dot : 0);
            // The blend factor is lerpRate × (1 − clamped dot), clamped again by Color.Lerp: dot
            // 0.8 gives 0.2 at lerpRate 1, but 1, full night, at lerpRate 5.
            Color col = Color.Lerp(GetColor("day"), GetColor("night"), lerpRate * (1f - Mathf.Clamp01(dot)));

            SetAmbientColor(col);
        }
    }
