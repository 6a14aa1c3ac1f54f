/*
 * Spawns a new object named Fader with a Fader component, then passes it the target scene, colour
 * and damping, and raises its start flag.
 */
using UnityEngine;

public static class Initiate
{
    public static void Fade(string scene, Color col, float damp)
    {
        GameObject init = new GameObject();
        init.name = "Fader";

        init.AddComponent<Fader>();
        Fader fader = init.GetComponent<Fader>();

        fader.fadeDamp = damp;
        fader.fadeScene = scene;
        fader.fadeColor = col;
        fader.start = true;
    }
}
