/*
 * Null geometry; intersecting it with any geometry gives another Null.
 */
namespace Smithy {
    class Null : Geometry {
        public override Geometry findIntersectionWith(Geometry other) {
            return new Null();
        }
    }
}
