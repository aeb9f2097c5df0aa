/*
 * Checks small effect scripts in a freshly loaded lobby: each test builds objects by hand or from
 * Resources, steps whole frames with Game.Run and asserts on sound, collider, lifetime, transform
 * or settings.
 */
using UnityEngine;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// Passes when the source is playing at a pitch from 0.8 to 1.2 inclusive.
    /// </summary>
    static void PlaysAtRandomPitch(AudioSource audio)
    {
        Assert.True(audio.isPlaying);
        Assert.InRange(audio.pitch, 0.8f, 1.2f);
    }

    [Fact]
    public void ExplosionAndSlapPlayAtRandomPitchAndTheExplosionColliderGoesOffAfterFourFrames()
    {
        Game.Lobby();
        var boom = new GameObject("Explosion");
        boom.AddComponent<AudioSource>();
        var sphere = boom.AddComponent<SphereCollider>();
        boom.AddComponent<ExplosionControl>();
        var slap = new GameObject("Slap").AddComponent<LocalSlap_Audio>();
        slap.smackClip = slap.gameObject.AddComponent<AudioSource>();
        // Three frames leave the collider on and one more turns it off, so it goes off on the
        // fourth frame.
        Game.Run(3);
        PlaysAtRandomPitch(boom.GetComponent<AudioSource>());
        PlaysAtRandomPitch(slap.smackClip);
        Assert.True(sphere.enabled);
        Game.Run(1);
        Assert.False(sphere.enabled);
    }

    [Fact]
    public void TimedDestroyAndCopLightsRemoveTheirObjectsOnlyWhenTheirTimeHasRun()
    {
        Game.Lobby();
        var slap = (GameObject)Object.Instantiate(Resources.Load("Effects/Effect_Slap"), Vector3.zero, Quaternion.identity);
        var lights = Game.Spawn<CopLight_Control>("CopLights", Vector3.zero);
        Game.Run(60);
        Assert.True(slap != null);
        Game.Run(1);
        Assert.True(slap == null);
        PlaysAtRandomPitch(lights.GetComponent<AudioSource>());
        // 60 + 1 + 10739 brings the frames run to 10800; the lights must still exist then and be
        // gone one frame later.
        Game.Run(10800 - 61);
        Assert.True(lights != null);
        Game.Run(1);
        Assert.True(lights == null);
    }

    [Fact]
    public void EyeballJittersWithinAThousandthOfItsRestAndBillboardFacesTheCamera()
    {
        Game.Lobby();
        var head = new GameObject("Head");
        head.transform.position = new Vector3(3, 1, 2);
        var eye = new GameObject("Eye");
        eye.transform.parent = head.transform;
        // The chained assignment keeps the local offset under Head as the rest point the jitter is
        // measured from.
        var rest = eye.transform.localPosition = new Vector3(0.1f, 0.2f, 0.3f);
        eye.AddComponent<Eyeball_Jitter>();
        var plane = new GameObject("Plane").AddComponent<Plane_Billboard>();
        plane.transform.position = new Vector3(5, 0, 5);
        bool moved = false;
        for (int i = 0; i < 10; i++)
        {
            Game.Run(1);
            var off = eye.transform.localPosition - rest;
            // Every axis must stay within ±0.001 of rest on each frame, and at least one of the
            // ten frames must show an offset.
            foreach (var d in new[] { off.x, off.y, off.z }) Assert.InRange(d, -0.001f, 0.001f);
            moved |= off.magnitude > 0;
        }
        Assert.True(moved);
        var toCam = (Camera.main.transform.position - plane.transform.position).normalized;
        // The plane's forward must lie within 1e-4 of the unit vector toward the main camera.
        Assert.True((plane.transform.forward - toCam).magnitude < 1e-4f);
    }

    [Fact]
    public void CameraDepthSetsDepthWhenRenderedAndClearsItWhenNotKeepingOtherFlags()
    {
        Game.Lobby();
        var cam = Camera.main;
        Assert.Equal(DepthTextureMode.Depth, cam.depthTextureMode);
        // MotionVectors is added first so the test sees that turning RenderDepth off and sending
        // OnValidate removes only the Depth flag.
        cam.depthTextureMode |= DepthTextureMode.MotionVectors;
        cam.GetComponent<TCP2_CameraDepth>().RenderDepth = false;
        cam.SendMessage("OnValidate");
        Assert.Equal(DepthTextureMode.MotionVectors, cam.depthTextureMode);
    }

    [Fact]
    public void VolumeScriptsApplyTheSavedVolumes()
    {
        Game.Lobby();
        PlayerPrefs.SetFloat("MasterVolume", 0.3f);
        PlayerPrefs.SetFloat("MusicVolume", 0.4f);
        // updateVolume is called directly, so no frame is needed; the lobby's Canvas carries both
        // the music script and its source.
        new GameObject("Listener").AddComponent<Update_MasterVolume>().updateVolume();
        var canvas = GameObject.Find("Canvas");
        canvas.GetComponent<Update_MusicVol>().updateVolume();
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.4f, canvas.GetComponent<AudioSource>().volume);
    }
}
