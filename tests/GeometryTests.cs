/*
 * Checks the camera, height map, box and plane against cases worked out by hand, so a change in
 * axis order, cell size or which way a normal faces fails here.
 */
using System;
using Smithy;
using Xunit;

// The rules the game rests on: the player's camera, the terrain's height map and the shapes it is hit with.
public class GeometryTests
{
    static void AssertAt(double x, double y, double z, Point p)
    {
        Assert.Equal(x, p.getX(), 6);
        Assert.Equal(y, p.getY(), 6);
        Assert.Equal(z, p.getZ(), 6);
    }

    [Fact]
    public void CameraTurnsMovesAndClampsItsPitch()
    {
        // The eye starts at the origin facing +x with z up; a quarter turn of heading swings the
        // look-at point to (0,1,0), and right of +y is then +x.
        Camera camera = new Camera(new Point(1, 0, 0), new Point(0, 0, 0), new Vector(0, 0, 1));
        camera.incrementHeading(Math.PI / 2);
        AssertAt(0, 1, 0, camera.getLookAt());

        camera.moveForward(2);
        AssertAt(0, 2, 0, camera.getLookFrom());
        camera.moveRight(1);
        AssertAt(1, 2, 0, camera.getLookFrom());
        camera.moveUp(0.5);
        AssertAt(1, 2, 0.5, camera.getLookFrom());
        AssertAt(1, 3, 0.5, camera.getLookAt());
        Assert.Equal(Math.PI / 2, camera.getHeading(), 6);

        camera.incrementPitch(10);
        Assert.InRange(camera.getPitch(), Math.PI / 2 - 0.001, Math.PI / 2 - 0.000001);
        camera.incrementPitch(-20);
        Assert.InRange(camera.getPitch(), -Math.PI / 2 + 0.000001, -Math.PI / 2 + 0.001);

        Camera given = new Camera(100, 100, new Point(0, 1, 0), new Point(0, 0, 0), new Vector(0, 0, 1), 45);
        given.moveForward(1);
        AssertAt(0, 1, 0, given.getLookFrom());
    }

    [Fact]
    public void HeightMapMapsWorldCoordinatesAndIsHitOnlyInsideItsBounds()
    {
        // A 16 by 8 map is centred on the origin at 0.1 world units per cell: x 0.35 gives 8 + 3.5
        // = 11.5, truncated to 11, and y −0.15 gives 4 − 1.5 = 2.5, truncated to 2; cell (11,2)
        // maps back to ((11−8)·0.1, (2−4)·0.1).
        HeightMap map = new HeightMap(16, 8);
        Assert.Equal(8u, map.toHeightMapX(0));
        Assert.Equal(11u, map.toHeightMapX(0.35));
        Assert.Equal(2u, map.toHeightMapY(-0.15));
        Point cell = map.getAsPoint(11, 2);
        AssertAt(0.3, -0.2, 0.1 * map.getHeightAt(11, 2), cell);

        Geometry hit = map.findIntersectionWith(new Ray(new Point(0.35, -0.15, 100), new Vector(0, 0, -1)));
        AssertAt(cell.getX(), cell.getY(), cell.getZ(), (Point)hit);
        Assert.IsNotType<Point>(map.findIntersectionWith(new Ray(new Point(100, 0, 100), new Vector(0, 0, -1))));
        Assert.IsNotType<Point>(map.findIntersectionWith(new Ray(new Point(0.35, -0.15, 100), new Vector(0, 0, 1))));

        double[][] larger = new double[32][];
        for (int x = 0; x < 32; x++)
            larger[x] = new double[16];
        // A 32 by 16 grid widens the bounds, so (1.5,0.7) maps to cell (31,15), inside the new map
        // though outside the old one.
        map.setHeightMap(larger);
        AssertAt(1.5, 0.7, 0, (Point)map.findIntersectionWith(new Ray(new Point(1.5, 0.7, 100), new Vector(0, 0, -1))));
    }

    [Fact]
    public void BoxIsHitOnItsNearestFaceOrFromInside()
    {
        Box box = new Box(new Point(2, 2, 2), new Point(0, 0, 0));
        AssertAt(1, 1, 0, (Point)box.findIntersectionWith(new Ray(new Point(1, 1, -5), new Vector(0, 0, 1))));
        AssertAt(1, 1, 2, (Point)box.findIntersectionWith(new Ray(new Point(1, 1, 7), new Vector(0, 0, -1))));
        AssertAt(1, 1, 1.5, (Point)box.findIntersectionWith(new Ray(new Point(1, 1, 0.5), new Vector(0, 0, 1))));
        Assert.IsNotType<Point>(box.findIntersectionWith(new Ray(new Point(1, 1, -5), new Vector(0, 0, -1))));
        Assert.IsNotType<Point>(box.findIntersectionWith(new Ray(new Point(5, 1, -5), new Vector(0, 0, 1))));
        // The ray reaches y = 0 at t = 1.7/2.4, where x = −1.4 + 2.1·1.7/2.4 = 0.0875 and z ≈ 1.43
        // lie in the box; it meets x = 0 and z = 2 earlier, but outside the box there.
        AssertAt(0.0875, 0, 3.2 - 2.5 * 1.7 / 2.4, (Point)box.findIntersectionWith(new Ray(new Point(-1.4, -1.7, 3.2), new Vector(2.1, 2.4, -2.5))));
    }

    [Fact]
    public void PlaneIsHitAheadButNotBehindOrAlongside()
    {
        Plane plane = new Plane(new Vector(0, 0, 2), new Point(5, 5, 1));
        // The hit comes back as a ray from the hit point along the unit normal on the side the ray
        // came from, here −z.
        Ray hit = (Ray)plane.findIntersectionWith(new Ray(new Point(0, 0, 0), new Vector(0.5, 0, 1)));
        AssertAt(0.5, 0, 1, hit.getOrigin());
        AssertAt(0, 0, -1, hit.getDirection().asPoint());
        Assert.IsNotType<Ray>(plane.findIntersectionWith(new Ray(new Point(0, 0, 0), new Vector(0, 0, -1))));
        Assert.IsNotType<Ray>(plane.findIntersectionWith(new Ray(new Point(0, 0, 0), new Vector(1, 0, 0))));
    }
}
