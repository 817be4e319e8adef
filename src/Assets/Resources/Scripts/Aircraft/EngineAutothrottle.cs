    /*
     * Holds two serialized autothrottle settings; the class declares no methods.
     */
    using UnityEngine;
    public class EngineAutothrottle
        {
            [SerializeField] bool autothrottle = false;
            [SerializeField] float ATHR_PWR_DELTA_MULTI = 3f;
        }
