/*
 * A mutable 3D point with getters, setters, conversions to an array or an OpenTK single-precision
 * Vector3, and a distance to another point; as a Geometry it supports no intersection test.
 */
using System;

namespace Smithy {
    public class Point : Geometry {
        private double x, y, z;

        public double getX() { return x; }
        public double getY() { return y; }
        public double getZ() { return z; }

        public Point(double p1, double p2, double p3)
        {
            x = p1;
            y = p2;
            z = p3;
        }

        public Point() {
            this.x = 0;
            this.y = 0;
            this.z = 0;
        }

        public double[] asArray()
        {
            return new double[] { this.x, this.y, this.z };
        }

        public void setX(double x) { this.x = x; }
        public void setY(double y) { this.y = y; }
        public void setZ(double z) { this.z = z; }

        /// <summary>
        /// Each coordinate is cast to float, so precision beyond about seven significant digits is
        /// lost.
        /// </summary>
        public OpenTK.Vector3 asVector3() {
            OpenTK.Vector3 v = new OpenTK.Vector3((float)x, (float)y, (float)z);
            return v;
        }

        /// <summary>
        /// Calling this on a Point always throws.
        /// </summary>
        public override Geometry findIntersectionWith(Geometry other)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Only a Point argument is handled, giving the straight-line distance: from (0,0,0) to
        /// (3,4,0) it is 5. Any other Geometry throws NotImplementedException.
        /// </summary>
        public double distanceTo(Geometry other) {
            if (other is Point) {
                Point p = (Point)other;
                double xx = x - p.x;
                double yy = y - p.y;
                double zz = z - p.z;

                double d = Math.Sqrt(Math.Pow(xx, 2) + Math.Pow(yy, 2) + Math.Pow(zz, 2));
                return d;
            }
            throw new System.NotImplementedException();
        }

        public override string ToString()
        {
            return "( " + this.x + ", "
                        + this.y + ", "
                        + this.z + " )";
        }
    }
}
