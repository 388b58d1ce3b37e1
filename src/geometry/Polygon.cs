using System.Collections.Generic;
using System.Linq;
using System;

namespace Smithy {
    /// <summary>
    /// Vertices run in order around a flat outline. The given list is kept as is, so changes to it
    /// or calls to add reshape the polygon.
    /// </summary>
    public class Polygon : Geometry {

        private List<Point> points;

        public Polygon() {
            this.points = new List<Point>();
            setDefaultMaterial();
        }

        public Polygon(List<Point> pts) {
            this.points = pts;
            setDefaultMaterial();
        }

        public void add(Point pt)
        {
            this.points.Add(pt);
        }

        /// <summary>
        /// For a ray, returns a Ray at the hit point along a unit normal facing back toward the
        /// ray, or Null on a miss.
        /// </summary>
        public override Geometry findIntersectionWith(Geometry geometry)
        {
            if (geometry is Ray)
            {
                if (points.Count < 3) { return new Null(); }
                Ray ray = (Ray)geometry;

                // The plane comes from the first three vertices, and the rest are assumed to lie
                // on it. If those three are collinear, the normal stays zero, denom is 0 and the
                // result is Null.
                Vector normal = new Vector(points[0], points[2]).crossProduct(new Vector(points[1], points[2]));
                normal.normalize();
                double denom = normal.dotProduct(ray.getDirection());

                if (denom == 0) { return new Null(); }

                double planeDistance = new Vector(points[0]).dotProduct(normal);

                // t solves normal·(origin + t·dir) = planeDistance; t <= 0 rejects planes behind
                // the origin and hits at the origin itself.
                double t = -1 * (normal.dotProduct(new Vector(ray.getOrigin())) - planeDistance) / denom;
                if (t <= 0)
                {
                    return new Null();
                };
                // Flips the normal to face the incoming ray, whatever the vertex winding.
                if (denom > 0) { normal = new Vector().subtract(normal); }
                Point hit = new Vector(ray.getOrigin()).add(ray.getDirection().multiply(t)).asPoint();
                Ray outputRay = new Ray(hit,normal);

                //This is the surface we are inspecting to check if this point lies in this polygon!

                //Choose maximal axis to project onto
                //Map all input points to a 2D vector relative to the new plane to which we will project
                //** The quadrant of the 2D vector that the input ray lies in will determine how many
                //** times we cross the polygon's edges

                int maximalAxis = 0;
                // Dropping the axis where the normal is largest keeps the projected outline from
                // collapsing; a plane facing along x is projected onto y and z.
                double absmax = 0;
                if (Math.Abs(normal.getY()) > absmax) { absmax = Math.Abs(normal.getY()); maximalAxis = 1; }
                if (Math.Abs(normal.getZ()) > absmax) { absmax = Math.Abs(normal.getZ()); maximalAxis = 2; }

                List<Point> projectedPoints = new List<Point>();
                for (int i = 0; i < points.Count; i++)
                {
                    // Moving the hit point to the 2D origin turns the test into counting edges
                    // that cross the positive x axis; an odd count means inside.
                    Point shifted = new Vector(points[i]).subtract(new Vector(hit)).asPoint();
                    if (maximalAxis == 0) { shifted = new Point(shifted.getY(), shifted.getZ(), 0); }
                    else
                    if(maximalAxis == 1) { shifted = new Point(shifted.getX(), shifted.getZ(), 0); }
                    else {shifted = new Point(shifted.getX(), shifted.getY(), 0);}
                    projectedPoints.Add(shifted);
                }

                int quadrantCrossings = 0;
                for (int i = 0; i < projectedPoints.Count; i++) {
                    double y1 = projectedPoints[i].getY();
                    double x1 = projectedPoints[i].getX();
                    double y2 = 0;
                    double x2 = 0;
                    if ( i == projectedPoints.Count - 1) { //this is the last pair!
                        y2 = projectedPoints[0].getY();
                        x2 = projectedPoints[0].getX();
                    }
                    else { 
                        y2 = projectedPoints[i+1].getY();
                        x2 = projectedPoints[i+1].getX();
                    }
                    
                    // Only edges that strictly straddle the x axis count, so vertices with y
                    // exactly 0 are not counted.
                    if (y1*y2 < 0) {
                        if (x2 > 0 && x1 > 0) {
                            quadrantCrossings++; //this crossing doesn't do a whole lot of work. We already know this crossing lies in the first quadrant!
                            continue;
                        }
                        else {
                            //This edge crosses both negative and positive y values. Fortunately, we can determine if it crosses both axes
                            //by looking at where the line between them intercepts the positive x axis.
                            double posXInterpGuess = x1 - y1 * (x2 - x1) / (y2 - y1);
                            // Example: the edge from (-1,-1) to (3,1) crosses at x = -1 + 1*4/2 =
                            // 1, which counts.
                            if (posXInterpGuess > 0) { quadrantCrossings++; }

                        }
                    }
                }
                if (quadrantCrossings % 2 == 0) {
                    return new Null();
                }
                return outputRay;
            }
            throw new System.NotImplementedException();
        }
    }
}
