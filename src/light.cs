/*
 * Describes a directional light as a direction toward the light and a colour converted to the
 * MyColor type, read back through getters.
 */
using System.Drawing;
namespace Smithy {
    public class Light {
        private Vector directionToLight;
        private MyColor lightColor;
        
        public Light(Vector directionToLight,System.Drawing.Color lightColor){
            this.directionToLight = directionToLight;
            // Normalized once here, so the stored direction starts out as a unit vector.
            this.directionToLight.normalize();
            this.lightColor = new MyColor(lightColor);
        }
        
        public void setDirectionToLight(Vector d) {
            this.directionToLight = d;
        }
        
        public Vector getDirectionToLight() {
            return this.directionToLight;
        }
        
        public MyColor getLightColor() {
            return this.lightColor;
        }
    }
}
