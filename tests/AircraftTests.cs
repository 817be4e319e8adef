/*
 * Tests of the aircraft in the Main scene, driven as a player would. Most tests rebuild the scene
 * with Play.Main and then feed input through Play.Run scripts ("down W", "up W", "wait 2", "press
 * G"), or step frames with Game.Frames or Engine.Step. Each then reads components by scene object
 * name and asserts on the result. The helpers below read shared engine and camera state, so a
 * test's numbers depend on how long each key was held and how many frames ran. One test checks an
 * aircraft profile directly, without building a scene.
 */
using SOLNETIA.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SOLNETIA.Tests
{
    /// <summary>The aircraft and its environment: engines, gear, strobes, camera views, sun and clouds, flashlight, forward raycaster.</summary>
    public class AircraftTests
    {
        /// <summary>
        /// Looks the object up by its scene name, so renaming an object in the scene builder breaks
        /// every lookup that uses it.
        /// </summary>
        static T C<T>(string name) => Play.Find(name).GetComponent<T>();
        static AircraftEngine Engine(int n) => Resources.Load<AircraftEngine>("Aircraft/Engines/Engine " + n);
        /// <summary>
        /// Averages the two engines' N1 fractions; for example, 0.5 and 0.7 give 0.6.
        /// </summary>
        static float N1 => (Engine(1).GetN1Perc01() + Engine(2).GetN1Perc01()) / 2;
        /// <summary>
        /// This property hides the UnityEngine Camera type inside this class; it is the world
        /// position of the aircraft camera object.
        /// </summary>
        static Vector3 Camera => Play.Find("Aircraft Camera").transform.position;
        static bool GearDown => C<Animator>("Aircraft").GetBool("GearDown");

        [Fact]
        public void WAndSSpoolBothEnginesWhichHoldWithoutAKeyTurningTheFansAndPitchingTheSound()
        {
            Play.Main();
            // Holds W for two seconds, then waits six so the current DPM can settle close to the
            // target it was given.
            Play.Run("down W\nwait 2\nup W\nwait 6");
            float target = Engine(1).GetTargetDPM();
            Assert.InRange(target, 400000, 500000);
            Assert.Equal(target, Engine(2).GetTargetDPM());
            // The current DPM approaches the target from below and ends within 2000 of it.
            Assert.InRange(Engine(1).GetCurrentDPM(), target - 2000, target);
            Assert.NotEqual(0, Play.Find("Fan Left").transform.localEulerAngles.y);
            // Pitch follows 1 + 2·N1, checked to three decimals; at an N1 of 0.3 that is 1.6.
            Assert.Equal(1 + 2 * N1, C<AudioSource>("Engine Left").pitch, 3);
            Play.Run("wait 2");
            // The target holds with no key held.
            Assert.Equal(target, Engine(1).GetTargetDPM());
            Play.Run("down S\nwait 1\nup S");
            // One second of S lowers the target by between 220000 and 260000.
            Assert.InRange(Engine(2).GetTargetDPM(), target - 260000, target - 220000);
        }

        [Fact]
        public void GlobalAutothrottleChasesItsTarget()
        {
            Play.Main();
            SceneKit.Set(C<AircraftEngines>("Aircraft"), "autothrottleGlobal", true);
            Play.Run("down W\nwait 3\nup W\nwait 8");
            Assert.InRange(Engine(1).GetCurrentDPM(), 320000, 330000);
            Assert.InRange(Engine(2).GetCurrentDPM(), 320000, 330000);
        }

        [Fact]
        public void AutothrottleMovesEachAllowedEngineOnceAFrameAndThrottleSpeedHoldsAtAnyFrameRate()
        {
            Play.Main();
            SceneKit.Set(C<AircraftEngines>("Aircraft"), "autothrottleGlobal", true);
            Game.Frames(1);
            // One autothrottle frame adds 240000 per second of frame time to 324000; at 1/60 s
            // that is 328000.
            Assert.Equal(324000 + 240000 * Game.FrameTime, Engine(1).GetTargetDPM(), 0);
            Assert.Equal(Engine(1).GetTargetDPM(), Engine(2).GetTargetDPM());
            Engine(2).SetAutoThrottleAllowed(false);
            Engine(2).SetTargetDPM(0);
            // The finally block restores the flag even when the assertion throws.
            try { Game.Frames(1); Assert.Equal(0, Engine(2).GetTargetDPM()); }
            finally { Engine(2).SetAutoThrottleAllowed(true); }

            Play.Main();
            Input.Feed(KeyCode.W, true);
            // Sixty steps of 1/30 s give the same two seconds of W as the first test, so this
            // target must not depend on the frame rate.
            for (int i = 0; i < 60; i++) UnityEngine.Engine.Step(1 / 30f); // two seconds at 30 frames a second
            Input.Feed(KeyCode.W, false);
            Assert.InRange(Engine(1).GetTargetDPM(), 479000, 481000);
        }

        [Fact]
        public void AnA321ProfileHasItsOwnFuelCapacityAndWeights()
        {
            var a321 = new AircraftProfile(AircraftProfile.AircraftType.A321);
            Assert.Equal(30030, a321.GetMaxFuel_kgs());
            Assert.Equal((48600f, 48500f), (a321.GetDOW_KG(), a321.GetOEW_KG()));
            Assert.Equal(24210, new AircraftProfile().GetMaxFuel_kgs());
        }

        [Fact]
        public void GTogglesTheGear()
        {
            Play.Main(13);
            Assert.True(GearDown);
            Play.Run("press G");
            Assert.False(GearDown);
        }

        [Fact]
        public void StrobesFlashThreeTimesThenWaitTheInterval()
        {
            Play.Main(0.02f);
            int flashes = 0;
            bool was = false;
            // Counts off-to-on edges over 90 frames; the left and right strobes must agree on
            // every frame.
            for (int frame = 0; frame < 90; frame++)
            {
                bool on = C<Light>("Strobe Light Left").enabled;
                Assert.Equal(on, C<Light>("Strobe Light Right").enabled);
                if (on && !was) flashes++;
                was = on;
                Game.Frames(1);
            }
            Assert.Equal(3, flashes);
            // Once the interval has passed, the strobe is lit again.
            Play.Run("wait 0.15");
            Assert.True(C<Light>("Strobe Light Left").enabled);
        }

        [Fact]
        public void MAndNCycleTheViewsCuttingWhereBlockedAndBMirrors()
        {
            Play.Main(6);
            Play.Run("press M\nwait 0.3");
            Vector3 fcu = Play.Find("FCU View").transform.position;
            Assert.InRange((Camera - fcu).magnitude, 0.01f, 0.5f);
            Play.Run("press M\nwait 6\npress M");
            Assert.Equal(Play.Find("Engine Left View").transform.position, Camera);
            Play.Run("press B\nwait 0.1");
            Assert.True((Camera - new Vector3(9, 0, 8)).magnitude < 0.01f);
            Play.Run("press N\nwait 6");
            Assert.True((Camera - Play.Find("FMC View").transform.position).magnitude < 0.01f);
        }

        [Fact]
        public void BMirrorsTheViewAcrossTheAircraftWhereverItStands()
        {
            Play.Main();
            Play.Find("Aircraft").transform.position = new Vector3(100, 0, 0);
            Play.Run("press B");
            // With the aircraft at x = 100, the mirrored cockpit view lands at 100.55, so the
            // mirror follows the aircraft.
            Assert.Equal(100.55f, Play.Find("Cockpit View").transform.position.x, 3);
        }

        [Fact]
        public void SunTurnsAndLightsTheCloudsWhichScroll()
        {
            Play.Main();
            Transform sun = Play.Find("Sun").transform;
            Image clouds = C<Image>("Clouds");
            // The clouds are day-lit while the sun shines down, night-lit once it is below the horizon.
            sun.rotation = Quaternion.Euler(75, 0, 0);
            float before = sun.eulerAngles.x;
            Play.Run("wait 1");
            // The sun turns about 2 degrees in a second. Mathf.Repeat wraps the difference into 0
            // to 360, so a turn across 360 still counts.
            Assert.InRange(Mathf.Repeat(sun.eulerAngles.x - before, 360), 1.9f, 2.2f);
            // At about 77 degrees of pitch, the dot product with down is near 0.974, so the
            // intensity is near 1.46.
            Assert.Equal(Mathf.Max(0, 1.5f * Vector3.Dot(Vector3.down, sun.forward)), C<Light>("Sun").intensity, 4);
            Assert.True(clouds.color.r > 0.95f);
            float offset = clouds.material.GetTextureOffset("_MainTex").x;
            // A pitch of -45 points the sun upward, so the dot product is negative and the
            // intensity clamps to 0.
            sun.rotation = Quaternion.Euler(-45, 0, 0);
            Play.Run("wait 1");
            Assert.Equal(0, C<Light>("Sun").intensity);
            Assert.Equal(Color.cyan, clouds.color);
            Assert.True(clouds.material.GetTextureOffset("_MainTex").x > offset + 1.9f);
            // With dynamic intensity off, the sun keeps its full 1.5 whatever its angle.
            SceneKit.Set(C<Sun>("Sun"), "dynamicIntensity", false);
            Play.Run("wait 0.1");
            Assert.Equal(1.5f, C<Light>("Sun").intensity);
            SceneKit.Set(C<EnvironmentalTexAmbientLighting>("Clouds"), "lerpRate", 0.5f); // half way to the night colour at most
            sun.rotation = Quaternion.Euler(30, 0, 0);
            Play.Run("wait 0.01");
            Assert.Equal(0.75f, clouds.color.r, 2);
        }

        [Fact]
        public void FToggleTheFlashlightWhoseIntensityHoldsItsSetting()
        {
            Play.Main();
            Light light = C<Light>("Flashlight");
            Play.Run("press F");
            Assert.True(light.enabled);
            light.intensity = 10;
            Play.Run("press F");
            Assert.False(light.enabled);
            // Switching the light off puts its intensity back to 3, even after it was set to 10.
            Assert.Equal(3, light.intensity);
        }

        [Fact]
        public void ForwardRaycasterRecordsTheFmcScreenTheCameraLooksAt()
        {
            Play.Main();
            Assert.Equal("FMC Physical Screen", C<ForwardRaycaster>("Forward Raycaster").GetHitData().transform.name);
            Assert.Same(C<IRaycastTarget>("FMC Physical Screen"), ForwardRaycaster.GetGlobalRaycastedScript());
            Assert.Same(C<IRaycastTarget>("FMC Physical Screen"), C<ForwardRaycaster>("Forward Raycaster").GetLocalRaycastedScript());
        }

        [Fact]
        public void EngineTargetStopsAtOverclockedFullPowerAndZeroWithN1FromZeroToOne()
        {
            Play.Main();
            Play.Run("down W\nwait 9\nup W\nwait 8");
            // Full power is 1800000 overclocked by 4 percent, which is 1872000.
            Assert.Equal(1800000 * 1.04f, Engine(1).GetTargetDPM());
            Assert.InRange(N1, 0.99f, 1f);
            Assert.True(Engine(1).OverClocking());
            Play.Run("down S\nwait 9\nup S\nwait 8");
            // Holding S stops the target at 0; it does not go negative.
            Assert.Equal(0, Engine(2).GetTargetDPM());
            Assert.InRange(N1, 0f, 0.001f);
        }

        [Fact]
        public void GearRefusesASecondChangeWithinTwelveAndAHalfSeconds()
        {
            Play.Main(1);
            // The press right after Play.Main(1) leaves the gear down. Twelve seconds later a
            // press raises it, and a press twelve seconds after that is refused. One more second,
            // thirteen after the change, lets the gear come down.
            Play.Run("press G");
            Assert.True(GearDown);
            Play.Run("wait 12\npress G\nwait 12\npress G");
            Assert.False(GearDown);
            Play.Run("wait 1\npress G");
            Assert.True(GearDown);
        }
    }
}
