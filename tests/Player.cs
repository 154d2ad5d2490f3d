using StandIn;
using UnityEngine;
using UnityEngine.UI;

// What a player does, through the stand-in's devices, one frame at a time.
static class Player
{
    public static string Seen() { return StandIn.Screen.Describe(); }

    public static void Key(KeyCode key, float thenWait)
    {
        Devices.SetKey(key, true);
        Engine.Step();
        Devices.SetKey(key, false);
        Engine.Run(thenWait);
    }

    public static Vector2 Centre(Component ui)
    {
        Vector3[] c = new Vector3[4];
        ((RectTransform)ui.transform).GetWorldCorners(c);
        return (c[0] + c[2]) / 2;
    }

    public static void Click(Button button) { Drag(Centre(button), Centre(button), 0); }

    // Press at one point, move to the other over the time given, stay pressed a while, release.
    public static void Drag(Vector2 from, Vector2 to, float seconds, float hold = 0)
    {
        Devices.SetMouse(from.x, from.y);
        Devices.SetButton(0, true);
        Engine.Step();
        int steps = Mathf.Max(1, Mathf.RoundToInt(seconds / 0.02f));
        for (int i = 1; i <= steps; i++)
        {
            Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
            Devices.SetMouse(p.x, p.y);
            Engine.Step();
        }
        Engine.Run(hold);
        Devices.SetButton(0, false);
        Engine.Step();
    }
}
