/*
 * Holds the FMC data elements for one named save and routes string writes to the element bound to
 * a given channel. Elements are loaded from Resources under a folder named by FMCSaveName, so
 * LoadAttachedElements must run before lookups or pushes. Writes are checked against the channel's
 * regex unless a shared static flag asks to skip that check for exactly one push. The forced and
 * erase paths set that flag and then call PushStringData, which clears it on every exit.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "FMCDataDB", menuName = "FMC/Saving/FMCDataDB")]
public class FMCDataDB : ScriptableObject
{
    public string FMCSaveName = "FMC Save";
    public string _aircraftName = "Airbus A320-200";
    [SerializeField]
    FMCDataElement[] FMCDataElements;

    /// <summary>
    /// Static, so it is shared by every FMCDataDB instance; it is true only between a forced or
    /// erase call setting it and PushStringData returning.
    /// </summary>
    static bool _ignoreRegex = false;

    public void LoadAttachedElements()
    {
        FMCDataElements = Resources.LoadAll<FMCDataElement>($"Self Load/FMC ScriptableObjects/FMC Memory/FMCData Databases/{FMCSaveName}/");
    }

    public FMCDataElement[] GetFMCDataElements() { return FMCDataElements; }

    public FMCDataElement GetFMCDataElement(FmclrButton.FmcFunc _ch)
    {
        foreach (var el in FMCDataElements) if (el._FMCDataChannel == _ch) return el;
        return null;
    }

    public void PushStringData(FmclrButton.FmcFunc _chnl, string val)
    {
        if(_chnl == FmclrButton.FmcFunc.None)
        {
            Debug.LogError($"Blocked pushing to 'None' channel: {val}");
            _ignoreRegex = false;
            return;
        }

        val = FMCStringUtility.CleanString(val);

        foreach (var el in FMCDataElements)
        {
            if (el == null) continue;

            Debug.Log($"Checking data save match for channel: {_chnl}...");
            if (el._FMCDataChannel == _chnl)
            {
                Debug.Log($"Found data save for {_chnl}!");
                //valcheck
                if (FMCRegex.instance.CheckValidRead(val, el._FMCDataChannel) || _ignoreRegex)
                {
                    el.dataValue = val; //set
                    Debug.LogWarning($"Stored [{val}] via {_chnl.ToString()} data channel.");
                }
                else
                {
                    Debug.Log($"User input failed regex testing: \nInput = {val} \nRegex = {FMCRegex.instance.GetChannelRegex(_chnl)}" +
                        $"CHANNEL: {_chnl.ToString()}");
                }

                // Clearing here and before each other return keeps a forced push from also
                // skipping the regex check on the next, unforced push.
                _ignoreRegex = false;
                return;
            }
        }

        _ignoreRegex = false;
        Debug.LogError($"attempted push data failed: \n{val} ({val.Length} chars)\n{_chnl}");
    }

    public void PushStringDataForced(FmclrButton.FmcFunc _chnl, string val)
    {
        _ignoreRegex = true;
        PushStringData(_chnl, val);
    }

    public void EraseData(FmclrButton.FmcFunc _chnl)
    {
        if (_chnl == FmclrButton.FmcFunc.None) return;

        _ignoreRegex = true;
        PushStringData(_chnl, "");
        GlobalFlightData.Instance._flightplanProfile.Erase(_chnl);
    }

    public FMCDataElement PullDataSave(FmclrButton.FmcFunc channel)
    {

        foreach (var el in FMCDataElements)
        {
            if (el == null) continue;

            if (el._FMCDataChannel == channel)
            {
                return el;
            }
        }

        return null;
    }
}
