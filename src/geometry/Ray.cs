/*
 * Pairs an origin with a unit-length direction; intersection tests also return one as a hit point
 * plus surface normal.
 */
namespace Smithy {
    public class Ray : Geometry{
        private Point origin;
        private Vector direction;

        /// <summary>
        /// normalize works in place on the passed Vector object, so the caller's vector is scaled
        /// to unit length as well.
        /// </summary>
        public Ray(Point o,Vector dir) {
            origin = o;
            direction = dir;
            direction.normalize();
        }

        public Vector getDirection() {
            return direction;
        }

        public Point getOrigin() {
            return origin;
        }

        public override Geometry findIntersectionWith(Geometry other) {
            throw new System.NotImplementedException();
        }

        public override string ToString() {
            return "Origin: " + this.origin.ToString() + ", Dir: " + this.direction.ToString();
        }
    }
}
