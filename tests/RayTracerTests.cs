/*
 * Tests the ray tracer end to end and piece by piece. Scene text is written to a temporary file
 * and read by SceneParser, which logs to a TextBox, or by World.loadSceneFromFile; the World is
 * then rendered and its pixels checked. Other tests call the intersection, shadow and colour
 * routines directly on hand-worked geometry.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Smithy;
using Point = Smithy.Point;
using Xunit;

public class RayTracerTests
{
    static string SceneFile(string text)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, text);
        return file;
    }

    /// <summary>
    /// Shared camera lines: eye at (0,0,1) looking at the origin with +y up and field of view 28;
    /// individual tests patch single lines with Replace.
    /// </summary>
    const string Camera = "CameraLookAt 0 0 0\nCameraLookFrom 0 0 1\nCameraLookUp 0 1 0\nFieldOfView 28\n";

    [Fact]
    public void ParsedSceneRendersItsSphereOverTheBackground()
    {
        TextBox debug = new TextBox();
        // The last line is no known keyword; parsing continues and reports it in the debug box.
        World world = new SceneParser().parse(SceneFile(Camera +
            "DirectionToLight 0 0 1 LightColor 1 1 1\nAmbientLight 0.1 0.1 0.1\nBackgroundColor 0 0 1\n" +
            "Sphere Center 0 0 0 Radius 0.2 Material Diffuse 1 0 0 SpecularHighlight 1 1 1 PhongConstant 32\n" +
            "Nonsense here\n"), debug);
        Bitmap picture = world.rayTrace(2);

        Assert.Contains("Unrecognized token: Nonsense here", debug.Text);
        Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), picture.GetPixel(5, 5).ToArgb());
        Color sphere = picture.GetPixel(180, 220);
        Assert.True(sphere.R > 200 && sphere.G < 100 && sphere.B < 100, sphere.ToString());
        // Light and eye both lie on +z, so the highlight sits where the sphere faces the eye, and
        // its white specular term lifts green and blue over the red diffuse colour.
        Color highlight = picture.GetPixel(200, 200);
        Assert.True(highlight.G > 200 && highlight.B > 200, highlight.ToString());
    }

    [Fact]
    public void SphereSeenFromFurtherAwayStaysRound()
    {
        Bitmap picture = new SceneParser().parse(SceneFile(Camera.Replace("From 0 0 1", "From 0 0 2") +
            "DirectionToLight 0 0 1 LightColor 1 1 1\nAmbientLight 0.1 0.1 0.1\nBackgroundColor 0 0 1\n" +
            "Sphere Center 0 0 0 Radius 0.3 Material Diffuse 1 0 0 SpecularHighlight 0 0 0 PhongConstant 1\n"), new TextBox()).rayTrace(1);
        // A pixel with zero blue is on the red sphere, not the blue background; a round image
        // needs row and column counts within two of each other, and more than 20 shows the sphere
        // is visible at all.
        int across = 0, down = 0;
        for (int k = 0; k < picture.Width; k++)
            if (picture.GetPixel(k, picture.Height / 2).B == 0) across++;
        for (int k = 0; k < picture.Height; k++)
            if (picture.GetPixel(picture.Width / 2, k).B == 0) down++;
        Assert.True(down > 20, down.ToString());
        Assert.InRange(across, down - 2, down + 2);
    }

    [Fact]
    public void EachKindOfSceneLineIsTaken()
    {
        string file = SceneFile(Camera.Replace("LookAt 0 0 0", "LookAt 0 0 -2") +
            "DirectionToLight 0 0 2 LightColor 1 0.5 0\n" +
            "Sphere Center 1 2 3 Radius 0.5 Material Diffuse 1 0 0 SpecularHighlight 0 1 0 PhongConstant 32 Reflective 0.2 0.2 0.2 Transparent 0.4 0.4 0.4 IndexOfRefraction 1.5\n" +
            "Triangle 0 0 0 1 0 0 0 1 0 Material Diffuse 0 0 1 SpecularHighlight 1 1 1 PhongConstant 4\n" +
            "Triangle 0 0 0 1 0 0 0 1 0\n");
        TextBox debug = new TextBox();
        World parsed = new SceneParser().parse(file, debug);

        // Fractional channels are scaled to 0–255 and truncated: 0.2 becomes 51, 0.4 becomes 102.
        // Three geometries means the triangle with no Material line is still added.
        Assert.Contains("Sphere Center ( 1, 2, 3 ) Radius 0.5 Diffuse [255,0,0] Specular [0,255,0] PhongConstant 32 Reflective [51,51,51] Transparent [102,102,102] IndexOfRefraction 1.5", debug.Text);
        Assert.Contains("Triangle ( 0, 0, 0 ) ( 1, 0, 0 ) ( 0, 1, 0 )  Diffuse [0,0,255]", debug.Text);
        Assert.Contains("Added 3 geometries.", debug.Text);
        Assert.Equal(-2, parsed.getCamera().getLookAt().getZ());
        Assert.Equal(1, parsed.getCamera().getLookFrom().getZ());
        Assert.Equal(1, parsed.getCamera().getLookUp().getY());
        Assert.Equal(28, parsed.getCamera().getFieldOfView());
        // DirectionToLight 0 0 2 is stored normalised, z 1; LightColor 0.5 gives 127 since 127.5
        // is truncated.
        Assert.Equal(1, parsed.getLight().getDirectionToLight().getZ());
        Assert.Equal(Color.FromArgb(255, 127, 0).ToArgb(), parsed.getLight().getLightColor().getColor().ToArgb());
        Assert.Equal(Color.Black.ToArgb(), parsed.rayTrace(1).GetPixel(0, 0).ToArgb());

        World loaded = new World();
        loaded.loadSceneFromFile(file);
        Assert.Equal(3, loaded.getMatterCount());
        Assert.Equal(-2, loaded.getCamera().getLookAt().getZ());
        Assert.Equal(loaded.getLight().getLightColor().getColor().ToArgb(), parsed.getLight().getLightColor().getColor().ToArgb());

        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as decimal separator; reloading must still read 0.5 as a
        // half, and finally restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            loaded.loadSceneFromFile(file);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal(Color.FromArgb(255, 127, 0).ToArgb(), loaded.getLight().getLightColor().getColor().ToArgb());
    }

    [Fact]
    public void SphereIsHitFromOutsideAndInsideAndMissed()
    {
        // Radius 1 centred at z −5: from the origin down −z the first hit is z −4 with outward
        // normal +z; from inside at −5.5 the far surface at −6 returns normal −z.
        Sphere sphere = new Sphere(new Point(0, 0, -5), 1);
        Ray outside = (Ray)sphere.findIntersectionWith(new Ray(new Point(), new Vector(0, 0, -1)));
        Assert.Equal(-4, outside.getOrigin().getZ(), 6);
        Assert.Equal(1, outside.getDirection().getZ(), 6);
        Ray inside = (Ray)sphere.findIntersectionWith(new Ray(new Point(0, 0, -5.5), new Vector(0, 0, -1)));
        Assert.Equal(-6, inside.getOrigin().getZ(), 6);
        Assert.Equal(-1, inside.getDirection().getZ(), 6);
        Assert.IsNotType<Ray>(sphere.findIntersectionWith(new Ray(new Point(), new Vector(0, 0, 1))));
        Assert.IsNotType<Ray>(sphere.findIntersectionWith(new Ray(new Point(2, 0, 0), new Vector(0, 0, -1))));
    }

    [Fact]
    public void TriangleIsHitInsideFacingTheRayAndMissedOutside()
    {
        // The triangle lies in z = −1; (0.2,0.2) is inside since x + y < 1, (0.8,0.8) outside, and
        // the normal +z faces the oncoming ray.
        Polygon triangle = new Polygon();
        triangle.add(new Point(0, 0, -1));
        triangle.add(new Point(1, 0, -1));
        triangle.add(new Point(0, 1, -1));
        Ray hit = (Ray)triangle.findIntersectionWith(new Ray(new Point(0.2, 0.2, 0), new Vector(0, 0, -1)));
        Assert.Equal(-1, hit.getOrigin().getZ(), 6);
        Assert.Equal(1, hit.getDirection().getZ(), 6);
        Assert.IsNotType<Ray>(triangle.findIntersectionWith(new Ray(new Point(0.8, 0.8, 0), new Vector(0, 0, -1))));
        Assert.IsNotType<Ray>(triangle.findIntersectionWith(new Ray(new Point(0.2, 0.2, 0), new Vector(0, 0, 1))));
    }

    [Fact]
    public void PointIsInShadowOnlyBehindAnotherShape()
    {
        World world = new World();
        // With light from +z, the top of the lower sphere is blocked by the upper one, while the
        // upper sphere's top and a point three units aside have nothing above them.
        world.setLight(new Light(new Vector(0, 0, 1), Color.White));
        world.addMatter(new Sphere(new Point(0, 0, 0), 1));
        world.addMatter(new Sphere(new Point(0, 0, 5), 1));
        Assert.True(world.isInShadow(new Point(0, 0, 1), 0));
        Assert.False(world.isInShadow(new Point(0, 0, 6), 1));
        Assert.False(world.isInShadow(new Point(3, 0, 1), 0));

        World floor = new World();
        floor.setLight(new Light(new Vector(0, 0, 1), Color.White));
        floor.setAmbientColor(new MyColor(0, 0, 0));
        floor.setBackgroundColor(new MyColor(0, 0, 255));
        Plane plane = new Plane(new Vector(0, 0, 1), new Point(0, 0, -1));
        plane.setDiffuseColor(new MyColor(255, 0, 0));
        floor.addMatter(plane);
        Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), floor.traceRayTree(1, new Ray(new Point(), new Vector(0, 0, -1))).getColor().ToArgb());
        Assert.True(floor.isInShadow(new Point(0, 0, -2), 1));
    }

    [Fact]
    public void ColorArithmeticClampsEachChannel()
    {
        MyColor color = new MyColor(200, 100, 0);
        Assert.Equal(Color.FromArgb(255, 200, 0).ToArgb(), color.multiply(2).getColor().ToArgb());
        Assert.Equal(Color.FromArgb(0, 0, 0).ToArgb(), color.multiply(-1).getColor().ToArgb());
        Assert.Equal(Color.FromArgb(255, 200, 100).ToArgb(), color.add(new MyColor(100, 100, 100)).getColor().ToArgb());
        // Channels are scaled as fractions of 255 and truncated: 200·127/255 ≈ 99.6 gives 99;
        // multiply(2) and add clamp 400 and 300 to 255.
        Assert.Equal(Color.FromArgb(99, 100, 0).ToArgb(), color.multiply(new MyColor(127, 255, 255)).getColor().ToArgb());
    }
}
