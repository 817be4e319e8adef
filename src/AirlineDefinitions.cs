/*
 * Maps short airline codes to underscore-joined airline names through one public static
 * dictionary, and looks entries up in either direction. Both lookups walk the pairs in enumeration
 * order. Each returns an empty string when nothing matches, so callers must check for empty rather
 * than null. The table is mutable and shared by every caller, so changes made at runtime affect
 * all later lookups.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirlineDefinitions : MonoBehaviour
{
    /// <summary>
    /// Most keys have three letters, but two entries have only two characters. Values use
    /// underscores in place of spaces and can contain accented letters or parentheses, so a name
    /// lookup must match that exact spelling. The collection initializer calls Add for each pair,
    /// so a repeated key would throw when the class is first used.
    /// </summary>
    public static Dictionary<string, string> Airlines = new Dictionary<string, string>
    {
        // === North America ===
        { "AAL", "American_Airlines" },
        { "DAL", "Delta_Air_Lines" },
        { "UAL", "United_Airlines" },
        { "SWA", "Southwest_Airlines" },
        { "ACA", "Air_Canada" },

        // === Europe ===
        { "DLH", "Lufthansa" },
        { "AFR", "Air_France" },
        { "BAW", "British_Airways" },
        { "UAE", "Emirates" },
        { "QTR", "Qatar_Airways" },

        // === Asia ===
        { "SIA", "Singapore_Airlines" },
        { "CPA", "Cathay_Pacific" },
        { "QFA", "Qantas" },
        { "THY", "Turkish_Airlines" },
        { "ANA", "All_Nippon_Airways" },
        { "CSN", "China_Southern_Airlines" },
        { "CCA", "Air_China" },
        { "CES", "China_Eastern_Airlines" },

        // === More Europe ===
        { "KLM", "KLM" },
        { "IBE", "Iberia" },
        { "ETD", "Etihad_Airways" },
        { "VIR", "Virgin_Atlantic" },
        { "FIN", "Finnair" },
        { "AUA", "Austrian_Airlines" },
        { "SWR", "Swiss_International_Air_Lines" },
        { "TAP", "TAP_Air_Portugal" },
        { "SAS", "Scandinavian_Airlines" },
        { "ITY", "ITA_Airways" },

        // === More Asia ===
        { "JAL", "Japan_Airlines" },
        { "EVA", "EVA_Air" },
        { "CAL", "China_Airlines" },
        { "PAL", "Philippine_Airlines" },
        { "AFL", "Aeroflot" },
        { "LOT", "LOT_Polish_Airlines" },
        { "MSR", "EgyptAir" },
        { "SVA", "Saudia" },
        { "F3",  "Flyadeal" },
        { "XY",  "Flynas" },
        { "GFA", "Gulf_Air" },
        { "AIC", "Air_India" },
        { "HVN", "Vietnam_Airlines" },
        { "KAL", "Korean_Air" },
        { "AAR", "Asiana_Airlines" },

        // === North America (cont.) ===
        { "JBU", "JetBlue" },
        { "NKS", "Spirit_Airlines" },
        { "ASA", "Alaska_Airlines" },
        { "WJA", "WestJet" },
        { "HAL", "Hawaiian_Airlines" },
        
        { "ANZ", "Air_New_Zealand" },

        // === Latin America ===
        { "LAN", "LATAM_Airlines_Group" },
        { "AVA", "Avianca" },
        { "CMP", "Copa_Airlines" },
        { "GLO", "Gol_Transportes_Aéreos" },
        { "AZU", "Azul_Brazilian_Airlines" },

        // === Asia-Pacific (cont.) ===
        { "AXM", "AirAsia" },
        { "JSA", "Jetstar" },
        { "ATS", "Air_Transat" },

        // === Middle East & Africa ===
        { "RJA", "Royal_Jordanian" },
        { "OMA", "Oman_Air" },
        { "KUW", "Kuwait_Airways" },
        { "ETH", "Ethiopian_Airlines" },
        { "KQA", "Kenya_Airways" },
        { "SAA", "South_African_Airways" },
        { "MEA", "Middle_East_Airlines" },
        { "TUN", "Tunisair" },
        { "MAU", "Air_Mauritius" },
        { "RAM", "Royal_Air_Maroc" },
        { "PIA", "Pakistan_International_Airlines" },
        { "ALK", "SriLankan_Airlines" },
        { "GIA", "Garuda_Indonesia" },
        { "LNI", "Lion_Air" },
        { "MNO", "Malindo_Air" },
        { "SCO", "Scoot" },
        { "AXI", "Air_India_Express" },
        { "SEJ", "SpiceJet" },
        { "IGO", "IndiGo" },
        { "VTI", "Vistara" },
        { "VOI", "Volaris" },
        { "AMX", "Aeroméxico" },
        { "AEA", "Air_Europa" },
        { "EWG", "Eurowings" },

        // Low-cost carriers (continued)
        { "NAX", "Norwegian_Air_Shuttle" },
        { "WZZ", "Wizz_Air" },
        { "EJU", "EasyJet" },
        { "RYR", "Ryanair" },
        { "VLG", "Vueling" },
        { "TRA", "Transavia" },
        { "QAV", "Bamboo_Airways" },
        { "VJC", "VietJet_Air" },
        { "CEB", "Cebu_Pacific" },
        { "TNA", "Tigerair_Taiwan" },
        { "XAX", "AirAsia_X" },
        { "DLA", "Air_Dolomiti" },
        { "CFG", "Condor_(airline)" },
        { "AEE", "Aegean_Airlines" },
        { "CSA", "Czech_Airlines" },
        { "ASL", "Air_Serbia" },
        { "CTN", "Croatia_Airlines" },
        { "BEL", "Brussels_Airlines" },
        { "UZB", "Uzbekistan_Airways" },
        { "FZY", "Flydubai" },
        { "SFR", "FlySafair" },
    };

    /// <summary>
    /// Compares each key with ordinal, case-sensitive string equality rather than using the
    /// dictionary's hashed lookup. For example, "DAL" gives "Delta_Air_Lines" but "dal" gives an
    /// empty string. A null code matches no key and also yields an empty string.
    /// </summary>
    public static string GetAirlineNameFromICAO(string icao)
    {
        foreach (var data in Airlines)
        {
            if (data.Key == icao)
                return data.Value;
        }

        // An empty string, not null, means no entry had this code.
        return "";
    }

    /// <summary>
    /// This reverse lookup by value is exact and case-sensitive: "Air_France" gives "AFR", but "Air
    /// France" gives an empty string. Because it stops at the first pair it meets, a name shared by
    /// two keys would resolve to whichever comes first in enumeration.
    /// </summary>
    public static string GetAirlineICAOFromName(string _name)
    {
        foreach (var data in Airlines)
        {
            if (data.Value == _name)
                return data.Key;
        }

        // An unknown or null name gets the same empty-string result as an unknown code.
        return "";
    }
}
