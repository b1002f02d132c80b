/*
 * Checks that a camera shake moves the main camera and returns it to rest, and that with EnableVFX
 * set to 0 a shake leaves the camera still.
 */
using UnityEngine;
using Xunit;

public class CameraShakerTests : GameTest
{
    [Fact]
    public void ShakeMovesTheCameraAndPutsItBackUnlessVfxIsOff()
    {
        Start(1, "wait 0.1");
        Transform cam = Camera.main.transform;
        Vector3 rest = new Vector3(0f, 0f, -10f);
        CameraShaker.instance.ShakeCamera(0.5f, 2f);
        Run("wait 0.2");
        Assert.NotEqual(rest, cam.position);
        Run("wait 0.4");
        // Assert.Equal uses the exact Equals, not the tolerant ==, so after the 0.5 s shake the
        // camera must be back at exactly (0, 0, -10).
        Assert.Equal(rest, cam.position);

        PlayerPrefs.SetInt("EnableVFX", 0);
        CameraShaker.instance.ShakeCamera(0.5f, 2f);
        Run("wait 0.2");
        Assert.Equal(rest, cam.position);
    }
}
