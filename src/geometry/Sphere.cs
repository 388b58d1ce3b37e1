using System;
using System.Linq;

namespace Smithy {
    public class Sphere : Geometry {

        private Point center;
        private double radius;

        public Sphere(Point c, double r) {
            this.center = c;
            this.radius = r;
            this.setDefaultMaterial();
        }

        /// <summary>
        /// For a ray, returns a Ray at the nearest forward hit with the outward unit normal.
        /// Returns Null on a miss or for any other geometry.
        /// </summary>
        public override Geometry findIntersectionWith(Geometry geometry)
        {
            Geometry r0 = new Null();
            double dist = 0;
            if (geometry is Ray)
            {
                Ray r = (Ray)geometry;
                
                Vector centerVector = new Vector(center,r.getOrigin());
                // centerVector runs from the ray origin to the center, so dist is how far along
                // the unit direction the closest approach lies; a negative value means the center
                // is behind.
                dist = r.getDirection().dotProduct(centerVector);
                //this point determines whether or not we will surely hit if we already are passing the closest point
                //(distance from center to ray origin is >= sphere radius)

                bool insideSphere = false;
                // From inside the sphere a hit is certain, and it is the far root, hence the
                // square root is added below.
                if (new Vector(center, r.getOrigin()).getMagnitude() < radius) {
                    insideSphere = true;
                }
                else 
                if (dist < 0) { return r0; }

                    //square the two numbers
                    double sq = radius * radius + dist * dist;
                    //subtract center-to-sphere-origin magnitude
                    double sq2 = sq - Math.Pow(centerVector.getMagnitude(), 2);
                    //dist is the distance along the ray at which we intersect
                    if (sq2 < 0) { return r0; }
                    // sq2 is radius squared minus the squared distance from the center to the ray.
                    // Example: origin (0,0,0), direction (0,0,1), center (0,0,5) and radius 1 give
                    // dist 5, sq2 1 and a hit at 4.
                    if (!insideSphere)
                    { dist -= Math.Sqrt(sq2); }
                    else
                    { dist += Math.Sqrt(sq2); }
                    Vector intersectdisplacement = new Vector(r.getOrigin()).add(r.getDirection().multiply(dist));

                    // Points from the center to the hit, so the normal faces outward even when the
                    // ray starts inside.
                    Vector intersection = intersectdisplacement.subtract(new Vector(center)).multiply(1 / radius);
                    intersection.normalize();

                    Ray requestedIntersection = new Ray(intersectdisplacement.asPoint(), intersection);
                    return requestedIntersection;
            }

            return r0;
        }


    }
}
