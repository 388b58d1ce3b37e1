/*
 * Models a line as one kind of Geometry, built from a start point and a direction vector that are
 * stored exactly as given.
 */
namespace Smithy {
    public class Line : Geometry {
        private Point startPoint;
        private Vector direction;

        public Line(Point p,Vector vector){
            startPoint = p;
            direction = vector;
        }

        public override Geometry findIntersectionWith(Geometry other) {
            throw new System.NotImplementedException();
        }
    }
}
