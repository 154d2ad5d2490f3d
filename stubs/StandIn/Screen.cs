// What the player would see and hear now, one line per element (not engine API): active cameras, texts
// (UI and 3D) with their screen position and alpha, images and sprites with their sprite or material, sounds playing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace StandIn
{
    public static class Screen
    {
        static string F(float v) { return Math.Round(v).ToString(CultureInfo.InvariantCulture); }
        static string A(float v) { return Math.Round(Mathf.Clamp01(v), 2).ToString(CultureInfo.InvariantCulture); }
        static string Q(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }

        // Where a renderer is drawn: its mesh's middle, or its object.
        static Vector3 Centre(Renderer rd)
        {
            Mesh mesh = rd.GetComponent<MeshFilter>()?.mesh;
            if (mesh == null || mesh.vertexCount == 0) return rd.transform.position;
            Vector3[] v = mesh.vertices;
            return rd.transform.TransformPoint((v.Aggregate(Vector3.Min) + v.Aggregate(Vector3.Max)) / 2);
        }

        static string Texture(Material m, string property)
        {
            Texture t = m.GetTexture(property);
            return t != null ? " texture " + t.name : "";
        }

        public static string Describe()
        {
            var lines = new List<string>();
            Rect screen = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
            List<Component> all = World.LiveObjects().Where(g => g.transform.parentT == null)
                .SelectMany(g => g.GetComponentsInChildren<Component>()).ToList();

            foreach (Camera c in all.OfType<Camera>().Where(c => c.enabled && c.targetTexture == null))
                lines.Add("camera " + c.name);

            Camera main = Camera.main;
            foreach (Component c in all)
            {
                if (c is Graphic g)
                {
                    float alpha = g.color.a * CanvasGroup.Combined(g.transform).alpha;
                    Rect r = g.rectTransform.ScreenRect();
                    // A graphic counts as on screen only if its rect reaches more than one pixel
                    // inside every edge. A disabled graphic, or one whose own alpha times its
                    // canvas groups' alpha is under 0.01, is also left out.
                    bool onScreen = r.xMax > 1 && r.xMin < screen.width - 1 && r.yMax > 1 && r.yMin < screen.height - 1;
                    if (!g.enabled || alpha < 0.01f || !onScreen) continue;
                    string at = " at (" + F(r.center.x) + ", " + F(r.center.y) + ") alpha " + A(alpha);
                    if (g is TMPro.TMP_Text tmp && !string.IsNullOrEmpty(tmp.text)) lines.Add("text " + Q(tmp.text) + at);
                    else if (g is Text t && !string.IsNullOrEmpty(t.text)) lines.Add("text " + Q(t.text) + at);
                    else if (g is Image img) lines.Add("image " + g.name + (img.sprite != null ? " sprite " + img.sprite.name : "") + at);
                }
                else if (c is Renderer rd && rd.enabled && main != null)
                {
                    Vector3 v = main.WorldToViewportPoint(Centre(rd));
                    if (v.z <= 0 || v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1) continue;
                    Vector3 s = main.ViewportToScreenPoint(v);
                    string at = " at (" + F(s.x) + ", " + F(s.y) + ")";
                    if (rd is SpriteRenderer sr)
                    {
                        if (sr.sprite != null && sr.color.a >= 0.01f) lines.Add("sprite " + sr.name + " " + sr.sprite.name + at + " alpha " + A(sr.color.a));
                    }
                    else if (rd.GetComponent<TextMesh>() is TextMesh tm)
                    {
                        if (!string.IsNullOrEmpty(tm.text)) lines.Add("text " + Q(tm.text) + at);
                    }
                    else if (rd.sharedMaterial != null) lines.Add("renderer " + rd.name + " material " + rd.sharedMaterial.name + Texture(rd.sharedMaterial, "_MainTex") + at);
                }
                else if (c is GUIText gt && gt.enabled && !string.IsNullOrEmpty(gt.text))
                    lines.Add("text " + Q(gt.text) + " at (" + F(gt.transform.position.x * screen.width) + ", " + F(gt.transform.position.y * screen.height) + ")");
                else if (c is Projector pr && pr.enabled && pr.material != null)
                    lines.Add("projector " + pr.name + Texture(pr.material, "_ShadowTex"));
            }

            foreach (var l in GUI.labels)
                lines.Add("label " + Q(l.text) + " at (" + F(l.rect.center.x) + ", " + F(screen.height - l.rect.center.y) + ")");

            foreach (AudioSource s in AudioSource.sounding.Where(s => !s.destroyed))
            {
                if (s.isPlaying) lines.Add("sound " + s.clip.name + " on " + s.name + (s.loop ? " (loop)" : "") + " volume " + A(s.volume));
                foreach (var o in s.oneShots) lines.Add("sound " + o.clip.name + " on " + s.name + " (one shot)");
            }
            return string.Join("\n", lines);
        }
    }
}
