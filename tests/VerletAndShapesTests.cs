/*
 * Checks verlet joints and the stroke mesh of the vector shapes in tiny scenes. Scene registers a
 * build callback as the Test scene, loads it under a fixed reset, and steps once so the objects
 * exist. Each check then runs the engine and compares positions or mesh data within tolerances.
 * Body makes a body with rotation always fixed and position fixed only on request.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using VectorShapes;
using VerletPhysics;
using Xunit;

public class VerletAndShapesTests
{
    static void Scene(Action build)
    {
        Engine.Reset(5);
        Engine.RegisterScene("Test", build);
        SceneManager.LoadScene("Test");
        Engine.Step();
    }

    static VerletBody Body(string name, Vector3 at, bool isFixed = false)
    {
        GameObject go = new GameObject(name);
        go.transform.position = at;
        VerletBody body = go.AddComponent<VerletBody>();
        body.isPositionFixed = isFixed;
        body.isRotationFixed = true;
        return body;
    }

    [Fact]
    public void AHangingChainKeepsItsLinkLengthsUnderAFixedTop()
    {
        VerletBody[] links = new VerletBody[4];
        Scene(() =>
        {
            new GameObject("physics").AddComponent<VerletPhysicsSystem>();
            links[0] = Body("top", Vector3.zero, isFixed: true);
            for (int i = 1; i < links.Length; i++)
            {
                // The links start laid out to the right at 0.2 spacing, each joined to the one
                // before by a joint of at most 0.2. Gravity must swing them down under the fixed
                // top.
                links[i] = Body("link" + i, new Vector3(0.2f * i, 0, 0));
                VerletDistanceJoint joint = links[i].gameObject.AddComponent<VerletDistanceJoint>();
                joint.thisBody = links[i];
                joint.connectedBody = links[i - 1];
                joint.maxDistance = 0.2f;
            }
        });
        Engine.Run(4);

        // The fixed top must not have moved at all.
        Assert.Equal(Vector2.zero, links[0].position);
        for (int i = 1; i < links.Length; i++)
            Assert.InRange(Vector2.Distance(links[i].position, links[i - 1].position), 0.19f, 0.205f);
        Assert.InRange(links[3].position.x, -0.05f, 0.05f);
        // Three links of 0.2 hanging straight down put the last one near y = -0.6, with x back
        // near 0.
        Assert.InRange(links[3].transform.position.y, -0.61f, -0.55f);
    }

    [Fact]
    public void ASliderKeepsItsBodyWithinItsLimitsAndItsMotorMovesIt()
    {
        VerletSliderJoint slider = null;
        VerletBody handle = null;
        Scene(() =>
        {
            new GameObject("physics").AddComponent<VerletPhysicsSystem>();
            VerletBody rail = Body("rail", Vector3.zero, isFixed: true);
            handle = Body("handle", new Vector3(0, -0.2f, 0));
            slider = rail.gameObject.AddComponent<VerletSliderJoint>();
            slider.thisBody = rail;
            slider.connectedBody = handle;
            slider.min = -0.5f;
            slider.max = 0;
            slider.minMaxMode = VerletPhysics.Internal.VerletSliderJointInternal.MinMaxMode.Constrain;
        });
        Engine.Run(2);
        // Under gravity the handle falls from -0.2 to the lower limit of -0.5 and stays on the
        // rail's line, with x near 0.
        Assert.InRange(slider.GetSliderPosition(), -0.51f, -0.45f);
        Assert.InRange(handle.position.x, -0.01f, 0.01f);

        handle.gravityScale = 0;
        slider.useMotor = true;
        // With gravity off, a target speed of 0.5 needs about a second to cover the 0.5 to the
        // upper limit. After 0.3 seconds it must already be above -0.45, and by three seconds it
        // must rest at 0.
        slider.motorTargetSpeed = 0.5f;
        slider.motorForce = 20;
        Engine.Run(0.3f);
        float moving = slider.GetSliderPosition();
        Assert.True(moving > -0.45f, "the motor lifts the handle: " + moving);
        Engine.Run(3);
        Assert.InRange(slider.GetSliderPosition(), -0.02f, 0.01f);
    }

    [Fact]
    public void AnOpenThreePointShapeBuildsStrokeQuadsAlongItsPoints()
    {
        ShapeRenderer shapes = null;
        Scene(() =>
        {
            Camera cam = new GameObject("camera").AddComponent<Camera>();
            cam.orthographic = true;
            // An orthographic size of 1 spans 2 world units in height, so a 1080-pixel-high view
            // gives 540 pixels per unit. That is where 10 / 540 comes from: half the 20-pixel
            // stroke width, about 0.0185 units.
            cam.orthographicSize = 1;
            cam.transform.position = new Vector3(0, 0, -10);
            shapes = new GameObject("cord").AddComponent<ShapeRenderer>();
            shapes.cam = cam;
            Shape shape = new Shape { capType = StrokeCapType.Cut };
            shape.AddPoint(new Vector3(-0.5f, 0, 0), 20);
            shape.AddPoint(new Vector3(0, 0, 0), 20);
            shape.AddPoint(new Vector3(0, 0.5f, 0), 20);
            shapes.shapes.Add(shape);
        });
        Engine.Step();

        Mesh mesh = shapes.GetComponent<MeshFilter>().mesh;
        // Two segments give two quads of 4 vertices each. Cut caps add no geometry, so submesh 0
        // stays empty and submesh 1 holds 2 quads × 2 triangles × 3 indices = 12.
        Assert.Equal(8, mesh.vertexCount);
        Assert.Empty(mesh.GetTriangles(0));
        Assert.Equal(12, mesh.GetTriangles(1).Length);
        // Quad 0 follows (-0.5,0)-(0,0), quad 1 follows (0,0)-(0,0.5), each half the 20-pixel width to either side.
        float halfWidth = 10f / 540f;
        Vector3[] v = mesh.vertices;
        for (int i = 0; i < 4; i++)
        {
            Assert.InRange(Math.Abs(v[i].y), halfWidth - 0.002f, halfWidth + 0.002f);
            // Coordinates are rounded to three places so that end points computed in floats match
            // -0.5, 0 and 0.5 exactly.
            Assert.Contains(Math.Round(v[i].x, 3), new[] { -0.5, 0.0 });
            Assert.InRange(Math.Abs(v[4 + i].x), halfWidth - 0.002f, halfWidth + 0.002f);
            Assert.Contains(Math.Round(v[4 + i].y, 3), new[] { 0.0, 0.5 });
        }

        // A second shape joins the first in the one mesh.
        Shape second = new Shape { capType = StrokeCapType.Cut };
        second.AddPoint(new Vector3(0.5f, 0, 0), 20);
        second.AddPoint(new Vector3(0.5f, 0.5f, 0), 20);
        shapes.shapes.Add(second);
        Engine.Step();
        // The mesh fetched before is read again, so the renderer must rebuild into that same mesh.
        // The two-point shape's single quad adds 4 vertices to the 8.
        Assert.Equal(12, mesh.vertexCount);
    }
}
