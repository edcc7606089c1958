/*
 * Exercises the AI cars through scene commands given to Run: police chasing and braking, obstacle
 * avoidance, a forward-driving patrol car, and traffic following street nodes. Each test moves
 * objects or fires trigger enters and exits, steps the scene, then reads the torques and steer
 * angles that the AI scripts wrote to the WheelColliders.
 */
using UnityEngine;
using Xunit;

public class AiTests : SceneTest
{
    /// <summary>
    /// Checks only three wheels per car: motor torque on the rear left, and brake torque on the
    /// rear right and the front left.
    /// </summary>
    static void AssertWheels(string prefix, float motor, float brake)
    {
        Assert.Equal(motor, Wheel(prefix + "RL").motorTorque);
        Assert.Equal(brake, Wheel(prefix + "RR").brakeTorque);
        Assert.Equal(brake, Wheel(prefix + "FL").brakeTorque);
    }

    [Fact]
    public void PoliceChaseAtFullThrottleAndBrakeInABrakingArea()
    {
        // With no trigger touched, the police car drives at 400 motor torque and releases its
        // brakes. Inside a BrakingArea it cuts the motor and brakes at 2000. Leaving the area
        // restores the first state.
        Run("step 3");
        AssertWheels("PoliceWheel", 400, 0);
        Run("enter Police BrakingArea", "step 3");
        AssertWheels("PoliceWheel", 0, 2000);
        Run("exit Police BrakingArea", "step 3");
        AssertWheels("PoliceWheel", 400, 0);
    }

    /// <summary>
    /// Only the middle placement, three units off to the side, drives and steers at 22.8 degrees.
    /// Both the nearer and the farther placements stop the police car at full brake.
    /// </summary>
    [Theory]
    [InlineData(0, -25, 0, 2000, 0)]
    [InlineData(3, -32, 400, 0, 22.8f)]
    [InlineData(0, -37, 0, 2000, 0)]
    public void ChaseDistanceBands(float playerX, float playerZ, float motor, float brake, float steer)
    {
        Run($"place Player {playerX} {playerZ}", "step 3");
        AssertWheels("PoliceWheel", motor, brake);
        Assert.Equal(steer, Wheel("PoliceWheelFR").steerAngle, 0.1f);
    }

    [Fact]
    public void PoliceAvoidObstaclesThenDriveOn()
    {
        Run("step 1");
        // After one step, the test expects the Obstacle and its child ObstaclePart to both carry
        // the AI_Obstacle tag.
        Assert.Equal("AI_Obstacle", GameObject.Find("Obstacle").tag);
        Assert.Equal("AI_Obstacle", GameObject.Find("ObstaclePart").tag);
        // A hit on the right sensor lasting five steps leaves a negative steer angle, below -1, on
        // the front left wheel.
        Run("enter PoliceRight ObstaclePart", "step 5", "exit PoliceRight ObstaclePart");
        Assert.True(Wheel("PoliceWheelFL").steerAngle < -1);
        // A front hit stops the car. Once the front sensor is clear it reverses at -400, and 100
        // steps later it drives forward again.
        Run("enter PoliceFront Obstacle", "step 3");
        AssertWheels("PoliceWheel", 0, 2000);
        Run("exit PoliceFront Obstacle", "step 3");
        AssertWheels("PoliceWheel", -400, 0);
        Run("step 100");
        AssertWheels("PoliceWheel", 400, 0);
    }

    [Fact]
    public void TriggersFromOtherObjectsAreIgnored()
    {
        // The Road touching the front sensor does not brake the police car. Police entering Node1
        // does not advance the Traffic car's target.
        Run("enter PoliceFront Road", "enter Node1 Police", "step 3");
        AssertWheels("PoliceWheel", 400, 0);
        Assert.Equal("Node1", Get<AI_NpcDriver>("Traffic").targetNode.gameObject.name);
    }

    [Fact]
    public void PatrolDrivesForward()
    {
        Run("step 3");
        AssertWheels("PatrolWheel", 400, 0);
    }

    [Fact]
    public void TrafficFollowsStreetNodesAndStopsAfterTheFinalOne()
    {
        var driver = Get<AI_NpcDriver>("Traffic");
        // From (40, 0) the traffic car heads for Node1 with its front wheels at 15.81 degrees.
        Run("place Traffic 40 0", "step 2");
        Assert.Equal(15.81f, Wheel("TrafficWheelFL").steerAngle, 0.01f);
        AssertWheels("TrafficWheel", 400, 0);

        // Passing Node1 and Node2 sets Node3 as the target and brakes at 2000.
        Run("enter Node1 Traffic", "enter Node2 Traffic", "step 2");
        Assert.Equal("Node3", driver.targetNode.gameObject.name);
        AssertWheels("TrafficWheel", 0, 2000);
        float steer = Wheel("TrafficWheelFL").steerAngle;
        // Node3 is the last node, so the car sets fullStop and keeps braking. The steer angle
        // stays frozen at its value from before the stop.
        Run("enter Node3 Traffic", "place Traffic 50 0", "step 2");
        Assert.True(Get<AI_CarEngine>("Traffic").fullStop);
        AssertWheels("TrafficWheel", 0, 2000);
        Assert.Equal(steer, Wheel("TrafficWheelFL").steerAngle);
        // After 50 steps the car drives on, and its target wraps around to Node1.
        Run("step 50");
        AssertWheels("TrafficWheel", 400, 0);
        Assert.Equal("Node1", driver.targetNode.gameObject.name);
    }
}
