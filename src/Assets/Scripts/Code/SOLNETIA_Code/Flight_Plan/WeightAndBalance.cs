/*
 * Computes zero-fuel weight and its centre of gravity from a flight plan's payload and an
 * aircraft's dry operating weight and arms. CalculateZFWCGPercMAC builds on CalculateZFWCG, which
 * divides the summed moments (weight × arm) by the zero-fuel weight. Both underlying sums read the
 * same three components: dry weight, passengers and cargo. Every step logs its intermediate
 * values.
 */
using UnityEngine;

namespace Code.SOLNETIA_Code.Flight_Plan
{
    public static class WeightAndBalance
    {
        public static float CalculateZfw(FlightplanProfile fp, AircraftProfile ap)
        {
            float totalWeight = 0;

            int pax = fp.GetPaxCount();
            Debug.Log($"PAX = {pax}");

            float singlePaxWeight = fp.GetSinglePaxWeightKg();
            float dOW = ap.GetDOW_KG();
            Debug.Log($"DOW = {dOW}");
            float cargo = fp.GetCargo_kg();
            Debug.Log($"CARGO = {cargo}");

            totalWeight += dOW;
            // Passenger weight is a flat per-head figure times the head count, e.g. 150 × 84 kg =
            // 12,600 kg.
            totalWeight += (pax * singlePaxWeight);
            totalWeight += cargo;

            Debug.Log("(LST) Calculated ZFW = " + totalWeight);

            return totalWeight;
        }

        /// <summary>
        /// Calculate total moments
        /// </summary>
        /// <param name="_FP">FP</param>
        /// <param name="_AP">Aircraft Profile</param>
        public static float CalculateTotalMoments(FlightplanProfile _FP, AircraftProfile _AP)
        {
            float dOW = _AP.GetDOW_KG();
            float cargo = _FP.GetCargo_kg();
            int pax = _FP.GetPaxCount();
            float singlePaxWeight = _FP.GetSinglePaxWeightKg();

            float paxArm = _AP.GetPaxArm_m();
            float dowArm = _AP.GetDOWArm_m();
            float cargoArm = _AP.GetCargoArm_m();

            float dowMoment = dOW * dowArm;
            float paxMoment = singlePaxWeight * pax * paxArm;
            float cargoMoment = cargo * cargoArm;

            float tot = 0;

            tot += dowMoment;
            tot += cargoMoment;
            tot += paxMoment;

            Debug.Log($"(LST) Total Moments = {tot}");

            return tot;
        }

        public static float CalculateZFWCG(AircraftProfile aircraft, FlightplanProfile FP)
        {
            float zfw = CalculateZfw(FP, aircraft);
            float totalMom = CalculateTotalMoments(FP, aircraft);

            // Moment divided by weight gives the CG arm in metres, e.g. 2,400,000 kg·m / 60,000 kg
            // = 40 m. A zero ZFW yields infinity or NaN rather than an exception, since this is
            // float division.
            float zfwcg = totalMom / zfw;

            Debug.Log($"(LST) Calculated ZFWCG (TOTAL MOM. {totalMom}/ZFW {zfw}) = {zfwcg}");
            return zfwcg;
        }

        /// <summary>
        /// Returns ZFWCG in %MAC
        /// </summary>
        public static float CalculateZFWCGPercMAC(AircraftProfile aircraft, FlightplanProfile FP)
        {
            float zfwcg = CalculateZFWCG(aircraft, FP);
            float lemacArm = aircraft.GetLEMACArm_m();
            float macLength = aircraft.GetMAC_length_m();

            // Expresses how far the CG lies behind the leading edge of MAC as a fraction of MAC
            // length. With LEMAC 38 m and MAC 4 m, a 40 m CG gives 0.5, returned as 50%.
            float res = (zfwcg - lemacArm) / macLength;
            Debug.Log($"(LST) Calculated ZFWCGPercMAC (ZFWCG {zfwcg} - LEMAC {lemacArm}/MAC LENGTH {macLength}) = {res}");

            return res * 100f;
        }
    }
}
