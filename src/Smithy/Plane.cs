namespace Smithy
{
	public class Plane : Geometry
	{
		private Vector normal;//the direction at a right angle to the plane on each part of its surface
		private Point pointOnPlane;//any point on the plane

		/// <summary>
		/// The normal is made unit length here. The material starts at the defaults.
		/// </summary>
		public Plane(Vector normal, Point pointOnPlane){
			this.normal = normal;
			this.normal.normalize ();
			this.pointOnPlane = pointOnPlane;
			this.setDefaultMaterial();
		}


		/* In this case, determine where the ray will intersect with the surface of this plane.
		 */
		public override Geometry findIntersectionWith(Geometry other)
		{
			if (other is Ray) {
				Ray r = (Ray)other;

				this.normal.normalize ();
				double directionCosine = this.normal.dotProduct (r.getDirection ());
				// Only an exact zero counts as parallel.
				if (directionCosine == 0) //if ray is facing parallel to the plane
				{
					return new Null ();
				}

				//distance of the plane from the origin along its normal
				double planeDistance = new Vector(pointOnPlane).dotProduct(normal);

				// - ((N dot Q - d) / V dot N) = t. This parameterized equation gives
				//the point on the surface t distance along the ray.
				double t = -(normal.dotProduct(new Vector(r.getOrigin())) - planeDistance) / directionCosine;
				// Hits behind the origin, or at the origin itself, are not counted. For example, a
				// ray from (0,0,0) along (0,0,1) meets z = 2 at t = -(0 - 2) / 1 = 2, giving the
				// point (0,0,2).
				if (t <= 0) //to stop the ray from going backwards
				{
					return new Null();
				}
				// This reassigns the field, so the flipped normal stays for later calls.
				if(directionCosine > 0){//flip the normal to face against the ray
					normal = new Vector().subtract(normal);
				}
				Point intersectionPoint = new Vector(r.getOrigin()).add (r.getDirection ().multiply (t)).asPoint ();
				// The result is a Ray starting at the hit point and pointing along the normal. Box
				// uses only its origin.
				return new Ray(intersectionPoint, normal);
			}
			return new Null();
		}
    }
}
