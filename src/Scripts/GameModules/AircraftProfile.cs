    /*
     * Holds weight, size, capacity and balance-arm figures for one aircraft type and configures a
     * matching PerformanceProfile alongside them. Each constructor picks a type configurator that
     * overwrites the field defaults and then calls the same-named configurator on the performance
     * profile; the parameterless constructor uses the A320 values. Getters and setters expose zero
     * fuel weight, operating weights, MAC length and arms, with no range checks on set values.
     */
    using UnityEngine;

    public sealed class AircraftProfile
    {
        public enum AircraftType { A320, A321 }

        // We don't track the airline itself, but in the future rather than this, we could have a different profile (or even an inherited with similar characteristics) to track each one. This isn't a game oriented towards airline confimuration.
        public string _aircraftName = "Airbus Default";
        /// <summary>
        /// _TOW and _LAW are not assigned in this class and stay 0 unless set from outside.
        /// </summary>
        public float _MAX_FUEL_KGS, _TOW, _LAW, _MTOW_KG, _MLAW_KG;
        float _ZFW_KG;
        /// <summary>
        /// These initial values are replaced by whichever configurator the constructor runs.
        /// </summary>
        float _DOW_KG = 42600f; float _OEW_KG = 0f;
        public float _WINGSPAN_m, _LENGTH_m, _HEIGHT_m;
        public int _PAX_CAP;
        public float _CARGO_CAP_KG;
        public string _ICAO_CODE, _IATA_CODE;

        PerformanceProfile performance = new PerformanceProfile();

        // some units exchanged for speed on calculations
        float MAC_length_m = 4.19f;
        /// <summary>
        /// Not read by GetMaxFuel_kgs, which returns _MAX_FUEL_KGS as set by the configurator, for
        /// example 30030 kg for the A321.
        /// </summary>
        float fuel_max_kgs = 24210f; // kg
        float pax_arm_m = 17f;
        float DOW_arm_m = 15.5f;
        float cargo_arm_m = 20f;
        float LEMAC_arm_m = 14f;

        #region  Contructor + A32X CONFIGURATORS
            // Constructor to initialize specific type
            public AircraftProfile(AircraftType aircraftType)
                {
                    // Set properties based on the selected aircraft type
                    switch (aircraftType)
                        {
                            // An enum value outside these two cases matches no branch, leaving the
                            // field defaults and an unconfigured performance profile.
                            case AircraftType.A320:
                                ConfigureA320();
                                break;
                            case AircraftType.A321:
                                ConfigureA321();
                                break;
                        }
                }

            public AircraftProfile()
                {
                    ConfigureA320();
                }
        #endregion

        #region Getters + Setters
            public float GetZFW_KG() => _ZFW_KG;
            public void SetZFW_KG(float kg) { _ZFW_KG = kg; }

            public float GetDOW_KG() => _DOW_KG;
            public void SetDOW_KG(float dow_kg) { _DOW_KG = dow_kg; }

            public float GetOEW_KG() => _OEW_KG;
            public void SetOEW_KG(float oew_kg) { _OEW_KG = oew_kg; }

            public float GetMAC_length_m() => MAC_length_m;
            public void SetMAC_length_m(float m) { MAC_length_m = m; }

            public float GetMaxFuel_kgs() => _MAX_FUEL_KGS;
            public float GetPaxArm_m() => pax_arm_m;
            public float GetDOWArm_m() => DOW_arm_m;
            public float GetCargoArm_m() => cargo_arm_m;
            public float GetLEMACArm_m() => LEMAC_arm_m;
        #endregion

        void ConfigureA320()
            {
                _aircraftName = "Airbus A320-200";
                _MAX_FUEL_KGS = 24210;
                _MTOW_KG = 78000;
                _MLAW_KG = 66000;
                _ZFW_KG = 61000; 
                _DOW_KG = 42600;
                _OEW_KG = 42500;
                _WINGSPAN_m = 34.1f;
                _LENGTH_m = 37.57f;
                _HEIGHT_m = 11.76f;
                _PAX_CAP = 180;
                _CARGO_CAP_KG = 7500f;
                _ICAO_CODE = "A320";
                _IATA_CODE = "320";

                // Keeps the performance data on the same type as the figures above.
                performance.ConfigureA320();
            }
        
        void ConfigureA321()
            {
                _aircraftName = "Airbus A321-200";
                _MAX_FUEL_KGS = 30030;
                _MTOW_KG = 93500;
                _MLAW_KG = 77800;
                _ZFW_KG = 69400; 
                _DOW_KG = 48600;
                _OEW_KG = 48500;
                _WINGSPAN_m = 34.1f;
                _LENGTH_m = 44.51f;
                _HEIGHT_m = 11.76f;
                _PAX_CAP = 220;
                _CARGO_CAP_KG = 9700f;
                _ICAO_CODE = "A321";
                _IATA_CODE = "321";
                
                // Same pairing as in ConfigureA320, so both sets of data describe the A321.
                performance.ConfigureA321();
            }
    }
