/*
 * Places, turns and sets the speed of cars through Run, then checks the positions and yaw angles
 * of several scene cameras. The cameras covered are follow, center, chase, shake, a showroom
 * fly-by with swipe view, and a turntable. Eulers are read in degrees in the 0 to 360 range, so
 * the expected values are those after wrapping.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests : SceneTest
{
    static Transform At(string name) => GameObject.Find(name).transform;

    [Fact]
    public void FollowCamerasKeepTheirOffsetsAndTurnWithTheCar()
    {
        // After one step at (10, 20) with yaw 90, the follow camera and the center camera both sit
        // 3 above and 6 behind in world z, not behind the car's new heading. The center camera's
        // yaw has moved 9 degrees, a tenth of the way to 90.
        Run("place Player 10 20", "turn Player 90", "speed Player 40", "step 1");
        Assert.Equal(0, Vector3.Distance(new Vector3(10, 3, 14), At("FollowCamera").position), 0.001f);
        Assert.Equal(0, Vector3.Distance(new Vector3(10, 3, 14), At("CenterCamera").position), 0.001f);
        Assert.Equal(9, At("CenterCamera").rotation.eulerAngles.y, 0.01f);
        // From the car's second frame on, the chase camera turns 40 / 2 x 90 / 1000 degrees a step
        // toward the car's motion.
        Run("step 1");
        Assert.Equal(1.8f, At("ChaseCamera").rotation.eulerAngles.y, 0.01f);
        // After 100 more steps the chase camera sits 2 above the car's spot, and the center camera
        // has reached the car's 90.
        Run("step 100");
        Assert.Equal(0, Vector3.Distance(new Vector3(10, 2, 20), At("ChaseCamera").position), 0.001f);
        Assert.Equal(90, At("CenterCamera").rotation.eulerAngles.y, 0.01f);
    }

    [Fact]
    public void CameraShakesThenReturns()
    {
        var start = new Vector3(0, 5, -10);
        // The camera moves off its start during the shake, then returns there to within 0.0001.
        Run("step 10");
        Assert.True(Vector3.Distance(start, At("ShakeCamera").position) > 0.01f);
        Run("step 100");
        Assert.Equal(0, Vector3.Distance(start, At("ShakeCamera").position), 0.0001f);
    }

    [Fact]
    public void ShowroomFlyBySwipeViewAndResume()
    {
        Transform camera = At("GarageCamera");
        // The mouse moves 10 with the button held through the fly-by. After 145 steps the camera
        // is at x 108 to 109 and the BlackScreen is still partly opaque. Five steps later it is at
        // z 110, the fade is clear, and SwipePivot has not turned.
        Run("mouse 10", "press Mouse0", "step 145");
        Assert.InRange(camera.position.x, 108, 109);
        Assert.True(Get<Image>("BlackScreen").color.a > 0);
        Run("step 5");
        Assert.Equal(110, camera.position.z, 0.001f);
        Assert.InRange(camera.position.x, 108, 110);
        Assert.Equal(0, Get<Image>("BlackScreen").color.a);
        Assert.Equal(0, At("SwipePivot").rotation.eulerAngles.y);

        // Pausing and choosing view 2 parents the camera to SwipeMount at (100, 2, 94). Nine held
        // steps then carry it to z 106, the mirror of 94 about z 100.
        Run("release Mouse0", "click GarageCamera.PauseAnim", "click GarageCamera.NewPos 2", "step 100");
        Assert.Equal(At("SwipeMount"), camera.parent);
        Assert.Equal(0, Vector3.Distance(new Vector3(100, 2, 94), camera.position), 0.001f);
        Run("press Mouse0", "step 9");
        Assert.Equal(0, Vector3.Distance(new Vector3(100, 2, 106), camera.position), 0.001f);

        // Leaving the view unparents the camera. SwipePivot keeps its 180, and the resumed fly-by
        // ends near z 110 with x below 105.
        Run("click GarageCamera.ExitView_Button", "click GarageCamera.ResumeAnim", "step 100");
        Assert.Null(camera.parent);
        Assert.Equal(180, At("SwipePivot").rotation.eulerAngles.y, 0.01f);
        Assert.Equal(110, camera.position.z, 0.5f);
        Assert.True(camera.position.x < 105);
    }

    [Fact]
    public void TurntableTurnsThirtyDegreesASecond()
    {
        // The test name puts 30 degrees per second against 30 degrees after 50 steps, which is 0.6
        // degrees a step.
        Run("step 50");
        Assert.Equal(30, At("ShowCar").rotation.eulerAngles.y, 0.01f);
    }
}
