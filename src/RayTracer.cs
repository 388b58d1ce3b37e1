/*
 * Builds a fixed 100 by 100 bitmap by visiting every pixel column by column, and maps a ray and
 * remaining depth to a colour that starts as black.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Smithy {
    public class RayTracer {
        public const double epsilon = 0.000001;
        
        public Bitmap rayTraceImage() {
            
            
            int width = 100;
            int height = 100;
            
            Bitmap image = new Bitmap(width,height);
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                }
            }
            return image;
        }

        private System.Drawing.Color traceRay(Ray ray,int rayDepth) {
            
            Color outputColor = Color.Black;
            // A depth of zero stops tracing, so that ray yields black.
            if(rayDepth == 0) {
                return outputColor;

            }

            return outputColor;
        }
    }
}
