/*
 * Checks the FMC's keys by clicking, pressing and hovering through Play scripts. Results are read
 * from the scratchpad, the printed screen, named TextMeshPro texts and the input audio sources.
 * Each test starts on a lit INIT A with the deletion system reset. Several tests chain CLR, line
 * select keys and typed text to follow how the scratchpad treats a pending delete, a copied value
 * and a message: the next key replaces them, and CLR clears them whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using SOLNETIA.Player;
using TMPro;
using UnityEngine;
using Xunit;

namespace SOLNETIA.Tests
{
    /// <summary>The FMC's keys: scratchpad, CLR and deletion, keyboard mode, copying, slashed entry, descriptions, click sounds.</summary>
    public class FmcKeysTests : FmcTest
    {

        /// <summary>The Main scene, powered up, lit, on INIT A.</summary>
        static void InitA()
        {
            Play.Main();
            // Resetting the deletion system keeps a CLR left pending by an earlier test from
            // acting on this test's keys.
            FMCDeletionSystem.ResetDeletionSystem();
            Play.Run("click BRT\nclick INIT");
        }

        static void Type(string text) => Play.Type(text);
        static string Screen() => Play.Screen();
        static string Pad() => Play.Pad();
        /// <summary>
        /// Reads the text of the named object's TextMeshProUGUI component.
        /// </summary>
        static string Text(string name) => Play.Find(name).GetComponent<TextMeshProUGUI>().text;
        /// <summary>
        /// The description counts as open while its wrapper object is active.
        /// </summary>
        static bool DescriptionOpen() => Play.Find("Description Wrapper").activeSelf;

        [Fact]
        public void KeypadAppendsAndPlusMinusSwapsTheTrailingSign()
        {
            InitA();
            // Keys append exactly what they name, a space included.
            Type("-A1./ -");
            Assert.Equal("-A1./ -", Pad());
            // +/- flips only a trailing sign, "-" to "+" and back, and leaves the leading "-"
            // alone.
            Play.Run("click +/-");
            Assert.Equal("-A1./ +", Pad());
            Play.Run("click +/-");
            Assert.Equal("-A1./ -", Pad());
        }

        [Fact]
        public void ClrRemovesTheLastCharacterAndHeldOneSecondEmptiesTheScratchpad()
        {
            InitA();
            Type("123");
            Play.Run("click CLR");
            Assert.Equal("12", Pad());
            // At 0.5 s the hold has removed one character, like a click. Once the hold passes one
            // second in total (0.5 + 0.6), the scratchpad is emptied.
            Play.Run("hover CLR\ndown Mouse0\nwait 0.5");
            Assert.Equal("1", Pad());
            Play.Run("wait 0.6\nup Mouse0");
            Assert.Equal("", Pad());
        }

        [Fact]
        public void ClrOnAnEmptyScratchpadThenALineSelectKeyErasesThatRowAndClrAgainCancels()
        {
            InitA();
            Type("SV123");
            // SV123 is accepted on L3. CLR on the now-empty scratchpad shows "CLR", and L3 then
            // erases the flight number in both the data element and the profile.
            Play.Run("click L3\nclick CLR");
            Assert.Equal("CLR", Pad());
            Play.Run("click L3");
            Assert.Contains("| FLT NBR |\n| -------- |", Screen());
            Assert.Equal("", FMCDataRelay.GetFmcDataElement(FmclrButton.FmcFunc.SetFlightNumber).dataValue);
            Assert.Equal("", GlobalFlightData.Instance.GetFlightplanProfile().GetFlightNumber());
            Assert.Equal("", Pad());

            Type("75");
            // A second CLR cancels the pending delete. L5 then copies its value 75 into the
            // scratchpad instead of erasing the row.
            Play.Run("click L5\nclick CLR\nclick CLR");
            Assert.Equal("", Pad());
            Play.Run("click L5");
            Assert.Contains("| 75 36090 |", Screen());
            Assert.Equal("75", Pad());
        }

        [Fact]
        public void IncorrectFormatIsClearedByClrAndByTheNextKey()
        {
            InitA();
            // A letter on the cost index row is refused with a message, which CLR removes whole.
            // The next key replaces the message.
            Play.Run("click A\nclick L5");
            Assert.Equal("INCORRECT FORMAT.", Pad());
            Play.Run("click CLR");
            Assert.Equal("", Pad());
            Play.Run("click A\nclick L5\nclick 4");
            Assert.Equal("4", Pad());
        }

        [Fact]
        public void AMessageRaisedInsideAWriteIsReplacedByTheNextKeyAndClearedWholeByClr()
        {
            InitA();
            Type("FL520/50");
            // FL520/50 raises a message during the write. The next key "O" replaces it, and CLR
            // clears it whole.
            Play.Run("click L6\nclick O");
            Assert.Equal("O", Pad());
            Play.Run("click CLR");
            Type("FL520/50");
            Play.Run("click L6\nclick CLR");
            Assert.Equal("", Pad());
        }

        [Fact]
        public void KeyboardModeTypesLettersIntoTheScratchpadUntilSwitchedOff()
        {
            InitA();
            Play.Run("click KEYBOARD");
            Assert.Equal("KEYBOARD MODE ACTIVE.", Pad());
            // In keyboard mode, physical key presses type into the scratchpad. After switching it
            // off, "C" types nothing and the INACTIVE message stays.
            Play.Run("press A\npress B");
            Assert.Equal("AB", Pad());
            Play.Run("click KEYBOARD\npress C");
            Assert.Equal("KEYBOARD MODE INACTIVE.", Pad());
        }

        [Fact]
        public void KeyboardModeTypesDigits()
        {
            InitA();
            Play.Run("click KEYBOARD\npress 1\npress 2\npress A");
            Assert.Equal("12A", Pad());
        }

        [Fact]
        public void LineSelectKeyCopiesItsValueRefusesAWrongFormatAndTakesItsOwnValueAsAClear()
        {
            InitA();
            Type("40");
            // The first L5 enters 40 and the second copies 40 back into the empty scratchpad. A
            // third L5 with its own value just clears the scratchpad.
            Play.Run("click L5\nclick L5");
            Assert.Equal("40", Pad());
            Play.Run("click L5");
            Assert.Equal("", Pad());
            Assert.Contains("| 40 36090 |", Screen());
            // L1 puts its row's value in the scratchpad, and L6's cruise row refuses it as a wrong
            // format.
            Play.Run("click L1\nclick L6");
            Assert.Equal("INCORRECT FORMAT.", Pad());
        }

        [Fact]
        public void SlashedEntryReplacesOnlyThePartOfItsType()
        {
            InitA();
            Type("FL350/-50");
            Play.Run("click L6");
            // "/-45" replaces only the temperature, and "FL370/" replaces only the level. Each
            // keeps the other part.
            Type("/-45");
            Play.Run("click L6");
            Assert.Contains("| FL350/-45 --- |", Screen());
            Type("FL370/");
            Play.Run("click L6");
            Assert.Contains("| FL370/-45 --- |", Screen());
            Assert.Equal("", Pad());
        }

        [Fact]
        public void HoveringALineSelectKeyDescribesItsRowUntilTheMouseLeaves()
        {
            InitA();
            // After one second of hovering, the description opens with the row's title and its
            // data element's description text. Leaving closes it.
            Play.Run("hover L5\nwait 1");
            Assert.True(DescriptionOpen());
            Assert.Equal("COST INDEX", Text("Description Title"));
            Assert.Equal(FMCDataRelay.GetFmcDataElement(FmclrButton.FmcFunc.SetCostIndex).GetFMCDataElementDescription(), Text("Description Content"));
            Play.Run("unhover\nwait 1");
            Assert.False(DescriptionOpen());
        }

        [Fact]
        public void PointerEnterOnAUiButtonTitlesTheDescriptionAndExitHoldsItShutAWhile()
        {
            InitA();
            Play.Run("press Space\nwait 1\npress F2\nwait 0.7");  // the menu buttons show once the checklist completes
            var button = Play.Find("About Us Button").GetComponent<FMCUIButton>();
            Play.Run("hover About Us Button");
            // Hovering a UI button fills the title and content from the button itself, with no
            // wait.
            Assert.Equal((button.GetButtonTitle(), button.GetButtonDescription()), (Text("Description Title"), Text("Description Content")));
            // After leaving the UI button, the description stays shut for a while: one second on
            // L5 is not enough, but three more seconds are.
            Play.Run("unhover\nhover L5\nwait 1");
            Assert.False(DescriptionOpen());
            Play.Run("wait 3");
            Assert.True(DescriptionOpen());
        }

        [Fact]
        public void EveryFmcButtonPressPlaysTheDownClickAtAVariedPitchAndMouseUpTheUpClick()
        {
            InitA();
            var audio = Play.Find("FMCInputAudio").GetComponent<FMCInputAudio>();
            // SceneKit.Get reads the component's private audio source fields, so plays can be
            // counted.
            var down = (AudioSource)SceneKit.Get(audio, "_inputAudioSource_dn");
            var up = (AudioSource)SceneKit.Get(audio, "_inputAudioSource_up");
            var pitches = new HashSet<float>();
            foreach (string key in new[] { "5", "CLR", "L1", "BRT", "NEXT PAGE" })
            {
                // A mouse down plays only the down clip, and a mouse up plays the up clip.
                int downs = down.playCount, ups = up.playCount;
                Play.Run($"hover {key}\ndown Mouse0");
                Assert.Equal((downs + 1, ups, "FMC Button Down"), (down.playCount, up.playCount, down.clip.name));
                Play.Run("up Mouse0");
                Assert.Equal((ups + 1, "FMC Button Up"), (up.playCount, up.clip.name));
                // Each down pitch lies in [1, 1.25]. Across these five keys, more than one
                // distinct pitch must occur.
                Assert.InRange(down.pitch, 1f, 1.25f);
                pitches.Add(down.pitch);
            }
            Assert.True(pitches.Count > 1);
        }

        [Fact]
        public void DeletionModesCopiedOrMessageTextGoesWholePendingDeleteEndsAtTheNextKey()
        {
            InitA();
            Type("40");
            Play.Run("click L5\nclick L5\nclick 1");   // a copied value is replaced by the next key...
            Assert.Equal("1", Pad());
            Play.Run("click CLR\nclick L5\nclick CLR");  // ...and cleared whole by CLR
            Assert.Equal("", Pad());
            // Two KEYBOARD clicks leave the INACTIVE message, which CLR removes whole.
            Play.Run("click KEYBOARD\nclick KEYBOARD\nclick CLR");
            Assert.Equal("", Pad());

            Play.Run("click CLR\nclick 5");                // the pending delete gives way to the key: L5 takes the entry
            Assert.Equal("5", Pad());
            Play.Run("click L5");
            Assert.Contains("| 5 36090 |", Screen());
        }

        [Fact]
        public void SlashedSwapPicksTheSideBetweenPartsOfOneTypeAndRefusesAnEntryOfNoPartsType()
        {
            InitA();
            // R1 is FROM/TO. "/OMDB" replaces only the destination and "OERK/" only the origin.
            // INIT returns from the route selection page so the row can be read.
            foreach (var (entry, shown) in new[] { ("OEJN/EGLL", "OEJN/EGLL"), ("/OMDB", "OEJN/OMDB"), ("OERK/", "OERK/OMDB") })
            {
                Type(entry);
                Play.Run("click R1\nclick INIT");
                Assert.Contains(" " + shown + " |", Screen());
            }
            // Neither "/12" nor "/Z" is taken as an airport, so the pair stays OERK/OMDB. CLR
            // removes the message before the next entry.
            foreach (string entry in new[] { "/12", "/Z" })
            {
                Type(entry);
                Play.Run("click R1");
                Assert.Equal("INVALID INPUT.", Pad());
                Assert.Contains(" OERK/OMDB |", Screen());
                Play.Run("click CLR");
            }
        }
    }
}
