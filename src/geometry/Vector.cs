/*
 * A double-precision 3D vector whose add, subtract, multiply and crossProduct return new Vector
 * objects, leaving both operands unchanged; normalize is the only operation that changes the
 * vector itself. Vectors can be built from components, an array, a point's position, or the
 * difference of two points.
 */
using System;
using System.Drawing;

namespace Smithy {
    public class Vector {

        private double vx, vy, vz;

        public Vector(Point tip) {
            this.vx = tip.getX();
            this.vy = tip.getY();
            this.vz = tip.getZ();
        }

        /// <summary>
        /// Reads only the first three elements; a shorter array throws IndexOutOfRangeException.
        /// </summary>
        public Vector(double[] v) {
            vx = v[0];
            vy = v[1];
            vz = v[2];
        }

        public double getX() { return vx; }
        public double getY() { return vy; }
        public double getZ() { return vz; }

        public OpenTK.Vector3 asVector3() {
            OpenTK.Vector3 v = new OpenTK.Vector3((float)vx, (float)vy, (float)vz);
            return v;
        }

        public override string ToString() {
            return "< " + vx + ", " + vy + ", " + vz + " >";
        }

        /// <summary>
        /// Points from origin to tip: tip (4,5,6) with origin (1,1,1) gives &lt;3,4,5&gt;.
        /// </summary>
        public Vector (Point tip,Point origin) {
            vx = tip.getX() - origin.getX();
            vy = tip.getY() - origin.getY();
            vz = tip.getZ() - origin.getZ();
        }

        public Vector() {
            this.vx = 0;
            this.vy = 0;
            this.vz = 0;
        }

        public Vector(double vx, double vy, double vz) {
            this.vx = vx; this.vy = vy; this.vz = vz;
        }

        public Vector multiply(double s) {
            Vector result = new Vector();
            result.vx = vx * s;
            result.vy = vy * s;
            result.vz = vz * s;
            return result;
        }

        public Vector add(Vector v) {
            Vector result = new Vector();
            result.vx = vx + v.vx;
            result.vy = vy + v.vy;
            result.vz = vz + v.vz;
            return result;
        }

        public Vector subtract(Vector v) {
            Vector result = new Vector();
            result.vx = vx - v.vx;
            result.vy = vy - v.vy;
            result.vz = vz - v.vz;
            return result;
        }

        public Point asPoint()
        {
            return new Point(this.vx, this.vy, this.vz);
        }

        public double dotProduct(Vector other) {
            return vx * other.vx + vy * other.vy + vz * other.vz;
        }

        /// <summary>
        /// Right-handed cross product: &lt;1,0,0&gt; crossed with &lt;0,1,0&gt; gives
        /// &lt;0,0,1&gt;, and swapping the operands flips the sign.
        /// </summary>
        public Vector crossProduct(Vector second) {
            Vector X = new Vector();
            X.vx = vy * second.vz - second.vy*vz;
            X.vy = vz * second.vx - second.vz*vx;
            X.vz = vx * second.vy - second.vx*vy;
            return X;
        }

        public double getMagnitude() {
            return Math.Sqrt(this.vx * this.vx + this.vy * this.vy + this.vz * this.vz);
        }

        /// <summary>
        /// Scales to unit length in place; a zero vector is left as it is instead of being divided
        /// by zero, so callers can still get a zero-length result.
        /// </summary>
        public void normalize() {
            double m = getMagnitude();
            if (m == 0) { return; }
            vx /= m;
            vy /= m;
            vz /= m;
        }

    }
}
