/*
 * Drives the player car with keys, touch buttons, speed, turn and ground commands. It checks what
 * the input, engine, gearbox, braking, drift, drag, air-control, sound and gauge scripts write to
 * the wheels, the rigidbody and the UI. Several expected values follow from the gear-1 drivetrain:
 * wheel radius 0.5 and ratios 3 × 3 give an engine rpm of 1000 + 9 × wheel rpm.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerCarTests : SceneTest
{
    /// <summary>The speed in gear 1 at which the engine settles at this rpm (wheel radius 0.5, ratios 3 x 3).</summary>
    static string SpeedForRpm(float rpm) => $"speed Player {(rpm - 1000) / 9 / 60 * MathF.PI * 3.6f}";

    [Fact]
    public void KeyboardSetsAndClearsEachInput()
    {
        Run("press UpArrow", "press RightArrow", "step 1");
        Assert.Equal(1, GlobalInputs.go);
        Assert.Equal(1, GlobalInputs.steering);
        // Holding DownArrow sets absBrakes and also drops go to 0. Space sets handbrakes.
        // Releasing the keys clears both and centres steering.
        Run("release UpArrow", "release RightArrow", "press DownArrow", "press LeftArrow", "press Space", "step 1");
        Assert.Equal(0, GlobalInputs.go);
        Assert.True(GlobalInputs.absBrakes);
        Assert.True(GlobalInputs.handbrakes);
        Assert.Equal(-1, GlobalInputs.steering);
        Run("release DownArrow", "release LeftArrow", "release Space", "step 1");
        Assert.False(GlobalInputs.absBrakes);
        Assert.False(GlobalInputs.handbrakes);
        Assert.Equal(0, GlobalInputs.steering);
    }

    [Fact]
    public void TouchButtonsDriveTheMobileScene()
    {
        // This rebuilds the scene in its mobile form. There, go follows the touch buttons even
        // while UpArrow is held.
        Program.BuildScene(true);
        Run("press UpArrow", "click GlobalInputs.go_Button", "step 1");
        Assert.Equal(1, GlobalInputs.go);
        Run("click GlobalInputs.NoGoInput_Button", "step 1", "release UpArrow");
        Assert.Equal(0, GlobalInputs.go);
        Run("click GlobalInputs.Stop_Button");
        Assert.True(GlobalInputs.absBrakes);
        Run("click GlobalInputs.noAbs_Button", "click GlobalInputs.HandBrake_Button");
        Assert.False(GlobalInputs.absBrakes);
        Assert.True(GlobalInputs.handbrakes);
        // The Right button ramps steering by 0.1 a step up to 1. Letting go ramps it back by 0.1,
        // giving 0.9 after one step.
        Run("click GlobalInputs.NoHandBrake_Button", "click GlobalInputs.Right_Button", "step 1");
        Assert.False(GlobalInputs.handbrakes);
        Assert.Equal(0.1f, GlobalInputs.steering, 0.001f);
        Run("step 100");
        Assert.Equal(1, GlobalInputs.steering, 0.001f);
        Run("click GlobalInputs.NoSteeringInput_Button", "step 1");
        Assert.Equal(0.9f, GlobalInputs.steering, 0.001f);
    }

    [Fact]
    public void EngineTurnsWheelSpeedIntoRpmTorqueAndSteering()
    {
        var engine = Get<CarEngine>("Player");
        // At 36 km/h, or 10 m/s, the wheels turn 10 / π × 60 ≈ 191 rpm. Times 9 that is 1719, plus
        // 1000 gives 2719.
        Run("speed Player 36", "step 50");
        Assert.Equal(2719, engine.motorRpm, 1f);
        Run("press UpArrow", "press RightArrow", "step 1");
        // At 2719 rpm the curve gives 200 + 1719 / 3000 × 100 ≈ 257.3. Both ratios scale this to
        // about 2316 on the rear wheel, and the front wheels get no motor torque.
        float curveTorque = 200 + (engine.motorRpm - 1000) / 3000 * 100;
        Assert.Equal(curveTorque * 3 * 3, Wheel("WheelRL").motorTorque, 0.5f);
        Assert.Equal(0, Wheel("WheelFL").motorTorque);
        Assert.Equal(30, Wheel("WheelFR").steerAngle);

        // The front wheels steer -12 degrees at 100 km/h. The visual wheel takes the car's yaw of
        // 30 plus that steer angle, giving 18.
        Run("release UpArrow", "release RightArrow", "speed Player 100", "turn Player 30", "step 2");
        Assert.Equal(-12, Wheel("WheelFL").steerAngle, 0.01f);
        Transform visual = GameObject.Find("WheelFLVisual").transform;
        Assert.Equal(0, Vector3.Distance(visual.position, Wheel("WheelFL").transform.position), 0.001f);
        Assert.Equal(18, visual.rotation.eulerAngles.y, 0.01f);
    }

    [Fact]
    public void AutomaticGearBoxShiftsByRedLineAndCutsTorqueWhileShifting()
    {
        var gearBox = Get<AutomaticGearBox>("Player");
        // The throttle at 140 km/h pushes gear 1 past the red line within 50 steps.
        Run("press UpArrow", "speed Player 140", "step 1");
        for (int i = 0; i < 50 && gearBox.currentGear == 1; i++) Run("step 1");
        Assert.Equal(2, gearBox.currentGear);
        Assert.Equal("2", Get<Text>("GearText").text);
        Assert.True(Get<ParticleSystem>("Exhaust").isPlaying);
        Assert.True(Get<AudioSource>("ShiftSound").isPlaying);
        // Right after the shift, the motor torque is 0 until the shift is done, 20 steps later.
        Assert.Equal(0, Wheel("WheelRL").motorTorque);
        Run("step 20");
        Assert.True(Wheel("WheelRL").motorTorque > 0);
        Run("speed Player 20", "step 50");
        Assert.Equal(1, gearBox.currentGear);
    }

    [Fact]
    public void ManualGearBoxStepsGearsWithAAndZ()
    {
        var engine = Get<CarEngine>("Player");
        // Gear 2 gives 350 motor torque and a 25 degree steer limit. Gear 1 gives 400 and 30.
        Run("press A", "step 2");
        Assert.Equal(2, Get<ManualGearBox>("Player").currentGear);
        Assert.Equal(350, engine.maxMotorTorque);
        Assert.Equal(25, engine.maxSteeringAngle);
        Run("release A", "press Z", "step 2");
        Assert.Equal(1, Get<ManualGearBox>("Player").currentGear);
        Assert.Equal(400, engine.maxMotorTorque);
        Assert.Equal(30, engine.maxSteeringAngle);
    }

    [Fact]
    public void BrakesByBandReverseHandbrakeAndInTheAir()
    {
        // Braking at 100 km/h puts 2000 on all four wheels. At 10 km/h DownArrow instead reverses
        // at -500 with no brake.
        Run("press DownArrow", "speed Player 100", "step 2");
        foreach (string wheel in new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" })
        {
            Assert.Equal(2000, Wheel(wheel).brakeTorque);
        }
        Run("speed Player 10", "step 2");
        Assert.Equal(-500, Wheel("WheelFL").motorTorque);
        Assert.Equal(-500, Wheel("WheelRR").motorTorque);
        Assert.Equal(0, Wheel("WheelRR").brakeTorque);

        // The handbrake puts 50000 on the rear wheels only. In the air, each wheel's brake torque
        // equals its own rpm.
        Run("release DownArrow", "press Space", "step 2");
        Assert.Equal(50000, Wheel("WheelRL").brakeTorque);
        Assert.Equal(0, Wheel("WheelFL").brakeTorque);
        Run("release Space", "speed Player 36", "ground Player air", "step 2");
        Assert.Equal(Wheel("WheelFL").rpm, Wheel("WheelFL").brakeTorque, 0.01f);
    }

    /// <summary>
    /// Brake torque rises in bands by speed: 30 gives 1000, 60 gives 1500, 150 gives 2500, and 200
    /// gives 3000.
    /// </summary>
    [Theory]
    [InlineData(200, 3000)]
    [InlineData(150, 2500)]
    [InlineData(60, 1500)]
    [InlineData(30, 1000)]
    public void BrakeBands(float kmh, float brake)
    {
        Run("press DownArrow", $"speed Player {kmh}", "step 2");
        Assert.Equal(brake, Wheel("WheelFR").brakeTorque);
        Assert.Equal(brake, Wheel("WheelRL").brakeTorque);
    }

    [Fact]
    public void BrakingLightShowsOnlyWhileBraking()
    {
        var light = Get<Renderer>("BrakeLight");
        Run("press DownArrow", "speed Player 100", "step 2");
        Assert.True(light.enabled);
        Run("release DownArrow", "step 2");
        Assert.False(light.enabled);
    }

    [Fact]
    public void HandbrakeDriftLowersRearGripAndItComesBack()
    {
        // The handbrake at 100 km/h drops the rear grip to 1.5, and the front grip is 2.4. On Ice
        // the rear grip goes to -0.3.
        Run("press Space", "speed Player 100", "step 2");
        Assert.Equal(1.5f, Wheel("WheelRL").sidewaysFriction.stiffness, 0.001f);
        Assert.Equal(2.4f, Wheel("WheelFR").sidewaysFriction.stiffness, 0.001f);
        Run("ground Player Ice", "step 1");
        Assert.Equal(-0.3f, Wheel("WheelRR").sidewaysFriction.stiffness, 0.001f);
        // After release, the rear grip recovers gradually. It is just above 1.5 after two steps
        // and back to 2.8 after 300 steps.
        Run("release Space", "ground Player Road", "step 2");
        float stiffness = Wheel("WheelRL").sidewaysFriction.stiffness;
        Assert.InRange(stiffness, 1.51f, 1.7f);
        Run("step 300");
        Assert.Equal(2.8f, Wheel("WheelRL").sidewaysFriction.stiffness, 0.01f);
    }

    /// <summary>
    /// The rear grip under the handbrake depends on speed and surface. At 10 km/h it keeps the full
    /// 2.8, at 50 it is 2, at 150 it is 1, and on Grass at 100 it is 0.7.
    /// </summary>
    [Theory]
    [InlineData(50, "Road", 2)]
    [InlineData(150, "Road", 1)]
    [InlineData(10, "Road", 2.8f)]
    [InlineData(100, "Grass", 0.7f)]
    public void DriftBandsAndSurfaces(float kmh, string surface, float rearStiffness)
    {
        Run("press Space", $"speed Player {kmh}", $"ground Player {surface}", "step 2");
        Assert.Equal(rearStiffness, Wheel("WheelRL").sidewaysFriction.stiffness, 0.001f);
    }

    [Fact]
    public void DragPushesAgainstTheMotion()
    {
        // At 30 km/h the drag is 445.5, and the force pushes straight against the car's forward
        // direction.
        Run("speed Player 30", "step 2");
        Assert.Equal(445.5f, Get<Aerodynamics>("Player").dragForce, 0.01f);
        Vector3 force = Get<Rigidbody>("Player").force;
        Assert.Equal(-445.5f, force.z, 0.01f);

        // Turned 90 degrees, the car points along +x, so the same drag acts as a world force along
        // -x.
        Run("turn Player 90", "speed Player 30", "step 2");
        force = Get<Rigidbody>("Player").force;
        Assert.Equal(-445.5f, force.x, 0.01f);
        Assert.Equal(0, force.z, 0.01f);
    }

    [Fact]
    public void AirControlPitchesTheCarInTheAir()
    {
        // In the air, throttle gives a local pitch torque of 1000 about x.
        Run("ground Player air", "speed Player 10", "press UpArrow", "step 2");
        Assert.True(Get<AirControl>("Player").onAir);
        Assert.Equal(1000, Get<Rigidbody>("Player").relativeTorque.x);
    }

    [Fact]
    public void SpiderSteeringTurnsTheRearWheelsWithLeftShift()
    {
        // Without LeftShift the rear wheels stay straight. With it, they steer the full 30
        // degrees, like the front wheels.
        Run("press RightArrow", "step 2");
        Assert.Equal(0, Wheel("WheelRL").steerAngle);
        Run("press LeftShift", "step 2");
        Assert.Equal(30, Wheel("WheelRL").steerAngle);
        Assert.Equal(30, Wheel("WheelRR").steerAngle);
    }

    [Fact]
    public void EngineSoundPitchFollowsRpm()
    {
        Run(SpeedForRpm(4500), "step 100");
        Assert.Equal(1.25f, Get<AudioSource>("Player").pitch, 0.001f);
    }

    [Fact]
    public void GaugesShowSpeedAndRpm()
    {
        // 72 km/h shows as three digits, padded with zeros.
        Run("speed Player 72", "step 1");
        Assert.Equal("072", Get<Text>("SpeedText").text);
        // At 3500 rpm the RPM bar is half full and the needle's z angle reads 270.
        Run(SpeedForRpm(3500), "step 100");
        Assert.Equal(270, Get<Transform>("RpmHandle").localRotation.eulerAngles.z, 0.05f);
        Assert.Equal(0.5f, Get<Image>("RpmBar").fillAmount, 0.001f);
    }
}
