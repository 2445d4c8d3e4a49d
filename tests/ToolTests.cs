/*
 * Exercises the scene tools and small runtime components one at a time on hand-built objects. The
 * subjects are panorama and mega-sphere bakes, mesh combining, mockup segmentation, grid snapping,
 * digit counters, timers, selectors, billboards, light and effect lifetimes, a wheel controller,
 * and the shared Tools, MaterialFactory and AndroidPlatform helpers. CubeMesh and Part build test
 * geometry, InTempDir gives file-writing bakes a throwaway working folder, and AssertSixFaces,
 * Near and Offset read results back. Every test calls Play.Reset first. Some components are added
 * to inactive objects, have their fields set and are activated afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Oculus.Platform;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class ToolTests
{
    /// <summary>A cube with corners at +-1, 24 vertices, faces wound outwards as Unity winds them.</summary>
    static Mesh CubeMesh()
    {
        var verts = new List<Vector3>();
        var tris = new List<int>();
        foreach (Vector3 n in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
        {
            // u is n with its components rotated, a unit axis perpendicular to n, and v = n x u
            // completes the face frame; for n = right, u = (0, 0, 1) and v = (0, -1, 0), so the
            // first corner n - u - v is (1, 1, -1).
            Vector3 u = new Vector3(n.y, n.z, n.x), v = Vector3.Cross(n, u);
            int i = verts.Count;
            // Each face gets its own four vertices, so no vertex is shared between faces and each
            // keeps its face's orientation.
            verts.AddRange(new[] { n - u - v, n + u - v, n + u + v, n - u + v });
            // The quad is split along the diagonal from its first to third corner; six faces give
            // 24 vertices and 36 indices.
            tris.AddRange(new[] { i, i + 1, i + 2, i, i + 2, i + 3 });
        }
        return new Mesh { vertices = verts.ToArray(), triangles = tris.ToArray() };
    }

    /// <summary>
    /// Adds a child holding a fresh cube mesh and a renderer; with scale s the cube spans plus and
    /// minus s around the local position, since CubeMesh corners sit at plus and minus one.
    /// </summary>
    static GameObject Part(string name, Transform parent, Vector3 position, float scale)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = position;
        go.transform.localScale = Vector3.one * scale;
        go.AddComponent<MeshFilter>().sharedMesh = CubeMesh();
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>Runs the bake in a temporary current directory that holds the folder it writes to.</summary>
    static void InTempDir(string folder, Action bake)
    {
        // The working directory is process-wide, so it is saved and restored, and the random
        // folder name keeps separate runs apart.
        string old = Directory.GetCurrentDirectory();
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dir, folder));
        Directory.SetCurrentDirectory(dir);
        try
        {
            bake();
        }
        finally
        {
            // Runs even when an assert inside the bake fails, restoring the directory and deleting
            // the folder with everything the bake wrote.
            Directory.SetCurrentDirectory(old);
            Directory.Delete(dir, true);
        }
    }

    static void AssertSixFaces(string prefix, int size)
    {
        foreach (string face in new[] { "a0", "a1", "a2", "b0", "b1", "b2" })
            Assert.True(File.Exists(prefix + face + ".png"), face);
        byte[] png = File.ReadAllBytes(prefix + "a0.png");
        // Bytes 1 to 3 of the PNG signature spell PNG.
        Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
        // The IHDR chunk follows the eight-byte signature and its length and type fields, so width
        // is the big-endian int at byte 16 and height the one at byte 20; both must equal the
        // cubemap size.
        Assert.Equal(size, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
        Assert.Equal(size, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
    }

    [Fact]
    public void T1_PanoramaMakerBakesClippedMeshAndCubemapFaces()
    {
        Play.Reset();
        InTempDir("Assets/Panorama", () =>
        {
            var room = new GameObject("Room");
            // A cube of scale 2 gives walls at plus and minus 2 around the origin.
            Part("walls", room.transform, Vector3.zero, 2.0f);
            var go = new GameObject("Pano");
            MeshFilter filter = go.AddComponent<MeshFilter>();
            PanoramaMaker pano = go.AddComponent<PanoramaMaker>();
            pano.m_Cubemap = new Cubemap(8, TextureFormat.RGB24, false);
            pano.m_Meshes = room;
            pano.m_OutName = "pano";
            // The single cut plane is an untransformed object at the origin.
            pano.m_Planes = new[] { new GameObject("cut").transform };
            Play.Frames(5);

            // The back wall is trimmed, the side walls are cut at z = 0 and only their front parts stay.
            Vector3[] v = filter.sharedMesh.vertices;
            // Vertex count equals index count, so no vertex is shared by two triangles, and at
            // least 30 vertices means at least ten triangles survive the cut.
            Assert.True(v.Length >= 3 * 10);
            Assert.Equal(v.Length, filter.sharedMesh.triangles.Length);
            Assert.All(v, p => Assert.True(p.z > -0.001f));
            Assert.Contains(v, p => Mathf.Abs(p.z) < 0.001f);
            // Corners at one place share one smoothed normal.
            Vector3[] n = filter.sharedMesh.normals;
            // For every vertex, the first vertex within 0.01 of it (squared distance 0.0001) must
            // carry the same normal, so coincident corners of different triangles were smoothed
            // together.
            Assert.All(Enumerable.Range(0, v.Length), i => Assert.True((n[i] - n[Array.FindIndex(v, p => (p - v[i]).sqrMagnitude <= 0.0001f)]).sqrMagnitude < 1e-6f));
            AssertSixFaces("Assets/Panorama/pano_", 8);
        });
    }

    [Fact]
    public void T2_MegaSpherePumpsHalfSphereToCollidersAndWritesFaces()
    {
        Play.Reset();
        InTempDir("Assets/MegaSphere", () =>
        {
            foreach (Vector3 d in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
            {
                BoxCollider wall = new GameObject("wall").AddComponent<BoxCollider>();
                // Each wall is a slab one unit thick centred 5.5 from the origin; for d = right
                // the size is (1, 12, 12), so its inner face is at x = 5 and the six slabs close a
                // box with inner faces at plus and minus 5.
                wall.transform.position = d * 5.5f;
                wall.size = Vector3.one * 12.0f - Vector3.Scale(d, d) * 11.0f;
            }
            var go = new GameObject("Sphere");
            MeshFilter filter = go.AddComponent<MeshFilter>();
            go.AddComponent<MegaSphere>().m_Cubemap = new Cubemap(4, TextureFormat.RGB24, false);
            Play.Frames(5);

            // 24 of the box's 48 first triangles are in front, then divided three more times.
            Vector3[] v = filter.sharedMesh.vertices;
            // 24 triangles, each split into 64 by three rounds of four-way division, with three
            // unshared vertices each: 24 * 64 * 3 = 4608.
            Assert.Equal(24 * 64 * 3, v.Length);
            // Every vertex must lie in front (z at least 0) and on the box's inner surface, where
            // the largest absolute coordinate is 5.
            Assert.All(v, p => Assert.True(p.z > -0.001f && Mathf.Abs(Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.y), Mathf.Abs(p.z)) - 5.0f) < 0.001f));
            // Corners at one place share one smoothed normal.
            Vector3[] n = filter.sharedMesh.normals;
            // Only the last vertex is checked: its first twin must come earlier in the array and
            // share its normal.
            int last = v.Length - 1, twin = System.Array.FindIndex(v, p => (p - v[last]).sqrMagnitude <= 0.0001f);
            Assert.True(twin < last && (n[twin] - n[last]).sqrMagnitude < 1e-6f);
            AssertSixFaces("Assets/MegaSphere/msp_", 4);
        });
    }

    [Fact]
    public void T3_MeshCombinatorCombinesChildMeshesOnTheFifthFrame()
    {
        Play.Reset();
        var holder = new GameObject("Parts");
        Part("a", holder.transform, new Vector3(3, 0, 0), 1.0f);
        Part("b", holder.transform, new Vector3(0, 0, 2), 0.5f);
        var go = new GameObject("Combo");
        go.transform.position = new Vector3(1, 0, 0);
        MeshFilter filter = go.AddComponent<MeshFilter>();
        MeshCombinator combinator = go.AddComponent<MeshCombinator>();
        combinator.m_Meshes = holder;
        combinator.m_OutName = "combo";
        // Four frames must leave the filter empty; the combined mesh appears on the fifth.
        Play.Frames(4);
        Assert.Null(filter.sharedMesh);
        Play.Frames(1);

        Mesh mesh = filter.sharedMesh;
        Assert.Equal("combo_mesh", mesh.name);
        // Two cubes of 36 indices each give 72.
        Assert.Equal(72, mesh.triangles.Length);
        // Vertices are in the combo's space: a's third vertex (1, -1, 1) is (4, -1, 1) in the
        // world and (3, -1, 1) after subtracting the combo's position (1, 0, 0).
        Near(new Vector3(3, -1, 1), mesh.vertices[2]);
        // The last vertex is b's back-face corner (-1, 1, -1), scaled by 0.5 to (-0.5, 0.5, -0.5),
        // moved by b's (0, 0, 2) and then by the combo's (-1, 0, 0).
        Near(new Vector3(-1.5f, 0.5f, 1.5f), mesh.vertices.Last());
    }

    [Fact]
    public void T4_MockupMakerSegmentsTrimsHidesAndPlacesCommonVR()
    {
        Play.Reset();
        var vrObject = new GameObject("CommonVR");
        vrObject.SetActive(false);
        CommonVR vr = vrObject.AddComponent<CommonVR>();
        vr.m_Rift = new GameObject("Rift");
        vr.m_Go = new GameObject("Go");
        vr.m_Rift.SetActive(false);
        vr.m_Go.SetActive(false);
        // Disabled so its Update does not run, with Rift and Go set and inactive before the object
        // is activated.
        vr.enabled = false;
        vrObject.SetActive(true);

        var toTrim = new GameObject("ToTrim");
        Part("a", toTrim.transform, Vector3.zero, 0.1f);
        // a spans -0.1 to 0.1 and b -0.05 to 0.15 in x and z, while c spans 0.05 to 1.05.
        GameObject b = Part("b", toTrim.transform, new Vector3(0.05f, 0, 0.05f), 0.1f);
        Part("c", toTrim.transform, new Vector3(0.55f, 0, 0.55f), 0.5f);
        var mockup = new GameObject("Mockup");
        // Three inactive segment slots; the maker is expected to fill and turn on only as many as
        // there are groups.
        MeshFilter[] segs = Enumerable.Range(0, 3).Select(i => Part("seg" + i, mockup.transform, Vector3.zero, 1.0f).GetComponent<MeshFilter>()).ToArray();
        foreach (MeshFilter s in segs)
            s.gameObject.SetActive(false);
        var orientation = new GameObject("VROrientation").transform;
        orientation.position = new Vector3(1, 3, 2);
        orientation.rotation = Quaternion.Euler(0, 90, 0);
        var decoration = new GameObject("Decoration");

        var go = new GameObject("Maker");
        go.transform.position = new Vector3(0, 0.5f, 0);
        go.transform.localScale = Vector3.one * 0.2f;
        MockupMaker maker = go.AddComponent<MockupMaker>();
        maker.m_ToTrim = toTrim;
        maker.m_Decoration = decoration;
        maker.m_Mockup = mockup;
        maker.m_Bound = new GameObject("Bound");
        maker.m_VROrientation = orientation;
        // Every result below is expected after a single frame.
        Play.Frames(1);

        // a and b share a grid cell, c has its own; the third segment stays unused.
        Assert.Equal(new[] { true, true, false }, segs.Select(s => s.gameObject.activeSelf));
        Assert.Equal("Main_trim_0", segs[0].sharedMesh.name);
        Assert.Equal(48, segs[0].sharedMesh.vertexCount);
        Near(b.transform.position, segs[0].transform.position);
        Assert.Equal(24, segs[1].sharedMesh.vertexCount);
        Vector3[] world = segs[1].sharedMesh.vertices.Select(v => segs[1].transform.TransformPoint(v)).ToArray();
        // c reaches 1.05, so every world vertex staying within 0.51 while some x still exceeds 0.5
        // shows it was trimmed near 0.5 rather than dropped.
        Assert.All(world, p => Assert.True(Mathf.Abs(p.x) <= 0.5101f && Mathf.Abs(p.z) <= 0.5101f));
        Assert.True(world.Max(p => p.x) > 0.5f);

        Assert.False(toTrim.activeSelf);
        Assert.False(decoration.activeSelf);
        // x and z come from the orientation marker at (1, 3, 2) while the expected y is 0.5; the
        // rig also takes the marker's rotation and a scale of 2.
        Near(new Vector3(1, 0.5f, 2), vr.transform.position);
        Assert.Equal(0.0f, Quaternion.Angle(orientation.rotation, vr.transform.rotation), 2);
        Assert.Equal(Vector3.one * 2.0f, vr.transform.localScale);
    }

    [Fact]
    public void T5_BlockGridSnapsBricksAndLeavesTiltedOnes()
    {
        Play.Reset();
        var straight = new GameObject("straight") { tag = "brick" };
        var tilted = new GameObject("tilted") { tag = "brick" };
        straight.transform.localPosition = tilted.transform.localPosition = new Vector3(0.13f, -0.26f, 1.01f);
        tilted.transform.rotation = Quaternion.Euler(0, 30, 0);
        // Both objects carry the brick tag, so only rotation tells them apart.
        new GameObject("Grid").AddComponent<BlockGrid>();
        Play.Frames(1);
        // Positions snap to multiples of 0.125: 0.13 to 0.125, -0.26 to -0.25, 1.01 to 1.0; the
        // brick yawed 30 degrees keeps its position.
        Assert.Equal(new Vector3(0.125f, -0.25f, 1.0f), straight.transform.localPosition);
        Assert.Equal(new Vector3(0.13f, -0.26f, 1.01f), tilted.transform.localPosition);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Unity's Vector3 == allows a tiny difference, so this passes for vectors that differ only
        // by rounding, where Assert.Equal would need exact floats.
        Assert.True(expected == actual, expected + " != " + actual);
    }

    static Vector2 Offset(Component c)
    {
        // Renderer.material gives the renderer its own material instance, so each digit's offset
        // is read independently.
        return c.GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex");
    }

    [Fact]
    public void T6_CounterShowsDigitsAsAtlasOffsetsAndBlanksLeadingOnes()
    {
        Play.Reset();
        Counter counter = new GameObject("Counter").AddComponent<Counter>();
        counter.m_NoFloatDigits = 1;
        counter.m_Digits = Enumerable.Range(0, 3).Select(i => Part("d" + i, counter.transform, Vector3.zero, 1.0f)).ToArray();
        counter.m_Count = 2.5f;
        Play.Frames(1);
        // With one float digit and three cells, 2.5 fills all three cells with non-zero offsets.
        Assert.Equal(new[] { new Vector2(0.25f, 0.25f), new Vector2(0.5f, 0), new Vector2(0.75f, 0.75f) }, counter.m_Digits.Select(d => Offset(d.transform)));
        counter.m_Count = 17.0f;
        Play.Frames(1);
        // For 17.0 the first cell gets a zero offset, the blanked leading digit of the test name,
        // while the other two change.
        Assert.Equal(new[] { Vector2.zero, new Vector2(0.75f, 0.25f), new Vector2(0.25f, 0) }, counter.m_Digits.Select(d => Offset(d.transform)));
    }

    [Fact]
    public void T6_FlatCounterReadsPrefsHidesLeadingZerosAlignsAndBlinksAlarm()
    {
        Play.Reset();
        PlayerPrefs.SetInt("FC", 305);
        var go = new GameObject("Flat");
        // The object stays inactive until every field is set, then is activated.
        go.SetActive(false);
        FlatCounter counter = go.AddComponent<FlatCounter>();
        counter.m_Digits = Enumerable.Range(0, 4).Select(i => Part("d" + i, go.transform, Vector3.zero, 1.0f).GetComponent<MeshRenderer>()).ToArray();
        counter.m_PerfName = "FC";
        counter.m_Align = true;
        counter.m_AlarmValue = 500;
        counter.m_Color = Color.white;
        counter.m_AlarmColor = Color.red;
        counter.m_RefreshPerfEveryFrame = true;
        go.SetActive(true);
        Play.Frames(2);

        // 305 needs three digits, so the fourth cell is hidden, and with alignment on the cells
        // sit at x = 1, 0, -1 and -2.
        Assert.Equal(new[] { new Vector2(0.25f, 0.25f), Vector2.zero, new Vector2(0.75f, 0) }, counter.m_Digits.Take(3).Select(Offset));
        Assert.Equal(new[] { true, true, true, false }, counter.m_Digits.Select(d => d.gameObject.activeSelf));
        Assert.Equal(new[] { 1.0f, 0.0f, -1.0f, -2.0f }, counter.m_Digits.Select(d => d.transform.localPosition.x));
        Color alarm = counter.m_Digits[0].material.GetColor("_TintColor");
        // 305 is below the alarm value 500, and the first digit's tint is expected to have lost
        // green, so it is no longer plain white.
        Assert.InRange(alarm.g, 0.0f, 0.6f);

        // With refresh every frame on, a changed pref is picked up within two frames; 600 is above
        // 500 and the tint returns to white.
        PlayerPrefs.SetInt("FC", 600);
        Play.Frames(2);
        Assert.Equal(600, counter.m_Count);
        Assert.Equal(Color.white, counter.m_Digits[0].material.GetColor("_TintColor"));
    }

    [Fact]
    public void T6_PUTimerShowsIconFrameAndColourUntilTimeRunsOut()
    {
        Play.Reset();
        var go = new GameObject("Timer");
        go.SetActive(false);
        go.AddComponent<MeshRenderer>();
        PUTimer timer = go.AddComponent<PUTimer>();
        timer.m_Icon = Part("icon", go.transform, Vector3.zero, 1.0f);
        timer.m_IconIndex = 6;
        timer.m_Time = 10.0f;
        timer.m_Negative = true;
        go.SetActive(true);
        Play.Frames(2);

        Assert.Equal(new Vector2(0.5f, 0.25f), Offset(timer.m_Icon.transform));
        Assert.Equal(new Vector2(0.75f, 0.5f), Offset(timer));
        // With Unity's red and yellow this is about (0.7, 0.14, 0.002, 0.7), expected on both the
        // timer and its icon.
        Color negative = Color.red * 0.55f + Color.yellow * 0.15f;
        Assert.Equal(negative, timer.GetComponent<MeshRenderer>().material.GetColor("_TintColor"));
        Assert.Equal(negative, timer.m_Icon.GetComponent<MeshRenderer>().material.GetColor("_TintColor"));
        // Eleven seconds outlast the ten-second timer: the timer's offset moves to (0, 1) and the
        // icon greys to gray * 0.5, that is (0.25, 0.25, 0.25, 0.5).
        Play.Seconds(11);
        Assert.Equal(new Vector2(0, 1), Offset(timer));
        Assert.Equal(Color.gray * 0.5f, timer.m_Icon.GetComponent<MeshRenderer>().material.GetColor("_TintColor"));
    }

    [Fact]
    public void T7_SelectorTurnsOnSeededChoiceAndTActivatorTurnsAllOn()
    {
        Play.Reset();
        // New objects start active, so the selector must turn off the unchosen ones, while the
        // TActivator targets start off.
        GameObject[] chosen = Enumerable.Range(0, 5).Select(i => new GameObject("s" + i)).ToArray();
        GameObject[] all = Enumerable.Range(0, 3).Select(i => new GameObject("t" + i)).ToArray();
        foreach (GameObject go in all)
            go.SetActive(false);
        var host = new GameObject("Host");
        host.SetActive(false);
        Selector selector = host.AddComponent<Selector>();
        selector.m_Objects = chosen;
        selector.m_MinNoSelected = 1;
        host.AddComponent<TActivator>().m_Objects = all;
        host.SetActive(true);
        Play.Frames(1);

        // Count 1 + GetRandomIDX(111, 1, 5) = 2; the two highest GetRandom(37, i) are objects 0 and 2.
        Assert.Equal(2, selector.m_NoSelected);
        Assert.Equal(new[] { true, false, true, false, false }, chosen.Select(go => go.activeSelf));
        // TActivator must turn on every object in its list.
        Assert.All(all, go => Assert.True(go.activeSelf));
    }

    [Fact]
    public void T8_TurnFaceToCameraAndUVAnimator()
    {
        Play.Reset();
        var cam = new GameObject("Cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 1.5f, -5);
        var parent = new GameObject("Holder");
        parent.transform.position = new Vector3(3, 1, 0);
        var board = new GameObject("Board");
        board.transform.parent = parent.transform;
        TurnFaceToCamera face = board.AddComponent<TurnFaceToCamera>();
        face.m_BaseShift = Vector3.up;
        UVAnimator uv = board.AddComponent<UVAnimator>();
        uv.m_Material = new Material((Shader)null);
        uv.m_Speed = new Vector2(1.0f, 0.5f);
        Play.Frames(60);

        // The board sits under a holder at (3, 1, 0), and the base shift of one unit up puts it at
        // (3, 2, 0).
        Near(new Vector3(3, 2, 0), board.transform.position);
        // The camera lies at (-3, -0.5, -5) from the board, but the expected forward is (-3, 0,
        // -5), so the board turns about the vertical only.
        Assert.True(Vector3.Angle(board.transform.forward, new Vector3(-3, 0, -5)) < 0.01f);
        Vector2 offset = uv.m_Material.GetTextureOffset("_MainTex");
        Assert.Equal(0.2f, offset.x, 3);
        Assert.Equal(0.6f, offset.y, 3);
    }

    [Fact]
    public void T9_LightsFadeThenDestroyAndLoopRespawnsEffect()
    {
        Play.Reset();
        var light = new GameObject("Light", typeof(Light), typeof(lightScript));
        var longLight = new GameObject("LongLight", typeof(Light), typeof(lightScriptLong));
        var fx = new GameObject("fx");
        var loop = new GameObject("Loop");
        loop.transform.position = new Vector3(1, 2, 3);
        loop.SetActive(false);
        loopScript looper = loop.AddComponent<loopScript>();
        looper.chosenEffect = fx;
        looper.loopTimeLimit = 0.5f;
        loop.SetActive(true);

        // Frame tally: the effect is cloned at the loop's position on frame 1; the short light is
        // dimmed at frame 23 and gone at 24; the first clone is gone and a new one exists by frame
        // 33; the long light lasts through frame 66 and is gone at 67.
        Play.Frames(1);
        GameObject first = GameObject.Find("fx(Clone)");
        Near(new Vector3(1, 2, 3), first.transform.position);
        Play.Frames(22);
        Assert.True(light && light.GetComponent<Light>().intensity < 1.0f);
        Play.Frames(1);
        // Destroyed objects compare equal to null through Unity's == overload, while a bare object
        // in a bool test means it is still alive.
        Assert.True(light == null && longLight);
        Play.Frames(9);
        Assert.True(first == null);
        Assert.NotNull(GameObject.Find("fx(Clone)"));
        Play.Frames(66 - 33);
        Assert.True(longLight);
        Play.Frames(1);
        Assert.True(longLight == null);
    }

    [Fact]
    public void T10_WheelSpinsWithArrowKeysAndMotionAmountIsClamped()
    {
        Play.Reset();
        var go = new GameObject("Wheel");
        Rigidbody body = go.AddComponent<Rigidbody>();
        ExampleWheelController wheel = go.AddComponent<ExampleWheelController>();
        wheel.acceleration = 10.0f;
        wheel.motionVectorRenderer = go.AddComponent<MeshRenderer>();
        Material material = wheel.motionVectorRenderer.material;
        try
        {
            Input.SetKey(KeyCode.UpArrow, true);
            Play.Seconds(1);
            // After one second the motion amount is about 0.12; after ten more the angular
            // velocity settles at -100 about x and the amount is capped at 0.25.
            Assert.Equal(0.12f, material.GetFloat("_MotionAmount"), 2);
            Play.Seconds(10);
            Assert.Equal(-100.0f, body.angularVelocity.x, 2);
            Assert.Equal(0.25f, material.GetFloat("_MotionAmount"));
            Input.SetKey(KeyCode.UpArrow, false);
            // Reversing for twenty seconds drives the amount to the opposite cap, -0.25.
            Input.SetKey(KeyCode.DownArrow, true);
            Play.Seconds(20);
            Assert.Equal(-0.25f, material.GetFloat("_MotionAmount"));
        }
        finally
        {
            // Keys are released even if an assert fails, so later tests do not start with an arrow
            // held.
            Input.SetKey(KeyCode.UpArrow, false);
            Input.SetKey(KeyCode.DownArrow, false);
        }
    }

    [Fact]
    public void L1_ToolsLinesSeededRandomsAndShapes()
    {
        Play.Reset();
        // (3, 0, 0) and 4 are the foot and distance of (3, 4, 0) from the x axis, the line through
        // the first two arguments.
        Assert.Equal(new Vector3(3, 0, 0), Tools.NearestPointOnLine(Vector3.zero, new Vector3(2, 0, 0), new Vector3(3, 4, 0)));
        Assert.Equal(4.0f, Tools.DistanceToLine(Vector3.zero, new Vector3(2, 0, 0), new Vector3(3, 4, 0)), 5);
        // GetRandom is deterministic for the current seed, so an exact value is pinned.
        Assert.Equal(5840 / 11699.0f, Tools.GetRandom(1, 0));
        Assert.Equal(1.0f, Tools.GetRandomV(3, 4).magnitude, 5);
        Assert.Equal(Tools.GetRandomV(3, 4), Tools.GetRandomV(3, 4));
        Assert.InRange(Tools.GetRandomIDX(111, 1, 5), 0, 4);
        // A count of zero yields -1 instead of an index.
        Assert.Equal(-1, Tools.GetRandomIDX(111, 1, 0));
        try
        {
            Tools.SetSeed(7);
            // After SetSeed(7) the first value is 49 % 11699 / 11699.
            Assert.Equal(Math.Abs(7 * 7) % 11699 / 11699.0f, Tools.GetRandom(1, 0));
        }
        finally
        {
            // The seed is put back to 1573 even on failure, so the seed set here does not leak
            // into other tests.
            Tools.SetSeed(1573);
        }
        // -0.25 wraps to 0.75.
        Assert.Equal(0.75f, Tools.Mod01(-0.25f));
        Assert.Equal(0.5f, Tools.CosFun(0.5f), 5);
        Assert.Equal(1.0f, Tools.CosFun(3.0f), 5);
        Assert.Equal(1.0f, Tools.Cos2Fun(0.5f), 5);
        Assert.Equal(1.0f, Tools.SinPowFun(0.25f), 5);
        // The name is the prefix followed by a number from 1 to the count.
        Assert.Contains(Tools.GetRandomAudioName("hit", 3), new[] { "hit1", "hit2", "hit3" });
    }

    [Fact]
    public void L2_MaterialFactoryCachesNamesThrowsAndDisposes()
    {
        Play.Reset();
        var factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        // The same shader name returns the cached instance.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        // The name takes the last path segment after a PostFX prefix; a name without slashes is
        // used whole.
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal("PostFX - Plain", factory.Get("Plain").name);
        Assert.Throws<ArgumentException>(() => factory.Get(""));

        // After Dispose the material is still alive until a frame runs, then compares equal to
        // null, and a later Get builds a new one, so the cache was emptied.
        factory.Dispose();
        Assert.True(bloom);
        Player.Frame();
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void L3_AndroidPlatformInitializesWithAnIdAndRejectsAnEmptyOne()
    {
        Play.Reset();
        var platform = new AndroidPlatform();
        Assert.True(platform.Initialize("123"));
        Request<Oculus.Platform.Models.PlatformInitialize> request = platform.AsyncInitialize("123");
        // Each AsyncInitialize call gets its own request ID.
        Assert.NotEqual(request.RequestID, platform.AsyncInitialize("123").RequestID);
        // An empty or null app ID throws UnityException on both the blocking and the async path.
        Assert.Throws<UnityException>(() => platform.Initialize(""));
        Assert.Throws<UnityException>(() => platform.AsyncInitialize(null));
    }
}
