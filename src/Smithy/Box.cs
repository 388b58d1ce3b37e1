using System;

namespace Smithy
{
	/// <summary>
	/// Axis-aligned box. The constructor sorts the corners so that upperCorner holds the larger
	/// value on every axis and lowerCorner the smaller.
	/// </summary>
	public class Box : Geometry
	{
		private Point upperCorner;
		private Point lowerCorner;

		private Plane[] intersectionPlanes;

		private const double tolerance = 1e-9;//allows for rounding in a point where a ray meets a face

		/// <summary>
		/// Corners may be given in any order. For example, (1,5,0) and (3,2,4) give lowerCorner
		/// (1,2,0) and upperCorner (3,5,4).
		/// </summary>
		public Box(Point corner1, Point corner2)
		{
			double upperX = Math.Max (corner1.getX (), corner2.getX ());
			double lowerX = Math.Min (corner1.getX (), corner2.getX ());
			double upperY = Math.Max (corner1.getY (), corner2.getY ());
			double lowerY = Math.Min (corner1.getY (), corner2.getY ());
			double upperZ = Math.Max (corner1.getZ (), corner2.getZ ());
			double lowerZ = Math.Min (corner1.getZ (), corner2.getZ ());

			this.upperCorner = new Point(upperX, upperY, upperZ);
			this.lowerCorner = new Point(lowerX, lowerY, lowerZ);

			// One plane per face, each with an outward normal. The +x, +y and +z faces pass
			// through upperCorner; the -x, -y and -z faces pass through lowerCorner.
			this.intersectionPlanes = new Plane[6];
			intersectionPlanes [0] = new Plane (new Vector (0, 0, 1), upperCorner);
			intersectionPlanes [1] = new Plane (new Vector (0, 0, -1), lowerCorner);
			intersectionPlanes [2] = new Plane (new Vector (0, 1, 0), upperCorner);
			intersectionPlanes [3] = new Plane (new Vector (0, -1, 0), lowerCorner);
			intersectionPlanes [4] = new Plane (new Vector (1, 0, 0), upperCorner);
			intersectionPlanes [5] = new Plane (new Vector (-1, 0, 0), lowerCorner);


		}

		public override Geometry findIntersectionWith(Geometry other)
		{
			if (other is Point) {
				Point p = (Point)other;

				// The bounds are widened by tolerance on both sides, so a face hit computed with
				// rounding error still counts as inside.
				if (p.getX () <= this.upperCorner.getX () + tolerance &&
					p.getY () <= this.upperCorner.getY () + tolerance &&
					p.getZ () <= this.upperCorner.getZ () + tolerance && 
					p.getX () >= this.lowerCorner.getX () - tolerance &&
					p.getY () >= this.lowerCorner.getY () - tolerance &&
					p.getZ () >= this.lowerCorner.getZ () - tolerance) {
					return new Point (p.getX (), p.getY (), p.getZ ());
				}
			} else if (other is Ray) {
				Ray r = (Ray)other;
				// Ray path: first test whether the ray's origin lies within the box.
				Geometry g = this.findIntersectionWith (r.getOrigin ());

				if(g is Point){ //if the origin is inside this volume
					// Tests the point one direction step from the origin. If it is also inside,
					// that point is returned without testing the faces.
					g = this.findIntersectionWith(r.getDirection().add(new Vector(r.getOrigin())).asPoint());
					if(g is Point){ //if the first direction vector is inside this object...
						return g; //then the first direction vector is the ray's intersection point with this object
					}
				}

				// Otherwise the face hit nearest the ray's origin wins.
				double closestDistance = Double.MaxValue;
				Point closestIntersect = null;
				for(int i = 0; i < intersectionPlanes.Length; i++){
					Geometry possibleIntersect = intersectionPlanes [i].findIntersectionWith (r);
					if (possibleIntersect is Ray) {
						Point testIntersect = ((Ray)possibleIntersect).getOrigin ();
						double testDistance = r.getOrigin ().distanceTo (testIntersect);
						//a plane is hit only where the ray meets the face that lies in it
						if (testDistance < closestDistance && this.findIntersectionWith (testIntersect) is Point) {
							closestDistance = testDistance;
							closestIntersect = testIntersect;
						}
					}
				}

				if(closestIntersect != null){
					return closestIntersect;
				}
			}
			// Returned when nothing is hit or when the geometry is neither a Point nor a Ray.
			return new Null();
		}
	}
}
